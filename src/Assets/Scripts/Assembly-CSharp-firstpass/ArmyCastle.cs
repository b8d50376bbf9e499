/*
 * Runs a siege of a castle by one army group, taking one soldier from each side per tick on the
 * same size-scaled timer as group battles. The siege ends when the army is gone, is empty or
 * already owns the castle. If the castle's soldiers run out first, the castle passes to the army's
 * owner and is garrisoned with the army's remaining count.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ArmyCastle : MonoBehaviour {
	private static float MIN_WAIT = 0.1f;
	private static float MAX_WAIT = 0.5f;
	public bool markForDestroy;
	public float updateTimer;
	private float waitTime;
	public SpriteGroup army;
	public Castle castle;
	public bool battleOn;

	public ArmyCastle() {
		waitTime = MAX_WAIT;
	}
	public virtual void Start() {
		ArmyActionManager.AddCastleAction(this);
	}
	public virtual void StartBattle(  SpriteGroup armyA,  Castle castleA ) {
		army = armyA;
		castle = castleA;
		army.StopMove();
		updateTimer = 0;
		battleOn = true;
		castle.BattleStart();
	}
	public virtual void UpdateAction() {
		updateTimer += Time.deltaTime;
		if (updateTimer >= waitTime) {
			if (battleOn) {
				if (Defines.DEV_GODMODE) {
					if (army && army.playerControl.isAI) {
						army.RemoveSoldier();
					}
					if (castle.playerControl.isAI) {
						castle.RemoveSoldier();
					}
				} else {
					if (army) {
						army.RemoveSoldier();
					}
					castle.RemoveSoldier();
				}
			}
			// This is checked before capture, so an army that empties on the same tick as the
			// castle does not take it.
			if (!army || army.totalCount <= 0 || castle.playerControl == army.playerControl) {
				battleOn = false;
				markForDestroy = true;
			} else if (castle.GetSoldierCount() <= 0) {
				battleOn = false;
				castle.playerControl = army.playerControl;
				castle.SetSoldierCount(army.totalCount);
				castle.flag.StartCoroutine(castle.flag.SetNumber(castle.GetSoldierCount()));
				castle.UpdateFlagColor(true);
				army.MarkForDestroy();
				markForDestroy = true;
			}
			// However the siege ends, the army group is marked for destruction and the castle is
			// told the battle is over.
			if (!battleOn) {
				if (army) {
					army.MarkForDestroy();
				}
				castle.BattleEnd();
			}
			int totalUnits = army.totalCount + castle.GetSoldierCount();
			float weight = 1F - Mathf.Clamp01(totalUnits / 1000F);
			waitTime = MIN_WAIT + (MAX_WAIT - MIN_WAIT) * weight;
			updateTimer = 0;
		}
	}
	public virtual void Main() {
	}
}
