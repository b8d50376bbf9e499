using System;
using UnityEngine;

// Routes that troops take between two castles through the level's WaypointLinks, either way:
// rows of { fromCastleID, toCastleID, WaypointLink id, ... }. A pair of castles with no row goes straight.
[Serializable]
public class Waypoints
{
	public static int[][] waypoints = new int[0][];

	private static int[][][] levelWaypoints = {
		new int[][] { new int[] { 0, 2, 0 }, new int[] { 1, 3, 1 } },		// level 1
		new int[][] { new int[] { 0, 3, 0, 1 } },							// level 2
		new int[][] { new int[] { 0, 2, 0 }, new int[] { 1, 3, 1 } },		// level 3
		new int[][] { new int[] { 0, 1, 0 }, new int[] { 3, 4, 1 } },		// level 4
		new int[][] { new int[] { 0, 2, 0 }, new int[] { 1, 3, 1 } },		// level 5
		new int[][] { new int[] { 0, 1, 0 }, new int[] { 3, 4, 1 } },		// level 6
		new int[][] { new int[] { 0, 3, 0 }, new int[] { 2, 5, 1 } },		// level 7
		new int[][] { new int[] { 0, 1, 0 }, new int[] { 3, 4, 1 } },		// level 8
		new int[][] { new int[] { 0, 2, 0 }, new int[] { 1, 3, 1 } },		// level 9
		new int[][] { new int[] { 0, 3, 0 }, new int[] { 2, 5, 1 } },		// level 10
		new int[][] { new int[] { 0, 1, 0 }, new int[] { 3, 4, 1 } },		// level 11
		new int[][] { new int[] { 0, 3, 0 }, new int[] { 2, 5, 1 } },		// level 12
	};

	public static void ResetWaypoints()
	{
		waypoints = new int[0][];
	}

	public static void SetWaypoints(int levelNum)
	{
		waypoints = levelWaypoints[levelNum - 1];
	}
}
