/*
 * Builds a minimap by copying the frame and the level's map image into one buffer texture, then
 * draws it at the lower left. SetMiniMap must run after mapImage is set. SetCastle later stamps
 * owner icons onto the buffer. OnDisable destroys the buffer.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MiniMap : MonoBehaviour
{
    public static MiniMap instance;
    
    public Texture2D mapFrame;
    
    private Rect mapFrameRect;
    
    public Texture2D mapImage;
    
    public Texture2D playerCastle;
    
    public Texture2D aiCastle;
    
    private Texture2D bufferImage;
    
    private int xOffset;
    
    private int yOffset;
    
    public MiniMap()
    {
        // Pixel offset of the map image inside the frame texture.
        xOffset = 26;
        yOffset = 24;
    }
    
    public virtual void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        
    }
    
    public virtual void SetMiniMap()
    {
        // The buffer matches the frame size; the map is copied inside it at the offsets.
        bufferImage = new Texture2D(mapFrame.width, mapFrame.height, TextureFormat.ARGB32, false);
        // Placed 10 pixels from the left and 220 pixels above the bottom edge.
        mapFrameRect = new Rect(10.0f, Screen.height - 220, mapFrame.width, mapFrame.height);
        SetMapPixels();
    }
    
    public virtual void DrawMap()
    {
        GUI.DrawTexture(mapFrameRect, bufferImage);
    }
    
    public virtual IEnumerator SetCastle(Castle castle)
    {
        // Waits one frame before reading the castle's owner.
        yield return null;
        if (castle.playerControl)
        {
            CastlePlayer thePlayer = PlayerManager.GetPlayer(ePlayerType.PLAYER1);
            Color[] castlePixels = null;
            if (thePlayer == castle.playerControl)
            {
                // The player's own castles get the playerCastle icon; any other owner gets
                // aiCastle.
                castlePixels = playerCastle.GetPixels(0);
            }
            else
            {
                castlePixels = aiCastle.GetPixels(0);
            }
            
            Vector2 mapPos = castle.mapPosition;
            // Map positions are doubled into image pixels.
            mapPos = mapPos*2;
            // Texture rows count from the bottom, so y is flipped. For a 100-pixel map, an icon 8
            // high and a doubled y of 30, the block starts at 24 + 70 - 8 = 86. The block uses
            // playerCastle's size for both icons, so aiCastle must have the same pixel count.
            bufferImage.SetPixels((int) (xOffset + mapPos.x), (int) (yOffset + (mapImage.height - mapPos.y) - playerCastle.height), playerCastle.width, playerCastle.height, castlePixels, 0);
            // Apply uploads the changed pixels so the next DrawMap shows them.
            bufferImage.Apply();
        }
        
    }
    
    private void SetMapPixels()
    {
        Color[] framePixels = mapFrame.GetPixels(0);
        Color[] mapPixels = mapImage.GetPixels(0);
        bufferImage.SetPixels(framePixels, 0);
        bufferImage.SetPixels(xOffset, yOffset, mapImage.width, mapImage.height, mapPixels, 0);
        bufferImage.Apply();
    }
    
    public virtual void OnDisable()
    {
        if (bufferImage)
        {
            UnityEngine.Object.Destroy(bufferImage);
        }
        
        bufferImage = null;
    }
}
