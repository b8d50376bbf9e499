/*
 * Spins the object about its local negative x axis at 40 degrees per second and destroys it after
 * 3.5 seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class WinEffect : MonoBehaviour
{
	public Transform myTransform;
	public float myTimer;

    public virtual void Awake()
	{
		myTransform = transform;
		myTimer = 0;
	}
	
	public virtual void Update()
	{	
		myTransform.Rotate (-Vector3.right * Time.deltaTime * 40);
		myTimer += Time.deltaTime;
		
		if (myTimer > 3.5f)
			Destroy (gameObject);	
	}
}
