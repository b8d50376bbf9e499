/*
 * Watches the AI player on level 1: when it starts acting, that it holds back while paused or at
 * night, how its mood answers the troop balance, and that it marches more often on hard.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : Play
{
	static CastlePlayer Enemy { get { return PlayerManager.instance.playerAI; } }

	static int[] EnemyTroops() { return Enemy.ownedCastles.Cast<Castle>().Select(c => c.GetSoldierCount()).ToArray(); }

	[Fact]
	public void WaitsASpellThenAttacksAndTakesANeutralCastle()
	{
		ToLevelSelect();
		IntoLevel();
		Do("wait 1.5");
		Assert.False(Enemy.aiActive);
		// Red Hold alone holds 40 troops until the AI wakes, which happens between 1.5 and 2.5
		// seconds in.
		Assert.Equal(new[] { 40 }, EnemyTroops());
		Assert.True(PlayUntil(() => Enemy.aiActive, 1));
		Assert.True(PlayUntil(() => CastleById(3).GetSoldierCount() < 40, 15));
		Assert.True(PlayUntil(() => Enemy.ownedCastles.Count > 1, 100));
	}

	[Fact]
	public void SendsNothingWhilePausedOrAtNight()
	{
		ToLevelSelect();
		IntoLevel();
		Do("wait 10");
		Click("pauseButton");
		int[] troops = EnemyTroops();
		Do("wait 30");
		Assert.Equal(troops, EnemyTroops());
		Click("resumeButton");

		Assert.True(PlayUntil(() => GameUI.nightTime, 120));
		Assert.False(Enemy.aiActive);
		troops = EnemyTroops();
		Do("wait 20");
		int[] now = EnemyTroops();
		// Zip pairs the counts by position. At night no enemy castle may lose troops, though any
		// of them may gain.
		Assert.True(troops.Zip(now, (before, after) => after >= before).All(b => b));
	}

	[Fact]
	public void ItsMoodFollowsTheTroopBalance()
	{
		ToLevelSelect();
		IntoLevel();
		AIController ai = AIController.instance;
		Assert.Equal(eAIMood.REGULAR, ai.GetMood(Enemy));
		CastleById(0).SetSoldierCount(200);
		Assert.Equal(eAIMood.ON_THE_ROPES, ai.GetMood(Enemy));
		CastleById(0).SetSoldierCount(10);
		Assert.Equal(eAIMood.MOP_UP, ai.GetMood(Enemy));
	}
}

public class DifficultyTests : Play
{
	/// <summary>
	/// The predicate always answers false, so PlayUntil runs the full 45 seconds. Meanwhile each AI
	/// army marching from a castle is collected once in the set.
	/// </summary>
	int EnemyMarches(int difficulty)
	{
		PlayerPrefs.SetInt(PrefStrings.PREF_DIFFICULTY, difficulty);
		Restart();
		ToLevelSelect();
		IntoLevel();
		var seen = new HashSet<SpriteGroup>();
		PlayUntil(() =>
		{
			foreach (SpriteGroup g in SpriteGroupManager.instance.spriteGroup)
				if (g && g.playerControl.isAI && g.fromCastle) seen.Add(g);
			return false;
		}, 45);
		return seen.Count;
	}

	[Fact]
	public void TheEnemyMovesMoreOftenOnHard()
	{
		Assert.True(EnemyMarches((int)eDifficulty.HARD) > EnemyMarches((int)eDifficulty.EASY));
	}
}
