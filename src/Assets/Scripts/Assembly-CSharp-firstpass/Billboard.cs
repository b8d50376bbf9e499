/*
 * Turns this object to face the main camera every frame.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Billboard : MonoBehaviour {
	public Billboard() {
	}
	public virtual void Update() {
		transform.LookAt(Camera.main.transform);
	}
	public virtual void Main() {
	}
}
