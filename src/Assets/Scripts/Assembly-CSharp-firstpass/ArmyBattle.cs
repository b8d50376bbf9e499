/*
 * Resolves a fight between two army groups by taking one soldier from each side per tick until one
 * side is gone or empty. The survivor then resumes moving and is awarded a battle win. StartBattle
 * halts both groups, and the manager calls UpdateAction each unpaused frame until markForDestroy
 * is set.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ArmyBattle : MonoBehaviour {
	private static float MIN_WAIT = 0.1f;
	private static float MAX_WAIT = 0.5f;
	public SpriteGroup army1;
	public SpriteGroup army2;
	public bool battleOn;
	public bool markForDestroy;
	public float updateTimer;
	private float waitTime;

	public ArmyBattle() {
		waitTime = MAX_WAIT;
	}
	public virtual void Start() {
		ArmyActionManager.AddBattleAction(this);
	}
	public virtual void StartBattle(  SpriteGroup armyA,  SpriteGroup armyB ) {
		army1 = armyA;
		army2 = armyB;
		army1.StopMove();
		army2.StopMove();
		updateTimer = 0;
		battleOn = true;
	}
	public virtual void UpdateAction() {
		updateTimer += Time.deltaTime;
		if (updateTimer >= waitTime) {
			if (battleOn) {
				if (!army1) {
					battleOn = false;
					if (army2) {
						ArmyWin(army2);
					}
				}
				if (!army2) {
					battleOn = false;
					if (army1) {
						ArmyWin(army1);
					}
				}
				// With DEV_GODMODE set, only AI-controlled groups lose soldiers, so a player group
				// is never worn down.
				if (Defines.DEV_GODMODE) {
					if (army1 && army1.playerControl.isAI) {
						army1.RemoveSoldier();
					}
					if (army2 && army2.playerControl.isAI) {
						army2.RemoveSoldier();
					}
				} else {
					if (army1) {
						army1.RemoveSoldier();
					}
					if (army2) {
						army2.RemoveSoldier();
					}
				}
				if (army1 && army1.totalCount <= 0) {
					battleOn = false;
					if (army1) {
						army1.MarkForDestroy();
					}
					// The other side wins only if it still has soldiers, so when both reach zero
					// on the same tick neither wins.
					if (army2 && army2.totalCount > 0) {
						ArmyWin(army2);
					}
				}
				if (army2 && army2.totalCount <= 0) {
					battleOn = false;
					if (army2) {
						army2.MarkForDestroy();
					}
					if (army1 && army1.totalCount > 0) {
						ArmyWin(army1);
					}
				}
			}
			if (!battleOn) {
				markForDestroy = true;
			}
			int totalCount = army1.totalCount + army2.totalCount;
			// Larger fights tick faster. 400 soldiers gives weight 0.6 and a wait of 0.1 + 0.4 *
			// 0.6 = 0.34 s; 1000 or more gives 0.1 s, and none gives 0.5 s.
			float weight = 1F - Mathf.Clamp01(totalCount / 1000F);
			waitTime = MIN_WAIT + (MAX_WAIT - MIN_WAIT) * weight;
			updateTimer = 0;
		}
	}
	private void ArmyWin( SpriteGroup armyWinner ) {
		armyWinner.StartCoroutine(armyWinner.ResumeMove());
		armyWinner.playerControl.AddPoints(eScore.WIN_BATTLE, 0);
	}
	public virtual void Main() {
	}
}
