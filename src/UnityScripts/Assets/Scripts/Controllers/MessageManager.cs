/*
 * Keeps a stack of Message tabs with the newest at index 0. It ignores new messages for two
 * seconds after Start. It updates each live message every frame, and draws them when DrawMessages
 * is called from a GUI pass. Adding a message shifts older ones one slot right and re-targets each
 * to x = index * 56.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class MessageManager : MonoBehaviour
{
    public static MessageManager instance;
    
    private int maxMessageDisplay;
    
    private bool delayAdd;
    
    public Texture2D[] msgTexture;
    
    public Message msgPrefab;
    
    public Message[] message;
    
    public MessageManager()
    {
        maxMessageDisplay = 4;
        delayAdd = true;
    }
    
    public virtual void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        
        delayAdd = true;
    }
    
    public virtual void Start()
    {
        StartCoroutine_Auto(StartDelay());
    }
    
    public virtual IEnumerator StartDelay()
    {
        yield return new WaitForSeconds(2);
        delayAdd = false;
    }
    
    public virtual void AddMessage(string str, Castle castle, eMessageType messageType)
    {
        if (delayAdd)
        {
            return;
        }
        
        // The message in the last displayed slot starts leaving before the shift. Its SetIndex
        // call below is then ignored because it is already exiting.
        if (message[maxMessageDisplay - 1])
        {
            message[maxMessageDisplay - 1].TabOff();
        }
        
        {
            // Shifting from the end down drops whatever was in the final array slot.
            for (int i = message.Length - 1; i > 0; i--)
            {
                message[i] = message[i - 1];
            }
        }
        message[0] = (Message) UnityEngine.Object.Instantiate(msgPrefab);
        // The message type's integer value selects the background texture, so msgTexture needs an
        // entry for every type used.
        message[0].SetMessage(str, castle, msgTexture[(int) messageType]);
        {
            for (int i = message.Length - 1; i >= 0; i--)
            {
                // Unity's null test is also true for destroyed messages, so gaps left by
                // self-destroyed tabs are skipped.
                if (message[i] != null)
                {
                    message[i].SetIndex(i);
                }
                
            }
        }
        message[0].MoveOnScreen();
    }
    
    public virtual void Update()
    {
        {
            for (int i = 0; i < message.Length; i++)
            {
                if (message[i] != null)
                {
                    message[i].UpdateMessage();
                }
                
            }
        }
    }
    
    public virtual void DrawMessages()
    {
        int lastMessageClick = -1;
        {
            // Drawn from the highest index down, so newer messages paint over older ones. If
            // several take clicks, lastMessageClick ends at the lowest index.
            for (int i = maxMessageDisplay; i >= 0; i--)
            {
                if (message[i] != null && message[i].DrawMessage())
                {
                    lastMessageClick = i;
                }
                
            }
        }
        if (lastMessageClick >= 0)
        {
            {
                // After a click, every other displayed message collapses, so at most the clicked
                // one stays tabbed up.
                for (int i = 0; i < maxMessageDisplay; i++)
                {
                    if (i != lastMessageClick && message[i] != null)
                    {
                        message[i].TabMove(false);
                    }
                    
                }
            }
        }
        
    }
    
    public virtual void ClearMessages()
    {
        {
            for (int i = 0; i < message.Length; i++)
            {
                if (message[i] != null)
                {
                    // Each message slides off and destroys itself rather than being removed at
                    // once.
                    message[i].TabOff();
                }
                
            }
        }
    }
}
