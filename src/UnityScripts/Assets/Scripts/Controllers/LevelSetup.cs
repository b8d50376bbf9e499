/*
 * Per-level settings component that lives on the instantiated level prefab. In Awake it resets and
 * loads the waypoints for the current level. In Start it pushes its rotation limits and start
 * angles into Globe and its image into MiniMap. Start relies on those singletons having been set
 * in their own Awake.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelSetup : MonoBehaviour
{
    public static LevelSetup instance;
    
    public float maxHorizRotate;
    
    public float maxVertRotate;
    
    public float topVertRotateExtend;
    
    public Texture2D miniMap;
    
    public eEnv env;
    
    public Texture2D backgroundImg;
    
    public float startRotX;
    
    public float startRotZ;
    
    public eGameType gameMode;
    
    public int holdNumberOfDays;
    
    public int havocPoints;
    
    public int maxDays;
    
    public LevelSetup()
    {
        maxHorizRotate = 20f;
        maxVertRotate = 80f;
        topVertRotateExtend = 8f;
        env = eEnv.GOODLANDS;
        gameMode = eGameType.CAPTURE;
        holdNumberOfDays = 4;
        havocPoints = 1000;
        maxDays = 10;
    }
    
    public virtual void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        
        Waypoints.ResetWaypoints();
        // PlayerPrefs.GetInt returns 0 for a missing key. In skirmish mode, the stored skirmish
        // level is zero-based, so 0 maps to level 1.
        int levelNum = PlayerPrefs.GetInt(PrefStrings.PREF_LEVEL);
        if (PlayerPrefs.GetInt(PrefStrings.PREF_PLAY_SKIRMISH) > 0)
        {
            levelNum = PlayerPrefs.GetInt(PrefStrings.PREF_SKIRMISH_LEVEL) + 1;
        }
        
        Waypoints.SetWaypoints(levelNum);
    }
    
    public virtual void Start()
    {
        // These limits replace Globe's defaults, but Globe's horizontal multiplier was computed
        // from whatever limits it held at its own Start.
        Globe.instance.maxHorizRotate = maxHorizRotate;
        Globe.instance.maxVertRotate = maxVertRotate;
        Globe.instance.topVertRotateExtend = topVertRotateExtend;
        Vector3 tmpAngles = Globe.instance.xRotate.localEulerAngles;
        tmpAngles.x = startRotX;
        Globe.instance.xRotate.localEulerAngles = tmpAngles;
        tmpAngles = Globe.instance.zRotate.localEulerAngles;
        tmpAngles.z = startRotZ;
        Globe.instance.zRotate.localEulerAngles = tmpAngles;
        // The map image must be assigned before SetMiniMap, which copies its pixels.
        MiniMap.instance.mapImage = miniMap;
        MiniMap.instance.SetMiniMap();
    }
}
