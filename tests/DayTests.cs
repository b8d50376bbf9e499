/*
 * Covers the day and night cycle and what follows from it: nightfall and the day report with its
 * reinforcements, saving at night and resuming from the level select, the HOLD and HAVOC win
 * rules, running out of days in a skirmish, and pausing. Each test plays through the Play helpers.
 * It waits out the day with PlayUntil or Do and reads game state, PlayerPrefs and the Screen text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class NightTests : Play
{
	[Fact]
	public void SunsetDayReportAndTheNextDaysReinforcements()
	{
		ToLevelSelect();
		IntoLevel();
		// After 115 seconds it is still day, and night must come within ten more, which pins the
		// day's length between 115 and 125 s.
		Do("wait 115");
		Assert.False(GameUI.nightTime);
		Assert.True(PlayUntil(() => GameUI.nightTime, 10));
		Do("wait 1");
		Assert.Contains("The sun sets on day 1", Screen);
		Click("recapButton", 3);
		string report = Screen;
		Assert.Contains("Day 1 report", report);
		Assert.Contains("Reinforcements", report);
		Assert.Contains("Game saved", report);
		int reinforcements = PlayerManager.instance.player1.totalPoints;
		Assert.True(reinforcements > 0);

		Click("doneButton", 4);
		Assert.Equal(1, GameUI.currentDay);
		Assert.True(GameUI.instance.IsDayTime());
		Castle keep = CastleById(0);
		int before = keep.GetSoldierCount();
		// At least half of the reinforcement points from the report must reach the keep within 40
		// seconds of the new day.
		Assert.True(PlayUntil(() => keep.GetSoldierCount() >= before + reinforcements / 2, 40));
		Do("wait 1");
		Assert.Contains("Reinforcements have arrived", Screen);
	}
}

public class SaveTests : Play
{
	[Fact]
	public void SavedAtNightAndResumedFromTheLevelSelect()
	{
		ToLevelSelect();
		IntoLevel();
		ClickCastle(0);
		ClickCastle(1);
		Do("wait 120");
		Click("recapButton", 3);
		// The save key is PREF_SAVE_LEVEL followed by the level number.
		Assert.True(PlayerPrefs.HasKey(PrefStrings.PREF_SAVE_LEVEL + 1));
		// Troops and owners are taken in allCastles order so that the resumed game can be compared
		// castle by castle.
		int[] troops = Castle.allCastles.Cast<Castle>().Select(c => c.GetSoldierCount()).ToArray();
		int[] owners = Castle.allCastles.Cast<Castle>().Select(c => c.GetPlayerID()).ToArray();

		Restart();
		ToSavedGame();
		Assert.Contains("label contDayStyle \"Day 2\"", Screen);
		Click("contButton");
		Assert.Equal(troops, Castle.allCastles.Cast<Castle>().Select(c => c.GetSoldierCount()).ToArray());
		Assert.Equal(owners, Castle.allCastles.Cast<Castle>().Select(c => c.GetPlayerID()).ToArray());
		Assert.True(GameUI.instance.IsDayTime());
	}

	[Fact]
	public void AnUpgradedCastleComesBackAtItsLevel()
	{
		ToLevelSelect();
		IntoLevel();
		Castle keep = CastleById(0);
		keep.UpdateLevel();
		keep.SetSoldierCount(133);	// below level 1's next mark
		Assert.True(PlayUntil(() => GameUI.nightTime, 125));
		Do("wait 1");
		Click("recapButton", 3);

		Restart();
		ToSavedGame();
		Assert.Contains("model castle_tower_L1", Screen);
		Click("contButton");
		Assert.Equal(1, CastleById(0).GetCastleLevel());
	}

	[Fact]
	public void AResumedTowerFiresAtItsLevelsRate()
	{
		// The string is written straight into PlayerPrefs, so the resumed game starts from it
		// rather than from play.
		PlayerPrefs.SetString(PrefStrings.PREF_SAVE_LEVEL + 1, "0:1:0:0:1:3,2,40,1:");	// Red Hold, the enemy's tower, at level 1
		Restart();
		ToSavedGame();
		Click("contButton");
		ClickCastle(0);
		Click("Send all");
		ClickCastle(3);
		// A shot is counted each time the tower's sound appears on Screen after a pass without it,
		// so a sound lasting several passes counts once. Exactly one shot must come before Red
		// Hold's player id becomes 1.
		int shots = 0;
		bool sounding = false;
		Assert.True(PlayUntil(() =>
		{
			bool now = Screen.Contains("sound special_tower_L1");
			if (now && !sounding) shots++;
			sounding = now;
			return CastleById(3).GetPlayerID() == 1;
		}, 60));
		Assert.Equal(1, shots);
	}
}

// Level 3 is a HOLD level: Grey Abbey (castle 1) is to be held for 2 days.
public class HoldTests : Play
{
	public HoldTests() : base("level=3;unlock=2") { }

	/// <summary>
	/// Waits up to 125 s for nightfall, then one second more so the night screen shows.
	/// </summary>
	void EndDay()
	{
		Assert.True(PlayUntil(() => GameUI.nightTime, 125));
		Do("wait 1");
	}

	void NextDay()
	{
		Click("recapButton", 3);
		Click("doneButton", 4);
	}

	[Fact]
	public void HoldingTheMarkedCastleForItsDaysWinsAtNightfall()
	{
		ToLevelSelect();
		IntoLevel();
		Assert.Equal(new Color(1, 203 / 255f, 92 / 255f), RenderSettings.fogColor);	// the borderlands' fog
		Castle abbey = CastleById(1);
		Assert.True(abbey.holdThisCastle);
		ClickCastle(0);
		Click("Send all");
		ClickCastle(1);
		Assert.True(PlayUntil(() => abbey.playerControl == PlayerManager.instance.player1, 30));
		abbey.SetSoldierCount(1000);	// a garrison that the enemy can't break in a day

		EndDay();		// taken today: doesn't count
		Assert.Equal(0, abbey.daysOwned);
		Assert.False(GameUI.gameOver);
		NextDay();
		EndDay();
		Assert.Equal(1, abbey.daysOwned);
		Assert.False(GameUI.gameOver);
		NextDay();
		EndDay();
		// Day 1 ended with the abbey just taken and counted 0, and day 2 gave 1; the third
		// nightfall ends the game, so two held days win.
		Assert.True(GameUI.gameOver);
		Assert.DoesNotContain("recapButton", Screen);

		Do("wait 6");
		Assert.Contains("texture menu_victory", Screen);
		// Winning moves the unlocked count from 2 to 3 and the chosen level on to 4.
		Assert.Equal(3, PlayerPrefs.GetInt(PrefStrings.PREF_UNLOCKED));
		Assert.Equal(4, PlayerPrefs.GetInt(PrefStrings.PREF_LEVEL));
		Click("doneButton", 2);
		Assert.Contains("Chapter 3 is won", Screen);
		Click("nextButton", 3);
		Assert.Contains("[scene main_menu loaded]", output);
		Assert.Contains("\"The Haunted Vale\"", Screen);
	}
}

// Level 5 is a HAVOC level: an army of 400 wins it.
public class HavocTests : Play
{
	public HavocTests() : base("level=5;unlock=4") { }

	[Fact]
	public void AnArmyBigEnoughAtNightfallWinsOnce()
	{
		ToLevelSelect();
		IntoLevel();
		// The army is raised to 400 only in the day's last second, so the win is judged at
		// nightfall.
		Assert.True(PlayUntil(() => GameUI.instance.dayTime > GameUI.DAY_NIGHT_TIME - 1, 125));
		CastleById(0).SetSoldierCount(400);
		Assert.False(GameUI.gameOver);
		Assert.True(PlayUntil(() => GameUI.nightTime, 5));
		Do("wait 1");
		Assert.True(GameUI.gameOver);
		Assert.DoesNotContain("recapButton", Screen);

		Do("wait 6");
		Assert.Equal(5, PlayerPrefs.GetInt(PrefStrings.PREF_UNLOCKED));
		Assert.Equal(6, PlayerPrefs.GetInt(PrefStrings.PREF_LEVEL));
		Assert.Equal(5, PlayerPrefs.GetInt(PrefStrings.PREF_LEVEL_OUTRO));
	}
}

public class LoseTests : Play
{
	public LoseTests() : base("skirmDays=1") { }

	[Fact]
	public void TheDaysRunOut()
	{
		Click("playSkirmish", 3);
		Click("playButton", 3);
		Click("startButton");
		Assert.True(PlayUntil(() => GameUI.gameOver, 125));
		Do("wait 0.1");
		Assert.Contains("sound defeat_music", Screen);
		Do("wait 6");
		Assert.Contains("texture menu_defeat", Screen);
		Click("doneButton", 3);
		Assert.Contains("[scene main_menu loaded]", output);
	}
}

public class PauseTests : Play
{
	[Fact]
	public void PauseResumeAndQuit()
	{
		ToLevelSelect();
		IntoLevel();
		Click("pauseButton");
		Assert.Contains("button resumeButton", Screen);
		float dayTime = GameUI.instance.dayTime;
		Do("wait 5");
		// While paused, the day clock stands still and the music stops.
		Assert.Equal(dayTime, GameUI.instance.dayTime);
		Assert.DoesNotContain("sound GameMusic", Screen);

		Click("resumeButton");
		Assert.True(GameUI.instance.dayTime > dayTime);
		Assert.Contains("sound GameMusic", Screen);

		Click("pauseButton");
		Click("quitButton", 3);
		Assert.Contains("[scene main_menu loaded]", output);
		Assert.Contains("button playButton", Screen);
	}
}
