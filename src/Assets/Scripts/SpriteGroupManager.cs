/*
 * Keeps the list of live soldier groups and, every unpaused frame, drives them and decides what
 * happens when they meet. Groups add themselves from StartMovement and leave in DestroyGroup.
 * Update moves each group, then on alternate frames either tests castle arrival and group contact,
 * or lets enemy castles apply their special defence; contacts become friendly merges, field
 * battles or castle battles through prefabs. Marked groups are destroyed at the end of each
 * Update, paused or not, and the remaining methods apply one order to every group at once.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class SpriteGroupManager : MonoBehaviour {
    /// <summary>
    /// Only the first manager to wake becomes the shared instance.
    /// </summary>
    public static SpriteGroupManager instance;

    /// <summary>
    /// Holds SpriteGroup objects; entries are cast back with as on each read.
    /// </summary>
    public UnityScript.Lang.Array spriteGroup;

    public ArmyBattle battlePrefab;
    public ArmyFriendlyCollision friendlyPrefab;
    public ArmyCastle castleBattlePrefab;
    public CastlePlayer player1;

    public void Awake () {
        if (!instance) instance = this;

        spriteGroup = new UnityScript.Lang.Array ();
    }

    public void AddSpriteGroup (SpriteGroup sGroup) {
        spriteGroup.Push(sGroup);
    }

    public void RemoveSpriteGroup (SpriteGroup sGroup) {
        spriteGroup.Remove(sGroup);
    }

    /// <summary>
    /// Frame counter that splits the checks between even and odd frames.
    /// </summary>
    public int updateMod = 0;

    // Update is called once per frame
    public void Update () {
        if (!GameUI.instance.IsGamePlayPaused()) {
            // only update collider every other frame
            updateMod++;

            Debug.Log("Starting loop");
            Debug.Log(spriteGroup);
            for (int i = 0; i < spriteGroup.length; i++) {
                Debug.Log("Checking null: " + i + " Length: " + spriteGroup.length);
                if (spriteGroup[i] != null) {
                    SpriteGroup sGroup = spriteGroup[i] as SpriteGroup;

                    Debug.Log("Update group");
                    sGroup.UpdateGroup();

                    Vector3 pos = sGroup.myTransform.position;

                    // Even frames: destination and group collision tests.
                    if (updateMod % 2 == 0) {
                        if (sGroup.checkCollision || sGroup.checkNightCollision || sGroup.scared) {
                            // Squared distances avoid square roots: with range 4 (rangeSqr 16) the
                            // army arrives within 2 units, since 16 * 0.25 = 4, and starts its
                            // slow-down within 8 units, since 16 * 4 = 64.
                            float sqrDistToDestCastle = (sGroup.destCastle.cachedPosition - pos).sqrMagnitude;

                            // slightly larger than 0 or player will see troops pop instead of colliding.
                            if (sqrDistToDestCastle <= sGroup.rangeSqr * 0.25f)
                                TroopsArrive(sGroup, sGroup.destCastle);

                            // temp change in speed because army is about to collide with castle
                            if (sGroup && sqrDistToDestCastle <= sGroup.rangeSqr * 4 && sGroup.checkMoveAction)
                                StartCoroutine(TroopsAboutToAttack(sGroup, sGroup.destCastle));
                        }

                        if (sGroup.checkCollision) {
                            Debug.Log("Check Collision");

                            SpriteGroup curGroup;
                            // The loop stops once a collision clears checkCollision, so a battle
                            // or merge ends this group's search for the frame.
                            for (int j = 0; j < spriteGroup.length && sGroup.checkCollision; j++) {
                                curGroup = spriteGroup[j] as SpriteGroup;

                                if (i != j && curGroup && sGroup) {
                                    float sqrDist = (curGroup.myTransform.position - pos).sqrMagnitude;
                                    // Own full range squared plus half the other's: ranges 4 and 2
                                    // give 16 + 2 = 18, about 4.2 units.
                                    float sqrCombineRange = sGroup.rangeSqr + curGroup.rangeSqr * 0.5f;

                                    if (sqrDist <= sqrCombineRange)
                                        ArmyCollision(sGroup, curGroup);
                                }
                            }
                        }
                    }

                    // Odd frames: each enemy castle gets the distance to this group for its
                    // special defence, except when the group is retreating at night.
                    if (updateMod % 2 == 1) {
                        Debug.Log("Test for all castles");
                        
                        // separete this check for all castles into every other frame update
                        if (!sGroup.checkNightCollision) {
                            // check troops entering castle of the opposite color
                            CastlePlayer targetPlayer = PlayerManager.GetEnemy(sGroup.playerControl);
                            for (int j = 0; j < targetPlayer.ownedCastles.Count; j++) {
                                Castle castle = targetPlayer.ownedCastles[j] as Castle;

                                float sqrDist = (castle.cachedPosition - pos).sqrMagnitude;
                                castle.SpecialDefense(sGroup, sqrDist);
                            }
                        }
                    }
                }
            }
        }

        Debug.Log("Destroy group");
        // Runs even while paused; groups are only marked during the loop above and are removed
        // here.
        for (int i = 0; i < spriteGroup.length; i++) {
            SpriteGroup sGroup = spriteGroup[i] as SpriteGroup;
            if (sGroup != null && sGroup.markForDestroy)
                sGroup.DestroyGroup();
        }
    }

    /// <summary>
    /// Same-owner groups merge through the friendly prefab only when both their destinations and
    /// their sources differ; otherwise they pass through and keep checking. Different owners start
    /// a field battle and both groups enter battle mode. Either outcome stops both groups'
    /// collision checks.
    /// </summary>
    private void ArmyCollision (SpriteGroup army1, SpriteGroup army2) {
        bool doNotCheckCollision = false;

        // same player; send to new target
        if (army1.playerControl == army2.playerControl) {
            if (army1.destCastle != army2.destCastle && army1.fromCastle != army2.fromCastle) {
                ArmyFriendlyCollision friendlyObj = Instantiate(friendlyPrefab) as ArmyFriendlyCollision;

                friendlyObj.FriendlyEnter(army1, army2);

                doNotCheckCollision = true;
            }
        }
            // different player; start battle
        else {
            ArmyBattle battleObj = Instantiate(battlePrefab) as ArmyBattle;

            battleObj.StartBattle(army1, army2);

            army1.WarOn(true);
            army2.WarOn(true);

            doNotCheckCollision = true;
        }

        if (doNotCheckCollision) {
            army1.checkCollision = false;
            army2.checkCollision = false;
        }
    }

    /// <summary>
    /// Handles reaching the destination: an own castle gains the group's points, an unowned or
    /// empty castle changes owner and takes them, otherwise a castle battle starts. checkCollision
    /// is cleared first so the arrival is handled once.
    /// </summary>
    private void TroopsArrive (SpriteGroup army, Castle castle) {
        army.checkCollision = false;

        // same player; send more troops
        if (army.playerControl == castle.playerControl) {
            castle.SetSoldierCount(castle.GetSoldierCount() + army.totalCount);

            castle.SetFlagNumber ();

            // The reinforcement message is only for human-controlled groups sent as
            // reinforcements.
            if (!army.playerControl.isAI && army.areReinforcements)
                MessageManager.instance.AddMessage(StringTable.Get(Strings.REINFORCE_ARRIVE), castle, eMessageType.CASTLE_REINFORCED);

            // remove army
            if (army) army.MarkForDestroy();
        }
            // enemy is empty; take over
        else if (castle.playerControl == null || castle.GetSoldierCount() == 0) {
            castle.playerControl = army.playerControl;
            castle.UpdateFlagColor(true);

            castle.SetSoldierCount(army.totalCount);

            castle.SetFlagNumber ();

            // remove army
            if (army) army.MarkForDestroy();
        } else {
            // Castles owned by player1 get a warning message naming the castle.
            if (castle.playerControl == player1) {
                int stringLabel = Strings.ENEMY_ATTACKING;
                string message = StringTable.Get(stringLabel, LevelManager.CASTLE_REPLACE_STR, castle.castleName);
                MessageManager.instance.AddMessage(message, castle, eMessageType.CASTLE_ATTACK);
            }

            ArmyCastle castleBattleObj = Instantiate(castleBattlePrefab) as ArmyCastle;
            castleBattleObj.StartBattle(army, castle);
            army.WarOn(true);
        }
    }

    /// <summary>
    /// Before hitting an owned enemy castle the group crawls at VERY_SLOW for a second, then speeds
    /// up to FAST; clearing checkMoveAction stops the manager from starting this again.
    /// </summary>
    private IEnumerator TroopsAboutToAttack (SpriteGroup army, Castle castle) {
        if (castle.playerControl && army.playerControl != castle.playerControl) {
            army.checkMoveAction = false;
            army.AdjustSpeed(eGroupSpeed.VERY_SLOW);
            yield return new WaitForSeconds(1);
            army.AdjustSpeed(eGroupSpeed.FAST);
        }
    }

    /// <summary>
    /// Sends every group to its nearest friendly castle for the night.
    /// </summary>
    public void StartNight () {
        for (int i = 0; i < spriteGroup.length; i++) {
            SpriteGroup army = spriteGroup[i] as SpriteGroup;

            army.GotoClosestTarget();
        }
    }

    /// <summary>
    /// NOW speed makes every group finish its path almost at once.
    /// </summary>
    public void ToCastlesNow () {
        for (int i = 0; i < spriteGroup.length; i++) {
            SpriteGroup army = spriteGroup[i] as SpriteGroup;

            army.AdjustSpeed(eGroupSpeed.NOW);
        }
    }

    /// <summary>
    /// Sums the remaining points, not soldier counts, of the groups owned by cp.
    /// </summary>
    public int GetPlayerTroopCount (CastlePlayer cp) {
        int troopCount = 0;
        for (int i = 0; i < spriteGroup.length; i++) {
            SpriteGroup army = spriteGroup[i] as SpriteGroup;

            if (army.playerControl == cp)
                troopCount += army.totalCount;
        }

        return troopCount;
    }

    public void NextDay () {
    }
}
