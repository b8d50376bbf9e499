/*
 * Registers each waypoint in a static array under its id at Awake and draws an editor icon for it.
 */
using System;
using UnityEngine;

[Serializable]
public class WaypointLink : MonoBehaviour
{
	public static WaypointLink[] waypoints = new WaypointLink[36];
	public int id;

    public virtual void Awake ()
	{
		// id must be 0–35, and a duplicate id overwrites the earlier waypoint.
		waypoints[id] = this;
	}
	
	public virtual void OnDrawGizmos (){
		Gizmos.DrawIcon (transform.position, "waypointGizmo.png");
	}
}
