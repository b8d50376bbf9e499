// Stand-in for the third-party SpriteManager / LinkedSpriteManager (not its code): it keeps the live
// sprites with their client objects and works out UVs from its material's texture. Drawing them is the
// renderer's, which isn't rebuilt.
using System.Collections.Generic;
using UnityEngine;

public class Sprite
{
	public SpriteManager m_manager;
	public GameObject client;
	public Vector2 lowerLeftUV;
}

public class SpriteManager : MonoBehaviour
{
	public Material material;
	public List<Sprite> sprites = new List<Sprite>();

	// Pixel (x from the left, y from the top) to UV (v from the bottom) on the sprite sheet.
	public Vector2 PixelCoordToUVCoord(int x, int y)
	{
		Texture tex = material.mainTexture;
		return new Vector2(x / (float)tex.width, 1f - y / (float)tex.height);
	}
}

public class LinkedSpriteManager : SpriteManager
{
	public Sprite AddSprite(GameObject client, float width, float height, int leftPixelX, int bottomPixelY, int pixelWidth, int pixelHeight, bool billboarded)
	{
		Sprite s = new Sprite();
		s.m_manager = this;
		s.client = client;
		s.lowerLeftUV = PixelCoordToUVCoord(leftPixelX, bottomPixelY);
		sprites.Add(s);
		return s;
	}

	public void RemoveSprite(Sprite sprite)
	{
		sprites.Remove(sprite);
	}
}
