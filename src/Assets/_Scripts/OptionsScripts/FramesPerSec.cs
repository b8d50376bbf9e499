/*
 * Shows the average frame rate on the attached GUIText, updated every updateInterval seconds with
 * two decimals.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(GUIText))]
public class FramesPerSec : MonoBehaviour
{
	public float updateInterval = 0.5f;
	
	private float accum;
	private int frames;
	private float timeleft;

    public virtual void Start ()
	{
		if( guiText == null ) {
			print ("FramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}

        guiText.material.color = Color.white;
		timeleft = updateInterval;
	}
	
	public virtual void Update ()
	{
		timeleft -= Time.deltaTime;
		// Averages per-frame rates scaled by timeScale, not frames over time: frames of 0.01 s and
		// 0.03 s give (100 + 33.3) / 2 = 66.7 instead of 50, and timeScale 0 shows 0.
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0 ) {
			guiText.text = RuntimeServices.op_Addition(string.Empty, (accum / frames).ToString("f2") ); 

			timeleft = updateInterval;
			accum = 0;
			frames = 0;
		}
	}
}
