using UnityEngine;
using System;
using UnityScript.Lang;

// Runs a path's curve: its points are the transforms under SplineParent, in the order they were added.
[Serializable]
public class PathSplineController : MonoBehaviour
{
	public GameObject SplineParent;

	public PathSplineInterpolator mSplineInterp;

	public void Start()
	{
	mSplineInterp = (PathSplineInterpolator)gameObject.AddComponent(typeof(PathSplineInterpolator));

	SetupSplineInterpolator( mSplineInterp, GetTransforms() );

	mSplineInterp.StartInterpolation( null, false );
	}

	public UnityScript.Lang.Array GetTransforms()
	{
	UnityScript.Lang.Array transforms = new UnityScript.Lang.Array();

	// Children come in their order under SplineParent.
	foreach ( Transform child in SplineParent.transform )
	{
	transforms.Add( child );
	}

	return transforms;
	}

	public void SetupSplineInterpolator( PathSplineInterpolator interp, UnityScript.Lang.Array trans )
	{
	interp.Reset();

	// Times spread evenly from 0 to 1: five points get 0, 0.25, 0.5, 0.75 and 1, and a single
	// point gets 0.
	float step = (trans.length > 1) ? 1f / (trans.length - 1) : 0;

	for (int i = 0; i < trans.length; i++)
	{
	interp.AddPoint( ((Transform)trans[i]).position, step * i );
	}
	}

} // end Classs
