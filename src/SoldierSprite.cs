/*
 * Animates a soldier sprite by swapping its lower-left UV between frames given as pixel
 * coordinates. Start converts the idle and battle frame lists to UVs and picks a random starting
 * frame and timer. UpdateAnim advances the idle or battle cycle on each call, and SetBattle
 * re-randomises the timer.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class SoldierSprite : MonoBehaviour
{
	public int spriteW = 64;
	public int spriteH = 64;

	public float worldW = 2;
	public float worldH = 2;

	public int leftPixelX;
	public int bottomPixelY = 64;

	public Vector3 groupOffset;

	public Sprite sprite;
	public Vector2[] frames;
	Vector2[] frameUV;

	// inernal updating
	int animIndex;
	/// <summary>
	/// Set only when idle frames exist; without them UpdateAnim does nothing, even in battle.
	/// </summary>
	bool animated;

	float animateSpeed = 0.1f;
	float animateTimer;

	public Vector2[] battleFrames;
	Vector2[] battleFrameUV;
	int battleAnimIndex;
	float battleAnimateSpeed = 0.2f;

	[HideInInspector]
	public int pointValue;

	public int scoringValue;
	public int startPointValue;

	public void Start()
	{
	battleAnimIndex = 0;

	animIndex = 0;

	// check for frames for animation

	if (frames.Length > 0)
	{
	frameUV = new Vector2[frames.Length];

	// match up the frames
	for (int i = 0; i < frameUV.Length; i++)
	{
	frameUV[i] = sprite.m_manager.PixelCoordToUVCoord( (int)frames[i].x, (int)frames[i].y );
	}

	animated = true;

	animateTimer = UnityEngine.Random.Range(0, animateSpeed);
	animIndex = UnityEngine.Random.Range(0, frames.Length);

	sprite.lowerLeftUV = frameUV[animIndex];
	}

	// get bat frames

	if (battleFrames.Length > 0)
	{
	battleFrameUV = new Vector2[battleFrames.Length];

	// match up the frames
	for (int i = 0; i < battleFrameUV.Length; i++)
	{
	battleFrameUV[i] = sprite.m_manager.PixelCoordToUVCoord( (int)battleFrames[i].x, (int)battleFrames[i].y );
	}

	battleAnimIndex = UnityEngine.Random.Range(0, battleFrames.Length);

	// When both lists are present, this battle frame overwrites the idle frame set above.
	sprite.lowerLeftUV = battleFrameUV[battleAnimIndex];
	}
	}

	public void UpdateAnim( bool inBattle )
	{
	if (animated)
	{
	// each tick
	animateTimer += Time.deltaTime;

	if (inBattle)
	{
	if (animateTimer >= battleAnimateSpeed)
	{
	// Shows the current frame before advancing, so three frames from index 0 run 0, 1, 2, 0, one
	// step every 0.2 s.
	sprite.lowerLeftUV = battleFrameUV[battleAnimIndex];

	battleAnimIndex++;

	if (battleAnimIndex >= battleFrameUV.Length)
	{
	battleAnimIndex = 0;
	}

	animateTimer = 0;
	}
	} // end IF BATTLE
	else
	{
	if (animateTimer >= animateSpeed)
	{
	sprite.lowerLeftUV = frameUV[animIndex];

	animIndex++;

	if (animIndex >= frameUV.Length) animIndex = 0;

	animateTimer = 0;
	}
	} // end NO BATTLE

	} // end anim
	}

	public void SetBattle()
	{
	animateTimer = UnityEngine.Random.Range(0, battleAnimateSpeed);
	}

	public void SetPos()
	{
	Vector3 pos = this.groupOffset;
	// Replaces the offset's y with half the world height (1 for the default 2), keeping x and z
	// from groupOffset.
	pos.y = worldH / 2;

	transform.localPosition = pos;
	}

} // end Classs
