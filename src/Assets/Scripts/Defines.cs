using System;

// Developer switches: GODMODE lets only the enemy lose troops in battle, FASTMODE plays the days at four times the speed.
[Serializable] public class Defines : object {
	
	[NonSerialized] public static bool DEV_GODMODE = false;
	[NonSerialized] public static bool DEV_FASTMODE = false;
}
