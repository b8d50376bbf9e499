/*
 * Seven decision options for attacking, reinforcing, or doing nothing.
 */
using System;

[Serializable] public enum eDecision : int {
	
	attackAnyNearest,
	attackRandNeutral,
	attackRandEnemyWeak,
	attackRandEnemyStrong,
	reinforceWeakest,
	reinforceStrong,
	nothing,
}
