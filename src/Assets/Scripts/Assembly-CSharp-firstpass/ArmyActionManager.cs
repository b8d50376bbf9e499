/*
 * Drives three kinds of army encounter each frame: castle sieges, battles between groups, and
 * overlaps of friendly groups. Each encounter component adds itself to its own static list from
 * Start. While gameplay is not paused, Update ticks every registered encounter and then removes
 * and destroys each one that has set markForDestroy. Encounters never take themselves out of a
 * list; the manager owns removal and destruction. StartNight empties all three lists at once.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class ArmyActionManager : MonoBehaviour {
	/// <summary>
	/// The first manager to wake becomes the shared reference, and later ones leave it unchanged.
	/// </summary>
	public static ArmyActionManager instance;
	public static Array castleActions;
	public static Array battleActions;
	public static Array friendlyActions;

	public virtual void Awake() {
		if (!ArmyActionManager.instance) {
			instance = this;
		}
		// Every Awake replaces the lists with empty ones, so any registration made before this
		// runs is dropped.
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
				// The update pass runs before the removal pass, so an encounter that marks itself
				// during this frame is removed in the same frame.
				for (; i < ArmyActionManager.castleActions.length; i++) {
					castleAction = (ArmyCastle)ArmyActionManager.castleActions[i];
					castleAction.UpdateAction();
				}
			}
			{
				// Walks backward because Remove shifts later entries down, and a forward walk
				// would skip the entry after each removal. The GameObject is destroyed only after
				// it has left the list.
				int i = ArmyActionManager.castleActions.length - 1;
				for (; i >= 0; i--) {
					castleAction = (ArmyCastle)ArmyActionManager.castleActions[i];
					if (castleAction.markForDestroy) {
						ArmyActionManager.castleActions.Remove(castleAction);
						UnityEngine.Object.Destroy(castleAction.gameObject);
					}
				}
			}
			// Battles and friendly overlaps follow the same order as castle sieges: tick
			// everything first, then sweep.
			ArmyBattle battleAction = null;
			{
				int i = 0;
				for (; i < ArmyActionManager.battleActions.length; i++) {
					battleAction = (ArmyBattle)ArmyActionManager.battleActions[i];
					battleAction.UpdateAction();
				}
			}
			{
				int i = ArmyActionManager.battleActions.length - 1;
				for (; i >= 0; i--) {
					battleAction = (ArmyBattle)ArmyActionManager.battleActions[i];
					if (battleAction.markForDestroy) {
						ArmyActionManager.battleActions.Remove(battleAction);
						UnityEngine.Object.Destroy(battleAction.gameObject);
					}
				}
			}
			ArmyFriendlyCollision friendlyAction = null;
			{
				int i = 0;
				for (; i < ArmyActionManager.friendlyActions.length; i++) {
					friendlyAction = (ArmyFriendlyCollision)ArmyActionManager.friendlyActions[i];
					friendlyAction.UpdateAction();
				}
			}
			{
				int i = ArmyActionManager.friendlyActions.length - 1;
				for (; i >= 0; i--) {
					friendlyAction = (ArmyFriendlyCollision)ArmyActionManager.friendlyActions[i];
					if (friendlyAction.markForDestroy) {
						ArmyActionManager.friendlyActions.Remove(friendlyAction);
						UnityEngine.Object.Destroy(friendlyAction.gameObject);
					}
				}
			}
		}
	}
	/// <summary>
	/// Removes every encounter whatever its state. Only castle sieges get BattleEnd, so the castle
	/// leaves its battle state. Group encounters are destroyed without resuming their armies.
	/// </summary>
	public virtual void StartNight() {
		{
			int i = ArmyActionManager.castleActions.length - 1;
			for (; i >= 0; i--) {
				ArmyCastle armyCastle = (ArmyCastle)ArmyActionManager.castleActions[i];
				ArmyActionManager.castleActions.Remove(armyCastle);
				armyCastle.castle.BattleEnd();
				UnityEngine.Object.Destroy(armyCastle.gameObject);
			}
		}
		{
			int i = ArmyActionManager.battleActions.length - 1;
			for (; i >= 0; i--) {
				ArmyBattle armyBattle = (ArmyBattle)ArmyActionManager.battleActions[i];
				ArmyActionManager.battleActions.Remove(armyBattle);
				UnityEngine.Object.Destroy(armyBattle.gameObject);
			}
		}
		{
			int i = ArmyActionManager.friendlyActions.length - 1;
			for (; i >= 0; i--) {
				ArmyFriendlyCollision armyFriendlyCollision = (ArmyFriendlyCollision)ArmyActionManager.friendlyActions[i];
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
