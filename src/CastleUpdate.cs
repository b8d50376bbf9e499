/*
 * Updates every castle once per frame from a single component and forces a garbage collection
 * every 30 frames.
 */
using UnityEngine;

[System.Serializable]
public class CastleUpdate : MonoBehaviour
{
	// Update is called once per frame
	public virtual void Update()
	{
		for (int i = 0; i < Castle.allCastles.length; i++)
		{
			Castle castle = (Castle)Castle.allCastles[i];
			castle.UpdateCastle();
		}

		if (Time.frameCount % 30 == 0)
			System.GC.Collect();
	}
}
