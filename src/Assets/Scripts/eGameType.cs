/*
 * Three game types: capture, hold, havoc, stored as int.
 */
using System;

[Serializable] public enum eGameType : int {
	
	CAPTURE,
	HOLD,
	HAVOC,
}
