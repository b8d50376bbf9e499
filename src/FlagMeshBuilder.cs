/*
 * Sets up a static instance from the first Awake and keeps a shared static flagTexture field.
 * CombineMesh is a coroutine that waits one frame and then ends.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class FlagMeshBuilder : MonoBehaviour
{
	public static FlagMeshBuilder instance;
	public static Texture2D flagTexture;

	public virtual void Awake()
	{
		if (!instance)
			instance = this;
	}

	public virtual void Start()
	{
	}

	public virtual IEnumerator CombineMesh()
	{
		yield return null;
	}
}
