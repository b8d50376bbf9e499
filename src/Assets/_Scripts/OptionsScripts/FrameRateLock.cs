/*
 * Caps the frame rate by busy-waiting in Update until 1/frameRate seconds of real time have passed
 * since the last frame's end; the default of 22 gives about 0.045 s per frame.
 */
using System;
using UnityEngine;

[Serializable]
public class FrameRateLock : MonoBehaviour
{
	public int frameRate = 22;
	
	private float oldTime;
	private float deltaTime;
	private float curTime;

    public virtual void Start ()
	{
		// frameRate is read only here, so later changes have no effect.
		deltaTime = 1 / (float)(frameRate);
		oldTime = Time.realtimeSinceStartup;
	}
	
	public virtual void Update ()
	{
		curTime = Time.realtimeSinceStartup;
		
		while ((curTime - oldTime) < deltaTime)
		       curTime = Time.realtimeSinceStartup;
		
		oldTime = Time.realtimeSinceStartup;
	}
}
