// Jobs 10-16: in a round (pedals, boost, aim and fire, enemies, kills, wrenches, the field).
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : GamePlay {
	// A round in the mode chosen by that many taps on the mode panel.
	void RoundInMode(int taps) {
		NoTutorial();
		ToGame();
		for (int i = 0; i < taps; i++) Do("tap 320 82\nwait 0.6");
		Do("tap 320 700\nwait 2.5");
	}

	static float Heading => PlayerTank.Instance.GetTreadRotation;
	// How far the world scrolls a second: against the heading, at the tank's speed.
	static Vector2 World => GameScreen.Instance.scrollSpeedBase;

	[Fact]
	public void Job10_PedalsSteerWithin45DegreesAndNoTurnIgnoresAndHidesThem() {
		RoundInMode(0);
		Assert.Equal(-4.6f, Y("PedalLeft"), 2);
		Do("down 61 108\nwait 0.3");
		Assert.InRange(Heading, -30f, -5f);
		Assert.Contains("anim{turnLeft}", Line(Dump(), "PedalAxis"));
		Do("wait 1");
		Assert.Equal(-45f, Heading);
		// The world scrolls against the heading: 2.5 units a second at 45 degrees.
		Assert.Equal(1.77f, World.x, 2);
		Assert.Equal(-1.77f, World.y, 2);
		Do("up\nwait 0.5");
		Assert.Equal(-45f, Heading);
		Do("down 175 108\nwait 2\nup\nwait 0.1");
		Assert.Equal(45f, Heading);
		Assert.Equal(-1.77f, World.x, 2);
		Assert.EndsWith("turnRight,turnStraight}]", Line(Dump(), "PedalAxis"));

		Start();
		RoundInMode(1);
		Assert.Equal(ScoreType.NoTurn, GameScreen.Instance.scoreType);
		Assert.Equal(-6.44f, Y("PedalLeft"), 2);
		Do("down 61 108\nwait 1\nup\ndown 175 108\nwait 1\nup\nwait 0.1");
		Assert.Equal(0f, Heading);
		Assert.Equal(0f, World.x, 3);
		Assert.Equal(-2.5f, World.y, 3);
	}

	[Fact]
	public void Job11_BoostRaisesSpeedWhileTheChargeLastsThenRechargesAndTheUpgradeChangesIt() {
		RoundInMode(0);
		Assert.Contains("sprite=boostGauge5", Dump("BoostGauge"));
		Do("down 100 253\nwait 0.4");
		Assert.True(BoostMeter.Instance.IsBoosting);
		Assert.Equal(-4f, World.y);
		Assert.Contains("sprite=boostGauge3", Dump("BoostGauge"));
		// Level 0 lasts 1 s; held on, the spent boost does not come back.
		Do("wait 1.6");
		Assert.False(BoostMeter.Instance.IsBoosting);
		Assert.Equal(-2.5f, World.y);
		// It recharges in 6 s from empty, held or not.
		Do("up\nwait 0.1");
		Assert.Contains("sprite=boostGauge1", Dump("BoostGauge"));
		Do("wait 2.5");
		Assert.Contains("sprite=boostGauge3", Dump("BoostGauge"));
		Do("wait 3");
		Assert.Contains("sprite=boostGauge5", Dump("BoostGauge"));
		Do("down 100 253\nwait 0.2");
		Assert.True(BoostMeter.Instance.IsBoosting);
		Do("up");

		// Setup: the boost upgrade at level 3 (bought in the store): faster and 4 s long.
		Start();
		Do("wait 0.1");
		PlayerUnlocks.Instance.tankBoost = 3;
		RoundInMode(0);
		Do("down 100 253\nwait 3");
		Assert.True(BoostMeter.Instance.IsBoosting);
		Assert.Equal(-5f, World.y);
		Do("up");
	}

	[Fact]
	public void Job12_DragTurnsTheTurretAndReleaseFiresAfterTheReloadAndNoFireRefuses() {
		RoundInMode(0);
		var weapons = GameObject.Find("PlayerWeapons").transform;
		// Pull down and to the left: the turret turns right, against the pull.
		Do("down 465 428 1\nwait 0.1\nmove 400 288 1\nwait 0.5");
		Assert.Contains("sprite=pullArrow", Dump("PullArrow"));
		Assert.Equal(24.9f, PlayerTank.Instance.GetTurretRotation, 1);
		Do("up 1\nwait 0.05");
		var shots = Kids<PlayerWeapon>(weapons);
		Assert.Single(shots);
		Assert.Contains("audio=missileFire", Line(Dump(), "PlayerMissile(Clone)"));
		Assert.True(shots[0].direction.x > 0);
		Assert.StartsWith("PullArrow (-10.00, -10.00)", Dump("PullArrow"));
		// Not reloaded (2 s at level 0): refused with the fail sound.
		Do("down 465 428 1\nwait 0.1\nmove 465 288 1\nwait 0.1\nup 1\nwait 0.05");
		Assert.Single(Kids<PlayerWeapon>(weapons));
		Assert.Contains("audio=fireFail", Line(Dump(), "PlayerTank"));
		// Reloaded, a touch released without a pull is too short to fire.
		Do("wait 2\ntap 465 428\nwait 0.05");
		Assert.Empty(Kids<PlayerWeapon>(weapons));
		Do("down 465 428 1\nwait 0.1\nmove 465 288 1\nwait 0.1\nup 1\nwait 0.05");
		shots = Kids<PlayerWeapon>(weapons);
		Assert.Single(shots);
		Assert.Contains("audio=missileFire", Line(Dump(), "PlayerMissile(Clone)"));
		// A pull of 1.4 straight down: power 1.4 squared, times the missile speed 6.5.
		Assert.Equal(6.5f * 1.96f, shots[0].direction.magnitude, 2);
		Assert.Contains("firedLvl1", Line(Dump(), "PullArrow"));

		Start();
		RoundInMode(2);
		Assert.Equal(ScoreType.NoFire, GameScreen.Instance.scoreType);
		Do("down 465 428 1\nwait 0.1\nmove 465 288 1\nwait 0.1\nup 1\nwait 0.05");
		Assert.Empty(Kids<PlayerWeapon>(GameObject.Find("PlayerWeapons").transform));
		Assert.Contains("audio=fireFail", Line(Dump(), "PlayerTank"));
	}

	[Fact]
	public void Job13_EnemiesComeAsTheScoreRisesAndAttack() {
		NoTutorial();
		ToGame();
		Do("wait 3");
		Assert.Empty(Kids<EnemyBase>(EnemyManager.Instance));
		Do("tap 320 700\nwait 6.5");
		Assert.NotEmpty(Kids<EnemyBase>(EnemyManager.Instance));
		Assert.All(Kids<EnemyBase>(EnemyManager.Instance), e => Assert.Equal(EnemyType.Soldier, e.enemyType));
		// Setup: the score of a long round.
		GameScreen.Instance.scoreThisRound = 12001;
		Do("wait 3");
		var types = Kids<EnemyBase>(EnemyManager.Instance).Select(e => e.enemyType).Distinct();
		Assert.Equal(new[] { EnemyType.Soldier, EnemyType.RocketSoldier, EnemyType.Mine, EnemyType.TanTank, EnemyType.EnemyBike }.OrderBy(t => t), types.OrderBy(t => t));
		// The enemy tank, still off the screen, shows its marker inside the edge beside it.
		var tank = Dump("EnemyTankTan(Clone)");
		Assert.True(Mathf.Abs(At(tank).x) > 3.2f || At(tank).y > 5.68f);
		Assert.Contains("[sprite=DangerGuide]", Line(tank, "DangerGuide(Clone)"));
		Assert.InRange(At(Line(tank, "DangerGuide(Clone)")).x, -3.2f, 3.2f);
		Assert.True(Within(3, () => Dump("BulletManager").Contains("SoldierRocket(Clone)")));
		Assert.False(GameScreen.Instance.isPlayerDead);
		// An enemy rocket placed just above the tank hits it.
		BulletManager.Instance.SpawnRocketSmall(new Vector3(0, -2.4f, 0), Vector3.down, Quaternion.AngleAxis(180, Vector3.forward));
		Do("wait 0.2");
		Assert.True(GameScreen.Instance.isPlayerDead);
		Assert.Contains("audio=tankExplosion", Line(Dump(), "PlayerTank"));
	}

	[Fact]
	public void Job14_KillsScoreWithPopupsCountForTheSavesAndMissionsThrowDebrisAndDropWrenches() {
		RoundInMode(0);
		Do("wait 4");
		var soldiers = Kids<PixelSoldier>(EnemyManager.Instance);
		Assert.True(soldiers.Count >= 2);
		int score = GameScreen.Instance.scoreThisRound;
		// Setup: a soldier moved under the treads is crushed.
		soldiers[0].direction = Vector2.zero;
		soldiers[0].transform.position = new Vector3(0, -2.9f, 0);
		Do("wait 0.05");
		Assert.Equal(score + 10, GameScreen.Instance.scoreThisRound);
		Assert.Contains("anim{Crushed} audio=soldierCrush", Dump(soldiers[0].name));
		Assert.Contains("[text=\"10\"]", Dump("PopupManager"));
		// This kill's wrench roll (1 in 5, seeded) drops one.
		Assert.NotEmpty(Kids<ItemWrench>(ItemManager.Instance));
		// Setup: the other straight ahead; a missile hits it and its blast throws debris.
		soldiers[1].direction = Vector2.zero;
		soldiers[1].transform.position = new Vector3(0, 0.5f, 0);
		Do("down 320 428 1\nwait 0.1\nmove 320 288 1\nwait 0.1\nup 1\nwait 0.3");
		Assert.False(soldiers[1].isAlive);
		Assert.Equal(score + 20, GameScreen.Instance.scoreThisRound);
		Assert.Equal(2, Dump("PopupManager").Split("[text=\"10\"]").Length - 1);
		Assert.Contains("missileBody(Clone)", Dump("DebrisManager"));
		Assert.Equal("0", Saved("killedSoldiers"));
		ToResults();
		Assert.Equal("2", Saved("killedSoldiers"));
		Assert.Contains("[text=\"2/30\"]", Dump("MissionBoardCanvas"));
	}

	[Fact]
	public void Job15_WrenchesPulledInByTheMagnetAddSupplyThisRound() {
		NoTutorial();
		// Setup: the magnet upgrade at level 2 (bought in the store), a pull radius of 1.6.
		PlayerUnlocks.Instance.supplyMagnet = 2;
		RoundInMode(0);
		// Setup: wrenches dropped ahead; one passes out of reach, the other is pulled in.
		ItemManager.Instance.SpawnWrenchIron(new Vector3(2.5f, 0, 0));
		Do("wait 3.5");
		Assert.Equal(0, GameScreen.Instance.supplyThisRound);
		Assert.Empty(Kids<ItemWrench>(ItemManager.Instance));
		ItemManager.Instance.SpawnWrenchGold(new Vector3(1.2f, 0, 0));
		Assert.True(Within(2, () => Line(Dump(), "ItemWrenchGold(Clone)").Contains("audio=wrenchPickup")));
		Do("wait 0.4");
		Assert.Equal(25, GameScreen.Instance.supplyThisRound);
		var d = Dump("ScoreDisplay");
		Assert.Contains("anim{5}", Line(d, "Supply0"));
		Assert.Contains("anim{2}", Line(d, "Supply1"));
		Assert.Contains("anim{PlayOnce}", Line(d, "WrenchHud"));
	}

	[Fact]
	public void Job16_DoodadsBreakAndThePlayersTombAppearsByScoreAndPaysWhenBroken() {
		NoTutorial();
		// Setup: a saved high score of 400.
		GameController.Instance.scoreHigh = 400;
		RoundInMode(0);
		var doodads = GameObject.Find("BGDoodadContainer").transform;
		Assert.True(Within(5, () => Kids<BGDoodadDestruct>(doodads).Count > 0));
		var prop = Kids<BGDoodadDestruct>(doodads)[0];
		int score = GameScreen.Instance.scoreThisRound;
		// Setup: the prop moved under the treads.
		prop.transform.position = new Vector3(0, -2.9f, 0);
		Do("wait 0.05");
		string name = prop.name.Replace("(Clone)", "");
		Assert.Contains("sprite=" + name + "Broken audio=" + name + "Crush", Line(Dump(), prop.name));
		Assert.Matches(@"(bone|plant)Debris\d\(Clone\)", Dump("DebrisManager"));
		Assert.Empty(Kids<TombDoodad>(GameObject.Find("TombContainer").transform));
		// Setup: the score just below the high score; the player's tomb comes one point before it.
		GameScreen.Instance.scoreThisRound = 397;
		Assert.True(Within(5, () => Kids<TombDoodad>(GameObject.Find("TombContainer").transform).Count == 1));
		var tomb = Kids<TombDoodad>(GameObject.Find("TombContainer").transform)[0];
		Assert.Contains("TombName", Dump(tomb.name));
		Assert.Contains("[text=\"Player\"]", Dump(tomb.name));
		Assert.True(GameScreen.Instance.scoreThisRound < 400);
		score = GameScreen.Instance.scoreThisRound;
		// A helmet tomb pays half of a quarter of the high score.
		tomb.transform.position = new Vector3(0, -2.9f, 0);
		Do("wait 0.05");
		Assert.Equal(score + 50, GameScreen.Instance.scoreThisRound);
		Assert.Contains("[text=\"50\"]", Dump("PopupManager"));
		Assert.Contains("sprite=tombHelmetBroken", Dump(tomb.name));
		Assert.Contains("woodLarge(Clone)", Dump("DebrisManager"));
	}
}
