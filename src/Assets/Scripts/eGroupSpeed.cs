/*
 * Group speed settings, including four special slow values and NOW.
 */
using System;

[Serializable] public enum eGroupSpeed : int {
	
	NORMAL,
	SLOW,
	FAST,
	VERY_SLOW,
	SUPER_FAST,
	SPECIAL_SLOW1,
	SPECIAL_SLOW2,
	SPECIAL_SLOW3,
	SPECIAL_SLOW4,
	NOW,
}
