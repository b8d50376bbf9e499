/*
 * Runs one map castle: its owner, soldier count, level, spawned meshes and the special defense
 * that acts on passing armies. Start places the castle on the terrain, registers it in the shared
 * static list, builds its meshes and flag through LoadCastlePrefab, and fills the per-type effect
 * table. Soldiers leave through SendSoldiersTo as moving groups that follow waypoint paths. The
 * day cycle drives the static MorningUpgrades and StartNight over every registered castle:
 * MorningUpgrades clears changedOwner, UpdateFlagColor sets it on in-game captures, and StartNight
 * reads it to count days owned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Castle : MonoBehaviour {
	public int			castleID;
	public string		castleName = string.Empty;
	public int			startSoldierCount = 100;
	[HideInInspector]
	public CastlePlayer	playerControl;
	public ePlayerType	playerType;
	public eCastleType	castleType;
	public bool			isHomeBase;
	
	/// <summary>
	/// Sizes castleEffect, so valid levels run from 0 to 4.
	/// </summary>
	static int			CASTLE_LEVEL_MAX = 5;
	/// <summary>
	/// Height given to the first and last points of a soldier path from SendSoldiersTo.
	/// </summary>
	public static float	POINT_HEIGHT = 150.0f;
	
	private Vector3		boxSize = new Vector3(4.0f, 4.0f, 4.0f);
	[HideInInspector]
	public Flag			flag;
	[HideInInspector]
	public static UnityScript.Lang.Array allCastles;
	
	private int			soldierCount;
	public bool			inBattle;
	
	public Vector2		mapPosition;
	
	private GameObject	castleMesh;
	private GameObject	flagMesh;
	private CastleSpecial specialObject;
	
	private int			castleLevel;
	private int			nextUpgradeAmount = 100;
	/// <summary>
	/// Meaning depends on castleType: a wait in seconds for TOWER, CANNON and THUNDER; a percentage
	/// for GHOST and SPIKES; a distance limit for SWAMP.
	/// </summary>
	private int[]		castleEffect = new int[CASTLE_LEVEL_MAX];
	
	public Vector3		cachedPosition;
	
	public bool			holdThisCastle;
	public int			daysOwned;
	public int			sendTroopsHereImmediately;
	
	/// <summary>
	/// Shared by all castles so the human player gets at most one upgrade message between
	/// StartNight calls.
	/// </summary>
	public static bool	upgradeMessage;
	
	/// <summary>
	/// Owner seen by the previous UpdateFlagColor call, so player castle lists change only when the
	/// owner does.
	/// </summary>
	private CastlePlayer lastPlayerControl;
	public bool			changedOwner;
	
	/// <summary>
	/// Grows only during daytime in UpdateCastle; SpecialDefense arms an attack once it reaches
	/// specialDefenseWait.
	/// </summary>
	private float		specialDefenseTimer;
	private float		specialDefenseWait = 1.0f;
	private bool		doSpecialAction;
	private float		SPECIAL_TOWER_DIST = 140.0f;
	private float 		SPECIAL_SPIKE_DIST = 25.0f;
	private float		SPECIAL_LIGHTNING_DIST = 180.0f;
	private float		SPECIAL_CANNON_DIST = 240.0f;
	private float		SPECIAL_GHOST_DIST = 100.0f;
	
	public void Awake() {
		allCastles = null;
		// Start adds each castle to this list, and the static helpers walk it.
		allCastles = new UnityScript.Lang.Array();
	}
	
	public void Start() {
		RaycastHit hit = new RaycastHit();
		Vector3 up = Vector3.up;
		// Drops the castle straight down onto the terrain layer; if nothing is hit, it keeps its
		// placed position.
		if (Physics.Raycast(this.transform.position, -up, out hit, Mathf.Infinity, 1 << LevelManager.TERRAIN_LAYER)) {
			this.transform.position = hit.point;
		}

		Vector3 fromVector = (this.transform.position - Globe.instance.GetCenter()).normalized;		
		// Turns the castle's up axis outward from the globe center.
		this.transform.rotation = Quaternion.FromToRotation(Vector3.up, fromVector);

		LoadCastlePrefab();
	
		BoxCollider newBox = (BoxCollider) gameObject.AddComponent(typeof(BoxCollider));
		newBox.size = boxSize;
		newBox.isTrigger = true;
		
		float newBoxY = boxSize.y / 2.0f;
		// Raises the trigger box by half its height so it rests on the ground instead of being
		// centered on it.
		newBox.center = new Vector3(newBox.center.x, newBoxY, newBox.center.z);
		
		playerControl = PlayerManager.GetPlayer(playerType);
		if (playerControl) {
			// Unowned castles keep soldierCount at 0.
			SetSoldierCount(startSoldierCount);
			if (isHomeBase)
				playerControl.SetHomeBase(this);
		}
		
		daysOwned = 0;
		
		cachedPosition = transform.position;
		
		allCastles.Add(this);
		
		// Must run before any UpdateLevel or SpecialDefense call, since both read castleEffect.
		SetEffectValues();
		
		if (sendTroopsHereImmediately > 0)
			StartCoroutine(SendTroopsImmediately());
		
		StartCoroutine(DelaySetFlag());
		
		upgradeMessage = false;
	}
	
	IEnumerator DelaySetFlag() {
		// Yielding a plain value waits one frame before the flag is rebuilt and coloured.
		yield return 2;
		LoadCastlePrefab();
		SetFlagNumber();
		UpdateFlagColor(false);
	}
	
	public IEnumerator SendTroopsImmediately() {
		PlayerManager.instance.player1.SetHomeBase(this);
		yield return new WaitForSeconds(1.0f);
		while (GameUI.instance.IsGamePlayPaused())
			yield return null;
		
		// Troops go out only if the first day has not begun by the time the wait and any pause are
		// over.
		if (GameUI.currentDay == 0)
			PlayerManager.instance.player1.SendTroops(sendTroopsHereImmediately);
		sendTroopsHereImmediately = 0;
	}
	
	public void SendSoldiersTo(Castle target, int strength) {
		if (target && GetSoldierCount() >= 1 && inBattle == false) {
			SpriteGroup newSpriteGroup = (SpriteGroup) Instantiate(LevelManager.instance.SOLDIER_GROUP_PREFAB, this.transform.position, this.transform.rotation);
			DynamicPath newPath = (DynamicPath) Instantiate(LevelManager.instance.DYNAMIC_PATH_PREFAB);

			Vector3 p = this.transform.position;
			p.y = POINT_HEIGHT;
			newPath.AddPointAt(p);
			
			// Each row holds a start castle id, an end castle id, then WaypointLink indices; a row
			// stored for the reverse trip is read backwards.
			for (int i = 0; i < Waypoints.waypoints.Length; i++) {
				int[] thisWaypoint = Waypoints.waypoints[i];
				if (thisWaypoint[0] == this.castleID && thisWaypoint[1] == target.castleID) {
					for (int j = 2; j < thisWaypoint.Length; j++)
						newPath.AddPointAt(WaypointLink.waypoints[thisWaypoint[j]].transform.position);
				} else if (thisWaypoint[0] == target.castleID && thisWaypoint[1] == this.castleID) {
					for (int j = thisWaypoint.Length-1; j >= 2; j--)
						newPath.AddPointAt(WaypointLink.waypoints[thisWaypoint[j]].transform.position);					
				}
			}
			
			Vector3 t = target.transform.position;
			t.y = POINT_HEIGHT;
			newPath.AddPointAt(t);
			
			newPath.SetupPath();
			
			newSpriteGroup.spline = newPath.spline;
			Destroy(newPath.gameObject);
			
			// Example: 37 soldiers at strength 50 gives (int)18.5 = 18 sent and 19 kept; strength
			// 1 gives 0, raised to 1.
			int moveAmount = (int) (GetSoldierCount() * (strength / 100.0f));
			if (moveAmount <= 0)
				moveAmount = 1;
			int amountLeft = GetSoldierCount() - moveAmount;
			SetSoldierCount(amountLeft);
			newSpriteGroup.StartMovement(moveAmount, playerControl, this, target, p);
			
			SetFlagNumber();
		}
	}
	
	public void RemoveSoldier() {
		SetSoldierCount(GetSoldierCount()-1);
		SetFlagNumber();
	}		
	
	public void SetFlagNumber() {
		int cnt = GetSoldierCount();

		if (flag.gameObject.active)
			flag.StartCoroutine(flag.SetNumber(cnt));
				
		// Stars show progress toward the next upgrade: with nextUpgradeAmount 100 and 60 soldiers
		// the ratio 0.6 gives 2 stars.
		float ratio = cnt / (nextUpgradeAmount*1.0f);
		int stars = 0;
		if (ratio >= 1.0f)
			stars = 4;
		else if (ratio >= 0.75f)
			stars = 3;
		else if (ratio >= 0.50f)
			stars = 2;
		else if (ratio >= 0.25f)
			stars = 1;
		
		if (flag.gameObject.active)
			flag.SetStars(stars);
	}
	
	public void UpdateFlagColor(bool ingameAction) {
		if (playerControl) {
			flag.gameObject.active = true;
			flag.UpdateFlagColor(playerControl);
		} else
			flag.gameObject.active = false;
		
		// A null previous owner always enters this block, so the first call adds the castle to its
		// owner.
		if (lastPlayerControl == null || lastPlayerControl != playerControl) {
			if (lastPlayerControl)
				lastPlayerControl.RemoveCastle(this, ingameAction);
			if (playerControl)
				playerControl.AddCastle(this, ingameAction);
			// Only in-game captures reset daysOwned at StartNight.
			if (ingameAction)
				changedOwner = true;
		}
		
		lastPlayerControl = playerControl;
						
		MiniMap.instance.StartCoroutine(MiniMap.instance.SetCastle(this));
		SetFlagNumber();
	}
		
	public void SetSoldierCount(int newCount) {
		// Negative counts are clamped, so RemoveSoldier at 0 leaves 0.
		if (newCount < 0)
			newCount = 0;
		
		soldierCount = newCount;
	}
	
	public int GetSoldierCount() {
		return soldierCount;
	}
	
	public static Castle NearestFriendlyCastle(CastlePlayer castlePlayerControl, Vector3 pos) {
		Castle result = null;
		float dist = 0.0f;
		for (int i = 0; i < allCastles.length; i++) {
			Castle c = (Castle) allCastles[i];
			if (c.playerControl == castlePlayerControl) {
				float newDist = (pos - c.transform.position).sqrMagnitude;
				// Squared distances keep the same order as real distances. Passing a null player
				// matches unowned castles, and null is returned when no castle matches.
				if (!result || newDist < dist) {
					result = c;
					dist = newDist;
				}
			}
		}
		
		return result;
	}
		
	public void UpdateCastle() {
		if (GameUI.instance.IsDayTime())
			specialDefenseTimer += Time.deltaTime;
	}
		
	public void BattleStart() {
		inBattle = true;
	}
	
	public void BattleEnd() {
		inBattle = false;
	}
	
	public int GetCastleLevel() {
		return castleLevel;
	}
	
	public void SetCastleLevel(int lev) {
		castleLevel = lev;
		// Level 0 keeps the current wait.
		if (lev > 0)
			specialDefenseWait = castleEffect[lev];
	}
	
	/// <summary>
	/// 1 is the human player, 2 the AI and 0 any other owner; SetPlayerID leaves the owner
	/// unchanged for other ids.
	/// </summary>
	public int GetPlayerID() {
		if (playerControl == PlayerManager.instance.player1)
			return 1;
		else if (playerControl == PlayerManager.instance.playerAI)
			return 2;
		else
			return 0;
	}
	
	public void SetPlayerID(int id) {
		if (id == 1)
			playerControl = PlayerManager.instance.player1;
		else if (id == 2)
			playerControl = PlayerManager.instance.playerAI;
	}
	
	public void UpdateLevel() {
		// Upgrades stop at level 4, the last entry of castleEffect.
		if (castleLevel < CASTLE_LEVEL_MAX-1) {
			castleLevel++;
			
			if (castleLevel >= CASTLE_LEVEL_MAX)
				castleLevel = CASTLE_LEVEL_MAX-1;
	
			LoadCastlePrefab();
				
			// Only these types use castleEffect as an attack wait; GHOST, SPIKES and SWAMP read it
			// per hit.
			switch(castleType) {
				case eCastleType.TOWER:
					specialDefenseWait = castleEffect[castleLevel];
					break;
				case eCastleType.CANNON:
					specialDefenseWait = castleEffect[castleLevel];
					break;
				case eCastleType.THUNDER:
					specialDefenseWait = castleEffect[castleLevel];
					break;
			}
				
			
			if (!playerControl.isAI && !upgradeMessage) {
				string msg = StringTable.Get(Strings.UPGRADE_COMPLETE);
				MessageManager.instance.AddMessage(msg, this, eMessageType.CASTLE_UPGRADE);
				GameUI.instance.PlayUpgradeSound();
				upgradeMessage = true;
			} 
		}
	}
	
	public void LoadCastlePrefab() {
		bool showEffect = false;

		if (castleLevel > 0)
			showEffect = true;
		
		// The old mesh is replaced, while the flag object below is made once and only moved.
		if (castleMesh) {
			Destroy(castleMesh.gameObject);
			castleMesh = null;
		}
		
		castleMesh = (GameObject) Instantiate(LevelManager.instance.GetCastlePrefab(castleType, castleLevel), this.transform.position, this.transform.rotation);
		castleMesh.transform.parent = CastleMeshBuilder.instance.transform;
		CastleUpgrade ci = (CastleUpgrade) castleMesh.GetComponent("CastleUpgrade");
		// The new mesh's CastleUpgrade sets the soldier count needed for the next upgrade and the
		// star scale.
		nextUpgradeAmount = ci.upgradeValue;

		Transform dummy = null;
		Component[] list = castleMesh.GetComponentsInChildren(typeof(Transform));
		foreach(Transform i in list) {
			// The flag goes to the last child named dummy_flag.
			if (i.gameObject.name == "dummy_flag")
				dummy = i;
		}

		if (flagMesh)
			flagMesh.transform.position = dummy.transform.position;
		else {
			flagMesh = (GameObject) Instantiate(LevelManager.instance.FLAG_PREFAB, dummy.position, this.transform.rotation);
			flag = (Flag) flagMesh.GetComponent("Flag");
			flag.castle = this;
			flagMesh.transform.parent = FlagMeshBuilder.instance.transform;
		}
		
		
		if (specialObject)
			Destroy(specialObject.gameObject);
		GameObject specialPrefab = LevelManager.instance.GetCastleSpecial(castleType, castleLevel);
		if (specialPrefab) {
			GameObject specialNew = (GameObject) Instantiate(specialPrefab, transform.position, transform.rotation);
			specialObject = (CastleSpecial) specialNew.GetComponent(typeof(CastleSpecial));
			if (specialObject)
				specialObject.SetParticlePos(flagMesh.transform.position);
		}
		
		// Level 0 loads, including the one in Start, play no upgrade effect.
		if (showEffect) {
			SetFlagNumber();
			Instantiate(LevelManager.instance.CASTLE_UPGRADE_EFFECT, this.transform.position, this.transform.rotation);
		}
	}
		
	/// <summary>
	/// Does nothing unless LoadCastlePrefab found a special object for this type and level. Each
	/// army records castle ids in lastCastleSpecial so one-time effects hit it once per castle.
	/// </summary>
	public void SpecialDefense(SpriteGroup army, float sqrDist) {
		if (specialObject) {		
			// The timer is checked before the switch, so an army that first comes into range sets
			// the timer to the wait and is hit on the next call. Example: a level 2 TOWER waits 20
			// seconds of daytime between hits of 2 soldiers.
			if (specialDefenseTimer >= specialDefenseWait) {
				specialDefenseTimer = 0.0f;
				doSpecialAction = true;
			}
			
			float rnd = Random.Range(0,100);
			
			int armyRemoveCount = 0;
			switch(castleType) {
	
			//DETERMINE SPECIAL DEFENSE EFFECT
			case eCastleType.TOWER:
				//from defending castle
				
				if (sqrDist < SPECIAL_TOWER_DIST) {
					if (!army.lastCastleSpecial.Contains(castleID)) {
						army.lastCastleSpecial.Add(castleID);
						specialDefenseTimer = specialDefenseWait;
					}
					if (doSpecialAction) {
						specialObject.PlayEffect();
						armyRemoveCount = 2;
						doSpecialAction = false;
					}
				}
				break;
			case eCastleType.GHOST:
				//from defending castle
				
				if (sqrDist < SPECIAL_GHOST_DIST) {
					if (!army.lastCastleSpecial.Contains(castleID)) {
						army.lastCastleSpecial.Add(castleID);
						specialObject.PlayEffect();
						
						// Example: level 2 gives 10 percent, so an army of 45 loses (int)4.5 = 4
						// soldiers, who march back.
						ScareSoldiersAway(army, castleEffect[castleLevel]);
					}
				}
			 
				break;
			case eCastleType.CANNON:
				//from defending castle
				
				if (sqrDist < SPECIAL_CANNON_DIST) {
					if (!army.lastCastleSpecial.Contains(castleID)) {
						army.lastCastleSpecial.Add(castleID);
						specialDefenseTimer = specialDefenseWait;
					}
					if (doSpecialAction) {
						specialObject.PlayEffect(army.RandomSoldierPos());
						armyRemoveCount = 6;
						doSpecialAction = false;
					}
				}
				break;			
			case eCastleType.SPIKES:
				//from attacking castle
				if (sqrDist < SPECIAL_SPIKE_DIST) {
					if (!army.lastCastleSpecial.Contains(castleID)) {
						army.lastCastleSpecial.Add(castleID);
						// Example: level 3 gives 15 percent, so an army of 40 loses 6 soldiers,
						// once.
						armyRemoveCount = (int) (army.totalCount * (castleEffect[castleLevel] / 100.0f));
					}
				}
				break;				
			case eCastleType.SWAMP:
				//from attacking castle
				if (sqrDist < castleEffect[castleLevel]) {
					if (!army.lastCastleSpecial.Contains(castleID)) {
						army.lastCastleSpecial.Add(castleID);
						specialObject.PlayEffect();
						army.AdjustSpeed(eGroupSpeed.SPECIAL_SLOW4);
					}
				}
				break;
			case eCastleType.THUNDER:
				//from defending castle
				if (sqrDist < SPECIAL_LIGHTNING_DIST) {
					if (!army.lastCastleSpecial.Contains(castleID)) {
						army.lastCastleSpecial.Add(castleID);
						specialDefenseTimer = specialDefenseWait;
					}
					if (doSpecialAction) {
						specialObject.PlayEffect();
						armyRemoveCount = 4;
						doSpecialAction = false;
					}
					
				}
				break;
			}
			
			while (armyRemoveCount > 0) {
				army.RemoveSoldier();
					
				armyRemoveCount--;
				// Stops early once the army is empty and marks it for removal instead of removing
				// more.
				if (army.totalCount <= 0) {
					army.MarkForDestroy();
					armyRemoveCount = 0;
				}
			}
		}
	}
	
	private void SetEffectValues() {
		switch (castleType) {
			case eCastleType.TOWER:
				castleEffect[0] = 0;
				castleEffect[1] = 30;
				castleEffect[2] = 20;
				castleEffect[3] = 15;
				castleEffect[4] = 10;
				break;
			case eCastleType.GHOST:
				castleEffect[0] = 0;
				castleEffect[1] = 5;
				castleEffect[2] = 10;
				castleEffect[3] = 15;
				castleEffect[4] = 20;
				break;
			case eCastleType.CANNON:
				castleEffect[0] = 0;
				castleEffect[1] = 10;
				castleEffect[2] = 7;
				castleEffect[3] = 5;
				castleEffect[4] = 2;
				break;
			case eCastleType.SPIKES:
				castleEffect[0] = 0;
				castleEffect[1] = 5;
				castleEffect[2] = 10;
				castleEffect[3] = 15;
				castleEffect[4] = 20;
				break;
			case eCastleType.SWAMP:
				castleEffect[0] = 40;
				castleEffect[1] = 60;
				castleEffect[2] = 80;
				castleEffect[3] = 100;
				castleEffect[4] = 120;
				break;
			case eCastleType.THUNDER:
				castleEffect[0] = 0;
				castleEffect[1] = 10;
				castleEffect[2] = 7;
				castleEffect[3] = 5;
				castleEffect[4] = 2;
				break;
			
		}
	}
	
	public static void MorningUpgrades() {
		for (int i = 0; i < allCastles.length; i++) {
			Castle c = (Castle) allCastles[i];
			// Cleared every morning so that only captures made later in the day count at
			// StartNight.
			c.changedOwner = false;
			int soldiers = c.GetSoldierCount();
			// Each castle can rise at most one level per morning.
			if (soldiers >= c.nextUpgradeAmount)
				c.UpdateLevel();
		}
	}
	
	public static void StartNight() {
		for (int i = 0; i < allCastles.length; i++) {
			Castle c = (Castle) allCastles[i];
			if (!c.changedOwner)
				c.daysOwned++;
			else
				c.daysOwned = 0;
		}
		
		upgradeMessage = false;
	}
	
	public void ScareSoldiersAway(SpriteGroup army, int percentAmount) {
		if (army && army.totalCount >= 1 && army.fromCastle != null) {
			SpriteGroup newSpriteGroup = (SpriteGroup) Instantiate(LevelManager.instance.SOLDIER_GROUP_PREFAB, army.myTransform.position, army.myTransform.rotation);
			DynamicPath newPath = (DynamicPath) Instantiate(LevelManager.instance.DYNAMIC_PATH_PREFAB);

			Vector3 p = army.myTransform.position;
			newPath.AddPointAt(p);
			
			// The fleeing group retraces the army's path back to the castle it came from.
			UnityScript.Lang.Array backwardsPath = army.spline.splineController.mSplineInterp.GetBackwardsPath();
			for (int i = 0; i < backwardsPath.length; i++) {
				Vector3 point = (Vector3) backwardsPath[i];
				newPath.AddPointAt(point);
			}
			
			Vector3 t = army.fromCastle.transform.position;
			newPath.AddPointAt(t);
			
			newPath.SetupPath();
			
			newSpriteGroup.spline = newPath.spline;
			Destroy(newPath.gameObject);
			
			// Rounds down but always moves at least one soldier.
			int moveAmount = (int) (army.totalCount * (percentAmount / 100.0f));
			if (moveAmount <= 0)
				moveAmount = 1;
			for (int i = 0; i < moveAmount; i++)
				army.RemoveSoldierFromScare();
			
			newSpriteGroup.StartMovement(moveAmount, army.playerControl, army.fromCastle, army.fromCastle, p);
			
		
			// Records this castle so its ghost effect does not scare the fleeing group again;
			// collision checks are also turned off for it.
			newSpriteGroup.lastCastleSpecial.Add(castleID);
			newSpriteGroup.checkCollision = false;
			newSpriteGroup.AdjustSpeed(eGroupSpeed.FAST);
			newSpriteGroup.DustSize(false);
			newSpriteGroup.scared = true;
		}
	}
	
	public void Main () {}
}
