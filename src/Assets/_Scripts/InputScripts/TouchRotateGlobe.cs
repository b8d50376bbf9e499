/*
 * Turns a drag by the finger with id 0, or the arrow keys in the editor, into horizInput and
 * vertInput values scaled by a sensitivity multiplier taken from player prefs. These values add up
 * while the finger moves and ease toward zero while it rests or after release, which gives the
 * rotation momentum. When GameUI forbids rotation, all tracking state is reset. The class only
 * produces the two public values and rotates nothing itself.
 */
using System;
using UnityEngine;

[Serializable]
public class TouchRotateGlobe : MonoBehaviour
{
	private bool rightStickDown;
	/// <summary>
	/// -1 means no finger is being tracked.
	/// </summary>
	private int rightStickTouchId = -1;
	public float horizInput;
	public float vertInput;
	float multiplier = 0.008f;

	/// <summary>
	/// Set on release, so the next drag starts from zero instead of adding to leftover momentum.
	/// </summary>
	private bool newDir;
	private float slowDownSpeed = 4;
	private float lastMove;

	private float multMin = 0.0015f;
	private float multMax = 0.0085f;

    public virtual void Start ()
	{	
		// Maps a 0–100 preference linearly onto multMin..multMax; for example 50 gives 0.0015 +
		// 0.007 × 0.5 = 0.005, and an unset pref reads 0, giving multMin.
		int prefSens = PlayerPrefs.GetInt (PrefStrings.PREF_SENSITIVITY);
		float adj = prefSens / 100f;
        multiplier = multMin + (multMax - multMin) * adj;
	}
	
	public virtual void  Update ()
	{	
		// don't rotate if game over
		if (!GameUI.instance.CanRotateWorld ()) {
			horizInput = 0;
			vertInput = 0;
			rightStickDown = false;
			rightStickTouchId = -1;
			return;
		}

		if (Application.isEditor) {
			// Keys add a fixed amount per frame, so the key rate depends on the frame rate.
			if( Input.GetKey(KeyCode.DownArrow) )
				vertInput += multiplier;
			if( Input.GetKey(KeyCode.UpArrow) )
				vertInput -= multiplier;
			if( Input.GetKey(KeyCode.RightArrow) )
				horizInput -= multiplier;
			if( Input.GetKey(KeyCode.LeftArrow) )
				horizInput += multiplier;
		}

		for (int i=0; i<Input.touchCount; i++) {		
			Touch thisT = Input.GetTouch (i);	
			
			if (thisT.phase == TouchPhase.Began) {
				// Only the finger with id 0 is tracked; any other touch is ignored.
				if (!rightStickDown && thisT.fingerId == 0) {
					rightStickDown = true;
					rightStickTouchId = thisT.fingerId;
				}
			} else if (thisT.phase == TouchPhase.Moved) {
				if(rightStickDown && rightStickTouchId == thisT.fingerId) { 
					if( newDir ) {						
						horizInput = 0;
						vertInput = 0;
						newDir = false;
					}

					lastMove = Time.time;
					
					// deltaPosition is in pixels, and the inputs are running totals rather than
					// per-frame deltas.
					float deltaX = thisT.deltaPosition.x * multiplier;
					horizInput += deltaX;
					
					float deltaY = thisT.deltaPosition.y * multiplier;
					vertInput += deltaY;
				}
			} else if (thisT.phase == TouchPhase.Stationary) {	
				if(rightStickDown && rightStickTouchId == thisT.fingerId) { 
					if( Application.isEditor ) {
						float stopTime = Time.time - lastMove;
						// MOUSE
						if( stopTime > 0.1f ) {
							horizInput = Mathf.Lerp(horizInput, 0, Time.deltaTime * slowDownSpeed*4);
							vertInput = Mathf.Lerp(vertInput, 0, Time.deltaTime * slowDownSpeed*4);
						} else {
							horizInput = Mathf.Lerp(horizInput, 0, Time.deltaTime * slowDownSpeed);
							vertInput = Mathf.Lerp(vertInput, 0, Time.deltaTime * slowDownSpeed);
						}
					} else {
						horizInput = Mathf.Lerp(horizInput, 0, Time.deltaTime * slowDownSpeed*4);
						vertInput = Mathf.Lerp(vertInput, 0, Time.deltaTime * slowDownSpeed*4);
					}
				}
			} else if (thisT.phase == TouchPhase.Ended || thisT.phase == TouchPhase.Canceled ) {	
				if (rightStickDown && rightStickTouchId == thisT.fingerId) {
					rightStickDown = false;
					rightStickTouchId = -1;
					newDir = true;
				}
			}
		}
		
		if (!rightStickDown) {
			// With no finger down, inputs glide out at deltaTime×4, about 6.7% per frame at 60
			// fps.
			horizInput = Mathf.Lerp(horizInput, 0, Time.deltaTime * slowDownSpeed);
			vertInput = Mathf.Lerp(vertInput, 0, Time.deltaTime * slowDownSpeed);
		}						
	}
}
