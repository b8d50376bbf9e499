/*
 * Spline states: reset, play once, loop, or stopped.
 */
using System;

[Serializable] public enum eSplineState : int {
	
	RESET,
	ONCE,
	LOOP,
	STOPPED,
}
