/*
 * Runs the in-game HUD and the day and night cycle of the castle game. Update advances the day
 * clock, moves the sun marker and fires the morning, noon and evening troop sends. When the day
 * runs out it starts StartNight, which tells the other managers night has come, checks for game
 * over, saves and waits for the player. NextDay then restores daytime. OnGUI draws, according to
 * the shared static flags, the start or continue screen, the troop-size boxes, the day bar, the
 * pause menu, the nightly report and the end-of-game screen. Start resets those flags, then either
 * spreads skirmish troops taken from PlayerPrefs or rebuilds castles from a colon-separated save
 * string written by SaveGame.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityScript.Lang;

[Serializable()]
public class GameUI : MonoBehaviour {
  /// <summary>
  /// Placeholder inside localized strings; StringTable.Get swaps it for the castle name.
  /// </summary>
  private static string CASTLE_REPLACE_STR = "<name>";
  /// <summary>
  /// Placeholder inside localized strings; StringTable.Get swaps it for a day or count number.
  /// </summary>
  private static string NUM_REPLACE_STR = "<num>";

  public static GameUI instance;

  public Texture2D displayAmtBox;
  public Texture2D sendImg;

  public CastlePlayer player1;
  public CastlePlayer playerAI;

  public GUIStyle displayStyle;
  public GUIStyle displayMoveStyle;

  public GUIMove displayAmtMove1 = new GUIMove();
  public GUIMove displayAmtMove2 = new GUIMove();
  public GUIMove displayAmtMove3 = new GUIMove();
  public GUIMove displayAmtMove4 = new GUIMove();
  /// <summary>
  /// Selected send size, 1 to 4 (some, half, most, all); UpdateTroopSize maps it to 25, 50, 75 or
  /// 100 attack strength.
  /// </summary>
  private int curSendAmount;

  private string destString;

  public Texture2D dayNightBar;
  private Rect dayNightBarRect;

  public Texture2D dayNightMarker;
  private Rect dayNightMarkerRect;
  private Rect markerRect;
  /// <summary>
  /// Seconds of play elapsed in the current day; Update divides it by DAY_NIGHT_TIME to get the day
  /// fraction.
  /// </summary>
  public float dayTime;

  public static float DAY_NIGHT_TIME = 120;
  /// <summary>
  /// Pixel span the marker travels across the bar: bar width minus 50 px of margin at each end.
  /// </summary>
  private float timeMarkerLength;

  /// <summary>
  /// Static flags like this one are shared with other classes through GameUI and are reset in
  /// Start, because statics outlive a scene reload.
  /// </summary>
  public static bool nightTime = false;

  public static int currentDay = 0;

  public Animation dayNightAnim;

  public GUIStyle touchBoxStyle;
  public GUIStyle touchBoxRedStyle;

  public GUIStyle reportTitle;
  public GUIStyle reportText;
  public GUIStyle reportRightText;
  public GUIStyle reportSummary;
  public GUIStyle reportLargeText;

  /// <summary>
  /// Horizontal gap in pixels between a report label and its value column.
  /// </summary>
  private static int VALUE_OFFSET = 140;

  public GUIStyle doneButton;

  public GUIStyle pauseButton;
  private Rect pauseButtonRect;

  public static bool morning = true;

  private string reportTitleTxt;

  public static bool gameOver = false;

  public PaperRoll paperRoll;
  public static float PAPER_WAIT_TIME = 1.5f;
  private bool displayNightText = false;

  /// <summary>
  /// Set while a report's Done button has started a transition, so repeated clicks do not start
  /// NextDay twice; StartNight and DoPaperRoll clear it once their paper roll ends.
  /// </summary>
  private bool startingPaperAnim = false;

  private Rect backdropRect;

  private GUIEffects reportEffects = new GUIEffects();
  private GUIEffects hudEffects = new GUIEffects();
  private GUIEffects fadeEffects = new GUIEffects();

  private Rect selectRect;
  private Rect sendRect;
  public GUIEffects frameEffects = new GUIEffects();

  public NightOverlay nightOverlay;

  public MiniMap miniMap;

  public GameObject winEffectPrefab;

  private bool showPause = false;
  private bool showGameOverMessage = false;

  private Texture2D winloseImage;

  public Texture2D castleSelectFrame;
  public Texture2D loadingImg;
  public Texture2D blackImg;

  public GUIStyle startButton;

  public Texture2D fadeImg;

  public GameObject victorySound;
  public GameObject defeatSound;
  public GameObject gameMusic;

  public GUIStyle recapButton;

  public static bool paused = false;
  public GUIStyle resumeButton;
  public GUIStyle quitButton;

  public GameObject nightSoundPrefab;

  public GUIStyle gameSavedStyle;
  private bool fromSave = false;
  public GUIStyle contButton;
  public GUIStyle contDayStyle;

  public GameObject nightMusicPrefab;

  public GUIStyle sunSetStyle;

  /// <summary>
  /// Field positions in the colon-separated save string that SaveGame writes and LoadSavedGame
  /// parses; castle records begin right after SAVE_CASTLE_INDEX.
  /// </summary>
  public static int SAVE_DIFFICULTY_INDEX = 0;
  public static int SAVE_DAY_INDEX = 1;
  public static int SAVE_PLAYER_REINFORCE = 2;
  public static int SAVE_AI_REINFORCE = 3;
  public static int SAVE_CASTLE_INDEX = 4;
  public bool skirmishMode = false;

  public virtual void Awake() {
    // Only the first GameUI to wake becomes the static instance; later ones leave it unchanged.
    if (!instance) {
      instance = this;
    }
    // Switching off the layout pass means OnGUI must use explicit Rects only; GUILayout calls are
    // not available.
    useGUILayout = false;
  }

  public virtual void Start() {
    // The four send boxes start just off the right edge and stack upward from the bottom, box 4
    // lowest and box 1 four box-heights up.
    displayAmtMove1.SetStartPos(Screen.width, Screen.height - displayAmtBox.height * 4, 3);
    displayAmtMove1.SetSpeed(7);
    displayAmtMove2.SetStartPos(Screen.width, Screen.height - displayAmtBox.height * 3, 3);
    displayAmtMove2.SetSpeed(7);
    displayAmtMove3.SetStartPos(Screen.width, Screen.height - displayAmtBox.height * 2, 3);
    displayAmtMove3.SetSpeed(7);
    displayAmtMove4.SetStartPos(Screen.width, Screen.height - displayAmtBox.height, 3);
    displayAmtMove4.SetSpeed(7);
    // Default send size is half, though it is only applied to player1 when ShowInstruction(true)
    // calls UpdateTroopSize.
    curSendAmount = 2;

    backdropRect = new Rect(Screen.width / 2 - 120, Screen.height / 2 - 150, 240, 300);

    dayNightBarRect = new Rect(Screen.width / 2 - dayNightBar.width / 2, 0, dayNightBar.width, dayNightBar.height);
    float startBar = 50;
    // Marker starts 50 px into the bar, centred on that point; with a 400 px bar it can travel 300
    // px (timeMarkerLength).
    dayNightMarkerRect = new Rect(Screen.width / 2 - dayNightBar.width / 2 + startBar - dayNightMarker.width / 2, 0, dayNightMarker.width, dayNightMarker.height);
    timeMarkerLength = dayNightBar.width - 2 * startBar;
    pauseButtonRect = new Rect(10, 10, pauseButton.normal.background.width, pauseButton.normal.background.height);

    selectRect = new Rect(Screen.width / 2 - castleSelectFrame.width / 2, 30, castleSelectFrame.width, castleSelectFrame.height);
    // Centres the send image over the visible strip of the hidden boxes: a box parked at
    // Screen.width minus 0.8 of its width has its centre 0.4 widths in from the edge, plus a 4 px
    // nudge. myHideAmount is already 0.8 here because field initializers run before Start.
    sendRect = new Rect(Screen.width - displayAmtBox.width * myHideAmount / 2 - sendImg.width / 2f + 4, Screen.height - displayAmtBox.height * 4 - sendImg.height - 3, sendImg.width, sendImg.height);

    nightTime = false;
    displayNightText = false;
    morning = true;
    currentDay = 0;
    gameOver = false;
    startingPaperAnim = false;

    hudEffects.FadeOutNow();
    fadeEffects.FadeInNow();
    frameEffects.FadeOutNow();

    StartCoroutine(StartRemoveLoading());
    // Gameplay stays paused until the player presses start or continue in DrawMorningReport.
    paused = true;

    // Stopped so the sky animation does not run during the morning screen; StartGame plays it.
    dayNightAnim.Stop();

    fromSave = false;
    // A positive skirmish pref picks skirmish setup; otherwise a campaign save for the current
    // level is loaded if one exists.
    int playSkirmish = PlayerPrefs.GetInt(PrefStrings.PREF_PLAY_SKIRMISH);
    if (playSkirmish > 0) {
      skirmishMode = true;
      StartCoroutine(LoadSkirmish());
    } else {
      skirmishMode = false;
      StartCoroutine(LoadSavedGame());
    }
  }

  /// <summary>
  /// Each yield waits one frame; the loading cover is forced fully visible and the HUD hidden, and
  /// only one frame later are both cross-faded over one second.
  /// </summary>
  IEnumerator StartRemoveLoading() {
    yield return null;
    hudEffects.FadeOutNow();
    fadeEffects.FadeInNow();
    yield return null;
    fadeEffects.FadeOut(1);
    hudEffects.FadeIn(1);
  }

  /// <summary>
  /// Called with on set to true when a source castle is chosen. It fades in the select frame and
  /// re-applies the current send size so the boxes slide out. With on set to false it fades the
  /// frame and slides all four boxes fully off the right edge. A null sourceCastle keeps the
  /// previous destination text.
  /// </summary>
  public virtual void ShowInstruction(bool on, Castle sourceCastle) {
    if (sourceCastle)
      destString = StringTable.Get(Strings.SELECT_DEST, CASTLE_REPLACE_STR, sourceCastle.castleName);

    if (on) {
      frameEffects.FadeIn(3);

      UpdateTroopSize(curSendAmount);
    } else {
      frameEffects.FadeOut(3);

      displayAmtMove1.SetMovePos(Screen.width, displayAmtMove1.GetY());
      displayAmtMove2.SetMovePos(Screen.width, displayAmtMove2.GetY());
      displayAmtMove3.SetMovePos(Screen.width, displayAmtMove3.GetY());
      displayAmtMove4.SetMovePos(Screen.width, displayAmtMove4.GetY());
    }
  }

  public virtual void OnGUI() {
    // Night report and morning screen are drawn first so the HUD and the overlays that follow
    // render above them.
    if (nightTime) {
      if (displayNightText)
        DrawDayReport();
    } else if (morning) {
      DrawMorningReport();
    }

    hudEffects.BeginEffects();
    if (hudEffects.IsVisible()) {
      Vector3 mp = new Vector3();
      frameEffects.BeginEffects();
      if (frameEffects.guiAlpha > 0.5f) {
        GUI.DrawTexture(selectRect, castleSelectFrame);
        // Input.mousePosition has its origin at the bottom left while GUI rects use the top left,
        // so y is flipped before the hit test.
        if (Input.GetMouseButtonDown(0) && !IsGamePlayPaused()) {
          mp = Input.mousePosition;
          mp.y = Screen.height - mp.y;
          if (selectRect.Contains(mp)) {
            // Clicking the selection frame at the top of the screen abandons the castle selection
            // in progress.
            TouchCastleSelect.CancelSelection();
          }
        }
        GUI.DrawTexture(sendRect, sendImg);
      }
      frameEffects.EndEffects();

      displayAmtMove1.UpdateMove();
      displayAmtMove2.UpdateMove();
      displayAmtMove3.UpdateMove();
      displayAmtMove4.UpdateMove();

      Rect boxRect1 = new Rect(displayAmtMove1.GetX(), displayAmtMove1.GetY(), displayAmtBox.width, displayAmtBox.height);
      Rect boxRect2 = new Rect(displayAmtMove2.GetX(), displayAmtMove2.GetY(), displayAmtBox.width, displayAmtBox.height);
      Rect boxRect3 = new Rect(displayAmtMove3.GetX(), displayAmtMove3.GetY(), displayAmtBox.width, displayAmtBox.height);
      Rect boxRect4 = new Rect(displayAmtMove4.GetX(), displayAmtMove4.GetY(), displayAmtBox.width, displayAmtBox.height);

      // A mouse-down on any send box notifies TouchCastleSelect before the GUI button below
      // handles the click; the four branches do the same thing.
      if (Input.GetMouseButtonDown(0) && !IsGamePlayPaused()) {
        mp = Input.mousePosition;
        mp.y = Screen.height - mp.y;
        if (boxRect1.Contains(mp)) {
          TouchCastleSelect.DelayClicks();
        } else if (boxRect2.Contains(mp)) {
          TouchCastleSelect.DelayClicks();
        } else if (boxRect3.Contains(mp)) {
          TouchCastleSelect.DelayClicks();
        } else if (boxRect4.Contains(mp)) {
          TouchCastleSelect.DelayClicks();
        }
      }

      // The box matching the current send size uses the red style so the active choice stands out.
      GUIStyle style = curSendAmount == 1 ? touchBoxRedStyle : touchBoxStyle;
      if (GUI.Button(boxRect1, StringTable.Get(Strings.SEND_SOME), style) && !IsGamePlayPaused()) {
        GameSounds.instance.ButtonSound();
        UpdateTroopSize(1);
      }

      style = curSendAmount == 2 ? touchBoxRedStyle : touchBoxStyle;
      if (GUI.Button(boxRect2, StringTable.Get(Strings.SEND_HALF), style) && !IsGamePlayPaused()) {
        GameSounds.instance.ButtonSound();
        UpdateTroopSize(2);
      }

      style = curSendAmount == 3 ? touchBoxRedStyle : touchBoxStyle;
      if (GUI.Button(boxRect3, StringTable.Get(Strings.SEND_MOST), style) && !IsGamePlayPaused()) {
        GameSounds.instance.ButtonSound();
        UpdateTroopSize(3);
      }

      style = curSendAmount == 4 ? touchBoxRedStyle : touchBoxStyle;
      if (GUI.Button(boxRect4, StringTable.Get(Strings.SEND_ALL), style) && !IsGamePlayPaused()) {
        GameSounds.instance.ButtonSound();
        UpdateTroopSize(4);
      }

      MessageManager.instance.DrawMessages();

      GUI.DrawTexture(dayNightBarRect, dayNightBar);
      // markerRect is computed in Update; before the first day tick it is still an empty Rect.
      GUI.DrawTexture(markerRect, dayNightMarker);

      miniMap.DrawMap();

      // While gameplay is paused the button is drawn as a plain texture in its pressed look, so it
      // cannot be clicked again.
      if (IsGamePlayPaused()) {
        GUI.DrawTexture(pauseButtonRect, pauseButton.active.background);
      } else {
        if (GUI.Button(pauseButtonRect, string.Empty, pauseButton) && !IsGamePlayPaused()) {
          GameSounds.instance.ButtonSound();
          PauseGame();
        }
      }
    }
    hudEffects.EndEffects();

    // Shown after nightfall until the player presses the recap button; clearing nightWait releases
    // the wait loop in StartNight.
    if (nightTime && nightWait) {
      Rect buttonRect = new Rect(
                          Screen.width / 2 - recapButton.normal.background.width/2,
                          Screen.height - recapButton.normal.background.height - 2,
                          recapButton.normal.background.width,
                          recapButton.normal.background.height
                        );
      if (GUI.Button(buttonRect, string.Empty, recapButton)) {
        GameSounds.instance.ButtonSound();
        // nightSound is only created when the night is not game over, and in that case nightWait
        // is already false, so this button never appears without it.
        Destroy(nightSound.gameObject);
        nightWait = false;
      }

      Rect sunSetRect = new Rect(0, buttonRect.y - 20, Screen.width, 20);
      sunSetRect.y -= 8;
      // currentDay has already been incremented by StartNight, so this shows the number of the day
      // that just ended.
      GUI.Label(sunSetRect, StringTable.Get(Strings.SUN_SET, NUM_REPLACE_STR, string.Empty + currentDay), sunSetStyle);
    }

    // The pause menu takes priority; the game-over screen is hidden while it is open.
    if (showPause) {
      DrawPause();
    } else if (showGameOverMessage) {
      reportEffects.BeginEffects();
      int yOffset = (int)(backdropRect.y + 30);
      if (skirmishMode) {
        // Skirmish shows no score lines, so the win or lose image is centred vertically in the
        // backdrop instead of sitting near its top.
        yOffset = (int)(backdropRect.y + backdropRect.height / 2 - winloseImage.height / 2);
      }
      GUI.DrawTexture(new Rect(Screen.width / 2 - winloseImage.width / 2,
                               yOffset,
                               winloseImage.width,
                               winloseImage.height), winloseImage);

      if (playerWins && !skirmishMode) {

        int lineHeight = 16;
        Rect lineRect = backdropRect;
        lineRect.y += 140;
        lineRect.x = backdropRect.x + 20;
        int key = Strings.VICTORY_DAYS;
        // currentDay counts completed days from 0, so the shown day is currentDay + 1 and the
        // singular string is used for 0.
        if (currentDay == 0) {
          key = Strings.VICTORY_DAY;
        }
        string txt = StringTable.Get(key, NUM_REPLACE_STR, "" + (currentDay + 1)) + ":";
        DrawWinLine(lineRect, txt, "" + winPointsDay);
        lineRect.y += lineHeight;
        DrawWinLine(lineRect, StringTable.Get(Strings.TROOPS_COUNT), winTroops + " x " + WIN_TROOPS_POINTS);
        lineRect.y += lineHeight;
        int mKey = Strings.EASY_DIFFICULTY_MULT;
        // winMultiplier is difficulty + 1; 2 picks the medium label, 3 picks hard, and any other
        // value keeps the easy label.
        if (winMultiplier == 2) {
          mKey = Strings.MEDIUM_DIFFICULTY_MULT;
        } else if (winMultiplier == 3) {
          mKey = Strings.HARD_DIFFICULTY_MULT;
        }
        DrawWinLine(lineRect, StringTable.Get(mKey), "x " + winMultiplier);
        lineRect.y += lineHeight;
        DrawWinLine(lineRect, StringTable.Get(Strings.TOTAL_SCORE), string.Empty + winTotal);
        lineRect.y += lineHeight * 1.5f;
        DrawWinLine(lineRect, StringTable.Get(Strings.TOP_SCORE_INGAME), string.Empty + winAllTimeScore);
      }

      int buttonWidth = doneButton.normal.background.width;
      int buttonHeight = doneButton.normal.background.height;
      Rect buttonRect = new Rect(Screen.width - buttonWidth - 40,
                                 Screen.height - buttonHeight - 20,
                                 buttonWidth,
                                 buttonHeight);
      if (GUI.Button(buttonRect, string.Empty, doneButton)) {
        GameSounds.instance.ButtonSound();
        // Campaign wins go to the comic scene with the intro flag cleared. Losses and skirmishes
        // return to the main menu with the menu-to-level flag set.
        if (!startingPaperAnim) {
          if (playerWins && !skirmishMode) {
            PlayerPrefs.SetInt(PrefStrings.PREF_DO_INTRO, 0);
            Application.LoadLevel("comic");
          } else {
            PlayerPrefs.SetInt(PrefStrings.PREF_MENU_TO_LEVEL, 1);
            Application.LoadLevel("main_menu");
          }
        }
      }

      reportEffects.EndEffects();
    }
  }

  /// <summary>
  /// Drawn until the player starts the day. A restored save shows a continue button and applies
  /// morning upgrades; a fresh game sets up both players. Either path then calls StartGame.
  /// </summary>
  private void DrawMorningReport() {
    DrawFade();
    if (fromSave) {
      Rect buttonRect = 
        new Rect(Screen.width / 2 - contButton.normal.background.width/2,
                 Screen.height - contButton.normal.background.height - 20,
                 contButton.normal.background.width,
                 contButton.normal.background.height
                );
      GUI.Label(new Rect(0,
                  buttonRect.y - 30,
                  Screen.width,
                  20), StringTable.Get(Strings.DAY_NUM) + " " + (currentDay + 1), contDayStyle);
      if (GUI.Button(buttonRect, string.Empty, contButton)) {
        GameSounds.instance.ButtonSound();
        Castle.MorningUpgrades();
        StartGame();
      }

    } else {
      Rect buttonRect = 
        new Rect(Screen.width / 2 - startButton.normal.background.width/2,
                 Screen.height - startButton.normal.background.height - 20,
                 startButton.normal.background.width,
                 startButton.normal.background.height
                );
      if (GUI.Button(buttonRect, string.Empty, startButton)) {
        GameSounds.instance.ButtonSound();
        player1.StartGameSetup();
        playerAI.StartGameSetup();
        StartGame();
      }
      Rect sunSetRect = new Rect(0, buttonRect.y - 20, Screen.width, 20);
      sunSetRect.y -= 8;
      GUI.Label(sunSetRect, StringTable.Get(Strings.DAYS_TO_WIN, NUM_REPLACE_STR, string.Empty + LevelSetup.instance.maxDays), sunSetStyle);
    }

    fadeEffects.BeginEffects();
    if (fadeEffects.IsVisible()) {
      // loadingImg only acts as a flag here: the black cover is drawn while it is set, and
      // StartGame clears it so the cover never returns.
      if (loadingImg) {
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackImg);
      }
    }
    fadeEffects.EndEffects();
  }

  /// <summary>
  /// Starts daytime. Clearing morning makes IsDayTime true, so Update begins advancing the clock.
  /// It also unpauses play and starts the AI and the music.
  /// </summary>
  void StartGame() {
    hudEffects.FadeIn(2);
    dayTime = 0;
    dayNightAnim.Play();
    morning = false;

    AIController.instance.DelayStart();

    loadingImg = null;

    PlayMusic();
    paused = false;

    // Fast mode for testing!
    if (Defines.DEV_FASTMODE) {
      Time.timeScale = 4.0f;
    }
  }

  /// <summary>
  /// Nightly summary with a column each for player and AI, days left, and a Done button that starts
  /// NextDay.
  /// </summary>
  private void DrawDayReport() {
    reportEffects.BeginEffects();

    if (!skirmishMode) {
      GUI.Label(new Rect(0, backdropRect.y + 10, Screen.width, Screen.height), StringTable.Get(Strings.GAME_SAVED), gameSavedStyle);
    }

    Rect lineRect = backdropRect;
    lineRect.y += 40;
    GUI.Label(lineRect, reportTitleTxt, reportTitle);
    lineRect.y += 45;
    lineRect.x = backdropRect.x - 50;
    // The column header is drawn one line (14 px) above the score rows, then y goes back down.
    lineRect.y -= 14;
    GUI.Label(lineRect, StringTable.Get(Strings.REPORT_YOU), reportText);
    lineRect.y += 14;
    // Rect is a struct, so DrawPlayerReport works on a copy; lineRect here keeps its y and the
    // enemy column lines up with the player's.
    DrawPlayerReport(lineRect, player1);

    int oldX = (int)lineRect.x;

    lineRect.x += 175;
    lineRect.y -= 14;
    GUI.Label(lineRect, StringTable.Get(Strings.REPORT_ENEMY), reportText);
    lineRect.y += 14;
    DrawPlayerReport(lineRect, playerAI);

    lineRect.x = oldX;

    lineRect.x = backdropRect.x;
    lineRect.y = backdropRect.y + backdropRect.height - 30;
    // Example: maxDays 5 after the fourth night (currentDay 4) leaves 1, so the last-day text
    // replaces the count.
    if (LevelSetup.instance.maxDays - currentDay == 1) {
      GUI.Label(lineRect, StringTable.Get(Strings.LAST_DAY), reportSummary);
    } else {
      int days = LevelSetup.instance.maxDays - currentDay;
      GUI.Label(lineRect, days + " " + StringTable.Get(Strings.DAYS_REMAINING), reportSummary);
    }

    int buttonWidth = doneButton.normal.background.width;
    int buttonHeight = doneButton.normal.background.height;
    Rect buttonRect = new Rect(Screen.width - buttonWidth - 40,
                               Screen.height - buttonHeight - 20,
                               buttonWidth,
                               buttonHeight);
    if (GUI.Button(buttonRect, string.Empty, doneButton) && !startingPaperAnim) {
      GameSounds.instance.ButtonSound();
      startingPaperAnim = true;
      StartCoroutine(NextDay());
    }
    reportEffects.EndEffects();
  }

  /// <summary>
  /// Lists the scoring rows for one player, then the fate bonus. It shows the total without the day
  /// bonus, then the day-bonus percentage beside the full total, and finally that full total again
  /// in large text as reinforcements.
  /// </summary>
  private void DrawPlayerReport(Rect lineRect, CastlePlayer castlePlayer) {
    int lineHeight = 16;
    int xStart = (int)lineRect.x;

    DrawReportLine(lineRect, Strings.REPORT_TAKE_CASTLE, eScore.TAKE_CASTLE, castlePlayer);

    lineRect.y += lineHeight;
    DrawReportLine(lineRect, Strings.REPORT_HELD_CASTLE, eScore.HOLD_CASTLE, castlePlayer);

    lineRect.y += lineHeight;
    DrawReportLine(lineRect, Strings.REPORT_BATTLE_WINS, eScore.WIN_BATTLE, castlePlayer);

    lineRect.y += lineHeight;

    // Stepping twice leaves one empty row between the score rows and the fate bonus.
    lineRect.y += lineHeight;
    GUI.Label(lineRect, StringTable.Get(Strings.REPORT_FATE), reportText);
    lineRect.x += VALUE_OFFSET;
    GUI.Label(lineRect, "+" + castlePlayer.scoreValues[(int)eScore.FATE_BONUS], reportText);

    lineRect.y += lineHeight;
    lineRect.x -= VALUE_OFFSET;
    int subtotal = castlePlayer.totalPoints;
    // totalPoints already includes the day bonus, so it is subtracted to show the pre-bonus total
    // first.
    int total = subtotal - castlePlayer.scoreValues[(int)eScore.DAY_BONUS];
    Rect rightPos = lineRect;
    rightPos.width = 100;
    GUI.Label(rightPos, StringTable.Get(Strings.TOTAL), reportRightText);
    lineRect.x += VALUE_OFFSET;
    GUI.Label(lineRect, string.Empty + total, reportText);

    lineRect.y += lineHeight;
    rightPos.y += lineHeight;
    // Bonus percent grows with completed days; for example, if DAY_BONUS_VALUE were 0.1, day 3
    // would show +30%.
    float dayBonus = currentDay * (CastlePlayer.DAY_BONUS_VALUE * 100);
    GUI.Label(rightPos, "+" + Mathf.RoundToInt(dayBonus) + "% " + StringTable.Get(Strings.REPORT_DAY_BONUS), reportRightText);
    GUI.Label(lineRect, string.Empty + subtotal, reportText);

    lineRect.y += lineHeight + 10;
    lineRect.x = xStart;
    DrawLargeReportLine(lineRect, Strings.REPORT_REINFORCEMENTS, subtotal);
  }

  private void DrawReportLine(Rect posRect, int strId, eScore scoreType, CastlePlayer reportPlayer) {
    Rect lineRect = posRect;
    // The left label pairs the count of events from scoreRecords with its text; the points for the
    // same score type go in the value column.
    var line = reportPlayer.scoreRecords[(int)scoreType] + " " + StringTable.Get(strId);
    GUI.Label(lineRect, line, reportText);
    lineRect.x = posRect.x + VALUE_OFFSET;
    GUI.Label(lineRect, string.Empty + reportPlayer.scoreValues[(int)scoreType], reportText);
  }

  private void DrawLargeReportLine(Rect posRect, int strId, int val) {
    Rect lineRect = posRect;
    string line = StringTable.Get(strId);
    GUI.Label(lineRect, line, reportLargeText);
    lineRect.x = posRect.x + VALUE_OFFSET;
    GUI.Label(lineRect, string.Empty + val, reportLargeText);
  }

  private void DrawWinLine(Rect posRect, string str, string val) {
    Rect lineRect = posRect;
    string line = str;
    GUI.Label(lineRect, line, reportText);
    lineRect.x = posRect.x + VALUE_OFFSET;
    GUI.Label(lineRect, val, reportText);
  }

  /// <summary>
  /// Slides the chosen box fully on screen and parks the other three with 80% (myHideAmount)
  /// showing. With a 200 px box the chosen one sits at Screen.width - 200 and the others at
  /// Screen.width - 160. Any amount outside 1 to 4 changes nothing.
  /// </summary>
  void UpdateTroopSize(int amount) {
    if (amount == 1) {
      curSendAmount = 1;
      player1.attackStrength = 25;
      displayAmtMove1.SetMovePos(Screen.width - displayAmtBox.width, displayAmtMove1.GetY());
      displayAmtMove2.SetMovePos((int)(Screen.width - displayAmtBox.width * myHideAmount), displayAmtMove2.GetY());
      displayAmtMove3.SetMovePos((int)(Screen.width - displayAmtBox.width * myHideAmount), displayAmtMove3.GetY());
      displayAmtMove4.SetMovePos((int)(Screen.width - displayAmtBox.width * myHideAmount), displayAmtMove4.GetY());
    } else if (amount == 2) {
      curSendAmount = 2;
      player1.attackStrength = 50;
      displayAmtMove1.SetMovePos((int)(Screen.width - displayAmtBox.width * myHideAmount), displayAmtMove1.GetY());
      displayAmtMove2.SetMovePos(Screen.width - displayAmtBox.width, displayAmtMove2.GetY());
      displayAmtMove3.SetMovePos((int)(Screen.width - displayAmtBox.width * myHideAmount), displayAmtMove3.GetY());
      displayAmtMove4.SetMovePos((int)(Screen.width - displayAmtBox.width * myHideAmount), displayAmtMove4.GetY());
    } else if (amount == 3) {
      curSendAmount = 3;
      player1.attackStrength = 75;
      displayAmtMove1.SetMovePos((int)(Screen.width - displayAmtBox.width * myHideAmount), displayAmtMove1.GetY());
      displayAmtMove2.SetMovePos((int)(Screen.width - displayAmtBox.width * myHideAmount), displayAmtMove2.GetY());
      displayAmtMove3.SetMovePos(Screen.width - displayAmtBox.width, displayAmtMove3.GetY());
      displayAmtMove4.SetMovePos((int)(Screen.width - displayAmtBox.width * myHideAmount), displayAmtMove4.GetY());
    } else if (amount == 4) {
      curSendAmount = 4;
      player1.attackStrength = 100;
      displayAmtMove1.SetMovePos((int)(Screen.width - displayAmtBox.width * myHideAmount), displayAmtMove1.GetY());
      displayAmtMove2.SetMovePos((int)(Screen.width - displayAmtBox.width * myHideAmount), displayAmtMove2.GetY());
      displayAmtMove3.SetMovePos((int)(Screen.width - displayAmtBox.width * myHideAmount), displayAmtMove3.GetY());
      displayAmtMove4.SetMovePos(Screen.width - displayAmtBox.width, displayAmtMove4.GetY());
    }
  }

  /// <summary>
  /// True only between StartGame or NextDay and nightfall.
  /// </summary>
  public virtual bool IsDayTime() {
    return (!nightTime && !morning);
  }

  float myHideAmount = .8f;

  /// <summary>
  /// Day fraction at which the next timed troop send fires. Starting at 2, above any fraction
  /// Update reaches, no timed sends happen until LoadSavedGame or NextDay sets SEND_MORNING.
  /// </summary>
  private float nextSendTime = 2f;
  private float SEND_MORNING = 0.04f;
  private float SEND_NOON = 0.5f;
  private float SEND_EVENING = 0.75f;
  private float SEND_NOMORE = 2;

  /// <summary>
  /// With DAY_NIGHT_TIME at 120 s, the sends fire once the fraction passes 0.04 (about 4.8 s), 0.5
  /// (60 s) and 0.75 (90 s). After that nextSendTime is 2 and no more sends fire that day.
  /// </summary>
  public virtual void Update() {
    if (IsDayTime() && !IsGamePlayPaused()) {
      markerRect = dayNightMarkerRect;
      dayTime += Time.deltaTime;
      float percentTime = dayTime / DAY_NIGHT_TIME;

      if (percentTime > 1) {
        markerRect.x = dayNightMarkerRect.x + timeMarkerLength;
        // StartNight sets nightTime before its first yield, so IsDayTime is already false by the
        // next frame and the coroutine is not started twice.
        StartCoroutine(StartNight());
      } else {
        markerRect.x = dayNightMarkerRect.x + percentTime * timeMarkerLength;
      }

      // send armies
      if (percentTime > nextSendTime) {
        // Exact float comparison works because nextSendTime is only ever assigned from these same
        // fields.
        if (nextSendTime == SEND_MORNING) {
          nextSendTime = SEND_NOON;
          PlayerManager.instance.playerAI.SendDayTroops(eDayTime.MORNING);
          PlayerManager.instance.player1.SendDayTroops(eDayTime.MORNING);
        } else if (nextSendTime == SEND_NOON) {
          nextSendTime = SEND_EVENING;
          PlayerManager.instance.playerAI.SendDayTroops(eDayTime.NOON);
          PlayerManager.instance.player1.SendDayTroops(eDayTime.NOON);
        } else {
          nextSendTime = SEND_NOMORE;
          PlayerManager.instance.playerAI.SendDayTroops(eDayTime.EVENING);
          PlayerManager.instance.player1.SendDayTroops(eDayTime.EVENING);
        }
      }
    }
  }

  /// <summary>
  /// While true, the night is held on the recap screen and world rotation stays allowed (see
  /// CanRotateWorld).
  /// </summary>
  private bool nightWait = true;
  private GameObject nightSound;
  private GameObject nightMusic;

  /// <summary>
  /// Ends the day: fades the HUD, darkens the scene, bumps currentDay and tells the AI, castles,
  /// armies, players, sprites and messages that night has begun. It then checks for game over,
  /// waits for the recap button, returns sprites to castles and, unless the game is over, rolls out
  /// the paper, saves and shows the night report.
  /// </summary>
  IEnumerator StartNight() {
    bool isGameOver = false;
    hudEffects.FadeOut(2);
    nightOverlay.StartCoroutine(nightOverlay.GoDark());

    StopMusic();
    currentDay++;
    reportTitleTxt = StringTable.Get(Strings.DAY_REPORT, "<day>", currentDay + "");
    nightTime = true;
    AIController.instance.StartNight();
    Castle.StartNight();
    ArmyActionManager.instance.StartNight();
    PlayerManager.instance.playerAI.StartNight();
    PlayerManager.instance.player1.StartNight();
    SpriteGroupManager.instance.StartNight();
    MessageManager.instance.ClearMessages();

    nightWait = true;

    // Only in HOLD mode; player1 is checked first, so if both players meet the hold condition,
    // player1 wins.
    CastlePlayer holdWinner = LevelSetup.instance.gameMode != eGameType.HOLD ? null : player1.HoldCastleWin() ? player1 : playerAI.HoldCastleWin() ? playerAI : null;
    if (gameOver || holdWinner || LevelSetup.instance.maxDays <= currentDay) {
      // When days run out, or gameOver was already set, with no hold winner, the AI is passed as
      // winner, which gives the defeat screen. If gameOver was already true, GameOver returns at
      // once.
      GameOver(holdWinner ? holdWinner : playerAI);
      isGameOver = true;
      nightWait = false;
    }

    if (!isGameOver)
      nightSound = (GameObject)Instantiate(nightSoundPrefab, Camera.main.transform.position, Camera.main.transform.rotation);

    while (nightWait) {
      yield return null;
    }

    SpriteGroupManager.instance.ToCastlesNow();
    // One frame passes after ToCastlesNow before the paper roll starts.
    yield return null;

    if (!isGameOver) {
      paperRoll.gameObject.SetActiveRecursively(true);
      paperRoll.StartNight();
      yield return new WaitForSeconds(PAPER_WAIT_TIME);
      // Saving happens at night, after currentDay has been incremented, so a loaded save resumes
      // on the next morning.
      if (!skirmishMode) {
        SaveGame();
      }
      nightMusic = (GameObject)Instantiate(nightMusicPrefab, Camera.main.transform.position, Camera.main.transform.rotation);
      displayNightText = true;
      reportEffects.FadeIn(2);
      startingPaperAnim = false;
    }
  }

  /// <summary>
  /// Takes the game from the night report back to daytime. The report fades out during the first
  /// paper wait, and the managers are reset and the sky rewound. After a further 2.1 s the day
  /// clock and send schedule restart and morning upgrades are applied.
  /// </summary>
  IEnumerator NextDay() {
    if (nightMusic) {
      Destroy(nightMusic);
    }

    paperRoll.StartNextDay();
    reportEffects.FadeOut(2);
    nightOverlay.StartCoroutine(nightOverlay.GoLight(true));

    yield return new WaitForSeconds(PAPER_WAIT_TIME);
    displayNightText = false;

    ArmyActionManager.instance.NextDay();
    SpriteGroupManager.instance.NextDay();
    PlayerManager.instance.playerAI.NextDay();
    PlayerManager.instance.player1.NextDay();
    dayNightAnim.Rewind();
    dayNightAnim.Play();

    yield return new WaitForSeconds(2.1f);

    nextSendTime = SEND_MORNING;
    dayTime = 0;
    nightTime = false;
    // Leaving morning false makes IsDayTime true straight away, without the start screen.
    morning = false;

    AIController.instance.DelayStart();

    hudEffects.FadeOutNow();
    hudEffects.FadeIn(2);

    PlayMusic();

    Castle.MorningUpgrades();
  }

  /// <summary>
  /// Dims the screen with fadeImg at 60% opacity, then sets GUI alpha back to 1 so later draws are
  /// opaque.
  /// </summary>
  private void DrawFade() {
    float alpha = .6f;
    Color c = GUI.color;
    c.a = alpha;
    GUI.color = c;

    GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeImg);

    float oldAlpha = 1;
    Color oc = GUI.color;
    oc.a = oldAlpha;
    GUI.color = oc;
  }

  private void DrawPause() {
    DrawFade();

    Rect resumeRect =
      new Rect(Screen.width / 2 - resumeButton.normal.background.width / 2,
               Screen.height / 2 + 10,
               resumeButton.normal.background.width,
               resumeButton.normal.background.height
              );
    Rect quitRect = new Rect(Screen.width / 2 - quitButton.normal.background.width / 2,
                             resumeRect.y + 50,
                             quitButton.normal.background.width,
                             quitButton.normal.background.height
                            );
    if (GUI.Button(resumeRect, string.Empty, resumeButton)) {
      GameSounds.instance.ButtonSound();
      ResumeGame();
    }
    if (GUI.Button(quitRect, string.Empty, quitButton)) {
      GameSounds.instance.ButtonSound();
      // Resets time scale to 1, which undoes the 4x fast mode or any other scale, before loading
      // scene index 0.
      Time.timeScale = 1f;
      PlayerPrefs.SetInt(PrefStrings.PREF_MENU_TO_LEVEL, 1);
      Application.LoadLevel(0);
    }
  }

  public virtual void PauseGame() {
    StopMusic();
    // Unity's Animation.Stop rewinds the clip, so the sky position is stored first and put back in
    // ResumeGame after Play.
    dayNightAnimPauseTime = dayNightAnim["horizon_sky"].time;
    dayNightAnim.Stop();
    paused = true;
    showPause = true;
  }

  float dayNightAnimPauseTime;

  public virtual void ResumeGame() {
    PlayMusic();
    dayNightAnim.Play();
    dayNightAnim["horizon_sky"].time = dayNightAnimPauseTime;
    paused = false;
    showPause = false;
  }

  public virtual bool IsGamePlayPaused() {
    // Morning, pause and game over all block HUD clicks and the day clock.
    return (morning || paused || gameOver);
  }

  private bool playerWins = false;

  public virtual void GameOver(CastlePlayer winner) {
    // Repeated calls are ignored, so the result and the saved progress are settled only once.
    if (gameOver) return;
    StopMusic();
    gameOver = true;
    TouchCastleSelect.CancelSelection();

    hudEffects.FadeOut(2);

    if (winner.isAI) {
      winloseImage = (Texture2D)Resources.Load("menu_defeat", typeof(Texture2D));

      GameObject defSound = (GameObject)Instantiate(defeatSound, Camera.main.transform.position, Camera.main.transform.rotation);
      defSound.transform.parent = Camera.main.transform;
      playerWins = false;

      if (!skirmishMode) {
        int level = PlayerPrefs.GetInt(PrefStrings.PREF_LEVEL);
        // A lost campaign level has its save deleted, so the next attempt starts fresh.
        PlayerPrefs.DeleteKey(PrefStrings.PREF_SAVE_LEVEL + level);
      }

    } else {
      playerWins = true;

      // Confetti!
      Instantiate(winEffectPrefab);

      winloseImage = (Texture2D)Resources.Load("menu_victory", typeof(Texture2D));

      GameObject vicMusic = (GameObject)Instantiate(victorySound, Camera.main.transform.position, Camera.main.transform.rotation);
      vicMusic.transform.parent = Camera.main.transform;

      if (!skirmishMode) {
        SetWinStats();

        int unlocked = PlayerPrefs.GetInt(PrefStrings.PREF_UNLOCKED);
        int level = PlayerPrefs.GetInt(PrefStrings.PREF_LEVEL);
        // Unlock progress only moves forward: beating level 3 with 2 unlocked raises it to 3, but
        // replaying level 1 leaves it alone.
        if (level >= unlocked) {
          PlayerPrefs.SetInt(PrefStrings.PREF_UNLOCKED, level);
        }
        // Clear the game save
        PlayerPrefs.DeleteKey(PrefStrings.PREF_SAVE_LEVEL + level);

        int nextLevel = level + 1;
        // The next level is clamped to the last level, so winning the final level keeps it
        // selected.
        if (nextLevel > MainMenu.LEVEL_COUNT) {
          nextLevel = MainMenu.LEVEL_COUNT;
        }
        PlayerPrefs.SetInt(PrefStrings.PREF_LEVEL, nextLevel);
        PlayerPrefs.SetInt(PrefStrings.PREF_LEVEL_OUTRO, level);
      }
    }


    StartCoroutine(DoPaperRoll());
  }

  /// <summary>
  /// Computes the campaign victory score. Example: maxDays 5 gives 20000, and winning at currentDay
  /// 2 leaves 14000 day points. With 30 troops at 10 each (300) and difficulty 1 (multiplier 2),
  /// the total is (14000 + 300) * 2 = 28600. The per-level best score and its day are saved only
  /// when beaten.
  /// </summary>
  private void SetWinStats() {
    WIN_DAY_MAX = LevelSetup.instance.maxDays * 4000;
    winPointsDay = WIN_DAY_MAX - (currentDay * WIN_DAY_DECREMENT);
    // Long games can push the day points below zero, so they are floored at 0.
    if (winPointsDay < 0) {
      winPointsDay = 0;
    }
    winTroops = player1.PlayerTotalTroops();
    winTroopsBonus = winTroops * WIN_TROOPS_POINTS;
    int difficulty = PlayerPrefs.GetInt(PrefStrings.PREF_DIFFICULTY);
    winMultiplier = difficulty + 1;
    winTotal = (winPointsDay + winTroopsBonus) * winMultiplier;

    int level = PlayerPrefs.GetInt(PrefStrings.PREF_LEVEL);
    string saveScoreStr = PrefStrings.PREF_SAVE_SCORE + level;
    string saveDaysStr = PrefStrings.PREF_SAVE_DAYS + level;

    winAllTimeScore = PlayerPrefs.GetInt(saveScoreStr);
    if (winTotal > winAllTimeScore) {
      winAllTimeScore = winTotal;
      PlayerPrefs.SetInt(saveScoreStr, winAllTimeScore);
      PlayerPrefs.SetInt(saveDaysStr, currentDay + 1);
    }
  }

  private int WIN_DAY_MAX;

  private int WIN_TROOPS_POINTS = 10;
  private int WIN_DAY_DECREMENT = 3000;

  private int winPointsDay;
  private int winTroops;
  private int winTroopsBonus;
  private int winMultiplier = 1;
  private int winTotal;
  private int winAllTimeScore;

  public GameObject upgradeSound;

  /// <summary>
  /// Waits 3.5 s after game over, rolls out the paper, and after a further PAPER_WAIT_TIME fades in
  /// the result screen that OnGUI draws once showGameOverMessage is set.
  /// </summary>
  private IEnumerator DoPaperRoll() {
    yield return new WaitForSeconds(3.5f);

    paperRoll.gameObject.SetActiveRecursively(true);
    paperRoll.StartNight();
    yield return new WaitForSeconds(PAPER_WAIT_TIME);

    reportEffects.FadeIn(2);

    startingPaperAnim = false;
    showGameOverMessage = true;
  }

  public virtual void PlayMusic() {
    // Music plays only when the system music setting is on.
    if (SystemManager.GetMusic()) {
      gameMusic.audio.Play();
    }
  }

  public virtual void StopMusic() {
    // pause music
    if (gameMusic.audio.isPlaying) {
      gameMusic.audio.Pause();
    }
  }

  public virtual void PlayUpgradeSound() {
    SystemManager.PlaySoundFX(upgradeSound);
  }

  public virtual void SaveGame() {
    int difficulty = PlayerPrefs.GetInt(PrefStrings.PREF_DIFFICULTY);
    // Format: difficulty:day:player reinforcements:AI reinforcements:castle count:, followed by
    // one id,player,soldiers,level: record per castle, for example 1:2:10:12:2:0,1,15,2:1,2,8,1:.
    string save = difficulty + ":" + currentDay + ":" + player1.GetReinforcementBeforeDayCount() + ":" + playerAI.GetReinforcementBeforeDayCount() + ":" + Castle.allCastles.length + ":";
    for (int i = 0; i < Castle.allCastles.length; i++) {
      Castle castle = (Castle)Castle.allCastles[i];
      int playerId = castle.GetPlayerID();
      string saveCastle = castle.castleID + "," + playerId + "," + castle.GetSoldierCount() + "," + castle.GetCastleLevel();
      save += saveCastle + ":";
    }

    int level = PlayerPrefs.GetInt(PrefStrings.PREF_LEVEL);
    // One save slot per level, keyed by PREF_SAVE_LEVEL followed by the level number.
    PlayerPrefs.SetString(PrefStrings.PREF_SAVE_LEVEL + level, save);
  }

  public virtual IEnumerator LoadSkirmish() {
    int playSkirmish = PlayerPrefs.GetInt(PrefStrings.PREF_PLAY_SKIRMISH);
    if (playSkirmish > 0) {
      // Yielding a plain value from a Unity coroutine waits one frame, not three seconds.
      yield return 3;

      int skirmishDays = PlayerPrefs.GetInt(PrefStrings.PREF_SKIRMISH_DAYS);
      int yourTroops = PlayerPrefs.GetInt(PrefStrings.PREF_SKIRMISH_YOUR_TROOPS);
      int enemyTroops = PlayerPrefs.GetInt(PrefStrings.PREF_SKIRMISH_ENEMY_TROOPS);

      LevelSetup.instance.maxDays = skirmishDays;
      SetSkirmishTroops(PlayerManager.GetPlayer(ePlayerType.PLAYER1), yourTroops);
      SetSkirmishTroops(PlayerManager.GetPlayer(ePlayerType.AI), enemyTroops);
    }
  }

  /// <summary>
  /// Gives one player troopCount soldiers. It zeroes every castle the player owns, and for player1
  /// it also claims any other castle flagged with sendTroopsHereImmediately as its home base. Each
  /// home base gets 20 soldiers, and the rest go out in chunks of up to 20 to random owned castles.
  /// Any castle left empty is released.
  /// </summary>
  private void SetSkirmishTroops(CastlePlayer castlePlayer, int troopCount) {
    int remainingTroops = troopCount;
    int maxStart = 20;

    Castle tmpCastle = null;
    UnityScript.Lang.Array castles = new UnityScript.Lang.Array();

    // go through all castles and set to 0 for castles that the player controles,
    // and get home castle
    for (int i = 0; i < Castle.allCastles.length; i++) {
      tmpCastle = (Castle)Castle.allCastles[i];
      if (tmpCastle.playerControl == castlePlayer) {
        castles.Add(tmpCastle);
        tmpCastle.SetSoldierCount(0);
      } else if (castlePlayer == player1 && tmpCastle.sendTroopsHereImmediately > 0) {
        // Assign a neutral castle to main player for the purposes of the skirmish
        tmpCastle.playerControl = castlePlayer;
        tmpCastle.sendTroopsHereImmediately = 0;
        castlePlayer.SetHomeBase(tmpCastle);
        castles.Add(tmpCastle);

        tmpCastle.SetSoldierCount(0);
      }
    }

    // set castles
    for (int i = 0; i < castles.length; i++) {
      tmpCastle = (Castle)castles[i];
      if (tmpCastle.isHomeBase) {
        tmpCastle.SetSoldierCount(maxStart);
        // With fewer than 20 troops the remainder goes negative; the home base still gets 20 and
        // the loop below is skipped.
        remainingTroops -= maxStart;
      }
    }

    // Example: 65 troops with one home base leaves 45, spread as 20, 20 and 5 to castles picked at
    // random; Random.Range with ints excludes the upper bound.
    while (remainingTroops > 0) {
      // randomly distribute troops
      int sendNum = maxStart;
      if (remainingTroops < sendNum) {
        sendNum = remainingTroops;
      }
      int randindex = UnityEngine.Random.Range(0, castles.length);
      tmpCastle = (Castle)castles[randindex];


      int cCnt = tmpCastle.GetSoldierCount();
      cCnt += sendNum;
      tmpCastle.SetSoldierCount(cCnt);

      remainingTroops -= sendNum;
    }

    // clear any castles that don't have troops
    for (int i = 0; i < castles.length; i++) {
      tmpCastle = (Castle)castles[i];
      if (tmpCastle.GetSoldierCount() <= 0) {
        tmpCastle.playerControl = null;
      }
    }
  }

  public virtual IEnumerator LoadSavedGame() {
    yield return 3;

    int level = PlayerPrefs.GetInt(PrefStrings.PREF_LEVEL);
    string save = PlayerPrefs.GetString(PrefStrings.PREF_SAVE_LEVEL + level);

    // A missing key reads back as an empty string, so without a save the fresh-start path runs.
    if (save.Length > 1) {
      // Makes the morning screen show the continue button and day number.
      fromSave = true;
      yield return 2;
      
      string[] strData;
      // Indexing the string with [0] yields the ':' char for Split; each castle record is split
      // again on ','.
      strData = save.Split(":"[0]);
      int diff = UnityBuiltins.parseInt(strData[SAVE_DIFFICULTY_INDEX]);
      currentDay = UnityBuiltins.parseInt(strData[SAVE_DAY_INDEX]);
      int savePlayer1 = UnityBuiltins.parseInt(strData[SAVE_PLAYER_REINFORCE]);
      int saveAI = UnityBuiltins.parseInt(strData[SAVE_AI_REINFORCE]);
      player1.SetReinforcementsFromSave(savePlayer1);
      playerAI.SetReinforcementsFromSave(saveAI);
      int saveCastleCount = UnityBuiltins.parseInt(strData[SAVE_CASTLE_INDEX]);
      for (int i = 0; i < saveCastleCount; i++) {
        string[] castleData;
        // Castle records follow the count field, so record i sits at index SAVE_CASTLE_INDEX + 1 +
        // i.
        castleData = strData[SAVE_CASTLE_INDEX + 1 + i].Split(","[0]);
        int cId = UnityBuiltins.parseInt(castleData[0]);
        int cPlayer = UnityBuiltins.parseInt(castleData[1]);
        int cSoldiers = UnityBuiltins.parseInt(castleData[2]);
        int cCastleLevel = UnityBuiltins.parseInt(castleData[3]);
        SetCastleData(cId, cPlayer, cSoldiers, cCastleLevel);
      }
      // Runs only after every castle has its owner restored, so both players record the castles
      // they hold at the start of the day.
      player1.SetDayStartCastles();
      playerAI.SetDayStartCastles();

      // Restarts the timed sends for the resumed day, which a fresh game's first day does not get.
      nextSendTime = SEND_MORNING;
    }
  }

  /// <summary>
  /// Finds the first castle with the matching id, restores its owner, soldiers and level, then
  /// refreshes its model and flag. An id with no match is skipped.
  /// </summary>
  private void SetCastleData(int castleId, int castlePlayer, int soldierCount, int castleLevel) {
    for (int i = 0; i < Castle.allCastles.length; i++) {
      Castle castle = (Castle)Castle.allCastles[i];
      if (castle.castleID == castleId) {
        castle.SetPlayerID(castlePlayer);
        castle.SetSoldierCount(soldierCount);
        castle.SetCastleLevel(castleLevel);
        castle.LoadCastlePrefab();
        castle.UpdateFlagColor(false);
        castle.SetFlagNumber();
        break;
      }
    }
  }

  public virtual bool CanRotateWorld() {
    // Rotation is allowed during the day and the morning screen, and at night only until the recap
    // button is pressed.
    return (!nightTime || nightWait);
  }

}
