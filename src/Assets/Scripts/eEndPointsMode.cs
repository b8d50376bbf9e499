/*
 * Endpoint modes: two automatic variants and one explicit, int-backed.
 */
using System;

[Serializable] public enum eEndPointsMode : int {
	
	AUTO,
	AUTOCLOSED,
	EXPLICIT,
}
