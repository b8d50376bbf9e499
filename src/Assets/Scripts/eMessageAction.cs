/*
 * Two message actions: move a tab or rotate to a castle.
 */
using System;

[Serializable] public enum eMessageAction : int {
	
	MOVE_TAB,
	ROTATE_TO_CASTLE,
}
