/*
 * Three environment kinds: goodlands, badlands, borderlands, int-backed.
 */
using System;

[Serializable] public enum eEnv : int {
	
	GOODLANDS,
	BADLANDS,
	BORDERLANDS,
}
