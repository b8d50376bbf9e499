/*
 * Picks the current level, instantiates its prefab from Resources, and reads the LevelSetup on it.
 * It then applies that level's background texture and fog settings. The level number is chosen the
 * same way as in LevelSetup.Awake, so both resolve to the same level.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class LoadLevel : MonoBehaviour
{
    private LevelSetup levelSetup;
    
    public GameObject backgroundObj;
    
    public LoadLevel()
    {
    }
    
    public virtual void Awake()
    {
        int levelNum = PlayerPrefs.GetInt(PrefStrings.PREF_LEVEL);
        if (PlayerPrefs.GetInt(PrefStrings.PREF_PLAY_SKIRMISH) > 0)
        {
            levelNum = PlayerPrefs.GetInt(PrefStrings.PREF_SKIRMISH_LEVEL) + 1;
        }
        
        // Loads the Resources asset named "Level_" plus the number, e.g. "Level_3". It must
        // contain a LevelSetup component.
        GameObject levelObj = (GameObject) UnityEngine.Object.Instantiate(Resources.Load(RuntimeServices.op_Addition("Level_", levelNum)));
        levelSetup = (LevelSetup) levelObj.GetComponent("LevelSetup");
        SetEnvironment(levelSetup.env);
    }
    
    public virtual void SetEnvironment(eEnv env)
    {
        // Each environment sets the background texture and a fog color and density. Any env value
        // not listed leaves the render settings as they were.
        switch (env)
        {
            case eEnv.GOODLANDS: 
            {
                backgroundObj.renderer.material.mainTexture = levelSetup.backgroundImg;
                // Color components are 0..1, so 255f / 255f is 1; GOODLANDS fog is cyan.
                RenderSettings.fogColor = new Color(0f, 255f / 255f, 255f / 255f);
                RenderSettings.fogDensity = 0.008f;
                break;
            }
            
            case eEnv.BADLANDS: 
            {
                backgroundObj.renderer.material.mainTexture = levelSetup.backgroundImg;
                RenderSettings.fogColor = new Color(144f / 255f, 0f, 0f);
                RenderSettings.fogDensity = 0.01f;
                break;
            }
            
            case eEnv.BORDERLANDS: 
            {
                backgroundObj.renderer.material.mainTexture = levelSetup.backgroundImg;
                RenderSettings.fogColor = new Color(255f / 255f, 203f / 255f, 92f / 255f);
                RenderSettings.fogDensity = 0.01f;
                break;
            }
        }
    }
}
