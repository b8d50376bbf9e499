/*
 * Shows a castle's ownership flag, soldier count and star rank. SetNumber counts the shown number
 * toward a new value over about half a second. The flag is hidden when the count is 0 and no one
 * owns the castle. ScaleUp and ScaleDown animate between sizes 1 and 2.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Flag : MonoBehaviour
{
	public Castle castle;

	public TextMesh castleValueText;

	public GameObject redFlag;
	public GameObject blueFlag;

	public GameObject star1;
	public GameObject star2;
	public GameObject star3;
	public GameObject star4;

	private int displayNumber;
	private int actualNumber;

	/// <summary>
	/// Starts from the last shown number, so a new call counts on from wherever the previous one
	/// reached. Casting to int truncates the interpolated values, and the last step sets the exact
	/// target.
	/// </summary>
	public virtual IEnumerator SetNumber(int num)
	{
		actualNumber = num;

		int startNum = displayNumber;

		float myTime = 0;

		while (myTime <= 1)
		{
			displayNumber = (int)Mathf.Lerp(startNum, actualNumber, myTime);
			SetNumber();

			yield return null;
			myTime += Time.deltaTime * 2;
		}

		displayNumber = actualNumber;
		SetNumber();
	}

	private void SetNumber()
	{
		// An empty neutral castle shows nothing; any other state only turns the text back on,
		// since the flag colour comes from UpdateFlagColor.
		if (displayNumber == 0 && !castle.playerControl)
		{
			castleValueText.gameObject.active = false;

			redFlag.active = false;
			blueFlag.active = false;

			SetStars(0);
		}
		else
		{
			castleValueText.gameObject.active = true;
			castleValueText.text = displayNumber + "";
		}
	}

	public virtual void UpdateFlagColor(CastlePlayer playerControl)
	{
		// AI castles show the red flag and the human's castles show the blue one.
		if (playerControl.isAI)
		{
			redFlag.active = true;
			blueFlag.active = false;
		}
		else
		{
			redFlag.active = false;
			blueFlag.active = true;
		}
	}

	/// <summary>
	/// Only one star object is shown for ranks 1 to 4; any other value hides them all.
	/// </summary>
	public virtual void SetStars(int num)
	{
		star1.active = false;
		star2.active = false;
		star3.active = false;
		star4.active = false;

		if (num == 1)
			star1.active = true;
		else if (num == 2)
			star2.active = true;
		else if (num == 3)
			star3.active = true;
		else if (num == 4)
			star4.active = true;
	}

	/// <summary>
	/// Grows from 1 to 2 over about a third of a second and ends at exactly 2 in case the last
	/// frame overshot.
	/// </summary>
	public virtual IEnumerator ScaleUp()
	{
		float myTime = 0;

		while (myTime <= 1)
		{
			float scale = 1 + myTime;
			transform.localScale = new Vector3(scale, scale, scale);

			yield return null;
			myTime += Time.deltaTime * 3;
		}
		transform.localScale = new Vector3(2, 2, 2);
	}

	public virtual IEnumerator ScaleDown()
	{
		float myTime = 1;

		while (myTime >= 0)
		{
			float scale = 1 + myTime;
			transform.localScale = new Vector3(scale, scale, scale);

			yield return null;
			myTime -= Time.deltaTime * 3;
		}
		transform.localScale = new Vector3(1, 1, 1);
	}
}
