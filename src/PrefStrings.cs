/*
 * Collects sixteen short key strings in public static fields so other code can refer to each key
 * by field name rather than repeating the literal.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class PrefStrings : MonoBehaviour
{
	public static string PREF_LEVEL = "level";
	public static string PREF_LEVEL_OUTRO = "lout";
	public static string PREF_DIFFICULTY = "diff";
	public static string PREF_DO_INTRO = "doIntro";
	public static string PREF_UNLOCKED = "unlock";
	public static string PREF_TUTORIAL_VIEWED = "tutview";
	/// <summary>
	/// Each field holds a distinct literal; two fields sharing one would collide wherever the keys
	/// are used.
	/// </summary>
	public static string PREF_SAVE_DAYS = "days";
	public static string PREF_SAVE_SCORE = "score";
	public static string PREF_SAVE_LEVEL = "svLvl";
	public static string PREF_MENU_TO_LEVEL = "tolsel";
	public static string PREF_SKIRMISH_LEVEL = "skirmLev";
	public static string PREF_SKIRMISH_DAYS = "skirmDays";
	public static string PREF_SKIRMISH_YOUR_TROOPS = "skirmYou";
	public static string PREF_SKIRMISH_ENEMY_TROOPS = "skirmEnemy";
	public static string PREF_PLAY_SKIRMISH = "playSkirm";
	public static string PREF_SENSITIVITY = "globeSense";

} // end Classs
