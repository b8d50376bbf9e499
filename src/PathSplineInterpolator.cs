using UnityEngine;
using System;
using System.Collections.Generic;
using UnityScript.Lang;

// A Hermite curve through the path's points, its time running from 0 at the first point to 1 at the last.
[Serializable]
public class PathSplineInterpolator : MonoBehaviour
{
	public delegate void OnEndCallback();

	public eSplineState mState = eSplineState.RESET;
	public eWrapMode mWrapMode = eWrapMode.ONCE;
	public eEndPointsMode mEndPointsMode = eEndPointsMode.AUTO;

	public int mCurrentIdx;

	List<Vector3> mPoints = new List<Vector3>();
	List<float> mTimes = new List<float>();
	OnEndCallback mOnEndCallback;

	public void Reset()
	{
	mPoints.Clear();
	mTimes.Clear();
	mCurrentIdx = 0;
	mState = eSplineState.RESET;
	}

	public void AddPoint( Vector3 pos, float timeInSeconds )
	{
	mPoints.Add( pos );
	mTimes.Add( timeInSeconds );
	}

	public void StartInterpolation( OnEndCallback endCallback, bool rotations )
	{
	mOnEndCallback = endCallback;
	mCurrentIdx = 0;
	mState = eSplineState.ONCE;
	}

	// puts the transform on the curve at that time; true once the end is reached
	public bool UpdatePath( float time, int currentIdx, Transform trans )
	{
	// Once stopped, every later call puts the transform on the last point whatever the time; the
	// end callback runs only on the first arrival.
	if (mState == eSplineState.STOPPED || time >= 1)
	{
	mCurrentIdx = mPoints.Count - 1;
	trans.position = mPoints[mCurrentIdx];

	if (mState != eSplineState.STOPPED)
	{
	mState = eSplineState.STOPPED;
	if (mOnEndCallback != null) mOnEndCallback();
	}

	return true;
	}

	// idx ends on the last point whose time has been reached.
	int idx = 0;
	while (idx < mPoints.Count - 1 && time >= mTimes[idx + 1]) idx++;

	mCurrentIdx = idx;
	trans.position = GetHermiteAtTime( time );

	return false;
	}

	public Vector3 GetHermiteAtTime( float t )
	{
	// One point, or a time before the first, gives the first point; this also keeps GetTangent
	// from needing a second point.
	if (mPoints.Count == 1 || t <= mTimes[0]) return mPoints[0];
	if (t >= mTimes[mTimes.Count - 1]) return mPoints[mPoints.Count - 1];

	// i stops at Count-2, so i+1 is always a point.
	int i = 0;
	while (i < mTimes.Count - 2 && t >= mTimes[i + 1]) i++;

	float span = mTimes[i + 1] - mTimes[i];
	float u = (t - mTimes[i]) / span;
	float u2 = u * u;
	float u3 = u2 * u;

	// At u 0 this gives mPoints[i] and at u 1 it gives mPoints[i+1]; the tangents are scaled per
	// segment, not per second.
	return (2 * u3 - 3 * u2 + 1) * mPoints[i] + (u3 - 2 * u2 + u) * GetTangent( i )
	     + (-2 * u3 + 3 * u2) * mPoints[i + 1] + (u3 - u2) * GetTangent( i + 1 );
	}

	// Catmull-Rom tangents; AUTO end points take the tangent of their one neighbour
	Vector3 GetTangent( int i )
	{
	// Interior tangents are half the span between their neighbours; the end tangents are the full
	// one-sided difference.
	int last = mPoints.Count - 1;
	if (i == 0) return mPoints[1] - mPoints[0];
	if (i == last) return mPoints[last] - mPoints[last - 1];
	return (mPoints[i + 1] - mPoints[i - 1]) * 0.5f;
	}

	public Vector3 GetIdxPosition( int idx )
	{
	// An out-of-range index gives the nearest end point.
	return mPoints[Mathf.Clamp( idx, 0, mPoints.Count - 1 )];
	}

	// the positions from the current point back to the first
	public UnityScript.Lang.Array GetBackwardsPath()
	{
	UnityScript.Lang.Array path = new UnityScript.Lang.Array();

	// Starts with the current point itself.
	for (int i = mCurrentIdx; i >= 0; i--) path.Add( mPoints[i] );

	return path;
	}

} // end Classs
