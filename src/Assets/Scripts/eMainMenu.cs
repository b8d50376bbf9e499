/*
 * Main menu screens: main, level select, skirmish, tutorial image.
 */
using System;

[Serializable] public enum eMainMenu : int {
	
	MAIN_MENU,
	SELECT_LEVEL,
	SKIRMISH,
	TUTORIAL_IMG,
}
