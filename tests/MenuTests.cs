/*
 * These tests drive the menus as a player would, through the Play base, which restarts the game
 * for each test, reads the screen as text lines and clicks items by the words on them. Each test
 * moves from the title through one menu and checks the screen text, saved PlayerPrefs values and,
 * after a scene loads, engine singletons. ConsoleTests instead feeds a script to Program.Main and
 * checks the captured console output.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class TitleTests : Play
{
	[Fact]
	public void ButtonsComeUpAfterTheLogoAndQuitEnds()
	{
		// A one-second wait catches the logo before the buttons show; the two further seconds
		// below bring them up.
		Restart(1);
		Assert.DoesNotContain("playCampain", Screen);
		Do("wait 2");
		string screen = Screen;
		foreach (string button in new[] { "playCampain", "playSkirmish", "viewTutButton", "optionsButton", "helpButton", "quitButton" })
			Assert.Contains("button " + button, screen);
		Assert.Contains("sound MenuMusic", screen);
		Click("quitButton");
		Assert.True(Engine.quit);
	}
}

public class OptionsTests : Play
{
	[Fact]
	public void MusicSoundSensitivityAndResetThatAsksFirst()
	{
		Click("optionsButton");
		Assert.Contains("label labelStyle \"Music\"", Screen);
		Click("toggleStyle");
		Assert.False(SystemManager.GetMusic());
		Assert.DoesNotContain("sound MenuMusic", Screen);
		// nth 1 takes the second toggle line, the one behind SoundFX.
		Click("toggleStyle", nth: 1);
		Assert.False(SystemManager.SoundFX());
		// A quarter along the slider's width should store about 25; the range allows for rounding
		// to whole pixels.
		Click("slider sliderBack", across: 0.25f);
		Assert.InRange(PlayerPrefs.GetInt(PrefStrings.PREF_SENSITIVITY), 24, 26);

		Click("resetButton");
		Assert.Contains("Are you sure?", Screen);
		// Answering no must leave every option as it was, so SoundFX stays off until the reset is
		// confirmed.
		Click("noButton");
		Assert.False(SystemManager.SoundFX());
		Click("resetButton");
		Click("yesButton");
		Assert.True(SystemManager.SoundFX());
		Assert.DoesNotContain("Are you sure?", Screen);

		Click("backButton");
		Assert.Contains("button playCampain", Screen);
	}

	[Fact]
	public void ClosedOptionsTakeNoTaps()
	{
		Click("optionsButton");
		// The longer wait lets the panel finish closing before the tap lands where the music
		// toggle stood.
		Click("backButton", 2);
		Do("click 400 135", "wait 1");	// where the music toggle was
		Assert.True(SystemManager.GetMusic());
	}
}

public class HelpTests : Play
{
	static int HelpTop(string screen)
	{
		// Group 1 is the y of the help text's position, the second number after " at ".
		return int.Parse(Regex.Match(screen, "Tap one of your castles.* at -?\\d+,(-?\\d+)").Groups[1].Value);
	}

	[Fact]
	public void HelpTextScrollsAndTutorialPagesTurn()
	{
		Click("helpButton");
		int top = HelpTop(Screen);
		// Dragging up by 150 pixels scrolls the text up, so its top y must shrink.
		Do("drag 480 400 0 -150", "wait 0.2");
		Assert.True(HelpTop(Screen) < top);
		Click("backButton");

		Click("viewTutButton");
		Assert.Contains("tutorialPage0", Screen);
		Click("nextButton");
		Click("nextButton");
		Assert.Contains("tutorialPage2", Screen);
		Assert.DoesNotContain("nextButton", Screen);
		Click("backButton");
		Assert.Contains("tutorialPage1", Screen);
		Click("homeButton");
		Assert.Contains("button playCampain", Screen);
	}
}

public class LevelSelectTests : Play
{
	/// <summary>
	/// Play writes this as an int pref line, so the level select opens with that unlock count.
	/// </summary>
	public LevelSelectTests() : base("unlock=2") { }

	[Fact]
	public void ScrollsToUnlockedLevelsPicksDifficultyAndPlaysIntoTheComic()
	{
		ToLevelSelect();
		string screen = Screen;
		Assert.Contains("label levelTitleStyle \"The Landing\"", screen);
		Assert.Contains("texture lockedLogo", screen);

		Do("drag 480 300 -60 0", "wait 2");
		Assert.Equal(2, PlayerPrefs.GetInt(PrefStrings.PREF_LEVEL));
		// The long drag overshoots, yet the chosen level stops at 3.
		Do("drag 480 300 -900 0", "wait 3");
		Assert.Equal(3, PlayerPrefs.GetInt(PrefStrings.PREF_LEVEL));

		// The third difficulty button stores HARD.
		Click("difficultyUnselected2");
		Assert.Equal((int)eDifficulty.HARD, PlayerPrefs.GetInt(PrefStrings.PREF_DIFFICULTY));
		Assert.Contains("difficultySelected2", Screen);

		Click("playButton", 2);
		Assert.Contains("[scene comic loaded]", output);
		Assert.Contains("chapter 3", Screen);
	}
}

public class SkirmishTests : Play
{
	[Fact]
	public void SettingsCarryIntoTheGame()
	{
		Click("playSkirmish", 3);
		Assert.Contains("texture skirmishLockedImg", Screen);
		Click("button miniMapStyle");
		Click("slider sliderBack", across: 0.2f);
		Click("slider sliderBack", nth: 1, across: 0.5f);
		int days = PlayerPrefs.GetInt(PrefStrings.PREF_SKIRMISH_DAYS);
		// A fifth of the days slider gives 4 days; half the troops slider gives 510.
		Assert.Equal(4, days);
		Assert.Equal(510, PlayerPrefs.GetInt(PrefStrings.PREF_SKIRMISH_YOUR_TROOPS));

		Click("playButton", 3);
		Assert.Contains("[scene game_level loaded]", output);
		Assert.True(GameUI.instance.skirmishMode);
		Assert.Equal(days, LevelSetup.instance.maxDays);
		Assert.Equal(510, PlayerManager.instance.player1.PlayerTotalTroops());
	}
}

public class ComicTests : Play
{
	[Fact]
	public void IntroComicGoesBackToTheLevelSelectOrOnIntoTheGame()
	{
		ToLevelSelect();
		Click("playButton", 2);
		Assert.Contains("The enemy marches on chapter 1", Screen);
		Click("backButton", 3);
		Assert.Contains("[scene main_menu loaded]", output);
		Assert.Contains("button playButton", Screen);
		// Finds the comic's TimelinePaper by scanning every engine object's components.
		TimelinePaper paper = Engine.Objects.Select(o => o.GetComponent(typeof(TimelinePaper))).OfType<TimelinePaper>().First();
		foreach (AnimationState roll in paper.rollAnimation) Assert.Equal(roll.length, roll.time);	// the scroll stands open at once

		Click("playButton", 2);
		Click("nextButton", 3);
		Assert.Contains("[scene game_level loaded]", output);
		Assert.Contains("button startButton", Screen);
	}
}

public class ConsoleTests
{
	[Fact]
	public void ABadCommandIsReportedAndPlayGoesOn()
	{
		string prefs = Path.GetTempFileName();
		TextWriter stdout = Console.Out, stderr = Console.Error;
		var screen = new StringWriter();
		// Four lines are malformed, so four reports are expected, and the bad key line must not
		// leave LeftArrow held.
		Console.SetIn(new StringReader("wait\nclick 480 x\nkey Nowhere 1\nkey LeftArrow\nwait 1\nquit\n"));
		Console.SetOut(screen);
		try { Program.Main(new[] { prefs }); }
		finally
		{
			Console.SetOut(stdout);
			// Both streams are put back so later tests write to the real console.
			Console.SetError(stderr);
			File.Delete(prefs);
			// Program.Main keeps a log beside the prefs file under the .log extension.
			File.Delete(Path.ChangeExtension(prefs, ".log"));
		}
		Assert.Equal(4, Regex.Matches(screen.ToString(), "bad command").Count);
		Assert.False(Input.GetKey(KeyCode.LeftArrow));
		Assert.EndsWith("[quit]\n", screen.ToString());
	}
}
