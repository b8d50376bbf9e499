/*
 * Rebuilds a spline path as evenly spaced points resting on the terrain. Awake reads the control
 * transforms from PathSplineController and sizes the point count from their spacing. It then
 * samples a temporary PathSplineInterpolator and returns the control objects to PathCache. Pooled
 * child objects replace them, each dropped onto the terrain, and startPos and totalDist are
 * recorded.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class SplineOnTerrain : MonoBehaviour
{
	[ExecuteInEditMode]
	public int terrainLayer = LevelManager.TERRAIN_LAYER;
	public float positionsPerUnit = 1;

	public float totalDist;

	public PathSplineController splineController;

	public Vector3 startPos;

	public void Awake()
	{
	splineController = (PathSplineController)GetComponent("PathSplineController");

	DoActions();
	}

	public void DoActions()
	{
	SetNewPositions();
	}

	public void SetNewPositions()
	{
	UnityScript.Lang.Array transArr = splineController.GetTransforms();
	float hypotenuse = 0;
	Transform pTransP = null;

	foreach ( Transform transP in transArr )
	{
	// make sure its not our game objects
	if (gameObject != transP.gameObject && pTransP)
	{
	// Adds squared segment lengths, skipping the first transform and any step that lands on this
	// object's own transform.
	hypotenuse += (pTransP.position - transP.position).sqrMagnitude;
	}

	pTransP = transP;
	}

	hypotenuse = Mathf.Sqrt( hypotenuse );

	// For example, a value of 10 with positionsPerUnit 1 gives 10 intervals; anything under 4 is
	// raised to 4.
	int num = (int)(hypotenuse * positionsPerUnit);

	if (num < 4) num = 4;

	// assign the points automatically

	PathSplineInterpolator splineI = (PathSplineInterpolator)gameObject.AddComponent(typeof(PathSplineInterpolator));

	splineController.SetupSplineInterpolator( splineI, transArr );

	splineI.StartInterpolation(null, false);

	// remove the children points
	foreach ( Transform transP in transArr )
	{
	if (gameObject != transP.gameObject)
	{
	PathCache.ReturnPathObject( transP.gameObject );
	}
	}

	// move each position to the ground
	totalDist = 0;
	GameObject prevO = null;
	// Runs num + 1 times so the samples at time 0 and time 1 both get a point.
	for (int i = 0; i <= num; i++)
	{
	GameObject pos = PathCache.GetPathObject();

	pos.name = String.Empty + i;

	pos.transform.position = splineI.GetHermiteAtTime( i * (1f / num) );

	pos.transform.parent = transform;

	RaycastHit hit = new RaycastHit();
	Vector3 raydir = Vector3.up;

	if (Physics.Raycast(pos.transform.position, -raydir, out hit, Mathf.Infinity, 1 << terrainLayer))
	{
	pos.transform.position = hit.point;
	}

	if (i == 0) startPos = pos.transform.position;

	if (i > 0) totalDist += (prevO.transform.position - pos.transform.position).sqrMagnitude;

	prevO = pos;
	}

	// As with the control spacing, totalDist is the square root of the summed squared gaps between
	// consecutive points.
	totalDist = Mathf.Sqrt( totalDist );
	
	Destroy( splineI );
	}

} // end Classs
