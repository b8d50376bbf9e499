/*
 * Checks how armies move. SplineTests builds a four-point path by hand and calls the interpolator
 * directly, while the Play-based tests send troops on levels 1 and 6 and track where the armies
 * walk. Together they cover the curve passing its points, UpdatePath reporting the end, the
 * backwards path, waypoint routes both ways and scared troops turning home.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules a march rests on: a path's curve through its points, as the path controller sets it up.
public class SplineTests
{
	static readonly Vector3[] points = { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(20, 0, 10) };

	static PathSplineInterpolator Curve()
	{
		Engine.Reset();
		var path = new GameObject("PATH");
		foreach (Vector3 p in points)
		{
			var point = new GameObject("point");
			point.transform.parent = path.transform;
			point.transform.position = p;
		}
		// The points are children of PATH, which is set as the controller's SplineParent before
		// its transforms are handed to the interpolator.
		var controller = (PathSplineController)path.AddComponent("PathSplineController");
		controller.SplineParent = path;
		var interp = (PathSplineInterpolator)path.AddComponent(typeof(PathSplineInterpolator));
		controller.SetupSplineInterpolator(interp, controller.GetTransforms());
		interp.StartInterpolation(null, false);
		return interp;
	}

	[Fact]
	public void TheCurvePassesThroughItsPointsAndEndsAtTheLast()
	{
		PathSplineInterpolator curve = Curve();
		// With four points, the curve reaches them at times 0, 1/3, 2/3 and 1.
		for (int i = 0; i < points.Length; i++)
			Assert.Equal(points[i], curve.GetHermiteAtTime(i / 3f));
		// At 1/6 the curve is not at the straight midpoint of the first leg, so it bends rather
		// than joining the points by lines.
		Assert.NotEqual(new Vector3(5, 0, 0), curve.GetHermiteAtTime(1 / 6f));
		Assert.Equal(points[3], curve.GetIdxPosition(7));
	}

	[Fact]
	public void UpdatePathAnswersTrueAtTheEndAndNotBefore()
	{
		PathSplineInterpolator curve = Curve();
		Transform army = new GameObject("army").transform;
		Assert.False(curve.UpdatePath(0.5f, 1, army));
		Assert.Equal(1, curve.mCurrentIdx);
		Assert.Equal(curve.GetHermiteAtTime(0.5f), army.position);
		Assert.False(curve.UpdatePath(0.99f, 1, army));
		// Just past time 1, UpdatePath answers true and leaves the army on the last point.
		Assert.True(curve.UpdatePath(1.01f, 2, army));
		Assert.Equal(points[3], army.position);
	}

	[Fact]
	public void TheBackwardsPathRunsFromTheCurrentPointToTheFirst()
	{
		PathSplineInterpolator curve = Curve();
		curve.UpdatePath(0.7f, 1, new GameObject("army").transform);
		// After time 0.7, the backwards path starts at the third point and runs back to the first.
		Assert.Equal(new object[] { points[2], points[1], points[0] }, curve.GetBackwardsPath().Cast<object>().ToArray());
	}
}

// Level 1 routes Ivory Keep (0) to High Watch (2) by WaypointLink 0, and Thorn Hill (1) to Red Hold (3) by link 1.
public class WaypointMarchTests : Play
{
	/// <summary>
	/// Keeps the smallest horizontal distance seen so far and leaves it unchanged once the army is
	/// gone. Its result is never negative, so in the PlayUntil condition it only records and never
	/// ends the wait.
	/// </summary>
	static float Nearest(SpriteGroup army, Vector3 point, ref float best)
	{
		if (army)
		{
			Vector3 d = army.transform.position - point;
			d.y = 0;
			best = System.Math.Min(best, d.magnitude);
		}
		return best;
	}

	[Fact]
	public void TroopsFollowTheLevelsWaypointsEitherWayAndArrive()
	{
		ToLevelSelect();
		IntoLevel();
		Castle keep = CastleById(0), watch = CastleById(2), hill = CastleById(1), redHold = CastleById(3);
		keep.SendSoldiersTo(watch, 50);
		SpriteGroup outward = (SpriteGroup)SpriteGroupManager.instance.spriteGroup[SpriteGroupManager.instance.spriteGroup.length - 1];
		redHold.SendSoldiersTo(hill, 50);
		SpriteGroup back = (SpriteGroup)SpriteGroupManager.instance.spriteGroup[SpriteGroupManager.instance.spriteGroup.length - 1];

		float nearOut = 1000, nearBack = 1000;
		Vector3 link0 = WaypointLink.waypoints[0].transform.position, link1 = WaypointLink.waypoints[1].transform.position;
		Assert.True(PlayUntil(() => Nearest(outward, link0, ref nearOut) >= 0 && Nearest(back, link1, ref nearBack) >= 0
			&& watch.playerControl == PlayerManager.instance.player1 && hill.playerControl == PlayerManager.instance.playerAI, 60));
		// Each army must have passed within 3 units of its waypoint on the way.
		Assert.InRange(nearOut, 0, 3);
		Assert.InRange(nearBack, 0, 3);
	}
}

// Level 6: the enemy's home, Ghost Keep (4), scares some of an attacking army back home.
public class GhostTests : Play
{
	public GhostTests() : base("level=6;unlock=5") { }

	[Fact]
	public void ScaredTroopsWalkBackTheWayTheyCame()
	{
		ToLevelSelect();
		IntoLevel();
		Castle keep = CastleById(0);
		keep.SendSoldiersTo(CastleById(4), 100);
		SpriteGroup scared = null;
		// The assignment inside the condition keeps the first scared army for the checks after the
		// wait.
		Assert.True(PlayUntil(() => (scared = SpriteGroupManager.instance.spriteGroup.Cast<SpriteGroup>().FirstOrDefault(g => g && g.scared)) != null, 60));
		Assert.Equal(keep, scared.destCastle);
		float start = (scared.transform.position - keep.transform.position).magnitude;
		Do("wait 2");
		Assert.True((scared.transform.position - keep.transform.position).magnitude < start);
		Assert.True(PlayUntil(() => keep.GetSoldierCount() > 0, 60));
		Assert.Equal(PlayerManager.instance.player1, keep.playerControl);
	}
}
