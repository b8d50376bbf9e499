/*
 * Castle AI action choices: do nothing, attack, or reinforce.
 */
using System;

[Serializable] public enum eCastleAIAction : int {
	
	NOTHING,
	ATTACK,
	REINFORCE,
}
