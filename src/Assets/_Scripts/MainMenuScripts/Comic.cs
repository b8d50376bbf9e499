/*
 * Shows one comic page between the menu and a level. The PREF_DO_INTRO flag picks the intro or
 * outro set, and a level index read from prefs picks both the image and the dialog string id.
 * OnGUI draws the frame, image and localized text with a Next button, plus a Back button on
 * intros. Next on an intro waits for a fade in and out through a loading screen and then loads
 * game_level; otherwise it returns to main_menu. The GUIEffects alpha is advanced only by the
 * BeginEffects call inside OnGUI, and both coroutines depend on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class Comic : MonoBehaviour
{
	public Texture2D loadImg;
	public GUIStyle textStyle;
	public GUIStyle smTextStyle;
	public Texture2D fadeImg;
	
	private Rect textRect;
	private Rect nextRect;
	private Rect backRect;
	private bool loading;

	private int level;
	private int outroLevel;
	private GUIEffects fadeEffect;
	/// <summary>
	/// StringTable ids indexed by level 0–12; slots 0 and 1 both hold the level-1 text.
	/// </summary>
	private static int[] dialogStr = new int[13];
	
	public Texture2D[] introImg;
	public Texture2D[] outroImg;
	public Texture2D frameImg;
	
	private bool isIntro;
	private Texture2D comicImg;
	
	public GUIStyle nextButton;
	public GUIStyle backButton;
	private int bottomButtonOffset = 20;
	private int sideButtonOffset = 20;
	private GUIStyle txtStyle;

    public virtual void Awake ()
	{
		// Skips GUILayout handling for OnGUI; only absolute GUI calls are used here.
		useGUILayout = false;
	}

    public virtual void Start ()
	{
		txtStyle = textStyle;
		isIntro = PlayerPrefs.GetInt (PrefStrings.PREF_DO_INTRO) == 1;

		if (isIntro) {
			dialogStr[0] = Strings.L1_INTRO;
			dialogStr[1] = Strings.L1_INTRO;
			dialogStr[2] = Strings.L2_INTRO;
			dialogStr[3] = Strings.L3_INTRO;
			dialogStr[4] = Strings.L4_INTRO;
			dialogStr[5] = Strings.L5_INTRO;
			dialogStr[6] = Strings.L6_INTRO;
			dialogStr[7] = Strings.L7_INTRO;
			dialogStr[8] = Strings.L8_INTRO;
			dialogStr[9] = Strings.L9_INTRO;
			dialogStr[10] = Strings.L10_INTRO;
			dialogStr[11] = Strings.L11_INTRO;
			dialogStr[12] = Strings.L12_INTRO;
		} else {
			dialogStr[0] = Strings.L1_OUTRO;
			dialogStr[1] = Strings.L1_OUTRO;
			dialogStr[2] = Strings.L2_OUTRO;
			dialogStr[3] = Strings.L3_OUTRO;
			dialogStr[4] = Strings.L4_OUTRO;
			dialogStr[5] = Strings.L5_OUTRO;
			dialogStr[6] = Strings.L6_OUTRO;
			dialogStr[7] = Strings.L7_OUTRO;
			dialogStr[8] = Strings.L8_OUTRO;
			dialogStr[9] = Strings.L9_OUTRO;
			dialogStr[10] = Strings.L10_OUTRO;
            dialogStr[11] = Strings.L11_OUTRO;
			dialogStr[12] = Strings.L12_OUTRO;
		}
		fadeEffect = new GUIEffects ();
		fadeEffect.FadeInNow ();

		loading = false;
		level = PlayerPrefs.GetInt (PrefStrings.PREF_LEVEL);
		// Next sits at the bottom-right, 20 px from both edges, sized to its background texture.
		nextRect = new Rect (Screen.width - nextButton.normal.background.width - sideButtonOffset, Screen.height - nextButton.normal.background.height - bottomButtonOffset, nextButton.normal.background.width, nextButton.normal.background.height);
		if( isIntro ) {
			comicImg = introImg[level];
			// A 240×280 box left of and above center; on a 1024×768 screen it starts at (362,
			// 254).
			textRect = new Rect (Screen.width/2-120 - 30, Screen.height/2-70 -70 + 10, 240, 280);
		} else {
			// Outros read the level from a separate pref, and that index drives both outroImg and
			// dialogStr.
			level = PlayerPrefs.GetInt (PrefStrings.PREF_LEVEL_OUTRO);
			comicImg = outroImg[level];
			textRect = new Rect (Screen.width/2-120 - 30 + 82, Screen.height/2-70 -70 + 10, 240, 280);

			// Outro levels 12 and 6 use the smaller text style.
			if(level == 12 || level == 6) {
				txtStyle = smTextStyle;
			}
		}
		
        backRect = new Rect (sideButtonOffset, Screen.height - backButton.normal.background.height - bottomButtonOffset, backButton.normal.background.width, backButton.normal.background.height);

		StartCoroutine (StartFade ());
	}
	
	/// <summary>
	/// Waits a frame, forces full alpha, waits again, then fades out at speed 2, which takes 0.5 s
	/// of accumulated deltaTime.
	/// </summary>
	private IEnumerator StartFade ()
	{
		yield return null;
	
		fadeEffect.FadeInNow ();
	
		yield return null;
	
		fadeEffect.FadeOut (2);

	}
	
	public virtual void OnGUI ()
	{
		if (loading) {
			GUI.DrawTexture(new Rect (0,0, Screen.width, Screen.height), fadeImg);	
			GUI.DrawTexture(new Rect (Screen.width/2-loadImg.width/2, Screen.height/2-loadImg.height/2, loadImg.width, loadImg.height), loadImg);	
		} else {
			GUI.DrawTexture(new Rect (Screen.width/2-frameImg.width/2, Screen.height/2-frameImg.height/2, frameImg.width, frameImg.height), frameImg);	
			GUI.DrawTexture(new Rect (Screen.width/2-comicImg.width/2, Screen.height/2-comicImg.height/2, comicImg.width, comicImg.height), comicImg);

            // level must be 0–12 to index dialogStr.
            GUI.Label(textRect, StringTable.Get(dialogStr[level]), txtStyle);

			if (GUI.Button (nextRect, string.Empty, nextButton)) {
				GameSounds.instance.ButtonSound ();
				if (this.isIntro) {
					StartCoroutine (LoadGame ());
				} else {
					LoadMenu ();
				}
			}

			if (this.isIntro)
			if (GUI.Button (backRect, string.Empty, backButton)) {
				GameSounds.instance.ButtonSound ();
				LoadMenu ();
			}
		}
	
		// Each OnGUI call advances guiAlpha here, which the loops in LoadGame wait on.
		fadeEffect.BeginEffects();
	
		if (fadeEffect.IsVisible()) {
		}
		fadeEffect.EndEffects();
	}

	private void LoadMenu ()
	{
		PlayerPrefs.SetInt (PrefStrings.PREF_MENU_TO_LEVEL, 1);
		Application.LoadLevel ("main_menu");
	}
	
	private IEnumerator LoadGame ()
	{
		// Fade screen
		fadeEffect.FadeIn (2);
		// Exact comparison works because BeginEffects clamps alpha to exactly 1 or 0.
		while (fadeEffect.guiAlpha != 1)
		      yield return null;
		
		loading = true;
		yield return null;
		fadeEffect.FadeOut (2);
		
		while (fadeEffect.guiAlpha != 0)
		      yield return null;

		// Forces a garbage collection before the next scene loads.
		GC.Collect();

		Application.LoadLevel ("game_level");
	}
}
