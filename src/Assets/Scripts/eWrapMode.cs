/*
 * Two wrap modes: play once or loop.
 */
using System;

[Serializable] public enum eWrapMode : int {
	
	ONCE,
	LOOP,
}
