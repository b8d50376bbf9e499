/*
 * Moves one army of soldier sprites along a terrain spline over a globe and handles its losses.
 * StartMovement turns a point total into soldiers of several troop types, registers the group with
 * SpriteGroupManager and spawns each soldier as a child at a random offset, with a sprite from the
 * shared LinkedSpriteManager. The manager then calls UpdateGroup every frame, which advances the
 * group along the spline at the rate AdjustSpeed sets and keeps it upright on the globe. Battles
 * take points away through RemoveSoldier, and once MarkForDestroy is set the manager calls
 * DestroyGroup, which returns path objects to PathCache and releases the sprites.
 */
using System.Collections;
using UnityEngine;

using Random = UnityEngine.Random;

[System.Serializable]
public class SpriteGroup : MonoBehaviour {
    private LinkedSpriteManager spriteManager;
    /// <summary>
    /// Fixed-size slots filled in order by AddSoldier; dead soldiers leave null slots behind, so
    /// every loop over it checks for null.
    /// </summary>
    private SoldierSprite[] soldier;
    /// <summary>
    /// Number of slots ever filled; it is not lowered when soldiers die, so it bounds loops rather
    /// than counting the living.
    /// </summary>
    private int soldierCount;
    private int soldierCacheSize = 128;

    public SplineOnTerrain spline;

    /// <summary>
    /// Remaining strength in points, not soldiers: it starts at the points given to StartMovement
    /// and drops by one per RemoveSoldier or RemoveSoldierFromScare call.
    /// </summary>
    public int totalCount;
    /// <summary>
    /// Shared by all groups; AdjustSpeed scales it by the spline length.
    /// </summary>
    static public float groupSpeed = 0.5f;

    private Vector3 globeCenter;
    private float speedMult;
    public float mCurrentTime = 0.0f;
    public int mCurrentIdx = 1;
    private bool moving = false;

    /// <summary>
    /// How many soldiers of each troop type BuildParty chose, indexed by type.
    /// </summary>
    private int[] soldierTypeCount = new int[LevelManager.TROOP_TYPES];

    /// <summary>
    /// Cost of one soldier of each type, and how many of a type are bought before moving to the
    /// next; both are static, so the first group's Awake fills them for all groups.
    /// </summary>
    public static int[] soldierPointValue;
    public static int[] soldierUpgrade;

    private float MAX_RANGE = 6;
    /// <summary>
    /// Scatter radius of soldiers around the group origin; StartMovement resets it from the troop
    /// count and keeps rangeSqr equal to its square for the manager's distance tests.
    /// </summary>
    public float range = 6;
    public float rangeSqr = 6 * 6;

    public Castle fromCastle;
    public Castle destCastle;

    [HideInInspector]
    public CastlePlayer playerControl;

    /// <summary>
    /// Flags read by SpriteGroupManager: checkCollision enables army and castle tests,
    /// checkNightCollision keeps the arrival test alive after GotoClosestTarget, and
    /// checkMoveAction lets the slow-down before an attack start only once.
    /// </summary>
    public bool checkCollision;
    public bool checkNightCollision;
    public bool checkMoveAction;

    public ParticleEmitter dustParticles;
    public GameObject bloodObject;
    public GameObject ghostObject;

    /// <summary>
    /// Set by MarkForDestroy; the manager destroys the group at the end of its update, and
    /// UpdateGroup and ResumeMove do nothing once it is set.
    /// </summary>
    public bool markForDestroy;
    public bool pathComplete;
    public bool areReinforcements;
    public bool inBattle;

    public ArrayList lastCastleSpecial = new ArrayList();

    public bool scared;

    [HideInInspector]
    public Transform myTransform; // cache transform

    /// <summary>
    /// Finds the shared sprite manager by object name, allocates the soldier slots and resets
    /// state; the static cost and upgrade tables are filled only while still null.
    /// </summary>
    public void Awake () {
        // cache trasform
        myTransform = transform;

        GameObject spriteManObj = GameObject.Find("SpriteManager");
        spriteManager = (LinkedSpriteManager)spriteManObj.GetComponent("LinkedSpriteManager");

        soldier = new SoldierSprite[soldierCacheSize];

        totalCount = 0;
        moving = false;
        checkCollision = false;
        checkNightCollision = false;
        checkMoveAction = true;
        inBattle = false;

        for (int i = 0; i < soldierTypeCount.Length; i++)
            soldierTypeCount[i] = 0;

        areReinforcements = false;

        if (soldierPointValue == null) {
            soldierPointValue = new int[LevelManager.TROOP_TYPES];
            soldierPointValue[0] = LevelManager.TROOP_VALUE_LEVEL_1;
            soldierPointValue[1] = LevelManager.TROOP_VALUE_LEVEL_2;
            soldierPointValue[2] = LevelManager.TROOP_VALUE_LEVEL_3;
            soldierPointValue[3] = LevelManager.TROOP_VALUE_LEVEL_4;
            soldierPointValue[4] = LevelManager.TROOP_VALUE_LEVEL_5;
        }

        if (soldierUpgrade == null) {
            soldierUpgrade = new int[LevelManager.TROOP_TYPES];
            soldierUpgrade[0] = LevelManager.TROOP_UPGRADE_LEVEL_1;
            soldierUpgrade[1] = LevelManager.TROOP_UPGRADE_LEVEL_2;
            soldierUpgrade[2] = LevelManager.TROOP_UPGRADE_LEVEL_3;
            soldierUpgrade[3] = LevelManager.TROOP_UPGRADE_LEVEL_4;
            soldierUpgrade[4] = LevelManager.TROOP_UPGRADE_LEVEL_5;
        }

        markForDestroy = false;
    }

    // Use this for initialization
    public void Start () {
        // Starts out of battle, which also sets the small dust emission.
        WarOn (false);
        DustSize (false);
    }

    /// <summary>
    /// Splits a point total into soldiers. The first pass climbs the types, buying soldiers of the
    /// current type and moving up after soldierUpgrade of them; when the current type costs more
    /// than what is left it steps back one type. Say type costs are 1 and 3 and both upgrade counts
    /// are 2: 7 points buy two type-0 soldiers (5 left), then one type-1 (2 left); 2 is less than
    /// 3, so it steps back to type 0, and the second pass buys two more type-0 soldiers.
    /// </summary>
    private int BuildParty (int count) {
        int value = count;
        int type = 0;
        int typeCount = 0;

        while (value > 0) {
            if (value >= soldierPointValue [type]) {
                value -= soldierPointValue [type];
                soldierTypeCount [type]++;
                typeCount++;

                if (typeCount >= soldierUpgrade [type]) {
                    typeCount = 0;
                    type++;
                }
            } else {
                type--;
                typeCount = 0;
                break;
            }
        }

        // Second pass works back down the types: a type too dear for the remaining points drops
        // one level, and finishing an upgrade batch also drops one level but never below type 0.
        while (value > 0) {
            if (value >= soldierPointValue [type]) {
                value -= soldierPointValue [type];
                soldierTypeCount [type]++;
                typeCount++;

                if (typeCount >= soldierUpgrade [type]) {
                    typeCount = 0;
                    type--;

                    if (type < 0)
                        type = 0;
                }
            } else {
                type--;
                typeCount = 0;
            }
        }

        // The result is the counts left in soldierTypeCount; the return value is always 0.
        return 0;
    }

    /// <summary>
    /// Called once after Awake, with spline already set, since AdjustSpeed divides by its length.
    /// </summary>
    public void StartMovement (int soldierCount, CastlePlayer fromPlayer, Castle from, Castle destination, Vector3 startPos) {
        fromCastle = from;
        destCastle = destination;
        playerControl = fromPlayer;

        pathComplete = false;

        totalCount = soldierCount;

        SpriteGroupManager.instance.AddSpriteGroup(this);

        // Fills soldierTypeCount, which Awake cleared; the loop below spawns exactly those counts.
        BuildParty(soldierCount);

        globeCenter = Globe.instance.GetCenter();
        // The radius grows with size: 10 points give 3, 4 points give 1.2 raised to 2, and 30 give
        // 9 capped at 6.
        range = Mathf.Clamp(totalCount * 0.3f, 2, MAX_RANGE);
        rangeSqr = range * range;

        for (int type = 0; type < soldierTypeCount.Length; type++) {
            for (int i = 0; i < soldierTypeCount[type]; i++) {
                SoldierSprite newSoldier = null;

                if (playerControl)
                    newSoldier = (SoldierSprite)Instantiate(playerControl.soldierPrefabs[type]);

                // Each soldier sits at a random spot in a square of side 2 * range around the
                // group origin.
                float posX = Random.Range(-range, range);
                float posZ = Random.Range(-range, range);

                newSoldier.groupOffset = new Vector3(posX, 0, posZ);
                // A soldier takes as many RemoveSoldier calls to kill as its type costs in points,
                // so the soldiers' points add up to totalCount.
                newSoldier.pointValue = soldierPointValue[type];
                newSoldier.startPointValue = 1;

                AddSoldier(newSoldier);
            }
        }

        AdjustSpeed(eGroupSpeed.NORMAL);
        // Path time and index restart so UpdateGroup begins from the start of the spline.
        mCurrentTime = 0.0f;
        mCurrentIdx = 1;
        moving = true;
        checkCollision = true;

        myTransform.position = startPos;

        // find rough y of startPos
        RaycastHit hit = new RaycastHit();
        Vector3 up = Vector3.up;
        // Casts down only against the terrain layer; on a miss the group keeps startPos as given.
        if (Physics.Raycast(myTransform.position, -up, out hit, Mathf.Infinity, 1 << LevelManager.TERRAIN_LAYER)) {
            myTransform.position = hit.point;
        }
    }

    /// <summary>
    /// Slots past 128 are refused with a log, and that soldier is neither parented nor given a
    /// sprite. soldierCount here is the field, not StartMovement's parameter of the same name.
    /// </summary>
    public void AddSoldier (SoldierSprite newSoldier) {
        if (soldierCount < soldierCacheSize) {
            soldier[soldierCount] = newSoldier;
            // Parenting makes the soldier move and turn with the group transform before SetPos
            // places it.
            newSoldier.transform.parent = transform;
            newSoldier.transform.localPosition = new Vector3(0, 0, 0);
            newSoldier.SetPos();

            newSoldier.sprite = spriteManager.AddSprite(newSoldier.gameObject, newSoldier.worldW, newSoldier.worldH, newSoldier.leftPixelX, newSoldier.bottomPixelY, newSoldier.spriteW, newSoldier.spriteH, true);

            soldierCount++;
        } else
            Debug.Log("CAUTION - AddSoldier cache filled!");
    }

    /// <summary>
    /// Takes one point from the first living soldier in slot order; that soldier dies, with blood
    /// and ghost effects, only when its points reach zero. totalCount drops by one even if no
    /// soldier is left.
    /// </summary>
    public void RemoveSoldier () {
        for (int i = 0; i < soldier.Length; i++) {
            if (soldier[i] != null) {
                soldier[i].pointValue--;

                if (soldier[i].pointValue <= 0) {
                    spriteManager.RemoveSprite(soldier[i].sprite);

                    Instantiate(bloodObject, soldier[i].transform.position, Quaternion.identity);
                    Instantiate(ghostObject, soldier[i].transform.position, Quaternion.identity);

                    Destroy(soldier[i].gameObject);
                    soldier[i] = null;
                }

                break;
            }
        }

        totalCount--;
    }

    /// <summary>
    /// Same point loss as RemoveSoldier, but the soldier vanishes without blood or ghost effects.
    /// </summary>
    public void RemoveSoldierFromScare () {
        for (int i = 0; i < soldier.Length; i++) {
            if (soldier[i] != null) {
                soldier[i].pointValue--;

                if (soldier[i].pointValue <= 0) {
                    spriteManager.RemoveSprite(soldier[i].sprite);
                    Destroy(soldier[i].gameObject);
                    soldier[i] = null;
                }

                break;
            }
        }

        totalCount--;
    }

    /// <summary>
    /// Only releases sprites; the soldier objects are children of the group object, so they go when
    /// DestroyGroup destroys it.
    /// </summary>
    public void RemoveAllSoldiers () {
        for (int i = 0; i < soldierCount; i++) {
            if (soldier[i] != null)
                spriteManager.RemoveSprite(soldier[i].sprite);
        }
    }

    /// <summary>
    /// Driven by SpriteGroupManager.Update rather than by Unity, so it runs only while gameplay is
    /// unpaused.
    /// </summary>
    public void UpdateGroup () {
        if (markForDestroy)
            return;

        if (moving && spline.splineController && spline.splineController.mSplineInterp) {
            PathSplineInterpolator interp = spline.splineController.mSplineInterp;

            // cache to see if deformation turns into 0 vector
            Vector3 pos = myTransform.position;

            // With NORMAL speed, groupSpeed 0.5 and a spline 50 long, speedMult is 0.01, so
            // mCurrentTime grows by 0.01 per second.
            mCurrentTime += Time.deltaTime * speedMult;

                // UpdatePath moves myTransform for this time and reports the end of the path; the
                // index it reached is copied back for the next frame and for the look-ahead below.
                if (interp.UpdatePath(mCurrentTime, mCurrentIdx, myTransform)) {
                    pathComplete = true;
                }
                mCurrentIdx = interp.mCurrentIdx;

                // Orientation uses the position from before this frame's move; zero vectors are
                // skipped since they give no usable direction.
                if (pos != Vector3.zero) {
                    Vector3 tangentToCenter = (pos - globeCenter).normalized;
                    if (tangentToCenter != Vector3.zero) {
                        Vector3 lookDirection = interp.GetIdxPosition(mCurrentIdx + 1) - pos;

                        if (lookDirection != Vector3.zero) {
                            Quaternion lookDir = Quaternion.LookRotation(lookDirection);

                            // First stands the group upright on the globe, with its up along the
                            // radius from the centre, then yaws it by the heading toward the next
                            // path point.
                            myTransform.rotation = Quaternion.FromToRotation(Vector3.up, tangentToCenter);
                            myTransform.Rotate(Vector3.up * lookDir.eulerAngles.y);
                        }
                    }
                }

            for (int i = 0; i < soldierCount; i++) {
                if (soldier[i] != null)
                    soldier[i].UpdateAnim(inBattle);
            }
        } else if (inBattle) {
            for (int i = 0; i < soldierCount; i++) {
                if (soldier[i] != null)
                    soldier[i].UpdateAnim(inBattle);
            }
        }
    }

    /// <summary>
    /// Scared groups are forced to FAST unless sent SUPER_FAST or NOW. Each speed is groupSpeed
    /// times a factor divided by the spline length, so at a given setting every path takes the same
    /// time whatever its length; NOW uses a factor of a million to finish almost at once.
    /// </summary>
    public void AdjustSpeed (eGroupSpeed newSpeed) {
        if (scared && newSpeed != eGroupSpeed.SUPER_FAST && newSpeed != eGroupSpeed.NOW) {
            newSpeed = eGroupSpeed.FAST;
        }

        if (newSpeed == eGroupSpeed.VERY_SLOW)
            speedMult = groupSpeed * 0.02f / spline.totalDist;
        else if (newSpeed == eGroupSpeed.SLOW)
            speedMult = groupSpeed * 0.25f / spline.totalDist;
        else if (newSpeed == eGroupSpeed.FAST)
            speedMult = groupSpeed * 1.8f / spline.totalDist;
        else if (newSpeed == eGroupSpeed.SUPER_FAST)
            speedMult = groupSpeed * 5.0f / spline.totalDist;
        else if (newSpeed == eGroupSpeed.NOW)
            speedMult = groupSpeed * 1000000.0f / spline.totalDist;
        else if (newSpeed == eGroupSpeed.SPECIAL_SLOW1)
            speedMult = groupSpeed * 0.9f / spline.totalDist;
        else if (newSpeed == eGroupSpeed.SPECIAL_SLOW2)
            speedMult = groupSpeed * 0.85f / spline.totalDist;
        else if (newSpeed == eGroupSpeed.SPECIAL_SLOW3)
            speedMult = groupSpeed * 0.75f / spline.totalDist;
        else if (newSpeed == eGroupSpeed.SPECIAL_SLOW4)
            speedMult = groupSpeed * 0.5f / spline.totalDist;
        else
            speedMult = groupSpeed / spline.totalDist;
    }

    /// <summary>
    /// Coroutine: after a 2 second pause it restarts movement and collision tests and ends battle
    /// mode, unless the group was marked for destroy during the wait.
    /// </summary>
    public IEnumerator ResumeMove () {
        if (!markForDestroy) {
            yield return new WaitForSeconds(2);
            if (markForDestroy) yield break;
            moving = true;
            checkCollision = true;
            checkMoveAction = true;
            WarOn(false);
        }
    }

    public void StopMove () {
        moving = false;
        checkCollision = false;
    }

    public bool IsMoving () {
        return moving;
    }

    /// <summary>
    /// Clearing the collision flags stops the manager from testing this group again before it is
    /// destroyed at the end of that update.
    /// </summary>
    public void MarkForDestroy () {
        markForDestroy = true;
        checkCollision = false;
        checkNightCollision = false;
    }

    /// <summary>
    /// CleanSpline runs first because it needs spline; unregistering keeps the manager from
    /// updating a destroyed group.
    /// </summary>
    public void DestroyGroup () {
        CleanSpline();

        RemoveAllSoldiers();
        SpriteGroupManager.instance.RemoveSpriteGroup(this);
        Destroy(gameObject);
    }

    private void CleanSpline () {
        // GetComponentsInChildren includes the spline object itself, so it is skipped here and
        // destroyed last, while its children go back to PathCache.
        Transform[] children = spline.gameObject.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in children) {
            if (child.gameObject != spline.gameObject)
                PathCache.ReturnPathObject(child.gameObject);
        }

        Destroy(spline.gameObject);
    }

    public void DustSize (bool large) {
        if (large) {
            dustParticles.minEmission = 6f;
            dustParticles.maxEmission = 6f;
        } else {
            dustParticles.minEmission = 2f;
            dustParticles.maxEmission = 2f;
        }
    }

    /// <summary>
    /// Soldiers get SetBattle only when battle starts; inBattle keeps UpdateGroup animating them
    /// while the group is stopped.
    /// </summary>
    public void WarOn (bool on) {
        for (int i = 0; i < soldier.Length; i++) {
            if (soldier[i] != null) {
                if (on)
                    soldier[i].SetBattle();
            }
        }

        inBattle = on;

        // increase soldier dust size during combat
        DustSize(on);
    }

    /// <summary>
    /// Night retreat: builds a straight two-point path at castle point height from here to the
    /// nearest friendly castle, keeps its spline and discards the DynamicPath object. Army
    /// collisions are switched off, and checkNightCollision keeps the arrival test running. With no
    /// friendly castle, only battle mode ends.
    /// </summary>
    public void GotoClosestTarget () {
        Castle castle = Castle.NearestFriendlyCastle(playerControl, myTransform.position);
        if (castle) {
            CleanSpline();

            DynamicPath dynPath = Instantiate(LevelManager.instance.DYNAMIC_PATH_PREFAB) as DynamicPath;

            Vector3 armyPos = myTransform.position;
            armyPos.y = Castle.POINT_HEIGHT;
            dynPath.AddPointAt(armyPos);

            Vector3 castlePos = castle.transform.position;
            castlePos.y = Castle.POINT_HEIGHT;
            dynPath.AddPointAt(castlePos);

            dynPath.SetupPath();

            spline = dynPath.spline;
            Destroy(dynPath.gameObject);

            destCastle = castle;

            pathComplete = false;
            AdjustSpeed(eGroupSpeed.SUPER_FAST);
            mCurrentTime = 0.0f;
            mCurrentIdx = 1;
            moving = true;
            checkCollision = false;
            checkNightCollision = true;
        }

        WarOn(false);
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so idx is always a filled slot; a dead
    /// soldier's slot, or an empty group where idx is 0, gives the zero vector.
    /// </summary>
    public Vector3 RandomSoldierPos () {
        int idx = Random.Range(0, soldierCount);

        if (soldier[idx])
            return soldier[idx].transform.position;

        return new Vector3(0, 0, 0);
    }
}
