/*
 * Score categories from nothing through bonuses, with TOTAL as the last.
 */
using System;

[Serializable] public enum eScore : int {
	
	NOTHING,
	WIN_BATTLE,
	TAKE_CASTLE,
	HOLD_CASTLE,
	FATE_BONUS,
	DAY_BONUS,
	TOTAL,
}
