using System;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class ArmyActionManager : MonoBehaviour {
	public static ArmyActionManager instance;
	public static Array castleActions;
	public static Array battleActions;
	public static Array friendlyActions;

	public virtual void Awake() {
		if (!ArmyActionManager.instance) {
			instance = this;
		}
		ArmyActionManager.castleActions = new Array();
		ArmyActionManager.battleActions = new Array();
		ArmyActionManager.friendlyActions = new Array();
	}
	public static void AddCastleAction(ArmyCastle action) {
		ArmyActionManager.castleActions.Add(action);
	}
	public static void RemoveCastleAction(ArmyCastle action) {
		ArmyActionManager.castleActions.Remove(action);
	}
	public static void AddBattleAction(ArmyBattle action) {
		ArmyActionManager.battleActions.Add(action);
	}
	public static void RemoveBattleAction(ArmyBattle action) {
		ArmyActionManager.battleActions.Remove(action);
	}
	public static void AddFriendlyAction(ArmyFriendlyCollision action) {
		ArmyActionManager.friendlyActions.Add(action);
	}
	public static void RemoveFriendlyAction(ArmyFriendlyCollision action) {
		ArmyActionManager.friendlyActions.Remove(action);
	}
	public virtual void Update() {
		if (!GameUI.instance.IsGamePlayPaused()) {
			ArmyCastle castleAction = null;
			{
				int i = 0;
				for (; i < ArmyActionManager.castleActions.length; i++) {
					castleAction = ((ArmyCastle)(ArmyActionManager.castleActions[i]));
					castleAction.UpdateAction();
				}
			}
			{
				int i2 = ArmyActionManager.castleActions.length - 1;
				for (; i2 >= 0; i2--) {
					castleAction = ((ArmyCastle)(ArmyActionManager.castleActions[i2]));
					if (castleAction.markForDestroy) {
						ArmyActionManager.castleActions.Remove(castleAction);
						UnityEngine.Object.Destroy(castleAction.gameObject);
					}
				}
			}
			ArmyBattle battleAction = null;
			{
				int i3 = 0;
				for (; i3 < ArmyActionManager.battleActions.length; i3++) {
					battleAction = ((ArmyBattle)(ArmyActionManager.battleActions[i3]));
					battleAction.UpdateAction();
				}
			}
			{
				int i4 = ArmyActionManager.battleActions.length - 1;
				for (; i4 >= 0; i4--) {
					battleAction = ((ArmyBattle)(ArmyActionManager.battleActions[i4]));
					if (battleAction.markForDestroy) {
						ArmyActionManager.battleActions.Remove(battleAction);
						UnityEngine.Object.Destroy(battleAction.gameObject);
					}
				}
			}
			ArmyFriendlyCollision friendlyAction = null;
			{
				int i5 = 0;
				for (; i5 < ArmyActionManager.friendlyActions.length; i5++) {
					friendlyAction = ((ArmyFriendlyCollision)(ArmyActionManager.friendlyActions[i5]));
					friendlyAction.UpdateAction();
				}
			}
			{
				int i6 = ArmyActionManager.friendlyActions.length - 1;
				for (; i6 >= 0; i6--) {
					friendlyAction = ((ArmyFriendlyCollision)(ArmyActionManager.friendlyActions[i6]));
					if (friendlyAction.markForDestroy) {
						ArmyActionManager.friendlyActions.Remove(friendlyAction);
						UnityEngine.Object.Destroy(friendlyAction.gameObject);
					}
				}
			}
		}
	}
	public virtual void StartNight() {
		{
			int i = ArmyActionManager.castleActions.length - 1;
			for (; i >= 0; i--) {
				ArmyCastle armyCastle = ((ArmyCastle)(ArmyActionManager.castleActions[i]));
				ArmyActionManager.castleActions.Remove(armyCastle);
				armyCastle.castle.BattleEnd();
				UnityEngine.Object.Destroy(armyCastle.gameObject);
			}
		}
		{
			int i2 = ArmyActionManager.battleActions.length - 1;
			for (; i2 >= 0; i2--) {
				ArmyBattle armyBattle = ((ArmyBattle)(ArmyActionManager.battleActions[i2]));
				ArmyActionManager.battleActions.Remove(armyBattle);
				UnityEngine.Object.Destroy(armyBattle.gameObject);
			}
		}
		{
			int i3 = ArmyActionManager.friendlyActions.length - 1;
			for (; i3 >= 0; i3--) {
				ArmyFriendlyCollision armyFriendlyCollision = ((ArmyFriendlyCollision)(ArmyActionManager.friendlyActions[i3]));
				ArmyActionManager.friendlyActions.Remove(armyFriendlyCollision);
				UnityEngine.Object.Destroy(armyFriendlyCollision.gameObject);
			}
		}
	}
	public virtual void NextDay() {
	}
	public virtual void Main() {
	}
}
