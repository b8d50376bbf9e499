/*
 * Three int-backed AI mood values: regular, on the ropes, mop up.
 */
using System;

[Serializable] public enum eAIMood : int {
	
	REGULAR,
	ON_THE_ROPES,
	MOP_UP,
}
