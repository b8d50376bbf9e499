// The twelve level layouts, as the "Level_1" to "Level_12" prefabs hold them. Castle ids and WaypointLink
// ids match the rows of Waypoints.cs; positions are world x and z on the ground (y = 100).
using System.Linq;
using UnityEngine;

/// <summary>
/// Level sets each castle's name, position, type, owner, troops and home; Make later sets hold or
/// sendHere on only a few castles, so everywhere else they stay false and 0.
/// </summary>
public class CastleDef
{
	public string name;
	public eCastleType type;
	public ePlayerType owner;
	public int troops;
	public float x, z;
	public bool home, hold;
	public int sendHere;
}

public class LevelDef
{
	public eEnv env;
	public eGameType mode;
	public int maxDays = 10, holdDays = 3, havocPoints = 1000;
	public CastleDef[] castles;
	/// <summary>
	/// Not copied: every level built from linksA shares that one array, so writing into one level's
	/// links changes the others too.
	/// </summary>
	public Vector2[] links;
}

public static class Levels
{
	/// <summary>
	/// Row i holds x and z of the castle at index i, so a level that lists more castles than its
	/// layout has rows (4, 5 or 6) throws in Level.
	/// </summary>
	static readonly float[][] layoutA = { new float[] { -60, -30 }, new float[] { -10, -35 }, new float[] { 10, 30 }, new float[] { 60, 30 } };
	static readonly float[][] layoutB = { new float[] { -65, 0 }, new float[] { -20, -35 }, new float[] { -20, 35 }, new float[] { 20, 0 }, new float[] { 65, 0 } };
	static readonly float[][] layoutC = { new float[] { -65, -30 }, new float[] { -65, 30 }, new float[] { 0, -35 }, new float[] { 0, 35 }, new float[] { 65, -30 }, new float[] { 65, 30 } };
	static readonly Vector2[] linksA = { new Vector2(-40, 15), new Vector2(40, -15) };
	static readonly Vector2[] linksB = { new Vector2(-45, -25), new Vector2(45, 20) };
	static readonly Vector2[] linksC = { new Vector2(-35, 0), new Vector2(35, 0) };

	// One castle a layout place: "TYPE" neutral, "P:TYPE" the player's home base, "A:TYPE" the enemy's.
	static LevelDef Level(eEnv env, eGameType mode, float[][] layout, Vector2[] links, string names, params string[] castles)
	{
		var level = new LevelDef { env = env, mode = mode, links = links, castles = new CastleDef[castles.Length] };
		// Names pair with castle strings by position; fewer names than castles throws at
		// castleNames[i].
		string[] castleNames = names.Split(',');
		for (int i = 0; i < castles.Length; i++)
		{
			// "P:CANNON" gives "P" and "CANNON"; a bare "SWAMP" is one part, so it is both the
			// prefix and the type and matches neither "P" nor "A".
			string[] parts = castles[i].Split(':');
			string type = parts[parts.Length - 1];
			var c = new CastleDef { name = castleNames[i], x = layout[i][0], z = layout[i][1], troops = 10 };
			// The match is case-sensitive, and a name that eCastleType lacks throws
			// ArgumentException.
			c.type = (eCastleType)System.Enum.Parse(typeof(eCastleType), type);
			if (parts[0] == "P") { c.owner = ePlayerType.PLAYER1; c.troops = 50; }
			if (parts[0] == "A") { c.owner = ePlayerType.AI; c.troops = 40; }
			// Only an owner's first castle in array order is home: in the tenth entry the
			// "A:TOWER" at index 1 is home, and the "A:GHOST" at index 5 is not.
			c.home = c.owner != ePlayerType.NEUTRAL && !level.castles.Take(i).Any(o => o.owner == c.owner);	// the first is the home base
			level.castles[i] = c;
		}
		return level;
	}

	/// <summary>
	/// Built once, when Levels is first used; the nth entry is all[n - 1], matching the levelNum -
	/// 1 that Waypoints.SetWaypoints uses.
	/// </summary>
	public static readonly LevelDef[] all = Make();

	static LevelDef[] Make()
	{
		LevelDef[] l = {
			Level(eEnv.GOODLANDS, eGameType.CAPTURE, layoutA, linksA, "Ivory Keep,Thorn Hill,High Watch,Red Hold", "P:TOWER", "SPIKES", "TOWER", "A:TOWER"),
			Level(eEnv.GOODLANDS, eGameType.CAPTURE, layoutA, linksA, "The Landing,Marsh Gate,North Tower,Red Hold", "TOWER", "SWAMP", "TOWER", "A:TOWER"),
			Level(eEnv.BORDERLANDS, eGameType.HOLD, layoutA, linksA, "Ivory Keep,Grey Abbey,Old Mill,Red Hold", "P:TOWER", "GHOST", "SPIKES", "A:TOWER"),
			Level(eEnv.BADLANDS, eGameType.CAPTURE, layoutB, linksB, "Iron Gate,South Tower,Haunted Hall,Mire,Black Fort", "P:CANNON", "TOWER", "GHOST", "SWAMP", "A:CANNON"),
			Level(eEnv.BADLANDS, eGameType.HAVOC, layoutA, linksA, "Ivory Keep,Storm Peak,Gun Hill,Red Hold", "P:TOWER", "THUNDER", "CANNON", "A:THUNDER"),
			Level(eEnv.GOODLANDS, eGameType.HOLD, layoutB, linksB, "Ivory Keep,Fen Tower,Green Hill,Bramble,Ghost Keep", "P:TOWER", "SWAMP", "TOWER", "SPIKES", "A:GHOST"),
			Level(eEnv.BORDERLANDS, eGameType.CAPTURE, layoutC, linksC, "West Keep,Shade,Low Tower,Storm Hill,Cannon Row,Red Hold", "P:TOWER", "GHOST", "TOWER", "THUNDER", "CANNON", "A:TOWER"),
			Level(eEnv.BADLANDS, eGameType.HAVOC, layoutB, linksB, "Ivory Keep,Spike Ridge,Bog,Thunder Top,Red Hold", "P:CANNON", "SPIKES", "SWAMP", "THUNDER", "A:CANNON"),
			Level(eEnv.BORDERLANDS, eGameType.HOLD, layoutA, linksA, "Ivory Keep,Border Keep,Watch Hill,Red Hold", "P:GHOST", "TOWER", "CANNON", "A:THUNDER"),
			Level(eEnv.GOODLANDS, eGameType.CAPTURE, layoutC, linksC, "West Keep,North Keep,Swamp Hold,Spike Hold,Gun Tower,Red Hold", "P:TOWER", "A:TOWER", "SWAMP", "SPIKES", "CANNON", "A:GHOST"),
			Level(eEnv.BADLANDS, eGameType.CAPTURE, layoutB, linksB, "Ivory Keep,Ash Tower,Cinder Hill,Ghost Hall,Red Hold", "P:THUNDER", "CANNON", "GHOST", "SPIKES", "A:THUNDER"),
			Level(eEnv.BORDERLANDS, eGameType.HAVOC, layoutC, linksC, "West Keep,North Keep,Mire,Storm Hill,Gun Tower,The Last Tower", "P:TOWER", "P:SPIKES", "SWAMP", "THUNDER", "A:CANNON", "A:TOWER"),
		};
		// The second entry alone has no "P:" castle; its first castle gets sendHere 40.
		l[1].castles[0].sendHere = 40;
		// All three HOLD entries (2, 5 and 8) mark castle 1; this one also cuts holdDays and
		// maxDays from 3 and 10 to 2 and 8.
		l[2].castles[1].hold = true;
		l[2].holdDays = 2;
		l[2].maxDays = 8;
		l[5].castles[1].hold = true;
		l[8].castles[1].hold = true;
		// Only the HAVOC entries (4, 7 and 11) override havocPoints, with 400, 600 and 800 against
		// the default 1000.
		l[4].havocPoints = 400;
		l[7].havocPoints = 600;
		l[11].havocPoints = 800;
		return l;
	}
}
