/*
 * Survives scene loads and plays either as music, only when SystemManager allows it, or through
 * SystemManager.PlaySoundFX, then destroys itself once its audio stops.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundFXPrefab : MonoBehaviour
{
	public bool isMusic = false;

	public virtual void  Start ()
	{
		DontDestroyOnLoad (this);
		
		if (isMusic) {
			if (SystemManager.GetMusic ())
				audio.Play ();
		} else {
			SystemManager.PlaySoundFX (this.gameObject);
		}
	}
	
	public virtual void Update ()
	{
		// If music is off, nothing starts, so the object is destroyed on its first Update.
		if (!audio || !audio.isPlaying) {
			Destroy (gameObject);
		}
	}
}
