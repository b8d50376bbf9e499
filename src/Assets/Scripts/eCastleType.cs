/*
 * Six castle types, from tower through thunder, stored as int.
 */
using System;

[Serializable] public enum eCastleType : int {
	
	TOWER,
	GHOST,
	CANNON,
	SPIKES,
	SWAMP,
	THUNDER,
}
