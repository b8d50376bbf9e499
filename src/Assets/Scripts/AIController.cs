/*
 * Runs the enemy side on a timer: while PlayerManager's AI player has aiActive set and play is not
 * paused, Update waits out the difficulty's think time. It then rates a mood from both sides'
 * troop totals and lets each owned castle that has soldiers and is not in battle take one weighted
 * random decision. DelayStart clears aiActive and the timer, then sets aiActive again after
 * startDelay seconds, but only if it is daytime then; StartNight clears it.
 */
using System.Collections;
using UnityEngine;

// The enemy's commander: each day, a short while after sunrise, it sends troops from its castles.
[System.Serializable]
public class AIController : MonoBehaviour
{
	public static AIController instance;

	public float startDelay = 3;

	// seconds between moves on EASY, MEDIUM and HARD
	public float[] thinkTimes = { 8, 5, 3 };

	public eAIMood mood;

	private float thinkTimer;

	// chance of each eDecision in each eAIMood (REGULAR, ON_THE_ROPES, MOP_UP)
	private static int[][] decisionWeights = {
		new int[] { 2, 3, 3, 1, 1, 1, 3 },
		new int[] { 0, 2, 2, 0, 3, 2, 4 },
		new int[] { 3, 2, 3, 3, 0, 0, 1 },
	};

	public virtual void Awake()
	{
		if (!instance)
			instance = this;
	}

	public virtual void DelayStart()
	{
		PlayerManager.instance.playerAI.aiActive = false;
		thinkTimer = 0;
		StartCoroutine(DoDelayStart());
	}

	IEnumerator DoDelayStart()
	{
		yield return new WaitForSeconds(startDelay);

		if (GameUI.instance.IsDayTime())
			PlayerManager.instance.playerAI.aiActive = true;
	}

	public virtual void StartNight()
	{
		PlayerManager.instance.playerAI.aiActive = false;
	}

	public virtual void Update()
	{
		CastlePlayer ai = PlayerManager.instance.playerAI;

		if (!ai.aiActive || GameUI.instance.IsGamePlayPaused())
			return;

		thinkTimer += Time.deltaTime;
		// PlayerPrefs.GetInt gives 0 for an unset key, so with no difficulty saved the first think
		// time, 8 seconds, applies; a stored value must stay within 0 to 2.
		if (thinkTimer < thinkTimes[PlayerPrefs.GetInt(PrefStrings.PREF_DIFFICULTY)])
			return;

		thinkTimer = 0;
		mood = GetMood(ai);

		for (int i = 0; i < ai.ownedCastles.Count; i++)
		{
			Castle castle = (Castle)ai.ownedCastles[i];
			if (castle.GetSoldierCount() > 0 && !castle.inBattle)
				CastleMove(ai, castle, PickDecision());
		}
	}

	public virtual eAIMood GetMood(CastlePlayer ai)
	{
		int aiTroops = ai.PlayerTotalTroops();
		int enemyTroops = ai.opponent.PlayerTotalTroops();

		// The comparisons are strict: 20 troops against 45 is ON_THE_ROPES, but 20 against exactly
		// 40 stays REGULAR.
		if (aiTroops * 2 < enemyTroops)
			return eAIMood.ON_THE_ROPES;

		if (aiTroops > enemyTroops * 2)
			return eAIMood.MOP_UP;

		return eAIMood.REGULAR;
	}

	private eDecision PickDecision()
	{
		int[] weights = decisionWeights[(int)mood];
		int total = 0;
		for (int i = 0; i < weights.Length; i++)
			total += weights[i];

		int pick = Random.Range(0, total);
		int decision = 0;
		// Walks the weights, subtracting each in turn: in REGULAR the total is 14, and a pick of 6
		// passes index 0 (6 to 4) and index 1 (4 to 1), then stops at index 2. A zero weight is
		// never chosen.
		while (pick >= weights[decision])
		{
			pick -= weights[decision];
			decision++;
		}

		return (eDecision)decision;
	}

	private void CastleMove(CastlePlayer ai, Castle castle, eDecision decision)
	{
		Castle target = null;
		eCastleAIAction action = eCastleAIAction.ATTACK;

		switch (decision)
		{
			case eDecision.attackAnyNearest:
				target = ai.NearestOtherCastle(castle);
				break;

			case eDecision.attackRandNeutral:
				target = ai.RandomNeutralCastle();
				break;

			case eDecision.attackRandEnemyWeak:
				target = ai.RandomWeakerEnemyCastle(castle);
				break;

			case eDecision.attackRandEnemyStrong:
				target = ai.RandomStrongerEnemyCastle(castle);
				break;

			case eDecision.reinforceWeakest:
				target = ai.ReinforceWeakest(castle);
				action = eCastleAIAction.REINFORCE;
				break;

			case eDecision.reinforceStrong:
				target = ai.ReinforceStrongest(castle);
				action = eCastleAIAction.REINFORCE;
				break;

			default:
				action = eCastleAIAction.NOTHING;
				break;
		}

		// A decision the switch does not name, or a lookup that finds no castle, sends nothing.
		if (target && action != eCastleAIAction.NOTHING)
			castle.SendSoldiersTo(target, (int)ai.attackStrength);
	}
}
