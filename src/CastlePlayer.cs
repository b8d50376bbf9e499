/*
 * Tracks one side of the castle game, either the human or the AI: the castles it owns, its score
 * and the reinforcements it receives each day. Capturing, holding and the nightly bonuses all
 * score through AddPoints, which also checks the capture and havoc win conditions. NextDay turns
 * the day's totalPoints into troopsToSend and takes a fresh snapshot of owned castles.
 * SendDayTroops then sends those troops to the home base in two waves. StartGameSetup must run
 * before any in-game AddCastle, because the day-start lists it reads are only created by
 * SetDayStartCastles. The AI helpers pick target castles by owner or soldier count.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class CastlePlayer : MonoBehaviour
{
	public bool isAI;
	public float attackStrength = 50;
	public bool aiActive = true;
	/// <summary>
	/// Castles currently owned; AddCastle keeps entries unique.
	/// </summary>
	public ArrayList ownedCastles = new ArrayList();
	public CastlePlayer opponent;
	public SoldierSprite[] soldierPrefabs;

	private Castle homeBaseCastle;
	private Vector3 reinforcementPos;
	/// <summary>
	/// Reinforcements still owed for the current day, set from the day's points and used up by
	/// SendDayTroops.
	/// </summary>
	private int troopsToSend;

	/// <summary>
	/// Points scored since the last ResetScoreRecords, so per day; points below keeps growing
	/// across days.
	/// </summary>
	public int totalPoints;
	public int points;

	/// <summary>
	/// Both arrays are indexed by the eScore value, so every eScore passed to AddPoints must be
	/// below 6.
	/// </summary>
	public int[] scoreRecords;
	public int[] scoreValues;

	/// <summary>
	/// Day bonus rate per elapsed day, multiplied by GameUI.currentDay in AddPoints.
	/// </summary>
	public static float DAY_BONUS_VALUE = 0.02f;

	private int holdDays;

	/// <summary>
	/// Castles owned at the start of the day plus those captured since; a castle scores TAKE_CASTLE
	/// at most once per day.
	/// </summary>
	private ArrayList dayStartCastlesCapture;
	/// <summary>
	/// Castles owned at the start of the day only, used by StartNight to award HOLD_CASTLE.
	/// </summary>
	private ArrayList dayStartCastlesHold;

	/// <summary>
	/// Scratch buffer shared by the Random*Castle helpers and cleared at the start of each call.
	/// </summary>
	private UnityScript.Lang.Array tempCastles = new UnityScript.Lang.Array();

	public virtual void Awake()
	{
		scoreRecords = new int[6];
		scoreValues = new int[6];

		ResetScoreRecords();

		troopsToSend = 0;
		holdDays = 0;
	}

	public virtual void StartGameSetup()
	{
		SetDayStartCastles();
	}

	public virtual void ResetScoreRecords()
	{
		// reset scoring arrays
		for (int i = 0; i < scoreRecords.Length; i++)
		{
			scoreRecords[i] = 0;
			scoreValues[i] = 0;
		}

		totalPoints = 0; // reset points each day
	}

	/// <summary>
	/// inGameAction separates captures during play, which score, play sounds and may end the game,
	/// from setup or loading, which only record ownership.
	/// </summary>
	public virtual void AddCastle(Castle castle, bool inGameAction)
	{
		if (!ownedCastles.Contains(castle))
			ownedCastles.Add(castle);

		if (inGameAction)
		{
			if (!dayStartCastlesCapture.Contains(castle))
			{
				AddPoints(eScore.TAKE_CASTLE, 0);
				dayStartCastlesCapture.Add(castle);
			}

			if (!isAI)
				GameSounds.instance.CastleWinSound();

			// In capture mode the game ends once this player owns every castle.
			if (LevelSetup.instance.gameMode == eGameType.CAPTURE &&
				ownedCastles.Count == Castle.allCastles.Count)
				GameUI.instance.GameOver(this);
		}
	}

	/// <summary>
	/// Only a human player gets the loss sound and message, and only for in-game losses.
	/// </summary>
	public virtual void RemoveCastle(Castle castle, bool inGameAction)
	{
		ownedCastles.Remove(castle);

		if (!isAI)
		{
			if (inGameAction)
			{
				GameSounds.instance.CastleLoseSound();

				MessageManager.instance.AddMessage(StringTable.Get(Strings.CASTLE_LOST,
																  LevelManager.CASTLE_REPLACE_STR, castle.castleName),
																  castle, eMessageType.CASTLE_LOST);
			}
		}
	}

	/// <summary>
	/// Sums soldiers in every owned castle plus soldiers still marching in this player's sprite
	/// groups.
	/// </summary>
	public virtual int PlayerTotalTroops()
	{
		int count = 0;

		for (int i = 0; i < ownedCastles.Count; i++)
		{
			Castle castle = (Castle)ownedCastles[i];
			count += castle.GetSoldierCount();
		}

		// now add any soldier on the way
		count += SpriteGroupManager.instance.GetPlayerTroopCount(this);

		return count;
	}

	/// <summary>
	/// Fixed values are 10 for a won battle, 30 for a capture and 20 for a hold; the fate bonus is
	/// random and the day bonus scales with the points scored so far today.
	/// </summary>
	public virtual void AddPoints(eScore scoreType, int pts)
	{
		int val = 0;

		switch (scoreType)
		{
			case eScore.WIN_BATTLE:
				val = 10;
				break;

			case eScore.TAKE_CASTLE:
				val = 30;
				break;

			case eScore.HOLD_CASTLE:
				val = 20;
				break;

			case eScore.FATE_BONUS:
				// Random.Range with ints excludes the upper bound, so this gives 1 to 100.
				int num = Random.Range(1, 101);
				val = num;
				break;

			case eScore.DAY_BONUS:
				// On day 5 the rate is 0.02 * 5 = 0.1; with 250 points that gives floor(25) = 25,
				// and with 0 points the result is raised to the minimum of 1.
				float valueToAdd = DAY_BONUS_VALUE * GameUI.currentDay;
				int newVal = Mathf.FloorToInt(totalPoints * valueToAdd);
				if (newVal < 1)
					newVal = 1;
				val = newVal;
				break;
		}

		// The count goes up even when val is 0, for example for score types that have no case
		// here.
		scoreRecords[(int)scoreType]++;

		if (val > 0)
		{
			totalPoints += val;
			points += val;

			scoreValues[(int)scoreType] += val;
		}

		// check total troop count for havoc game type
		if (LevelSetup.instance.gameMode == eGameType.HAVOC && PlayerTotalTroops() >= LevelSetup.instance.havocPoints)
			GameUI.instance.GameOver(this);
	}

	public virtual void SetReinforcementsFromSave(int amount)
	{
		troopsToSend = amount; //  reinforcements
	}

	public virtual int GetReinforcementBeforeDayCount()
	{
		return totalPoints;
	}

	/// <summary>
	/// troopsToSend must be copied before ResetScoreRecords clears totalPoints, so the
	/// reinforcements equal the points scored that day.
	/// </summary>
	public virtual void NextDay()
	{
		troopsToSend = totalPoints; //  reinforcements
		ResetScoreRecords();
		SetDayStartCastles();
	}

	/// <summary>
	/// True if any owned castle flagged holdThisCastle has been held for at least holdNumberOfDays.
	/// </summary>
	public virtual bool HoldCastleWin()
	{
		bool win = false;

		for (int i = 0; i < ownedCastles.Count; i++)
		{
			Castle castle = (Castle)ownedCastles[i];
			if (castle.holdThisCastle)
			{
				if (castle.daysOwned >= LevelSetup.instance.holdNumberOfDays)
					win = true;
			}
		}

		return win;
	}

	/// <summary>
	/// Stops the AI for the night and then scores the day: holds first, then fate, then the day
	/// bonus. The day bonus goes last so that it is a share of a total that already includes the
	/// other two.
	/// </summary>
	public virtual void StartNight()
	{
		aiActive = false;

		// check last time player owned the castle
		// giving points for day holdings
		for (int i = 0; i < ownedCastles.Count; i++)
		{
			if (dayStartCastlesHold.Contains(ownedCastles[i]))
			{
				Castle castle = (Castle)ownedCastles[i];
				// A castle owned at day start but flagged changedOwner earns no hold points.
				if (!castle.changedOwner)
					AddPoints(eScore.HOLD_CASTLE, 0);
			}
		}

		AddPoints(eScore.FATE_BONUS, 0);
		AddPoints(eScore.DAY_BONUS, 0);
	}

	public virtual void SetHomeBase(Castle castle)
	{
		homeBaseCastle = castle;
	}

	public virtual void SetReinforcementPos(Vector3 pos)
	{
		reinforcementPos = pos;
	}

	/// <summary>
	/// Morning sends half, rounded down, and noon sends the rest. For example, 25 troops gives 12
	/// in the morning and 13 at noon. Other times send 0, and SendTroops then does nothing.
	/// </summary>
	public virtual void SendDayTroops(eDayTime dayTime)
	{
		int newValue = 0;

		switch (dayTime)
		{
			case eDayTime.MORNING:
				newValue = troopsToSend / 2;
				break;

			case eDayTime.NOON:
				newValue = troopsToSend;
				break;
		}

		troopsToSend -= newValue;

		SendTroops(newValue);
	}

	/// <summary>
	/// Needs SetHomeBase and SetReinforcementPos to have been called. Builds a two-point path from
	/// the reinforcement point to the home base and lets the new group march along its spline.
	/// </summary>
	public virtual void SendTroops(int count)
	{
		if (count >= 1)
		{
			// create sprites groups
			SpriteGroup sg = (SpriteGroup)Instantiate(LevelManager.instance.SOLDIER_GROUP_PREFAB, reinforcementPos, Quaternion.identity);

			DynamicPath path = (DynamicPath)Instantiate(LevelManager.instance.DYNAMIC_PATH_PREFAB);

			path.AddPointAt(reinforcementPos);
			Vector3 endPos = homeBaseCastle.transform.position;
			path.AddPointAt(endPos);

			path.SetupPath();
			sg.spline = path.spline;

			// remove path after assigning to prefab
			sg.transform.position = sg.spline.startPos;
			Destroy(path.gameObject);

			int soldiers = count;
			if (soldiers <= 0)
				soldiers = 1;

			sg.areReinforcements = true;
			sg.StartMovement(soldiers, this, null, homeBaseCastle, reinforcementPos);
		}
	}

	/// <summary>
	/// Snapshots ownedCastles into two separate lists, so later captures and losses do not change
	/// the day-start record of either one.
	/// </summary>
	public virtual void SetDayStartCastles()
	{
		dayStartCastlesCapture = null;
		dayStartCastlesCapture = new ArrayList();

		dayStartCastlesHold = null;
		dayStartCastlesHold = new ArrayList();

		for (int i = 0; i < ownedCastles.Count; i++)
		{
			dayStartCastlesCapture.Add(ownedCastles[i]);
			dayStartCastlesHold.Add(ownedCastles[i]);
		}
	}

	/// <summary>
	/// Compares squared distances, which saves the square root without changing which castle is
	/// nearest. Neutral castles count as other when the given castle has an owner. Returns null if
	/// every castle shares the given castle's owner.
	/// </summary>
	public virtual Castle NearestOtherCastle(Castle castle)
	{
		Castle returnCastle = null;
		float distToCastle = 0;

		Vector3 pos = castle.transform.position;
		for (int i = 0; i < Castle.allCastles.length; i++)
		{
			Castle tempCastle = (Castle)Castle.allCastles[i];
			if (tempCastle.playerControl != castle.playerControl)
			{
				float dist = (pos - tempCastle.transform.position).sqrMagnitude;
				// A null returnCastle evaluates false here, so the first qualifying castle is
				// always taken as the starting best.
				if (!returnCastle || dist < distToCastle)
				{
					returnCastle = tempCastle;
					distToCastle = dist;
				}
			}
		}

		return returnCastle;
	}

	// for ai
	public virtual Castle RandomNeutralCastle()
	{
		tempCastles.Clear();

		for (int i = 0; i < Castle.allCastles.length; i++)
		{
			Castle tempCastle = (Castle)Castle.allCastles[i];
			if (tempCastle.playerControl == null)
				tempCastles.Push(tempCastle);
		}

		Castle returnValue;

		if (tempCastles.length > 0)
		{
			int ranNum = Random.Range(0, tempCastles.length);
			returnValue = (Castle)tempCastles[ranNum];
		}
		else
			returnValue = null;

		return returnValue;
	}

	/// <summary>
	/// Requires opponent to be set. Picks among the opponent's castles with strictly fewer soldiers
	/// than the given castle, or returns null if there are none.
	/// </summary>
	public virtual Castle RandomWeakerEnemyCastle(Castle castle)
	{
		tempCastles.Clear();

		for (int i = 0; i < opponent.ownedCastles.Count; i++)
		{
			Castle tempCastle = (Castle)opponent.ownedCastles[i];
			if (tempCastle.GetSoldierCount() < castle.GetSoldierCount())
				tempCastles.Push(tempCastle);
		}

		Castle returnValue;

		if (tempCastles.length > 0)
		{
			int ranNum = Random.Range(0, tempCastles.length);
			returnValue = (Castle)tempCastles[ranNum];
		}
		else
			returnValue = null;

		return returnValue;
	}

	/// <summary>
	/// Uses &gt;=, so every opponent castle falls into exactly one of the weaker or stronger pools.
	/// </summary>
	public virtual Castle RandomStrongerEnemyCastle(Castle castle)
	{
		tempCastles.Clear();

		for (int i = 0; i < opponent.ownedCastles.Count; i++)
		{
			Castle tempCastle = (Castle)opponent.ownedCastles[i];
			if (tempCastle.GetSoldierCount() >= castle.GetSoldierCount())
				tempCastles.Push(tempCastle);
		}

		Castle returnValue;

		if (tempCastles.length > 0)
		{
			int ranNum = Random.Range(0, tempCastles.length);
			returnValue = (Castle)tempCastles[ranNum];
		}
		else
			returnValue = null;

		return returnValue;
	}

	/// <summary>
	/// Finds the owned castle with the fewest soldiers, excluding the given castle. On a tie the
	/// first one in list order wins, and the result is null if the given castle is the only one
	/// owned.
	/// </summary>
	public virtual Castle ReinforceWeakest(Castle castle)
	{
		Castle returnCastle = null;
		int amount = 9999999;

		for (int i = 0; i < ownedCastles.Count; i++)
		{
			Castle tempCastle = (Castle)ownedCastles[i];
			if (tempCastle.GetSoldierCount() < amount &&
				tempCastle != castle)
			{
				returnCastle = tempCastle;
				amount = tempCastle.GetSoldierCount();
			}
		}

		return returnCastle;
	}

	/// <summary>
	/// Starting from 0 means castles with no soldiers are never chosen, and the result is null if
	/// no other owned castle holds any soldiers.
	/// </summary>
	public virtual Castle ReinforceStrongest(Castle castle)
	{
		Castle returnCastle = null;
		int amount = 0;

		for (int i = 0; i < ownedCastles.Count; i++)
		{
			Castle tempCastle = (Castle)ownedCastles[i];
			if (tempCastle.GetSoldierCount() > amount &&
				tempCastle != castle)
			{
				returnCastle = tempCastle;
				amount = tempCastle.GetSoldierCount();
			}
		}

		return returnCastle;
	}
}
