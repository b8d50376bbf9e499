/*
 * Holds fade and move state for immediate-mode GUI and is not a component itself. For fading,
 * callers wrap draws in BeginEffects and EndEffects inside OnGUI: Begin advances guiAlpha by
 * direction × speed × deltaTime, clamps it to 0..1, and applies it as the GUI.color alpha along
 * with guiDrawDepth, and End restores the saved alpha and depth. For movement, either a
 * MonoBehaviour runs the MovePosTo coroutine, or GUIMovePosTo starts a move that GUIMoveUpdate
 * advances by real time. Callers read the resulting position through GetX and GetY.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class GUIEffects
{
	public float guiTime;
	public float guiMoveSpeed;
	public bool guiMove;
	public float guiLastTime;
	public float guiAlpha;
	public float guiFadeDir = 1;
	public float guiFadeSpeed = 0.5f;
	public int guiDrawDepth;

	public int endDepth;
	public float endAlpha;

	public Vector2 movementPos;

	public Vector3 movementStartVect;
	public Vector3 movementEndVect;
	public float rectMoveSpeed = 1;

	/**
	* Handles almost all GUI Effects such as easy in easy out position change, fading, etc.
	*/

	public GUIEffects ()
	{
	}
	
	public virtual void BeginEffects ()
	{
		// Saved here so EndEffects can restore them, so every Begin needs a matching End.
		endAlpha = GUI.color.a;
		endDepth = GUI.depth;
		GUI.depth = guiDrawDepth;
		// Advances on every call rather than once per frame; at speed 0.5 a full fade takes 2 s of
		// summed deltaTime.
		guiAlpha += guiFadeDir * Time.deltaTime * guiFadeSpeed;
		guiAlpha = Mathf.Clamp01 (guiAlpha);
		Color alphaColor = GUI.color;
		alphaColor.a = guiAlpha;
		GUI.color = alphaColor;
	}
	
	public virtual void EndEffects ()
	{
		GUI.depth = endDepth;
		Color alphaColor = GUI.color;
		alphaColor.a = endAlpha;
		GUI.color = alphaColor;
	}
	
	public virtual void FadeIn (float fadeSpeed)
	{
		guiFadeSpeed = fadeSpeed;
		guiFadeDir = 1;
	}
	
	public virtual void FadeOut (float fadeSpeed)
	{
		guiFadeSpeed = fadeSpeed;
		guiFadeDir = -1;
	}
	
	public virtual void FadeOutNow ()
	{
		guiFadeDir = -1;
		// Jumps the alpha and sets the direction so later BeginEffects calls keep it clamped
		// there.
		guiAlpha = 0;
	}
	
	public virtual void FadeInNow ()
	{
		guiFadeDir = 1;
		guiAlpha = 1;
	}
	
	public virtual bool IsVisible ()
	{
		return guiAlpha > 0;
	}	
	
	public virtual void SetPos (int x, int y)
	{
		movementPos = new Vector2 (x, y);
		// Start equals end, so a later GUIMoveUpdate leaves the position unchanged.
		movementStartVect = movementEndVect = new Vector3 (movementPos.x, movementPos.y, 0);
	}
	
	/// <summary>
	/// Linear move; at moveSpeed 2 it takes about 0.5 s, and it must be started by a
	/// MonoBehaviour's StartCoroutine.
	/// </summary>
	public virtual System.Collections.IEnumerator MovePosTo (int endX, int endY, float moveSpeed)
	{
		movementStartVect = new Vector3 (movementPos.x, movementPos.y, 0);
		movementEndVect = new Vector3 (endX, endY, 0);
		rectMoveSpeed = moveSpeed;
	
		float myTime = 0;
		while( myTime <= 1f )
		{
			Vector3 newPos = Vector3.Lerp (movementStartVect, movementEndVect, myTime);
			movementPos.x = newPos.x;
			movementPos.y = newPos.y;
			
			yield return null;
			
			myTime += Time.deltaTime * rectMoveSpeed;
		}
		
		movementPos.x = movementEndVect.x;
		movementPos.y = movementEndVect.y;
	}

	public virtual void GUIMovePosTo (int endX, int endY, float moveSpeed)
	{
		movementStartVect = new Vector3 (movementPos.x, movementPos.y, 0);
		movementEndVect = new Vector3 (endX, endY, 0);
		guiMoveSpeed = moveSpeed;
		guiTime = 0;
		// The -1 sentinel makes timing start at the first GUIMoveUpdate rather than at this call.
		guiLastTime = -1;
		guiMove = true;
	}

	public virtual void GUIMoveUpdate ()
	{
		if (guiMove) {

			if (guiLastTime == -1)
				guiLastTime = Time.realtimeSinceStartup;
			
			Vector3 newPos = Vector3.Lerp (movementStartVect, movementEndVect, guiTime);
			movementPos.x = newPos.x;
			movementPos.y = newPos.y;
		
			// Uses real time, so moves still advance when timeScale is 0.
			guiTime += (Time.realtimeSinceStartup - guiLastTime) * guiMoveSpeed;
			
			guiLastTime = Time.realtimeSinceStartup;
			
			// guiMove stays true, but Vector3.Lerp clamps t, so later calls keep the position at
			// the end.
			if (guiTime > 1f) {
				movementPos.x = movementEndVect.x;
				movementPos.y = movementEndVect.y;
			}
		}
	}

	public virtual int GetX ()
	{
		// The cast truncates toward zero.
		return (int)movementPos.x;
	}

	public virtual int GetY ()
	{
		return (int)movementPos.y;
	}
}
