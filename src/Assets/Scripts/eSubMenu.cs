/*
 * Submenus: leaderboard, options, help, and more games.
 */
using System;

[Serializable] public enum eSubMenu : int {
	
	LEADERBOARD,
	OPTIONS,
	HELP,
	MORE_GAMES,
}
