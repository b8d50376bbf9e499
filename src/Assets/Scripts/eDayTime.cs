/*
 * Three times of day: morning, noon, evening, backed by int.
 */
using System;

[Serializable] public enum eDayTime : int {
	
	MORNING,
	NOON,
	EVENING,
}
