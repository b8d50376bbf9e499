/*
 * Three player kinds: neutral, first player, and AI, int-backed.
 */
using System;

[Serializable] public enum ePlayerType : int {
	
	NEUTRAL,
	PLAYER1,
	AI,
}
