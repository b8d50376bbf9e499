/*
 * Plays its own object's sound through SystemManager once, when it starts.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundFX : MonoBehaviour
{
	public virtual void  Start ()
	{
		SystemManager.PlaySoundFX (this.gameObject);
	}
}
