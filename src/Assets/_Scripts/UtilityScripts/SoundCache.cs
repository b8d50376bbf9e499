/*
 * Pre-creates cacheCount children from soundPrefab and reuses the first idle one on each
 * PlaySound, moving it to pos and playing it through SystemManager; if every entry is busy, the
 * sound is dropped.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundCache : MonoBehaviour
{
	public GameObject soundPrefab;
	public int cacheCount = 20;
	private GameObject[] sounds;

    public virtual void Start ()
	{
		sounds = new GameObject[cacheCount];
		
		for (int i = 0; i < cacheCount; i++) {
			sounds[i] = (GameObject)Instantiate (soundPrefab);
			sounds[i].transform.parent = transform;
		}
	}
	
	public virtual void  PlaySound (Vector3 pos)
	{
		for (int i = 0; i < cacheCount; i++) {
			// Each pooled object needs an AudioSource, since its isPlaying is read.
			if (!sounds[i].audio.isPlaying) {
				sounds[i].transform.position = pos;
				SystemManager.PlaySoundFX (sounds[i]);
				break;
			}	
		}
	}
}
