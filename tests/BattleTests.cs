/*
 * Drives level 1 through the Play helpers. Each test enters the level and either clicks castles
 * and menu buttons or calls castle methods directly. It then advances the game with PlayUntil or
 * Do until a condition holds, and checks both game state and the recorded Screen text. The tests
 * cover choosing how many troops to send, taking a neutral castle, field battles and sieges, the
 * morning upgrade in a skirmish, and the attack message that turns the globe.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Level 1: Ivory Keep (0, yours), Thorn Hill (1, neutral), High Watch (2, neutral), Red Hold (3, the enemy's).
public class SendTests : Play
{
	[Fact]
	public void PickACastleATargetAndHowManyOrCancel()
	{
		ToLevelSelect();
		IntoLevel();
		Assert.Contains("sound GameMusic", Screen);
		Castle keep = CastleById(0);

		ClickCastle(0);
		Assert.Contains("touchBoxRedStyle \"Send half\"", Screen);
		ClickCastle(0);
		Assert.DoesNotContain("Send half", Screen);

		ClickCastle(0);
		// The strengths line up with the buttons by index, so each click must leave attackStrength
		// at its percent; the loop ends on Send half, which leaves it at 50.
		int[] strengths = { 25, 75, 100, 50 };
		string[] buttons = { "Send some", "Send most", "Send all", "Send half" };
		for (int i = 0; i < buttons.Length; i++)
		{
			Click(buttons[i]);
			Assert.Equal(strengths[i], PlayerManager.instance.player1.attackStrength);
			Assert.Contains("touchBoxRedStyle \"" + buttons[i] + "\"", Screen);
		}
		Click("Send some");
		// Clicking the selection frame drops the pick, so the following click on Thorn Hill sends
		// nothing and the keep still holds 50.
		Click("castleSelectFrame");
		ClickCastle(1);
		Assert.Equal(50, keep.GetSoldierCount());

		ClickCastle(0);
		ClickCastle(1);
		// Send some is still chosen: 25 percent of 50 is 12.5, so 12 march and 38 stay, and the
		// march shows as soldiers 12.
		Assert.Equal(38, keep.GetSoldierCount());
		Assert.Contains("soldiers 12", Screen);
	}
}

public class CaptureTests : Play
{
	[Fact]
	public void TroopsTakeANeutralCastle()
	{
		ToLevelSelect();
		IntoLevel();
		Castle hill = CastleById(1);
		ClickCastle(0);
		ClickCastle(1);
		Assert.True(PlayUntil(() => hill.playerControl == PlayerManager.instance.player1, 30));
		Assert.Equal(25, hill.GetSoldierCount());
		Do("wait 1");
		Assert.Contains("text \"25\"", Screen);
		Assert.Contains(hill, PlayerManager.instance.player1.ownedCastles.Cast<Castle>());
	}
}

public class BattleTests : Play
{
	[Fact]
	public void ASiegeAndAFieldBattle()
	{
		ToLevelSelect();
		IntoLevel();
		CastlePlayer player = PlayerManager.instance.player1, enemy = PlayerManager.instance.playerAI;
		Castle keep = CastleById(0), redHold = CastleById(3);

		// the enemy marches on Ivory Keep while you march on Red Hold: the armies meet on the way
		redHold.SendSoldiersTo(keep, 50);
		ClickCastle(0);
		ClickCastle(3);
		Assert.True(PlayUntil(() => ArmyActionManager.battleActions.length > 0, 20));
		// A field battle counts once either side records a WIN_BATTLE, since which side wins is
		// not fixed.
		Assert.True(PlayUntil(() => player.scoreRecords[(int)eScore.WIN_BATTLE] + enemy.scoreRecords[(int)eScore.WIN_BATTLE] > 0, 30));

		// a siege: all of Ivory Keep's troops against Red Hold
		Do("wait 5");
		int before = redHold.GetSoldierCount();
		ClickCastle(0);
		Click("Send all");
		ClickCastle(3);
		Assert.True(PlayUntil(() => redHold.inBattle, 40));
		Assert.True(PlayUntil(() => !redHold.inBattle, 60));
		// The siege may end either way, so the test accepts a capture or a smaller Red Hold
		// garrison.
		Assert.True(redHold.playerControl == player || redHold.GetSoldierCount() < before);
	}

	[Fact]
	public void AnArmyMeetingTwoArmiesAtOnceFightsOne()
	{
		ToLevelSelect();
		IntoLevel();
		Castle keep = CastleById(0), redHold = CastleById(3);
		keep.SendSoldiersTo(redHold, 100);
		// The test takes the last entry of spriteGroup as the army just sent.
		SpriteGroup army = (SpriteGroup)SpriteGroupManager.instance.spriteGroup[SpriteGroupManager.instance.spriteGroup.length - 1];
		redHold.SendSoldiersTo(keep, 10);	// two small armies side by side
		redHold.SendSoldiersTo(keep, 10);
		Assert.True(PlayUntil(() => army.inBattle, 30));
		// Two enemy armies reach this army together, yet only one ArmyBattle may name it.
		Assert.Equal(1, Engine.Objects.Select(o => o.GetComponent(typeof(ArmyBattle))).OfType<ArmyBattle>().Count(b => b.army1 == army || b.army2 == army));
	}
}

public class UpgradeTests : Play
{
	public UpgradeTests() : base("skirmYou=1000;skirmDays=5") { }

	[Fact]
	public void ACastleWithEnoughTroopsIsUpgradedInTheMorning()
	{
		Click("playSkirmish", 3);
		Click("playButton", 3);
		Click("startButton");
		Assert.DoesNotContain("castle_tower_L1", Screen);
		Do("wait 120");
		Click("recapButton", 3);
		Click("doneButton", 6);
		string screen = Screen;
		Assert.Contains("model castle_tower_L1", screen);
		Assert.Contains("Castle upgrade complete", screen);
		Assert.True(CastleById(0).GetCastleLevel() > 0);
	}
}

public class MessageTests : Play
{
	[Fact]
	public void AnAttackMessageTurnsTheGlobeToTheCastle()
	{
		ToLevelSelect();
		IntoLevel();
		Do("wait 2");
		CastleById(3).SendSoldiersTo(CastleById(0), 100);
		Assert.True(PlayUntil(() => CastleById(0).inBattle, 40));
		Do("wait 1");
		Assert.Contains("The enemy is attacking Ivory Keep!", Screen);

		// The angles are read before the click so that the later check can see the globe turn.
		Vector3 turned = Globe.instance.zRotate.localEulerAngles;
		Click("The enemy is attacking Ivory Keep!", 0.1f);
		Assert.Equal(CastleById(0), Globe.instance.rotateToCastle);
		Do("wait 2");
		Assert.NotEqual(turned, Globe.instance.zRotate.localEulerAngles);
	}
}
