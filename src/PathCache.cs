/*
 * Keeps a static pool of empty GameObjects parented under the first PathCache instance. Awake
 * creates the list and fills it with 1028 objects. GetPathObject pops one and adds 128 more
 * whenever the pool is empty. ReturnPathObject reparents and reactivates an object, then pushes it
 * back. Static calls need Awake to have run first.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class PathCache : MonoBehaviour
{
	public static PathCache instance;

	public static int cacheSize = 1028;
	public static int cacheIncSize = 128;

	static UnityScript.Lang.Array waypoints;

	public void Awake()
	{
	if (!instance) instance = this;

	waypoints = new UnityScript.Lang.Array();

	CreateNewObjects(cacheSize);
	}

	public void OnDisable()
	{
	for (int i = 0; i < waypoints.length; i++)
	{
	Destroy( (UnityEngine.Object)waypoints[i] );
	}
	}

	static void CreateNewObjects( int num )
	{
	for (int i = 0; i < num; i++)
	{
	GameObject waypointGO = new GameObject();
	waypointGO.transform.parent = instance.transform;
	waypoints.Push( waypointGO );
	}
	}

	public static GameObject GetPathObject()
	{
	if (waypoints.length <= 0) CreateNewObjects( cacheIncSize );

	return (GameObject)waypoints.Pop();
	}

	public static void ReturnPathObject( GameObject obj )
	{
	obj.transform.parent = instance.transform;
	obj.active = true;
	waypoints.Push( obj );
	}

} // end Classs
