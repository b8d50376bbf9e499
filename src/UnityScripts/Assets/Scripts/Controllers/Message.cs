/*
 * A single notification tab that slides along the bottom screen edge. MessageManager drives it
 * each frame through UpdateMessage and each GUI pass through DrawMessage. Every move lerps the
 * rect from startPos to targetPos as moveTimer runs from 0 to 1, taking 0.25 s at speed 4.
 * Collapsed, only a MESSAGE_HEIGHT strip shows. Tabbed up, the full background is visible. After
 * LIFETIME seconds, or on TabOff, it slides below the screen and destroys itself.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Message : MonoBehaviour
{
    private Rect messageRect;
    
    public Texture2D messageBack;
    
    public string messageTxt;
    
    private bool tabUp;
    
    public Castle castle;
    
    /// <summary>
    /// Horizontal step between stacked messages, and also the width of the clickable tab strip at
    /// the right edge.
    /// </summary>
    public static int OFFSET_DIST = 56;
    
    public static int MESSAGE_HEIGHT = 56;
    
    public static int TEXT_OFFSET = 8;
    
    private Vector2 targetPos;
    
    private Vector2 startPos;
    
    private float moveTimer;
    
    private int offsetIndex;
    
    private float moveSpeed;
    
    private float currentLife;
    
    public static float LIFETIME = 12f;
    
    private bool startDestroy;
    
    public GUIStyle guiStyleText;
    
    public Message()
    {
        messageTxt = string.Empty;
        // Setting moveTimer to 1 makes the lerp sit exactly at the target until SetTarget restarts
        // a move.
        moveSpeed = 4.0f;
    }
    
    public virtual void Awake()
    {
        moveTimer = 1.0f;
        currentLife = 0f;
        startDestroy = false;
        useGUILayout = false;
    }
    
    public virtual void SetMessage(string str, Castle c, Texture2D img)
    {
        castle = c;
        messageTxt = str;
        messageBack = img;
        // Starts fully off-screen left, with only the top 56 pixels above the bottom edge.
        messageRect = new Rect(0 - messageBack.width, Screen.height - MESSAGE_HEIGHT, messageBack.width, messageBack.height);
        targetPos = new Vector2(messageRect.x, messageRect.y);
    }
    
    public virtual void SetIndex(int index)
    {
        offsetIndex = index;
        // Index i places the message at x = i * 56, e.g. index 2 at x 112.
        SetTarget(index*OFFSET_DIST, targetPos.y);
    }
    
    public virtual void UpdateMessage()
    {
        // Mathf.Lerp clamps its factor to 0..1. Once moveTimer passes 1, the rect equals the
        // target exactly, which the equality test below relies on.
        messageRect.x = Mathf.Lerp(startPos.x, targetPos.x, moveTimer);
        messageRect.y = Mathf.Lerp(startPos.y, targetPos.y, moveTimer);
        moveTimer = moveTimer + Time.deltaTime*moveSpeed;
        currentLife = currentLife + Time.deltaTime;
        if (startDestroy)
        {
            // Destruction waits until the downward slide started by TabOff has landed.
            if (messageRect.y == targetPos.y)
            {
                UnityEngine.Object.Destroy(gameObject);
            }
            
        }
        
        if (currentLife >= LIFETIME)
        {
            TabOff();
        }
        
    }
    
    /// <summary>
    /// GUI calls here only work during OnGUI. Returns true when one of its buttons took a click
    /// this pass.
    /// </summary>
    public virtual bool DrawMessage()
    {
        Rect tempRect = messageRect;
        GUI.DrawTexture(tempRect, messageBack);
        // Text and the main button appear only on the front message, or on a message that is
        // tabbed up.
        if (offsetIndex == 0 || tabUp)
        {
            // The text area leaves room for the tab strip on the right and is inset by 8 pixels.
            // The button reuses the same width but starts at the original x.
            tempRect.width = tempRect.width - OFFSET_DIST;
            tempRect.x = tempRect.x + TEXT_OFFSET;
            tempRect.height = MESSAGE_HEIGHT;
            GUI.Label(tempRect, messageTxt, guiStyleText);
            tempRect.x = tempRect.x - TEXT_OFFSET;
            if (GUI.Button(tempRect, string.Empty, guiStyleText))
            {
                GUIAction(eMessageAction.ROTATE_TO_CASTLE);
                return true;
            }
            
        }
        
        if (offsetIndex != 0)
        {
            // The right-edge strip, 56 pixels wide and the full texture height, toggles the tab up
            // or down.
            tempRect.x = tempRect.x + messageBack.width - OFFSET_DIST;
            tempRect.width = OFFSET_DIST;
            tempRect.height = messageBack.height;
            if (GUI.Button(tempRect, string.Empty, guiStyleText))
            {
                GUIAction(eMessageAction.MOVE_TAB);
                return true;
            }
            
        }
        
        return false;
    }
    
    private void GUIAction(eMessageAction action)
    {
        // Clicks do nothing while GameUI reports gameplay as paused.
        if (!GameUI.instance.IsGamePlayPaused())
        {
            switch (action)
            {
                case eMessageAction.MOVE_TAB: 
                {
                    if (tabUp)
                    {
                        TabMove(false);
                    }
                    else
                    {
                        TabMove(true);
                    }
                    
                    break;
                }
                
                case eMessageAction.ROTATE_TO_CASTLE: 
                {
                    // Clicking the text hands the castle to Globe for auto-rotation and collapses
                    // the tab.
                    Globe.instance.rotateToCastle = castle;
                    TabMove(false);
                    break;
                }
            }
        }
        
    }
    
    public virtual void MoveOnScreen()
    {
        SetTarget(0f, targetPos.y);
    }
    
    public virtual void TabMove(bool upTab)
    {
        tabUp = upTab;
        if (tabUp)
        {
            // Tabbed up, the whole background sits above the bottom edge; collapsed, only the
            // 56-pixel strip does.
            SetTarget(targetPos.x, Screen.height - messageBack.height);
        }
        else
        {
            SetTarget(targetPos.x, Screen.height - MESSAGE_HEIGHT);
        }
        
    }
    
    public virtual void SetTarget(float newPosX, float newPosY)
    {
        // Once destruction has begun, new targets are ignored, so the exit slide cannot be
        // redirected.
        if (!startDestroy)
        {
            startPos = new Vector2(messageRect.x, messageRect.y);
            targetPos.x = newPosX;
            targetPos.y = newPosY;
            moveTimer = 0f;
        }
        
    }
    
    public virtual void TabOff()
    {
        if (!startDestroy)
        {
            SetTarget(targetPos.x, Screen.height);
            startDestroy = true;
        }
        
    }
}
