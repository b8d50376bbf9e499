/*
 * Turns two clicks or taps on castles into a troop order. The first click must land on a castle
 * owned by playerControl that has soldiers and is not in battle, and that castle becomes the
 * static source. A second click on a different castle becomes the target, and in the same Update
 * pass soldiers are sent at the owner's attack strength before both are cleared. A click only
 * counts when press and release hit the same castle. The shared static canClick cooldown throttles
 * clicks, and CancelSelection and DelayClicks let other code drop a pending source or lengthen the
 * cooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class TouchCastleSelect : MonoBehaviour
{
    public GameObject selection;
	
	/// <summary>
	/// Static so the static CancelSelection can reach it, which means every instance shares one
	/// pending source.
	/// </summary>
	static Castle sourceCastle;
	Castle targetCastle;
	bool startAction;
	public CastlePlayer playerControl;
	public GameObject orginParticlePrefab;
	public GameObject targetParticlePrefab;

	float dist = 200;

	/// <summary>
	/// Seconds left before another release is accepted. It is set to 0.3 on each accepted click and
	/// to 0.6 by DelayClicks, and it counts down in Update.
	/// </summary>
	public static float canClick;
	
	/// <summary>
	/// Castle under the pointer at button press, compared with the castle under it at release.
	/// </summary>
	Castle downCastle;

	static TouchCastleSelect ()
	{
	}

	public TouchCastleSelect () 
	{
	}

    public virtual void Start ()
	{
		sourceCastle = null;
		targetCastle = null;
		selection.active = false;
		startAction = false;
	}
		
	public virtual void Update ()
	{
		// The countdown runs before the pause check, so the cooldown still expires at night or
		// while paused.
		if( canClick > 0 )
			canClick -= Time.deltaTime;

		// don't do anything if night time
		if (GameUI.nightTime || GameUI.morning || GameUI.gameOver || GameUI.paused)
			return;

		if (MouseClick ()) {
			Castle targetCastle = GetTouchedCastle ();

			// The unbraced else pairs with the inner if, so both branches run only when press and
			// release hit the same castle.
			if(targetCastle && targetCastle == downCastle)
			if (!sourceCastle) {
				if (targetCastle.playerControl == playerControl && targetCastle.GetSoldierCount () > 0 && !targetCastle.inBattle) {
					sourceCastle = targetCastle;
					sourceCastle.flag.StartCoroutine (sourceCastle.flag.ScaleUp ());
					Object.Instantiate (orginParticlePrefab, sourceCastle.transform.position, sourceCastle.transform.rotation);
					GameUI.instance.ShowInstruction (true, sourceCastle);
				}
			} else {
				// Clicking the source castle again drops the selection.
				if (sourceCastle == targetCastle)
					CancelSelection ();
				else {
					// The local variable shadows the field, so the field is set explicitly for the
					// startAction block and the coroutine.
					this.targetCastle = targetCastle;
					startAction = true;
					// The coroutine runs up to its first yield right here, so it reads
					// this.targetCastle before the block below clears it.
					StartCoroutine (ShowDestinationSelection ());

					sourceCastle.flag.StartCoroutine (sourceCastle.flag.ScaleDown ());
					
					Object.Instantiate (targetParticlePrefab, this.targetCastle.transform.position, this.targetCastle.transform.rotation);
				}
			}
		}
		
		// startAction is set and consumed in the same frame, so the order goes out on the frame of
		// the second click.
		if (startAction) {
			if (sourceCastle && targetCastle)
				sourceCastle.SendSoldiersTo (targetCastle, (int)sourceCastle.playerControl.attackStrength);
			
			sourceCastle = null;
			targetCastle = null;
			GameUI.instance.ShowInstruction (false, null);
			
			startAction = false;
		}
	}
	
	private bool MouseClick ()
	{
	    // While the cooldown runs, presses are not recorded, and downCastle keeps its previous
	    // value.
	    if( canClick <= 0 )
	    {
	        // get the down castle
	        if( Input.GetMouseButtonDown( 0 ) )
	        {
	            downCastle = GetTouchedCastle();
	        }
	        
            if( Input.GetMouseButtonUp( 0 ) )
            {
                canClick = 0.3f;
                return true;
            }
	    }
	    
	    return false;
	}

	Castle GetTouchedCastle ()
	{
		var ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit = new RaycastHit ();
		// Physics.Raycast reports the nearest hit, so terrain in front of a castle gives a
		// collider with no Castle and null is returned.
		int mask = (1 << LevelManager.TERRAIN_LAYER | 1 << 9);
		Castle touchedCastle = null;

        if (Physics.Raycast(ray, out hit, dist, mask))
			touchedCastle = (Castle)hit.collider.gameObject.GetComponent (typeof(Castle));
		
		return touchedCastle;
	}

	public static void DelayClicks ()
	{
	    canClick = 0.6f;
	}
	
	IEnumerator ShowDestinationSelection ()
	{
		selection.active = true;
		selection.transform.position = targetCastle.transform.position;
		selection.transform.rotation = targetCastle.transform.rotation;
		selection.transform.localScale = new Vector3(1, 1, 1);
		
		yield return null;

			float scale = 1f;
			float myTime = 0;
			// myTime grows by twice deltaTime, so the ring shrinks from scale 1 to 0 in about half
			// a second.
			while( myTime <= 1f ) {
				scale = Mathf.Lerp( 1f, 0, myTime);
				selection.transform.localScale = new Vector3(scale, scale, scale);		
				yield return null;
				myTime += Time.deltaTime * 2;
			}

			selection.transform.localScale = new Vector3(0, 0, 0);
			selection.active = false;
	}
	
	public static void CancelSelection ()
	{
		// Does nothing when no source is selected; otherwise it shrinks the flag and hides the
		// instruction.
		if (sourceCastle) {
			sourceCastle.flag.StartCoroutine (sourceCastle.flag.ScaleDown ());
            sourceCastle = null;
            GameUI.instance.ShowInstruction (false, null);
		}
	}
}
