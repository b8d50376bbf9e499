/*
 * Keeps the first awakened instance as a shared parent for spawned castle meshes.
 */
using UnityEngine;

public class CastleMeshBuilder : MonoBehaviour {
	public static CastleMeshBuilder instance;

	public void Awake() {
		if (!instance)
			instance = this;
	}
	
	public void Start () {
	
	}
	
	public void Main () {}
}
