/*
 * Holds the scene-wide game constants and hands out castle prefabs by type and level. Main castle
 * models are loaded by name from Resources, while special-effect prefabs come from
 * inspector-assigned arrays indexed by level. Other scripts reach it through the static instance
 * set in Awake.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// The first LevelManager to wake becomes the shared instance.
    /// </summary>
    public static LevelManager instance;
    
    /// <summary>
    /// Layer index used for terrain; layer-mask code needs 1 &lt;&lt; 8, not 8 itself.
    /// </summary>
    public static int TERRAIN_LAYER = 8;
    
    public static int TROOP_TYPES = 5;
    
    /// <summary>
    /// The troop value and upgrade tables are separate statics per level, not arrays, so adding a
    /// level means adding fields.
    /// </summary>
    public static int TROOP_VALUE_LEVEL_1 = 1;
    
    public static int TROOP_VALUE_LEVEL_2 = 5;
    
    public static int TROOP_VALUE_LEVEL_3 = 25;
    
    public static int TROOP_VALUE_LEVEL_4 = 75;
    
    public static int TROOP_VALUE_LEVEL_5 = 100;
    
    public static int TROOP_UPGRADE_LEVEL_1 = 10;
    
    public static int TROOP_UPGRADE_LEVEL_2 = 5;
    
    public static int TROOP_UPGRADE_LEVEL_3 = 3;
    
    public static int TROOP_UPGRADE_LEVEL_4 = 2;
    
    public static int TROOP_UPGRADE_LEVEL_5 = 10000;
    
    public SpriteGroup SOLDIER_GROUP_PREFAB;
    
    public static string CASTLE_REPLACE_STR = "<name>";
    
    public GameObject[] SPECIAL_TOWER_PREFAB;
    
    public GameObject[] SPECIAL_SPIKES_PREFAB;
    
    public GameObject[] SPECIAL_SWAMP_PREFAB;
    
    public GameObject[] SPECIAL_CANNON_PREFAB;
    
    public GameObject[] SPECIAL_THUNDER_PREFAB;
    
    public GameObject[] SPECIAL_GHOST_PREFAB;
    
    public GameObject CASTLE_UPGRADE_EFFECT;
    
    public GameObject FLAG_PREFAB;
    
    public DynamicPath DYNAMIC_PATH_PREFAB;
    
    public LevelManager()
    {
    }
    
    public virtual void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        
    }
    
    /// <summary>
    /// Builds a Resources path from a per-type prefix plus the level number. For example, TOWER
    /// with level 2 loads "castle_tower_L2". The asset must sit under a Resources folder with
    /// exactly that name.
    /// </summary>
    public virtual GameObject GetCastlePrefab(eCastleType castleType, int castleLevel)
    {
        GameObject tmpPrefab = null;
        switch (castleType)
        {
            case eCastleType.TOWER: 
            {
                tmpPrefab = (GameObject) Resources.Load(RuntimeServices.op_Addition("castle_tower_L", castleLevel));
                break;
            }
            
            case eCastleType.GHOST: 
            {
                tmpPrefab = (GameObject) Resources.Load(RuntimeServices.op_Addition("castle_ghost_L", castleLevel));
                break;
            }
            
            case eCastleType.CANNON: 
            {
                tmpPrefab = (GameObject) Resources.Load(RuntimeServices.op_Addition("castle_cannon_L", castleLevel));
                break;
            }
            
            case eCastleType.SPIKES: 
            {
                tmpPrefab = (GameObject) Resources.Load(RuntimeServices.op_Addition("castle_spikes_L", castleLevel));
                break;
            }
            
            case eCastleType.SWAMP: 
            {
                tmpPrefab = (GameObject) Resources.Load(RuntimeServices.op_Addition("castle_swamp_L", castleLevel));
                break;
            }
            
            case eCastleType.THUNDER: 
            {
                tmpPrefab = (GameObject) Resources.Load(RuntimeServices.op_Addition("castle_thunder_L", castleLevel));
                break;
            }
        }
        // Returns null for any type not listed in the switch, and Resources.Load yields null when
        // no asset matches.
        return tmpPrefab;
    }
    
    /// <summary>
    /// Here castleLevel is a direct array index, so each array needs an element at that index. An
    /// out-of-range level throws IndexOutOfRangeException, and unlisted types return null.
    /// </summary>
    public virtual GameObject GetCastleSpecial(eCastleType castleType, int castleLevel)
    {
        GameObject tmpPrefab = null;
        switch (castleType)
        {
            case eCastleType.TOWER: 
            {
                tmpPrefab = SPECIAL_TOWER_PREFAB[castleLevel];
                break;
            }
            
            case eCastleType.GHOST: 
            {
                tmpPrefab = SPECIAL_GHOST_PREFAB[castleLevel];
                break;
            }
            
            case eCastleType.CANNON: 
            {
                tmpPrefab = SPECIAL_CANNON_PREFAB[castleLevel];
                break;
            }
            
            case eCastleType.SPIKES: 
            {
                tmpPrefab = SPECIAL_SPIKES_PREFAB[castleLevel];
                break;
            }
            
            case eCastleType.SWAMP: 
            {
                tmpPrefab = SPECIAL_SWAMP_PREFAB[castleLevel];
                break;
            }
            
            case eCastleType.THUNDER: 
            {
                tmpPrefab = SPECIAL_THUNDER_PREFAB[castleLevel];
                break;
            }
        }
        return tmpPrefab;
    }
}
