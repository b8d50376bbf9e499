/*
 * Slides a GUI position toward a target at a set speed. SetStartPos places it without moving,
 * SetMovePos starts a move from the current spot, and UpdateMove is called each frame to advance
 * it.
 */
using UnityEngine;

[System.Serializable]
public class GUIMove
{
	private Vector3 currentPos;
	private Vector3 targetPos;
	private Vector3 startPos;

	private float moveTimer;
	private float moveSpeed = 4;

	public virtual void SetStartPos(int xPos, int yPos, float speed)
	{
		currentPos = targetPos = startPos = new Vector3(xPos, yPos, 0);

		// A timer of 1 means already arrived, so IsStopped is true straight away.
		moveTimer = 1;
		moveSpeed = speed;
	}

	public virtual void SetMovePos(int xPos, int yPos)
	{
		startPos = currentPos;
		targetPos = new Vector3(xPos, yPos, 0);

		moveTimer = 0;
	}

	/// <summary>
	/// Vector3.Lerp clamps the timer to 1, so currentPos lands exactly on targetPos and IsStopped
	/// turns true. At speed 4 this takes about a quarter of a second.
	/// </summary>
	public virtual void UpdateMove()
	{
		currentPos = Vector3.Lerp(startPos, targetPos, moveTimer);
		moveTimer += Time.deltaTime * moveSpeed;
	}

	public virtual bool IsStopped()
	{
		return (currentPos == targetPos) ? true : false;
	}

	public virtual int GetX()
	{
		return (int)currentPos.x;
	}

	public virtual int GetY()
	{
		return (int)currentPos.y;
	}

	public virtual void SetSpeed(float newSpeed)
	{
		moveSpeed = newSpeed;
	}
}
