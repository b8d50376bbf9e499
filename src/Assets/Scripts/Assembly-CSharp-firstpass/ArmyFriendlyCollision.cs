/*
 * Slows two friendly groups that overlap and checks every half second whether they should part.
 * Once either group is gone, they drift out of combined range, or either one finishes its path,
 * both resume at normal speed and the encounter flags itself for removal.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ArmyFriendlyCollision : MonoBehaviour {
	private SpriteGroup army1;
	private SpriteGroup army2;
	public float updateTimer;
	public bool keepChecking;
	public bool markForDestroy;

	public ArmyFriendlyCollision() {
	}
	public virtual void Start() {
		ArmyActionManager.AddFriendlyAction(this);
	}
	public virtual void FriendlyEnter(  SpriteGroup armyA,  SpriteGroup armyB ) {
		army1 = armyA;
		army2 = armyB;
		army1.AdjustSpeed(eGroupSpeed.SLOW);
		army2.AdjustSpeed(eGroupSpeed.SLOW);
		keepChecking = true;
	}
	public virtual void UpdateAction() {
		updateTimer += Time.deltaTime;
		if (updateTimer >= 0.5F) {
			if (keepChecking) {
				if (!army1) {
					keepChecking = false;
				}
				if (!army2) {
					keepChecking = false;
				}
			}
			if (army1 && army2) {
				float distSqr = (army1.transform.position - army2.transform.position).sqrMagnitude;
				// Compares the squared distance with the sum of the squared ranges, so no square
				// root is needed; ranges 3 and 4 give 9 + 16 = 25, so the groups part beyond
				// distance 5.
				if (distSqr > army1.rangeSqr + army2.rangeSqr) {
					keepChecking = false;
				}
				if (army1.pathComplete || army2.pathComplete) {
					keepChecking = false;
				}
			}
			updateTimer = 0;
			if (!(keepChecking)) {
				ArmyResume(army1);
				ArmyResume(army2);
				markForDestroy = true;
			}
		}
	}
	private void ArmyResume( SpriteGroup army ) {
		if (army) {
			army.StartCoroutine(army.ResumeMove());
			army.AdjustSpeed(eGroupSpeed.NORMAL);
		}
	}
	public virtual void Main() {
	}
}
