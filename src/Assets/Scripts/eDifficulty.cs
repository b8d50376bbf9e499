/*
 * Three difficulty levels: easy, medium, hard, backed by int.
 */
using System;

[Serializable] public enum eDifficulty : int {
	
	EASY,
	MEDIUM,
	HARD,
}
