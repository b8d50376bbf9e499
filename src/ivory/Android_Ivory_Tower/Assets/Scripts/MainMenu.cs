/*
 * Runs the title screen as an immediate-mode GUI state machine. The menu field picks what OnGUI
 * draws: the main buttons, level select, skirmish setup or tutorial images. The subMenu field
 * picks an options or help overlay drawn on top of that. Screen changes go through coroutines that
 * fade the buttonEffects group out, swap the state and fade it back in, while buttonsOn drops
 * clicks during logo and scroll animations. Progress, difficulty, high scores, save slots and
 * skirmish settings are kept in PlayerPrefs. Starting play fades fadeEffects to opaque, sets
 * PlayerPrefs flags and loads another scene.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MainMenu : MonoBehaviour
{
	public GUIStyle playButton;
	public GUIStyle playSkirmish;
	public GUIStyle playCampain;

	/// <summary>
	/// Computed once in Start from the button background sizes, so these rectangles do not follow
	/// later screen size changes.
	/// </summary>
	Rect playButtonRect;
	Rect playCampainRect;
	Rect playSkirmishRect;

	public Transform logoStartUpPosition;
	public Transform logoStartPosition;
	public Transform logoEndPosition;
	public GameObject mainMenuLogoPrefab;

	/// <summary>
	/// Clone of the logo prefab made in Start. ListenForLogoAnim replays its intro clip, and
	/// MoveLogo slides it between logoStartPosition and logoEndPosition.
	/// </summary>
	GameObject logoObject;

	public GameObject scrollObjectPrefab;
	/// <summary>
	/// Paper scroll component of the instantiated prefab. DoPlayScroll activates it before a
	/// forward play and deactivates it after a backward play.
	/// </summary>
	TimelinePaper scrollObject;

	Animation logoAnimation;

	/// <summary>
	/// Gate for click handling, false while the intro logo animation, a scroll play or the
	/// half-second ShowSubMenu lock runs. Buttons are still drawn while it is false; only their
	/// actions are skipped.
	/// </summary>
	bool buttonsOn;

	/// <summary>
	/// Fade group around the whole current screen in OnGUI. GotoMenu waits until it is invisible
	/// before switching menu.
	/// </summary>
	GUIEffects buttonEffects = new GUIEffects();

	eMainMenu menu;

	/// <summary>
	/// Full-screen overlay drawn last in OnGUI. StartGame and LoadSkirmish wait for its guiAlpha to
	/// reach 1 before loading a scene.
	/// </summary>
	GUIEffects fadeEffects = new GUIEffects();
	public Texture2D fadeImg;

	GUIEffects subMenuEffects = new GUIEffects();
	public Texture2D submenuFrame;
	public GUIStyle submenuStyle;
	/// <summary>
	/// Overlay chosen by the options and help buttons. It is drawn only while subMenuEffects is
	/// visible, and Update scrolls help text only when this is HELP and menu is MAIN_MENU.
	/// </summary>
	eSubMenu subMenu;

	public ParticleEmitter fireParticles;

	public ScreenScroll screenScroll;

	public Texture2D levelSelectFrame;
	public Texture2D[] levelLogo;
	public GUIStyle levelTitleStyle;
	public GUIStyle chapterTitleStyle;
	/// <summary>
	/// Sizes levelTitles and chapterTitles. DrawLevelSelect loops over levelLogo.Length instead, so
	/// those arrays must be at least as long as levelLogo.
	/// </summary>
	public static int LEVEL_COUNT = 12;
	int[] levelTitles;
	string[] chapterTitles;

	public GUIStyle homeButton;
	Rect homeButtonRect;

	public Texture2D lockedLogo;

	public GUIStyle resumeButton;
	public GUIStyle replayButton;
	public Texture2D[] difficultyTabsSelected;
	public Texture2D[] difficultyTabsUnselected;
	public GUIStyle diffStyle;
	public int difficulty;

	public GUIStyle leaderButton;
	public GUIStyle optionsButton;
	public GUIStyle helpButton;
	public GUIStyle quitButton;
	public GUIStyle moreGamesButton;

	public ScreenScroll helpScreenScroll;
	/// <summary>
	/// Height given to the help label. Update limits helpOffset to this minus 180, which is 530
	/// pixels.
	/// </summary>
	public static int MAX_HELP_SCROLL = 710;
	float helpOffset;

	public GUIStyle backButton;
	public GUIStyle nextButton;

	public Rect quitRect;

	public GameObject menuMusic;

	public GUIStyle toggleStyle;
	public GUIStyle labelStyle;
	public GUIStyle labelCenterStyle;
	public GUIStyle resetButton;
	public GUIStyle yesButton;
	public GUIStyle noButton;

	/// <summary>
	/// Highest open level index: levels 0 through unlocked are playable, so 0 opens only the first.
	/// Level select compares it against scroll bounds and replay buttons, and skirmish compares it
	/// against map locks.
	/// </summary>
	int unlocked;

	GUIEffects levelButtonsEffects = new GUIEffects();

	bool difficultyChangeAsk;

	/// <summary>
	/// True while the continue/new-game dialog for a saved level is up. It freezes level scrolling
	/// in Update, blocks the difficulty tabs and hides the home button.
	/// </summary>
	bool playSavedAsk;
	GUIEffects playSavedEffects = new GUIEffects();
	public GUIStyle continueSavedButton;
	public GUIStyle newGameButton;

	/// <summary>
	/// logoOffset is the horizontal shift in pixels of the level logo row and is zero or negative.
	/// targetPos is the snap position the row eases to once dragging stops. Levels sit
	/// LEVEL_OFFSET_X apart, so index 3 snaps to -525.
	/// </summary>
	float logoOffset;
	float targetPos;

	float LEVEL_OFFSET_X = 175;

	/// <summary>
	/// Zero-based selected level. PREF_LEVEL stores it plus one.
	/// </summary>
	int buttonLevelIndex;

	public GUIStyle difficultyAskTextStyle;


	Rect viewTutButtonRect;
	public GUIStyle viewTutButton;

	public GUIStyle skirmishFont;
	public GUIStyle skirmishLeftFont;

	public Texture2D[] miniMaps;

	public Texture2D miniMapFrame;
	public Texture2D miniSelectedFrame;

	public GUIStyle sliderBack;
	public GUIStyle sliderButton;
	public Texture2D sliderLeft;
	public Texture2D sliderRight;

	public Texture2D skirmishLockedImg;

	public Texture2D[] tutorial2d;
	public int tutorialIndex;

	public GUIStyle doneButton;

	public GUIStyle miniMapStyle;

	//skirmish game options
	public int skirmish_days = 5;
	/// <summary>
	/// Ranges passed to the three skirmish sliders in DrawSkirmishMenu.
	/// </summary>
	public static int SKIRMISH_DAYS_MIN = 1;
	public static int SKIRMISH_DAYS_MAX = 20;

	public int skirmish_your_troops = 200;
	public static int SKIRMISH_YOUR_TROOPS_MIN = 20;
	public static int SKIRMISH_YOUR_TROOPS_MAX = 1000;

	public int skirmish_enemy_troops = 200;
	public static int SKIRMISH_ENEMY_TROOPS_MIN = 20;
	public static int SKIRMISH_ENEMY_TROOPS_MAX = 1000;

	/// <summary>
	/// Index into miniMaps of the chosen skirmish map, saved as PREF_SKIRMISH_LEVEL.
	/// </summary>
	public int skirmish_level;

	/// <summary>
	/// True while the reset confirmation is shown in options. It is cleared by yes, no or the
	/// submenu back button.
	/// </summary>
	public bool showReset;

	/// <summary>
	/// Placeholders that StringTable.Get replaces: CHAPTERNAME takes the chapter number, and
	/// REPLACENUM takes the day count or score.
	/// </summary>
	static string CHAPTERNAME = "<name>";
	static string REPLACENUM = "<num>";

	public void Awake()
	{
		// Every control uses an explicit Rect, so Unity's GUILayout pass before OnGUI is switched
		// off.
		useGUILayout = false;

		//set some defaults
		if( !PlayerPrefs.HasKey( PrefStrings.PREF_SENSITIVITY ) )
			PlayerPrefs.SetInt( PrefStrings.PREF_SENSITIVITY, 50 );
	}
	
	public void Start()
	{
		menu = eMainMenu.MAIN_MENU;

		int sideMargin = 8;
		// The tutorial button sits 80 px above the bottom edge on screens up to 600 px high, and
		// 160 px above it otherwise.
		int viewTutY = Screen.height <= 600 ? 80 : 160;

		buttonsOn = false;
		playButtonRect = new Rect( Screen.width/2 - playButton.normal.background.width/2
		                           , Screen.height - playButton.normal.background.height - 70
		                           , playButton.normal.background.width
		                           , playButton.normal.background.height );

		viewTutButtonRect = new Rect( Screen.width/2 - viewTutButton.normal.background.width/2
		                             , Screen.height - viewTutButton.normal.background.height - viewTutY
		                             , viewTutButton.normal.background.width
		                             , viewTutButton.normal.background.height );
		                          

		// Buttons stack upward from the tutorial button with 8 px gaps. Example: screen height
		// 800, tutorial height 60 gives y 580. A 50 px skirmish button then gets 580-50-8=522, and
		// a 50 px campaign button gets 522-50-8=464.
		playSkirmishRect = new Rect( Screen.width/2 - playSkirmish.normal.background.width/2
		                            , viewTutButtonRect.y - playSkirmish.normal.background.height - sideMargin
		                            , playSkirmish.normal.background.width
		                            , playSkirmish.normal.background.height );

		playCampainRect = new Rect( Screen.width/2 - playCampain.normal.background.width/2
		                           , viewTutButtonRect.y - playCampain.normal.background.height - sideMargin - playSkirmish.normal.background.height - sideMargin
		                           , playCampain.normal.background.width
		                           , playCampain.normal.background.height );

		// Quit sits in the bottom-right corner with a 4 px margin.
		quitRect = new Rect( Screen.width - quitButton.normal.background.width - 4
		                   , Screen.height - quitButton.normal.background.height - 4
		                   , quitButton.normal.background.width
		                   , quitButton.normal.background.height );

		homeButtonRect = new Rect( 10
		                         , 40
		                         , homeButton.normal.background.width
		                         , homeButton.normal.background.height );

		//instantiate the logo
		logoObject = (GameObject) Instantiate( mainMenuLogoPrefab );
		logoAnimation = logoObject.animation;
		
		//instantiate the paper object
		GameObject go = (GameObject) Instantiate( scrollObjectPrefab );
		// The scroll object stays hidden until a forward DoPlayScroll shows it.
		scrollObject = (TimelinePaper) go.GetComponent(typeof(TimelinePaper));
		scrollObject.gameObject.SetActiveRecursively( false );

		//level select
		levelTitles = new int[ LEVEL_COUNT ];
		// These are string ids, resolved through StringTable.Get each time the level select draws.
		// Chapter titles are resolved once below.
		levelTitles[0] = Strings.L1_TITLE;
		levelTitles[1] = Strings.L2_TITLE;
		levelTitles[2] = Strings.L3_TITLE;
		levelTitles[3] = Strings.L4_TITLE;
		levelTitles[4] = Strings.L5_TITLE;
		levelTitles[5] = Strings.L6_TITLE;
		levelTitles[6] = Strings.L7_TITLE;
		levelTitles[7] = Strings.L8_TITLE;
		levelTitles[8] = Strings.L9_TITLE;
		levelTitles[9] = Strings.L10_TITLE;
		levelTitles[10] = Strings.L11_TITLE;
		levelTitles[11] = Strings.L12_TITLE;
		
		chapterTitles = new string[ LEVEL_COUNT ];

		// Chapter numbers are one-based: index 0 substitutes "1" for CHAPTERNAME.
		for(int i=0; i< LEVEL_COUNT; i++ )
			chapterTitles[i] = StringTable.Get( Strings.CHAPTER_TITLE, CHAPTERNAME, (i+1) + "" );

		// PlayerPrefs.GetInt returns 0 for a missing key, so a first run starts on difficulty 0.
		difficulty = PlayerPrefs.GetInt( PrefStrings.PREF_DIFFICULTY );
		
		int lastLevel = PlayerPrefs.GetInt( PrefStrings.PREF_LEVEL );
		// PREF_LEVEL is one-based. A missing key gives 0, then -1, which is clamped to index 0.
		buttonLevelIndex = lastLevel - 1;
		if( buttonLevelIndex < 0 ) buttonLevelIndex = 0;
		
		// Both values start equal, so the row opens centered on the last level without easing.
		// Example: lastLevel 4 gives index 3 and offset -525.
		targetPos = logoOffset = buttonLevelIndex * -LEVEL_OFFSET_X;
		
		if( !PlayerPrefs.HasKey( PrefStrings.PREF_UNLOCKED ) )
			PlayerPrefs.SetInt( PrefStrings.PREF_UNLOCKED, 0 );

		unlocked = PlayerPrefs.GetInt( PrefStrings.PREF_UNLOCKED );

		// Every fade group starts hidden; the chosen entry path below fades the right one in.
		buttonEffects.FadeOutNow();
		fadeEffects.FadeOutNow();
		subMenuEffects.FadeOutNow();
		playSavedAsk = false;

		difficultyChangeAsk = false;

		levelButtonsEffects.FadeOutNow();
		playSavedEffects.FadeOutNow();

		PlayMusic();

		//did we just come from skirmish with the play replay button? Go right back into it if yes
		int goSkirmish = PlayerPrefs.GetInt( PrefStrings.PREF_PLAY_SKIRMISH );
		// Cleared at once so the jump straight to skirmish happens for one menu load only.
		// LoadSkirmish sets it to 1 again.
		PlayerPrefs.SetInt( PrefStrings.PREF_PLAY_SKIRMISH, 0 );

		int gotoMenu = PlayerPrefs.GetInt( PrefStrings.PREF_MENU_TO_LEVEL );

		// Returning to skirmish or level select skips the logo intro. The scroll is opened
		// instantly with now=true, which plays no scroll sound, and the fire stops. Otherwise the
		// intro animation runs and turns the buttons on when it finishes.
		if( goSkirmish != 0 )
		{
			fireParticles.emit = false;
			PlayScroll( true, true );
			StartCoroutine( GotoMenu( eMainMenu.SKIRMISH ) );
			levelButtonsEffects.FadeIn( 2 );
		}
		else if( gotoMenu == 1 )
		{
			fireParticles.emit = false;
			PlayScroll( true, true );
			StartCoroutine( GotoMenu( eMainMenu.SELECT_LEVEL ) );
			levelButtonsEffects.FadeIn( 2 );
		}
		else StartCoroutine( ListenForLogoAnim() );

		// Cleared whichever branch ran, so level select is entered directly only once per request.
		PlayerPrefs.SetInt( PrefStrings.PREF_MENU_TO_LEVEL, 0 );

		//skirmish default options
		skirmish_level = PlayerPrefs.GetInt( PrefStrings.PREF_SKIRMISH_LEVEL );

		// Days default to 10 when never saved, replacing the field initializer. A stored value of
		// 0 or less is raised to 1.
		if(!PlayerPrefs.HasKey( PrefStrings.PREF_SKIRMISH_DAYS ) )
		    skirmish_days = 10;
		else skirmish_days = PlayerPrefs.GetInt( PrefStrings.PREF_SKIRMISH_DAYS );		

		if( skirmish_days <= 0 ) skirmish_days = 1;

		// Troop counts default to 200 when never saved.
		if( PlayerPrefs.HasKey( PrefStrings.PREF_SKIRMISH_YOUR_TROOPS ) )
			skirmish_your_troops = PlayerPrefs.GetInt( PrefStrings.PREF_SKIRMISH_YOUR_TROOPS );
		else skirmish_your_troops = 200;

		if( PlayerPrefs.HasKey( PrefStrings.PREF_SKIRMISH_ENEMY_TROOPS ) )
			skirmish_enemy_troops = PlayerPrefs.GetInt( PrefStrings.PREF_SKIRMISH_ENEMY_TROOPS );
		else skirmish_enemy_troops = 200;
	}

	public void PlayMusic()
	{
		// Music is started only when it is enabled and not already playing, so calling this again
		// does not restart the track. It is stopped when disabled.
		if( SystemManager.GetMusic() )
		{
			if(!menuMusic.audio.isPlaying )
				menuMusic.audio.Play();
		}
		else menuMusic.audio.Stop();
	}

	public System.Collections.IEnumerator ListenForLogoAnim()
	{
		// The logo is made inactive for one frame, reset to the start-up position and then
		// reactivated before its clip plays from the start.
		logoObject.gameObject.active = false;
		logoAnimation.Stop();
		logoObject.transform.position = logoStartUpPosition.position;
		yield return null;
		logoObject.gameObject.active = true;
		logoAnimation.Play();

		// Buttons stay faded and disabled until the clip ends.
		while( logoAnimation.isPlaying )
			yield return null;

		buttonEffects.FadeIn( 2 );
		buttonsOn = true;
	}
	
	/// <summary>
	/// Draw order matters: screen contents inside buttonEffects come first, then the submenu
	/// overlay, then the full-screen fade last, so the fade covers everything before a scene load.
	/// </summary>
	public void OnGUI()
	{
		buttonEffects.BeginEffects();
		if( buttonEffects.IsVisible() )
		{
			if( menu == eMainMenu.MAIN_MENU )
			{
				DrawMainMenu();
				// GUI.Button is evaluated before buttonsOn, so the button is still processed, but
				// its action runs only when buttonsOn is true.
				if( GUI.Button( playCampainRect, "", playCampain ) && buttonsOn )
				{
					GameSounds.instance.ButtonSound();
					fireParticles.emit = false;
					// The scroll opens with sound and the logo slides away. GotoMenu then swaps to
					// level select once the current buttons have faded out.
					PlayScroll( true, false );
					StartCoroutine( GotoMenu( eMainMenu.SELECT_LEVEL ) );
					levelButtonsEffects.FadeIn( 2 );
				}
				if( GUI.Button( playSkirmishRect, "", playSkirmish ) && buttonsOn )
				{
					GameSounds.instance.ButtonSound();
					fireParticles.emit = false;
					PlayScroll( true, false );
					StartCoroutine( GotoMenu( eMainMenu.SKIRMISH ) );
					levelButtonsEffects.FadeIn( 2 );
				}
				if( GUI.Button( viewTutButtonRect, "", viewTutButton ) && buttonsOn )
				{
					GameSounds.instance.ButtonSound();
					// The tutorial screen does not check buttonsOn, and the home button returns
					// straight to MAIN_MENU without a fade.
					tutorialIndex = 0;

					menu = eMainMenu.TUTORIAL_IMG;
				}
			}
			else if( menu == eMainMenu.SELECT_LEVEL ) DrawLevelSelect();
			else if( menu == eMainMenu.SKIRMISH ) DrawSkirmishMenu();
			else if( menu == eMainMenu.TUTORIAL_IMG )
			{
				GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), tutorial2d[tutorialIndex] );

				if( GUI.Button( homeButtonRect, "", homeButton ) )
				{
					GameSounds.instance.ButtonSound();
					menu = eMainMenu.MAIN_MENU;
				}

				// Back is drawn only above index 0 and next only below the last image, which keeps
				// tutorialIndex within 0 to tutorial2d.Length-1.
				if( tutorialIndex > 0 )
				{
					if( GUI.Button( new Rect(0, Screen.height - backButton.normal.background.height, backButton.normal.background.width, backButton.normal.background.height),
					               "", backButton))
					{
						GameSounds.instance.ButtonSound();
						tutorialIndex--;
					}
				}
				if( tutorialIndex < tutorial2d.Length -1 )
				{
					Rect nRect = new Rect( Screen.width - nextButton.normal.background.width, Screen.height - nextButton.normal.background.height, nextButton.normal.background.width, nextButton.normal.background.height);

					if(GUI.Button( nRect, "", nextButton))
					{
						GameSounds.instance.ButtonSound();
						tutorialIndex++;
					}
				}

			}
		}
		buttonEffects.EndEffects();
		
		DrawSubmenu();
		
		fadeEffects.BeginEffects();
		if( fadeEffects.IsVisible() )
			GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), fadeImg );
		fadeEffects.EndEffects();
	}

	/// <summary>
	/// Wrapper so OnGUI handlers can start the scroll without yielding.
	/// </summary>
	void PlayScroll( bool playForward, bool now )
	{
		StartCoroutine(DoPlayScroll(playForward, now));
	}

	/// <summary>
	/// Clicks are disabled for the whole scroll play. A forward play shows the scroll object before
	/// playing it; a backward play hides it only after the scroll coroutine has finished.
	/// </summary>
	System.Collections.IEnumerator DoPlayScroll( bool playForward, bool now )
	{
		buttonsOn = false;
		if( playForward )
		{
			if(!now )
				GameSounds.instance.ScrollSound();
			StartCoroutine( MoveLogo(true) );
			scrollObject.gameObject.SetActiveRecursively( true );
		}
		else StartCoroutine( MoveLogo(false) );

		// Waits for the scroll object's own coroutine to finish. The logo movement started above
		// runs alongside it.
		yield return StartCoroutine( scrollObject.PlayScroll( playForward, now ) );
		
		if( !playForward ) scrollObject.gameObject.SetActiveRecursively( false );
		
		buttonsOn = true;
	}

	/// <summary>
	/// The menu value changes only after buttonEffects is fully invisible, so the new screen never
	/// appears mid-fade.
	/// </summary>
	System.Collections.IEnumerator GotoMenu( eMainMenu newMenu )
	{
		buttonEffects.FadeOut( 2 );
		while( buttonEffects.IsVisible() )
			yield return null;
		menu = newMenu;
		buttonEffects.FadeIn( 2 );
	}

	/// <summary>
	/// Called with true on a forward scroll, moving the logo from logoStartPosition to
	/// logoEndPosition. With false the ends swap and the move starts after a 0.6 s delay.
	/// </summary>
	System.Collections.IEnumerator MoveLogo( bool back )
	{
		Transform startPos = logoStartPosition;
		Transform endPos = logoEndPosition;
		
		if( !back )
		{
			endPos = logoStartPosition;
			startPos = logoEndPosition;
			yield return new WaitForSeconds(0.6f);
		}
		
		float myTime = 0;
		// myTime grows by 4 per second, so the slide takes about 0.25 s. The loop exits just past
		// 1, and the final assignment snaps the logo exactly onto the end point.
		while( myTime <= 1 )
		{
			logoObject.transform.position = Vector3.Lerp( startPos.position, endPos.position, myTime );
			yield return null;
			myTime += Time.deltaTime * 4;
		}
		logoObject.transform.position = endPos.position;
	}

	public void Update()
	{
		if( menu == eMainMenu.SELECT_LEVEL )
		{
			if( !playSavedAsk )
			{
				// Drag input accumulates directly into the row offset every frame.
				logoOffset += screenScroll.horizInput;
				
				// Once the stick is released and the input is below 0.5, the row eases toward
				// targetPos, which DrawLevelSelect picks.
				if( !screenScroll.rightStickDown && Mathf.Abs(screenScroll.horizInput) < 0.5f )
					logoOffset = Mathf.Lerp( logoOffset, targetPos, Time.deltaTime * 10 );
				
				// Left scroll bound. Example: unlocked 4 gives -700. With every level open it
				// moves half a slot back to -2012.5.
				float lastButton = -LEVEL_OFFSET_X * unlocked;
				
				if( unlocked == LEVEL_COUNT ) lastButton += LEVEL_OFFSET_X/2;
				
				// Past either bound the drag input is zeroed. The easing then pulls the row back,
				// because DrawLevelSelect clamps targetPos to an open level.
				if( logoOffset > 0 ) screenScroll.horizInput = 0;
				else if( logoOffset < lastButton )screenScroll.horizInput = 0;
			}
		}
		else if( menu == eMainMenu.MAIN_MENU && subMenu == eSubMenu.HELP )
		{
			helpOffset += helpScreenScroll.vertInput;

			// Local target, separate from the level-select field. -1 marks the text as within
			// range, so no easing happens.
			float targetPos = -1;

			float maxScroll = MAX_HELP_SCROLL - 180;
			
			if( helpOffset < 0 )
			{
				helpScreenScroll.vertInput = 0;
				targetPos = 0;
			}
			else if( helpOffset > maxScroll )
			{
				helpScreenScroll.vertInput = 0;
				targetPos = maxScroll;
			}

			// The text eases back only when it is out of range and screenScroll reports the right
			// stick is not held.
			if( targetPos != -1 && !screenScroll.rightStickDown )
				helpOffset = Mathf.Lerp( helpOffset, targetPos, Time.deltaTime * 10 );
		}
	}

	void DrawMainMenu()
	{
		int totalIconWidth = optionsButton.normal.background.width + helpButton.normal.background.width;
		// Splits the free width into three equal gaps. Example: width 1024 with two 100 px icons
		// gives offset 274, options at x 274, and help at 274+100+274=648.
		int offset = (Screen.width - totalIconWidth)/3;
		int yOffset = 22;
		
		Rect optionsRect = new Rect( offset, Screen.height - optionsButton.normal.background.height - yOffset
		                            , optionsButton.normal.background.width
		                            , optionsButton.normal.background.height );
		
		Rect helpRect = new Rect( optionsRect.x + optionsRect.width + offset, Screen.height - helpButton.normal.background.height - yOffset
		                         , helpButton.normal.background.width
		                         , helpButton.normal.background.height );

		// These buttons do not check buttonsOn here; ShowSubMenu does, and ignores the click while
		// buttonsOn is false.
		if( GUI.Button( optionsRect, "", optionsButton ) )
		{
			subMenu = eSubMenu.OPTIONS;
			StartCoroutine( ShowSubMenu(true) );
		}
		if( GUI.Button( helpRect, "", helpButton ) )
		{
			subMenu = eSubMenu.HELP;
			StartCoroutine( ShowSubMenu(true) );
		}
		
		if( GUI.Button( quitRect, "", quitButton ) )
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// Cross-fades the submenu and the main buttons. It then holds buttonsOn false for 0.5 s so
	/// that another click in that window is ignored.
	/// </summary>
	System.Collections.IEnumerator ShowSubMenu( bool on )
	{
		if( buttonsOn )
		{
			GameSounds.instance.ButtonSound();

			if( on )
			{
				subMenuEffects.FadeIn( 2 );
				buttonEffects.FadeOut( 2 );
			}
			else
			{
				subMenuEffects.FadeOut( 2 );
				buttonEffects.FadeIn( 2 );
			}
			
			buttonsOn = false;
			yield return new WaitForSeconds(0.5f);
			buttonsOn = true;
		}
	}

	/// <summary>
	/// DrawLevelSelect starts this on every GUI pass, and it returns at once when the index is
	/// unchanged. While a fade runs, buttonLevelIndex still holds the old value, so several copies
	/// can wait together; each stores the index it was given, both in the field and one-based in
	/// PREF_LEVEL.
	/// </summary>
	System.Collections.IEnumerator LevelButton( int newLevelIndex )
	{
		if( newLevelIndex != buttonLevelIndex )
		{
			levelButtonsEffects.FadeOut( 5 );
			while( levelButtonsEffects.IsVisible() )
				yield return null;
			buttonLevelIndex = newLevelIndex;
			PlayerPrefs.SetInt( PrefStrings.PREF_LEVEL, buttonLevelIndex+1 );
			levelButtonsEffects.FadeIn( 5 );
		}
	}

	void DrawLevelSelect()
	{
		// The frame is centered on screen and sits 19 px lower.
		Rect frame = new Rect( Screen.width/2 - levelSelectFrame.width/2
		                       , Screen.height/2 - levelSelectFrame.height/2 + 19
		                       , levelSelectFrame.width
			                   , levelSelectFrame.height );
		
		int i;
		int newLevelIndex = 0;
		
		// The first logo is centered and shifted by logoOffset; each later logo is placed
		// LEVEL_OFFSET_X to the right.
		Rect buttonRect = new Rect( Screen.width/2 - levelLogo[0].width/2 + logoOffset
		                            , Screen.height/2 - levelLogo[0].height/2 - 11
		                            , levelLogo[0].width
		                            , levelLogo[0].height );

		
		for( i = 0; i < levelLogo.Length; i++ )
		{
			bool lockLevel = false;
			// Levels above unlocked show lockedLogo and get no titles or scores.
			if( i <= unlocked )
				GUI.DrawTexture( buttonRect, levelLogo[i] );
			else
			{
				GUI.DrawTexture( buttonRect, lockedLogo );
				lockLevel = true;
			}


			if( !lockLevel )
			{
				// Labels are placed relative to the logo: the level title 20 px above, the chapter
				// title 40 px above, days 120 px below the top, and the score 16 px under the
				// days.
				Rect titleRect = buttonRect;

				titleRect.y -= 20;
				GUI.Label( titleRect, StringTable.Get(levelTitles[i]), levelTitleStyle );
				
				titleRect.y -= 20;
				GUI.Label( titleRect, chapterTitles[i], chapterTitleStyle );

				titleRect.y += 160;

				GUI.Label( titleRect, StringTable.Get( Strings.VICTORY_DAYS, REPLACENUM, GetHighscoreDays( i+1 )+""), levelTitleStyle );

				titleRect.y += 16;
				GUI.Label( titleRect, StringTable.Get( Strings.TOP_SCORE, REPLACENUM, GetHighscore( i+1 )+""), levelTitleStyle );

				titleRect.y += 16;
			}
			

			// The last logo whose left edge lies left of screen center becomes the selection,
			// capped at unlocked. Example: width 1280, logo 150, offset -400 gives x values 165,
			// 340, 515 and 690, so index 2 is chosen with target -350.
			if( buttonRect.x < Screen.width/2 )
			{
				int minned = i;
				if( minned > unlocked ) minned = unlocked;
				targetPos = -LEVEL_OFFSET_X * minned;
				newLevelIndex = minned;
			}

			buttonRect.x += LEVEL_OFFSET_X;
		}
		
		StartCoroutine( LevelButton( newLevelIndex ) );

		GUI.DrawTexture( frame, levelSelectFrame );

		levelButtonsEffects.BeginEffects();
		if( levelButtonsEffects.IsVisible() )
		{
			GUIStyle playStyle = playButton;
			// A level below unlocked is already beaten and shows replay. A saved game for the
			// level overrides this with resume.
			if( buttonLevelIndex < unlocked )
				playStyle = replayButton;

			bool saved = false;
			bool difSavedChange = false;
			if( PlayerPrefs.HasKey( PrefStrings.PREF_SAVE_LEVEL + (buttonLevelIndex+1)) )
			{
				playStyle = resumeButton;
				saved = true;

				//check difficulty
				string keyString = PlayerPrefs.GetString( PrefStrings.PREF_SAVE_LEVEL + (buttonLevelIndex+1) );
				string[] split = keyString.Split(new char[] {':'}); 

				if( difficulty != int.Parse( split[ GameUI.SAVE_DIFFICULTY_INDEX ] ) ) difSavedChange = true;
			}

			Rect playRect = new Rect( Screen.width/2 - playStyle.normal.background.width/2
			                        , frame.y + frame.height - playStyle.normal.background.height - 10
			                        , playStyle.normal.background.width
			                        , playStyle.normal.background.height );

			// The play button works only until the saved-game dialog is fully faded in.
			if( playSavedEffects.guiAlpha < 1 )
			{
				if( GUI.Button( playRect, "", playStyle ) )
				{
					GameSounds.instance.ButtonSound();
					
					// With a save, the player is asked to continue or start over. If the save's
					// difficulty differs, the yes/no discard question is asked instead.
					if( saved )
					{
						playSavedAsk = true;
						levelButtonsEffects.FadeOut( 2 );
						playSavedEffects.FadeIn( 2 );

						if( difSavedChange ) difficultyChangeAsk = true;
					}
					else LoadGame( buttonLevelIndex+1, false );
				}
			}
		}
		levelButtonsEffects.EndEffects();

		
		// Difficulty tabs start 95 px left of center, sit side by side by texture width and lie 76
		// px above the logo row.
		int x = Screen.width/2 - 95;

		for( i = 0; i < difficultyTabsSelected.Length; i++ )
		{
			Texture2D img = difficultyTabsUnselected[i];
			
			if( difficulty == i )
				img = difficultyTabsSelected[i];
				
			Rect tabRect = new Rect( x, buttonRect.y - 76, img.width, img.height );
		
			if( GUI.Button( tabRect, img, diffStyle ) && !playSavedAsk )
			{
				GameSounds.instance.ButtonSound();
				difficulty = i;
				PlayerPrefs.SetInt( PrefStrings.PREF_DIFFICULTY, difficulty );
			}

			x += img.width;
		}
		
		//check options
		playSavedEffects.BeginEffects();
		if( playSavedEffects.IsVisible() )
		{
			// Dims the level select behind the dialog.
			if( playSavedAsk ) DrawFade();

			if( difficultyChangeAsk )
			{
				Rect textRect = new Rect( Screen.width/2 - 150, 100, 300, 300 );
				GUI.Label( textRect, StringTable.Get( Strings.DIFFICULTY_CHANGE ), difficultyAskTextStyle );

				Rect yesRect = new Rect( Screen.width/2 - yesButton.normal.background.width - 10
				                        , 200
				                        , yesButton.normal.background.width
				                        , yesButton.normal.background.height );
				
				Rect noRect = new Rect( Screen.width/2 + 10, 200, noButton.normal.background.width, noButton.normal.background.height );

				// Yes deletes this level's save and starts it fresh at the current difficulty. No
				// closes the dialog without changes.
				if( GUI.Button( yesRect, "", yesButton) )
				{
					GameSounds.instance.ButtonSound();
					PlayerPrefs.DeleteKey( PrefStrings.PREF_SAVE_LEVEL + (buttonLevelIndex+1) );
					LoadGame( buttonLevelIndex+1, false );
				}

				if( GUI.Button( noRect, "", noButton ))
				{
					difficultyChangeAsk = false;
					GameSounds.instance.ButtonSound();
					playSavedEffects.FadeOut( 2 );
					levelButtonsEffects.FadeIn( 2 );
					playSavedAsk = false;
				}
			}
			else
			{
				Rect continueRect = new Rect( Screen.width/2 - continueSavedButton.normal.background.width/2
				                             , 280
				                             , continueSavedButton.normal.background.width
				                             , continueSavedButton.normal.background.height );
				
				Rect newRect = new Rect( Screen.width/2 - newGameButton.normal.background.width/2
				                        , 340
				                        , newGameButton.normal.background.width
				                        , newGameButton.normal.background.height );

				// Continue loads the save directly. New game deletes the save first and goes
				// through the comic scene.
				if( GUI.Button( continueRect, "", continueSavedButton ) )
				{
					GameSounds.instance.ButtonSound();
					LoadGame( buttonLevelIndex+1, true );
				}
				
				if( GUI.Button( newRect, "", newGameButton ) )
				{
					GameSounds.instance.ButtonSound();
					PlayerPrefs.DeleteKey( PrefStrings.PREF_SAVE_LEVEL + (buttonLevelIndex+1) );
					LoadGame( buttonLevelIndex+1, false );
				}

				Rect backRect = new Rect( 0, Screen.height - backButton.normal.background.height, backButton.normal.background.width, backButton.normal.background.height );

				if( GUI.Button( backRect, "", backButton ) )
				{
					GameSounds.instance.ButtonSound();
					playSavedEffects.FadeOut( 2 );
					levelButtonsEffects.FadeIn( 2 );
					playSavedAsk = false;
				}
			}
		}
		playSavedEffects.EndEffects();

		// The home button is neither drawn nor clickable while the saved-game dialog is up.
		if( playSavedAsk ) return;
		if( GUI.Button( homeButtonRect, "", homeButton ) && buttonsOn )
		{
			GameSounds.instance.ButtonSound();
			fireParticles.emit = true;
			// The scroll plays backward, fire resumes and the logo returns.
			PlayScroll( false, false );
			StartCoroutine( GotoMenu( eMainMenu.MAIN_MENU ) );
			levelButtonsEffects.FadeOut( 2 );
		}
	}

	void DrawSkirmishMenu()
	{
		// Centers one row holding half the maps with 10 px gaps, using integer math. Example: 12
		// maps of width 100 give (110*12/2)/2=330, so the row starts at 640-330=310 on a 1280 wide
		// screen.
		int miniMapStartX = Screen.width/2 - ( (miniMaps[0].width+10) * miniMaps.Length/2 )/2;
		int miniMapX = miniMapStartX;
		int miniMapY = Screen.width <= 1000 ? 40 : 80;
		
		int i = 0;

		// Two rows of miniMaps.Length/2 maps each; i carries over, so the second row continues at
		// the first row's end index.
		for( int q = 0; q < 2; q++ )
		{
			for( ; i < miniMaps.Length/2 * (q+1); i++ )
			{
				Rect miniMapRect = new Rect( miniMapX, miniMapY, miniMaps[i].width, miniMaps[i].height );
				Rect miniMapFrameRect = new Rect( miniMapX, miniMapY, miniMapFrame.width, miniMapFrame.height );
				
				// Maps follow the same lock rule as campaign levels: index above unlocked shows
				// skirmishLockedImg and cannot be selected.
				if( i <= unlocked )
				{
					GUI.DrawTexture( miniMapRect, miniMaps[i], ScaleMode.StretchToFill, false);
					GUI.DrawTexture( miniMapFrameRect, miniMapFrame );
					
					if( GUI.Button( miniMapRect, "", miniMapStyle ) )
					{
						GameSounds.instance.ButtonSound();
						skirmish_level = i;
						PlayerPrefs.SetInt( PrefStrings.PREF_SKIRMISH_LEVEL, i );
					}
					
					if( i == skirmish_level )
					{
						Rect selectedFrameRect = new Rect( miniMapX - 5, miniMapY - 5, miniSelectedFrame.width, miniSelectedFrame.height );
						GUI.DrawTexture( selectedFrameRect, miniSelectedFrame );
					}
				}
				else GUI.DrawTexture( miniMapRect, skirmishLockedImg );
				
				miniMapX += miniMaps[i].width + 10;
			}

			// The second row is placed one map height plus 10 px below the first.
			if( i < miniMaps.Length )
				miniMapY += miniMaps[i].height + 10;
			
			miniMapX = miniMapStartX;
		}
		
		// Sliders start higher on screens up to 1000 px wide.
		int sliderY = Screen.width <= 1000 ? 300 : 340;

		Rect sliderRect = new Rect( Screen.width/2 - sliderBack.normal.background.width/2
		                           , sliderY
		                           , sliderBack.normal.background.width
		                           , sliderBack.normal.background.height );

		Rect sliderRectR = new Rect( sliderRect.x + sliderRect.width, sliderRect.y, sliderRight.width, sliderRight.height );
		
		GUI.DrawTexture( sliderRectR, sliderRight );
		// The slider returns a float that the cast truncates. The value is written to PlayerPrefs
		// on every GUI pass, so the last setting is kept without a confirm step.
		skirmish_days = (int) GUI.HorizontalSlider( sliderRect, skirmish_days, SKIRMISH_DAYS_MIN, SKIRMISH_DAYS_MAX, sliderBack, sliderButton );
		PlayerPrefs.SetInt( PrefStrings.PREF_SKIRMISH_DAYS, skirmish_days );
		
		Rect sliderTextRect = new Rect( sliderRectR.x + sliderRectR.width + 10, sliderRect.y, 100, sliderRect.height );
		Rect sliderLabelRect = new Rect( 0.0f, sliderRect.y, sliderRect.x -10, sliderRect.height );
		GUI.Label( sliderTextRect, skirmish_days + "", skirmishFont );
		GUI.Label( sliderLabelRect, StringTable.Get( Strings.SKIRMISH_NUM_DAYS ), skirmishLeftFont );

		// Each following slider row is one slider-background height lower.
		sliderRect.y += sliderBack.normal.background.height;
		sliderRectR.y += sliderBack.normal.background.height;

		GUI.DrawTexture( sliderRectR, sliderRight );
		skirmish_your_troops = (int) GUI.HorizontalSlider( sliderRect, skirmish_your_troops, SKIRMISH_YOUR_TROOPS_MIN, SKIRMISH_YOUR_TROOPS_MAX, sliderBack, sliderButton );
		PlayerPrefs.SetInt( PrefStrings.PREF_SKIRMISH_YOUR_TROOPS, skirmish_your_troops );
		
		sliderTextRect.y += sliderBack.normal.background.height;
		sliderLabelRect.y += sliderBack.normal.background.height;
		GUI.Label( sliderTextRect, skirmish_your_troops + "", skirmishFont );
		GUI.Label( sliderLabelRect, StringTable.Get( Strings.SKIRMISH_YOUR_TROOPS ), skirmishLeftFont );

		sliderRect.y += sliderBack.normal.background.height;
		sliderRectR.y += sliderBack.normal.background.height;
		
		GUI.DrawTexture( sliderRectR, sliderRight );
		skirmish_enemy_troops = (int) GUI.HorizontalSlider( sliderRect, skirmish_enemy_troops, SKIRMISH_ENEMY_TROOPS_MIN, SKIRMISH_ENEMY_TROOPS_MAX, sliderBack, sliderButton );
		PlayerPrefs.SetInt( PrefStrings.PREF_SKIRMISH_ENEMY_TROOPS, skirmish_enemy_troops );
		
		sliderTextRect.y += sliderBack.normal.background.height;
		sliderLabelRect.y += sliderBack.normal.background.height;
		GUI.Label( sliderTextRect, skirmish_enemy_troops + "", skirmishFont );
		GUI.Label( sliderLabelRect, StringTable.Get( Strings.SKIRMISH_ENEMY_TROOPS ), skirmishLeftFont );

		Rect skirmishPlayRect = new Rect( Screen.width - playButton.normal.background.width - 20
		                                 , Screen.height - playButton.normal.background.height - 40
		                                 , playButton.normal.background.width
		                                 , playButton.normal.background.height );
		
		// Play stores the map and the skirmish flag, fades out and loads the game scene.
		if( GUI.Button( skirmishPlayRect, "", playButton ) && buttonsOn )
		{
			GameSounds.instance.ButtonSound();
			StartCoroutine( LoadSkirmish( skirmish_level ) );
		}
		
		if( GUI.Button( homeButtonRect, "", homeButton ) && buttonsOn )
		{
			GameSounds.instance.ButtonSound();
			fireParticles.emit = true;
			PlayScroll( false, false );
			StartCoroutine( GotoMenu( eMainMenu.MAIN_MENU ) );
			levelButtonsEffects.FadeOut( 2 );
		}
	}

	/// <summary>
	/// Stores the one-based level for the game scene before fading out.
	/// </summary>
	void LoadGame( int level, bool fromSave )
	{
		PlayerPrefs.SetInt( PrefStrings.PREF_LEVEL, level );

		StartCoroutine( StartGame( fromSave ) );
		
	}

	/// <summary>
	/// Setting PREF_PLAY_SKIRMISH makes the next menu Start jump straight back to skirmish.
	/// </summary>
	System.Collections.IEnumerator LoadSkirmish( int level )
	{
		PlayerPrefs.SetInt( PrefStrings.PREF_SKIRMISH_LEVEL, level );
		PlayerPrefs.SetInt( PrefStrings.PREF_PLAY_SKIRMISH, 1 );
		
		fadeEffects.FadeIn( 2 );	//fade
		while( fadeEffects.guiAlpha < 1f )
			yield return null;
		
		Application.LoadLevel("game_level");
	}

	void DrawSubmenu()
	{
		subMenuEffects.BeginEffects();
		if( subMenuEffects.IsVisible() )
		{
			// The box covers everything except the bottom 35 px, where the back button sits.
			GUI.Box( new Rect( 0, 0, Screen.width, Screen.height - 35 ), "", submenuStyle );

			Rect backRect = new Rect( 0, Screen.height - backButton.normal.background.height, backButton.normal.background.width, backButton.normal.background.height );

			if( GUI.Button( backRect, "", backButton ) )
			{
				StartCoroutine( ShowSubMenu(false) );
				showReset = false;
			}
		}

		// LEADERBOARD and MORE_GAMES draw nothing beyond the box and back button.
		if( subMenuEffects.IsVisible() )
		switch( subMenu )
		{
		case eSubMenu.LEADERBOARD:
			
			break;
			
		case eSubMenu.OPTIONS:

			int yStart = 120;	//options starting y
			int offsetX = Screen.width/2 - 100;

			//first music
			bool musicOn = SystemManager.GetMusic();
			
			Rect musicRect = new Rect( offsetX, yStart, toggleStyle.normal.background.width, toggleStyle.normal.background.height );
			Rect musicTextRect = new Rect( musicRect.x + musicRect.width + 5, musicRect.y, 200, musicRect.height );
			GUI.Label( musicTextRect, StringTable.Get( Strings.MUSIC ), labelStyle );
			bool newMusicOn = GUI.Toggle( musicRect, musicOn, "", toggleStyle );

			// A toggle click shows up as a changed return value. Music is updated and then started
			// or stopped right away.
			if(musicOn != newMusicOn)
			{
				GameSounds.instance.ButtonSound();
				SystemManager.SetMusic( newMusicOn );
				PlayMusic();
			}

			//then sounds
			yStart += 40;

			bool getSoundFX = SystemManager.SoundFX();
			
			Rect soundFXRect = new Rect( offsetX, yStart, toggleStyle.normal.background.width, toggleStyle.normal.background.height );
			Rect soundFXTextRect = new Rect( soundFXRect.x + soundFXRect.width + 5, soundFXRect.y, 200, soundFXRect.height );
			GUI.Label( soundFXTextRect, StringTable.Get( Strings.SOUND_FX ), labelStyle );
			bool newGetSoundFX = GUI.Toggle( soundFXRect, getSoundFX, "", toggleStyle );

			if(getSoundFX != newGetSoundFX)
			{
				SystemManager.SetSoundFX( newGetSoundFX );
				GameSounds.instance.ButtonSound();
			}

			//sensitivity
			yStart += 65;

			// Centered with the right cap texture counted, so the slider and its cap together sit
			// in the middle.
			Rect sensRect = new Rect( Screen.width/2 - sliderBack.normal.background.width/2 - sliderRight.width/2
			                         , yStart
			                         , sliderBack.normal.background.width
			                         , sliderBack.normal.background.height );

			GUI.Label( new Rect( sensRect.x, sensRect.y - 16, 200, 100 ), StringTable.Get( Strings.SCROLL_SENSITIVITY ), labelStyle );

			Rect sliderRectR = new Rect( sensRect.x + sensRect.width, sensRect.y, sliderRight.width, sliderRight.height );
			
			GUI.DrawTexture( sliderRectR, sliderRight );
			// The int preference is read as a float for the 1-100 slider and truncated when
			// stored. Awake gives it a default of 50.
			float sensitivity = PlayerPrefs.GetInt( PrefStrings.PREF_SENSITIVITY );
			sensitivity = GUI.HorizontalSlider( sensRect, sensitivity, 1, 100, sliderBack, sliderButton );
			PlayerPrefs.SetInt( PrefStrings.PREF_SENSITIVITY, (int) sensitivity );

			yStart += 80;

	

			//reset scores

			if( showReset )
			{
				// The confirmation replaces the reset button. The question moves 30 px up and the
				// buttons sit 35 px below it.
				yStart -= 30;
				GUI.Label( new Rect( Screen.width/2 - Screen.width/4, yStart, Screen.width/2, 30 ), StringTable.Get( Strings.ARE_YOU_SURE ), labelCenterStyle );
				yStart += 35;

				if( GUI.Button( new Rect( Screen.width/2 + 10, yStart, noButton.normal.background.width, noButton.normal.background.height ), "", noButton ) )
				{
					showReset = false;
					GameSounds.instance.ButtonSound();
				}
				
				if( GUI.Button( new Rect( Screen.width/2 - yesButton.normal.background.width - 10, yStart, yesButton.normal.background.width, yesButton.normal.background.height ), "", yesButton ) )
				{
					showReset = false;
					ResetPlayerPrefs();
					GameSounds.instance.ButtonSound();
				}
			}
			else if( GUI.Button( new Rect( offsetX, yStart, resetButton.normal.background.width, resetButton.normal.background.height ), "", resetButton ) )
			{
				showReset = true;
				GameSounds.instance.ButtonSound();
			}

			break;
			
		case eSubMenu.HELP:
			
			// The group clips the help text to a 50/40 px inset, and helpOffset moves the 710 px
			// label up inside it.
			GUI.BeginGroup( new Rect(50, 40, Screen.width - 100, Screen.height - 100 ) );
			GUI.Label( new Rect( 0, -helpOffset, Screen.width - 100, MAX_HELP_SCROLL ), StringTable.Get( Strings.HELP_TEXT ) );
			GUI.EndGroup();

			break;
			
		case eSubMenu.MORE_GAMES:
			
			break;
		}


		subMenuEffects.EndEffects();
	}

	/// <summary>
	/// Waits until the overlay is opaque and sets PREF_DO_INTRO. It then loads the game scene for a
	/// resumed save, or the comic scene for a new start.
	/// </summary>
	IEnumerator StartGame( bool fromSave )
	{
		fadeEffects.FadeIn( 2 );	//fade
		while( fadeEffects.guiAlpha < 1f )
			yield return null;
		
		PlayerPrefs.SetInt( PrefStrings.PREF_DO_INTRO, 1 );
		
		if( fromSave )
			Application.LoadLevel("game_level");	//just load the level
		else
			Application.LoadLevel("comic");	//show comic
	}

	/// <summary>
	/// Scores and day counts are stored per one-based level under a key prefix plus the number. A
	/// level never finished reads as 0.
	/// </summary>
	int GetHighscore( int level )
	{
		string key = PrefStrings.PREF_SAVE_SCORE + level;
		return PlayerPrefs.GetInt( key );
	}
	int GetHighscoreDays( int level )
	{
		string key = PrefStrings.PREF_SAVE_DAYS + level;
		return PlayerPrefs.GetInt( key );
	}

	/// <summary>
	/// Every stored preference is erased, and unlocked is reread, which gives 0. The difficulty and
	/// skirmish fields keep their in-memory values until they are next written.
	/// </summary>
	void ResetPlayerPrefs()
	{
		PlayerPrefs.DeleteAll();
		unlocked = PlayerPrefs.GetInt( PrefStrings.PREF_UNLOCKED );
	}

	/// <summary>
	/// Draws fadeImg at 0.6 alpha under whatever color the GUI had, then puts the original alpha
	/// back so later controls are unaffected.
	/// </summary>
	void DrawFade()
	{
		float alpha = GUI.color.a;
		float fadeAlpha = 0.6f;

		Color fadeColor = GUI.color;
		fadeColor.a = fadeAlpha;
		GUI.color = fadeColor;
		GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), fadeImg );
		Color restoreColor = GUI.color;
		restoreColor.a = alpha;
		GUI.color = restoreColor;

	}
}
