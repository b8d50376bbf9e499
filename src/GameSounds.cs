/*
 * Sets up a static instance from the first Awake and plays each interface or castle sound by
 * spawning its prefab at the main camera's position.
 */
using UnityEngine;

[System.Serializable]
public class GameSounds : MonoBehaviour
{
	public static GameSounds instance;

	public GameObject buttonSoundPrefab;
	public GameObject scrollSoundPrefab;
	public GameObject scrollUpSoundPrefab;

	public GameObject castleWinSoundPrefab;
	public GameObject casleLoseSoundPrefab;

	public virtual void Awake()
	{
		if (!instance)
			instance = this;
	}

	public virtual void ButtonSound()
	{
		Instantiate(buttonSoundPrefab, Camera.main.transform.position, Quaternion.identity);
	}

	public virtual void ScrollSound()
	{
		Instantiate(scrollSoundPrefab, Camera.main.transform.position, Quaternion.identity);
	}

	public virtual void ScrollUpSound()
	{
		Instantiate(scrollUpSoundPrefab, Camera.main.transform.position, Quaternion.identity);
	}

	public virtual void CastleWinSound()
	{
		Instantiate(castleWinSoundPrefab, Camera.main.transform.position, Quaternion.identity);
	}

	public virtual void CastleLoseSound()
	{
		Instantiate(casleLoseSoundPrefab, Camera.main.transform.position, Quaternion.identity);
	}
}
