/*
 * Drives the two-axis globe tilt every frame, either from touch input or by steering automatically
 * toward a castle. Rotation is split across two transforms: xRotate tilts vertically and zRotate
 * turns horizontally. After each frame's rotation, both local Euler angles are converted to a
 * signed range and clamped. While rotateToCastle is set, the approach ends once the castle is
 * close to rotateTarget on both axes, or once a clamp limit stops further progress on that axis.
 * Clearing rotateToCastle hands control back to TouchRotateGlobe input. LevelSetup.Start
 * overwrites the three rotation limits and the starting angles.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Globe : MonoBehaviour
{
    /// <summary>
    /// The first Globe to wake becomes the shared instance; later ones leave it unchanged.
    /// </summary>
    public static Globe instance;
    
    public TouchRotateGlobe worldControl;
    
    public Transform zRotate;
    
    public Transform xRotate;
    
    public float maxHorizRotate;
    
    public float maxVertRotate;
    
    public float topVertRotateExtend;
    
    private float maxMoveSpeed;
    
    private float vertSpeed;
    
    private float horizSpeed;
    
    private float horizMultiplier;
    
    private float vertMultiplier;
    
    public Castle rotateToCastle;
    
    public Transform rotateTarget;
    
    public Globe()
    {
        maxHorizRotate = 20f;
        maxVertRotate = 80f;
        topVertRotateExtend = 8f;
        maxMoveSpeed = 0.5f;
    }
    
    public virtual void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        
    }
    
    public virtual void Start()
    {
        worldControl = (TouchRotateGlobe) GetComponent("TouchRotateGlobe");
        vertMultiplier = 2.0f;
        // The horizontal multiplier is scaled by the ratio of the two limits. With the defaults
        // that is 2 * 20 / 80 = 0.5. It is computed once here, so limits changed after Start do
        // not alter it.
        horizMultiplier = vertMultiplier*maxHorizRotate/maxVertRotate;
    }
    
    public virtual void Update()
    {
        bool stopHoriz = false;
        bool stopVert = false;
        // Auto-steer mode: rotation speed is proportional to the remaining distance, so the globe
        // slows as the castle nears rotateTarget.
        if (rotateToCastle)
        {
            Vector3 distVect = rotateToCastle.transform.position - rotateTarget.position;
            xRotate.Rotate(-Vector3.right*Time.deltaTime*- distVect.z*vertMultiplier);
            zRotate.Rotate(Vector3.forward*Time.deltaTime*- distVect.x*horizMultiplier);
            // An axis counts as arrived once its distance is under one world unit.
            if (Mathf.Abs(distVect.z) < 1f)
            {
                stopVert = true;
            }
            
            if (Mathf.Abs(distVect.x) < 1f)
            {
                stopHoriz = true;
            }
            
        }
        else
        {
            // Manual mode uses the input values directly, without deltaTime.
            xRotate.Rotate(-Vector3.right*worldControl.vertInput*vertMultiplier);
            zRotate.Rotate(Vector3.forward*worldControl.horizInput*horizMultiplier);
        }
        // localEulerAngles reports 0..360, so values above 180 are shifted to negative before
        // clamping. For example, 350 becomes -10.
        Vector3 eAngles = zRotate.localEulerAngles;
        Vector3 newEAngles = new Vector3();
        newEAngles.y = 0;
        newEAngles.x = 0;
        if (eAngles.z > 180)
        {
            newEAngles.z = eAngles.z - 360;
        }
        else
        {
            newEAngles.z = eAngles.z;
        }
        
        newEAngles.z = Utils.ClampAngle(newEAngles.z, -maxHorizRotate, maxHorizRotate);
        zRotate.localEulerAngles = newEAngles;
        eAngles = xRotate.localEulerAngles;
        newEAngles = new Vector3();
        newEAngles.y = 0;
        newEAngles.z = 0;
        if (eAngles.x > 180)
        {
            newEAngles.x = eAngles.x - 360;
        }
        else
        {
            newEAngles.x = eAngles.x;
        }
        
        // The vertical range is asymmetric. With defaults it runs from -80 up to 80 + 8 = 88.
        newEAngles.x = Utils.ClampAngle(newEAngles.x, -maxVertRotate, maxVertRotate + topVertRotateExtend);
        xRotate.localEulerAngles = newEAngles;
        // An axis pinned at its clamp limit can never reach the castle, so being at the limit also
        // counts as stopped. For example, x = 352 gives vert 8 with posX false, so the limit is 80
        // rather than 88.
        if (rotateToCastle)
        {
            int vert = Mathf.RoundToInt(Mathf.Abs(xRotate.localEulerAngles.x));
            int horiz = Mathf.RoundToInt(Mathf.Abs(zRotate.localEulerAngles.z));
            bool posX = true;
            if (horiz > 180)
            {
                horiz = Mathf.Abs(horiz - 360);
            }
            
            if (vert > 180)
            {
                vert = Mathf.Abs(vert - 360);
                posX = false;
            }
            
            if (horiz == Mathf.RoundToInt(maxHorizRotate))
            {
                stopHoriz = true;
            }
            
            float topMax = maxVertRotate;
            if (posX)
            {
                topMax = topMax + topVertRotateExtend;
            }
            
            if (vert == Mathf.RoundToInt(topMax))
            {
                stopVert = true;
            }
            
            // Auto-steer ends only when both axes have stopped.
            if (stopVert)
            {
                if (stopHoriz)
                {
                    rotateToCastle = null;
                }
                
            }
            
        }
        
    }
    
    /// <summary>
    /// Always returns the world origin.
    /// </summary>
    public virtual Vector3 GetCenter()
    {
        return new Vector3(0f, 0f, 0f);
    }
}
