/*
 * Builds a spline from a run of world positions. Each AddPointAt takes a pooled object from
 * PathCache and places it; SetupPath then moves the points under a new object, which gets the
 * spline components. Points must all be added before SetupPath.
 */
using UnityEngine;

[System.Serializable]
public class DynamicPath : MonoBehaviour
{
	public UnityScript.Lang.Array pathPoints;

	public SplineOnTerrain spline;

	public virtual void Awake()
	{
		pathPoints = new UnityScript.Lang.Array();
	}

	public virtual void AddPointAt(Vector3 addPointAt)
	{
		GameObject child = PathCache.GetPathObject();
		// Points are named by their index, so the first becomes "0", the next "1", and so on.
		child.name = pathPoints.length + "";
		child.transform.position = addPointAt;

		pathPoints.Add(child.transform);
	}

	public virtual void SetupPath()
	{
		// The spline lives on this separate object, so destroying the DynamicPath object
		// afterwards leaves the spline in place.
		GameObject overallPath = new GameObject("PATH\t");

		for (int i = 0; i < pathPoints.length; i++)
		{
			Transform child = (Transform)pathPoints[i];
			child.parent = overallPath.transform;
		}

		PathSplineController psc = (PathSplineController)overallPath.AddComponent("PathSplineController");
		psc.SplineParent = psc.gameObject;

		spline = (SplineOnTerrain)overallPath.AddComponent("SplineOnTerrain");
	}
}
