using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class ScreenScroll : MonoBehaviour
{
	public bool rightStickDown;
	/// <summary>
	/// -1 means no finger currently owns the stick.
	/// </summary>
	int rightStickTouchId = -1;

	public float horizInput;
	public float vertInput;

	float multiplier = 0.3f;

	bool newDir;

	float slowDownSpeed = 4;        // to Neutral Position.
	float lastMove;

	public void Update()
	{
	// check for touches
	foreach (Touch touch in Input.touches)
	{
	// start of a new touch event
	if (touch.phase == TouchPhase.Began)
	{
	// Only the finger with id 0 can take the stick; other fingers are ignored.
	if (!rightStickDown && touch.fingerId == 0)
	{
	rightStickDown = true;
	rightStickTouchId = touch.fingerId;
	continue;
	}
	} // end BEGAN
	else if (touch.phase == TouchPhase.Moved)
	{
	if (rightStickDown && rightStickTouchId == touch.fingerId)
	{
	// The first move after a release clears leftover input, so a new drag starts from zero instead
	// of adding to a decaying value.
	if (newDir)
	{
	horizInput = 0;
	vertInput = 0;
	newDir = false;
	}

	lastMove = Time.time;

	// Input accumulates scaled deltas: a 10-pixel move adds 3.
	float tiltAroundY = touch.deltaPosition.x * multiplier;
	horizInput += tiltAroundY;

	float tiltAroundX = touch.deltaPosition.y * multiplier;
	vertInput += tiltAroundX;

	} // end if

	} // end MOVING
	else if (touch.phase == TouchPhase.Stationary)
	{
	if (rightStickDown && rightStickTouchId == touch.fingerId)
	{
	// In the editor a finger held still within 0.1 s of its last move decays slowly; otherwise it
	// decays four times faster (t = deltaTime * 16, about 0.27 per frame at 60 fps).
	if (Application.isEditor)
	{
	float idleTime = Time.time - lastMove;

	if (idleTime > 0.1f)
	{
	horizInput = Mathf.Lerp( horizInput, 0, Time.deltaTime * slowDownSpeed * 4 );    // to Neutral Position.
	vertInput = Mathf.Lerp( vertInput, 0, Time.deltaTime * slowDownSpeed * 4 );    // to Neutral Position
	}
	else
	{
	horizInput = Mathf.Lerp( horizInput, 0, Time.deltaTime * slowDownSpeed );    // to Neutral Position.
	vertInput = Mathf.Lerp( vertInput, 0, Time.deltaTime * slowDownSpeed );    // to Neutral Position
	}
	}
	else
	{
	horizInput = Mathf.Lerp( horizInput, 0, Time.deltaTime * slowDownSpeed * 4 );    // to Neutral Position.
	vertInput = Mathf.Lerp( vertInput, 0, Time.deltaTime * slowDownSpeed * 4 );    // to Neutral Position
	}

	} // end if

	} // end STATIONARY		
	
	else if ((touch.phase == TouchPhase.Ended) || (touch.phase == TouchPhase.Canceled))
	{
	if (rightStickDown && rightStickTouchId == touch.fingerId)
	{
	rightStickDown = false;
	rightStickTouchId = -1;
	newDir = true;
	}

	} // end ENDED
	} // end each touch

	// With no finger down, input eases back to zero at the base rate (about 0.067 per frame at 60
	// fps).
	if ( !rightStickDown )
	{
	horizInput = Mathf.Lerp( horizInput, 0, Time.deltaTime * slowDownSpeed );    // to Neutral Position.
	vertInput = Mathf.Lerp( vertInput, 0, Time.deltaTime * slowDownSpeed );    // to Neutral Position
	}
	}

} // end Classs
