/*
 * Keeps one persistent set of strings from a TextAsset split on '|', looked up by index. The first
 * instance survives scene loads and any later copy destroys itself, and the Get overloads
 * substitute placeholders.
 */
using System;
using UnityEngine;

[Serializable]
public class StringTable : MonoBehaviour
{
	public static StringTable instance;

	public TextAsset stringFile;
	private static string[] str;

	public virtual void  Awake ()
	{
		if (!instance) {
			instance = this;
			DontDestroyOnLoad (this);
			// Zero-based: text "A|B|C" makes Get(1) return "B".
			str = stringFile.text.Split ("|"[0]);
			
			// Resets the skirmish flag each time the first instance starts.
			PlayerPrefs.SetInt (PrefStrings.PREF_PLAY_SKIRMISH, 0);
		} else {
			Destroy (gameObject);
		}
	}

	public static string  Get (int id)
	{
		return str[id];
	}

	public static string  Get (int id, string replaceId, string replaceStr)
	{
		string newStr = str[id];
		return newStr.Replace (replaceId, replaceStr);
	}

	public static string  Get (int id, string[] replaceId, string[] replaceStr)
	{
		string newStr = str[id];
		
		// Pairs are matched by index, and each replacement sees earlier replacement output.
		for (int i = 0; i < replaceId.Length; i++)
			newStr = newStr.Replace (replaceId[i], replaceStr[i]);
	
		return newStr;
	}
}
