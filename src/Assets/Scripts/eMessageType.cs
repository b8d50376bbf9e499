/*
 * Six message kinds about castle attacks, gains, losses, fights, reinforcements, upgrades.
 */
using System;

[Serializable] public enum eMessageType : int {
	
	CASTLE_ATTACK,
	CASTLE_GAINED,
	CASTLE_LOST,
	ARMY_FIGHT,
	CASTLE_REINFORCED,
	CASTLE_UPGRADE,
}
