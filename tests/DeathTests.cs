// Jobs 17-21: pause, death and the repair offer, results, sharing, missions; and the rules of missions.
using UnityEngine;
using Xunit;

public class DeathTests : GamePlay {
	// The number shown by the flip digits NAME0 (ones), NAME1, ... under the object.
	int Shown(string under, string digit, int count) {
		var d = Dump(under);
		int n = 0;
		for (int i = count - 1; i >= 0; i--) n = n * 10 + int.Parse(Line(d, digit + i).Split("sprite=")[1].Substring(0, 1));
		return n;
	}

	/// <summary>
	/// Reads the named parameter of the master mixer in the mixer's own units. The tests below
	/// expect 7000 or 22000 for the low-pass cutoff and -80 for muted music. The bool that GetFloat
	/// returns is not checked.
	/// </summary>
	static float Music(string name) { GameController.Instance.masterMixer.GetFloat(name, out var v); return v; }

	/// <summary>
	/// NoTutorial must run first: it clears the tutorial flag after the first frame, before
	/// ToRound's taps reach the game scene.
	/// </summary>
	void Round() { NoTutorial(); ToRound(); }

	[Fact]
	public void Job17_PauseStopsTheGameSetsVolumesShowsSocialLightsAndLeavingResumesAndSaves() {
		Round();
		// The tap at (607, 1002) hits the pause button; the button's empty dump afterwards shows
		// it hidden while the menu is up.
		Do("tap 607 1002\nwait 0.5");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("", Dump("PauseButton"));
		Assert.Equal(7000f, Music("MusicLowPass"));
		// The pause menu's mission board lists the current missions; with a fresh save folder this
		// one is among them.
		Assert.Contains("[text=\"Kill 30 soldiers.\"]", Dump("MissionBoardCanvas"));
		Assert.Contains("sprite=black a=0.75", Line(Dump(), "SceneFade"));
		// Game time, the scoreboard height and the score are recorded so that, after 3 s of
		// waiting, equal values show that nothing advances while timeScale is 0.
		float time = Time.time, board = Y("ScoreBoard");
		int score = GameScreen.Instance.scoreThisRound;
		Do("wait 3");
		Assert.Equal(time, Time.time);
		Assert.Equal(board, Y("ScoreBoard"));
		Assert.Equal(score, GameScreen.Instance.scoreThisRound);
		// SFX: a tap mutes, a second restores the level, a drag up of 100 px adds 0.2.
		Do("tap 36 887");
		Assert.Equal(0f, GameController.Instance.GetVolumeSFX);
		// A muted SFX icon carries no sprite at all.
		Assert.DoesNotContain("sprite=", Line(Dump(), "SFXIcon"));
		Do("tap 36 887");
		Assert.Equal(0.5f, GameController.Instance.GetVolumeSFX);
		Do("down 36 797\nwait 0.1\nmove 36 897\nwait 0.05");
		// The ping sounds while the finger is still down, before the release sets the level.
		Assert.Contains("audio=sfxPing", Line(Dump(), "PauseMenu"));
		Do("up\nwait 0.1");
		Assert.Equal(0.7f, GameController.Instance.GetVolumeSFX, 3);
		// Same gesture on the music slider, but downward by 100 px, which leaves music at 0.3.
		Do("down 36 607\nwait 0.1\nmove 36 507\nwait 0.1\nup\nwait 0.1");
		Assert.Equal(0.3f, GameController.Instance.GetVolumeMusic, 3);
		Do("tap 36 697");
		Assert.Equal(0f, GameController.Instance.GetVolumeMusic);
		// Muting music drives the mixer's music volume to -80 as well as the stored level to 0.
		Assert.Equal(-80f, Music("VolumeMusic"));
		// This tap logs in to Twitter; its light then ends on turnOn, and the Google Play light is
		// on too.
		Do("tap 423 1068\nwait 0.1");
		Assert.True(Prime31.TwitterCombo.isLoggedIn());
		Assert.EndsWith("turnOff,turnOn}]", Line(Dump(), "SocialTwitter"));
		Assert.Contains("anim{turnOn}", Line(Dump(), "SocialGooglePlay"));
		// A tap outside the menu's controls leaves the pause, restoring timeScale 1 and the 22000
		// cutoff.
		Do("tap 400 700\nwait 0.5");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(22000f, Music("MusicLowPass"));
		Assert.Equal("", Dump("PauseMenu"));
		Assert.NotEqual("", Dump("PauseButton"));
		Do("wait 2");
		Assert.True(GameScreen.Instance.scoreThisRound > score);

		// A restart over the same save folder; the levels read back (0.7 and 0) show they were
		// saved when leaving the pause.
		Start();
		Do("wait 0.1");
		Assert.Equal(0.7f, GameController.Instance.GetVolumeSFX, 3);
		Assert.Equal(0f, GameController.Instance.GetVolumeMusic);
	}

	[Fact]
	public void Job18_FirstDeathOffersRepairAndYesWith100SupplyPaysAndTheRoundGoesOn() {
		NoTutorial();
		// Setup: 150 supply saved.
		GameController.Instance.SupplyChange(150, true);
		ToRound();
		// Death happens with the tutorial skipped and 150 supply in hand, so the first death
		// offers a repair.
		Die();
		Do("wait 0.1");
		Assert.Contains("audio=tankExplosion", Line(Dump(), "PlayerTank"));
		Do("wait 2.2");
		// About 2.3 s after death the repair panel's six supply digits show the 150 held.
		Assert.Equal(150, Shown("RepairPanel", "Supply", 6));
		// By 3.5 s the panel takes input, and (220, 116) is Yes. The price is 100, so 150 - 100 =
		// 50, already written to the inventory file.
		Do("wait 1.2\ntap 220 116\nwait 0.1");
		Assert.Equal(50, GameController.Instance.currentSupply);
		Assert.Equal("50", Saved("supply", "treadsInventory.dat"));
		Assert.Contains("selected", Line(Dump(), "MonitorYes"));
		Do("wait 1.2");
		Assert.Equal(50, Shown("RepairPanel", "Supply", 6));
		// After the offer the tank is alive again, the panel is gone and the engine idles; a
		// growing score proves the round goes on.
		Do("wait 5");
		Assert.False(GameScreen.Instance.isPlayerDead);
		Assert.Equal("", Dump("RepairPanel"));
		Assert.Contains("audio=engineIdle", Line(Dump(), "PlayerTank"));
		int score = GameScreen.Instance.scoreThisRound;
		Do("wait 2.5");
		Assert.True(GameScreen.Instance.scoreThisRound > score);
		// The second death of the round ends it without an offer.
		Die();
		// Waiting 3.3 s would show the panel if it came; instead results appear, and supply stays
		// at 50 because nothing is charged.
		Do("wait 3.3");
		Assert.Equal("", Dump("RepairPanel"));
		Assert.NotEqual("", Dump("ResultBoard"));
		Assert.Equal(50, GameController.Instance.currentSupply);
	}

	[Fact]
	public void Rule_RepairWithoutEnoughSupplyOpensTheStoresSuppliesAndReturnsToTheOfferAndNoEndsTheRound() {
		NoTutorial();
		GameController.Instance.SupplyChange(50, true);
		ToRound();
		Die();
		// Yes at (220, 116) with only 50 supply, below the 100 price.
		Do("wait 3.5\ntap 220 116\nwait 0.5");
		Assert.Contains("text=\"Not enough supplies\"", Dump("TutorialText"));
		// Five seconds later the store scene is up at its supplies banner and the controls are in
		// the shop state.
		Do("wait 5");
		Assert.Equal("Store", Engine.ActiveSceneName);
		Assert.Contains("BannerSupplies", Dump("ShopScreen"));
		Assert.Equal(PlayerControls.GameState.ShopScreen, PlayerControls.Instance.GetGameState);
		// Setup: supply gained in the store (its money items answer unpaid here).
		GameController.Instance.SupplyChange(100, true);
		// (80, 128) is the store's back button. Within 2 s the store instance is gone and the game
		// scene shows the offer again, now counting the 150.
		Do("tap 80 128\nwait 2");
		Assert.True(ShopScreen.Instance == null);
		Assert.NotEqual("", Dump("GameScreen"));
		Assert.Equal(150, Shown("RepairPanel", "Supply", 6));
		Assert.Equal(PlayerControls.GameState.GameScreen, PlayerControls.Instance.GetGameState);
		// (420, 116) is No; declining ends the round with the player still dead and supply
		// untouched at 150.
		Do("tap 420 116\nwait 0.1");
		Assert.Contains("selected", Line(Dump(), "MonitorNo"));
		Do("wait 1.5");
		Assert.NotEqual("", Dump("ResultBoard"));
		Assert.True(GameScreen.Instance.isPlayerDead);
		Assert.Equal(150, GameController.Instance.currentSupply);
	}

	[Fact]
	public void Job19_ResultsCountTheScoreUpSaveTheHighScoreAddSupplyAndMissionRewardsAndPlayAgain() {
		Round();
		// Setup: a long round (mission 1, "Score 500 Points", is met) and 30 supply collected.
		GameScreen.Instance.scoreThisRound = 4999;
		// 30 supply is collected during the round, and the score is read only after 2.2 s more of
		// distance points.
		GameScreen.Instance.SupplyAdd(30, Vector3.zero);
		Do("wait 2.2");
		int score = GameScreen.Instance.scoreThisRound;
		Die();
		// No at (420, 116), so the round ends at once and the results start counting.
		Do("wait 3.5\ntap 420 116");
		// The result board's seven score digits are sampled every 0.1 s for 6 s. The set must hold
		// the final score and at least one value strictly between 0 and it, which proves a
		// count-up rather than a jump.
		var seen = new System.Collections.Generic.HashSet<int>();
		for (int i = 0; i < 60; i++) {
			Do("wait 0.1");
			if (Dump("ResultBoard") != "") seen.Add(Shown("ResultBoard", "Score", 7));
		}
		Assert.Contains(score, seen);
		Assert.Contains(seen, n => n > 0 && n < score);
		// While the results count, touches reach no screen (the pause button does nothing).
		Assert.Equal(PlayerControls.GameState.None, PlayerControls.Instance.GetGameState);
		// The score beats the fresh save's high score, so the board shows the high-score sprite
		// and the value is saved in the main data file.
		Assert.Contains("[sprite=hiScore]", Dump("ResultBoard"));
		Assert.Equal(score.ToString(), Saved("scoreHigh"));
		Do("wait 7");
		Assert.Equal(PlayerControls.GameState.Results, PlayerControls.Instance.GetGameState);
		// 40 = 30 collected + 10 reward for mission 1, also saved in the inventory file.
		Assert.Equal(40, Shown("ResultBoard", "Supply", 6));
		Assert.Equal("40", Saved("supply", "treadsInventory.dat"));
		Assert.Contains("anim{PlayOnce}", Line(Dump(), "MissionCheck1"));
		Assert.Contains("anim{isOn=true}", Line(Dump(), "PlayMonitor"));

		// Play again: the start area shows the new high score, and the new round has its own offer.
		Do("tap 320 760\nwait 2");
		Assert.Equal("", Dump("ResultBoard"));
		Assert.Equal(0, GameScreen.Instance.scoreThisRound);
		// Digit i must show character 3 - i of the score, so Digit0 is the ones place; for 5000
		// that is '5' on Digit3 and '0' on Digit0. The check assumes a four-digit score, which
		// 4999 plus a few distance points keeps.
		var b = Dump("ScoreBoard");
		for (int i = 0; i < 4; i++) Assert.Contains("display=" + score.ToString()[3 - i], Line(b, "Digit" + i));
		// A touch starts the new round, and its first death gets an offer again, so the offer is
		// per round.
		Do("tap 320 700\nwait 1");
		Die();
		Do("wait 3.5");
		Assert.NotEqual("", Dump("RepairPanel"));
		// Untouched, the offer times out after 4 s and the round ends without a new high score.
		Do("wait 5.5");
		// After 9 s in all the panel is gone, and the low new score earns no high-score sprite.
		Assert.Equal("", Dump("RepairPanel"));
		Assert.NotEqual("", Dump("ResultBoard"));
		Assert.DoesNotContain("hiScore", Dump("ResultBoard"));
	}

	[Fact]
	public void Rule_TheDoublerDoublesTheSupplyAndTheRankAndStoreMonitorsWork() {
		NoTutorial();
		// Setup: the supply doubler bought; 30 supply collected and mission 1 met.
		PlayerUnlocks.Instance.isSupplyDoubler = true;
		ToRound();
		// A score of 500 meets mission 1 and its reward of 10.
		GameScreen.Instance.scoreThisRound = 500;
		GameScreen.Instance.SupplyAdd(30, Vector3.zero);
		Do("wait 2.2");
		ToResults();
		Do("wait 4");
		Assert.Equal(PlayerControls.GameState.Results, PlayerControls.Instance.GetGameState);
		// 80 = (30 collected + 10 reward) × 2; doubling only the collected 30 would give 70.
		Assert.Equal(80, GameController.Instance.currentSupply);
		Assert.Equal(80, Shown("ResultBoard", "Supply", 6));
		Assert.Contains("anim{turnOff,turnOn}", Line(Dump(), "SupplyDoubler"));
		// (461, 760) opens the main leaderboard, and the results keep their state. (179, 759) then
		// loads the store and closes the board.
		Do("tap 461 760\nwait 0.5");
		Assert.Equal("LEADERBOARD_MAIN_ID", Prime31.PlayGameServices.LastShownLeaderboard);
		Assert.Equal(PlayerControls.GameState.Results, PlayerControls.Instance.GetGameState);
		Do("tap 179 759\nwait 3");
		Assert.Equal("Store", Engine.ActiveSceneName);
		Assert.Equal("", Dump("ResultBoard"));
	}

	[Fact]
	public void Job20_ShareToTwitterOrFacebookGives100SupplyOncePer15Rounds() {
		Round();
		ToResults();
		// The supply before any share is the base for every sum below.
		int supply = GameController.Instance.currentSupply;
		// The bonus marker hangs out below the light while the bonus is to be had.
		Assert.Equal(Y("ShareButtons") - 1.04f, Y("BonusTwitter"), 2);
		// The first Twitter tap only logs in; nothing is posted until the second tap.
		Do("tap 471 1071\nwait 0.1");
		Assert.True(Prime31.TwitterCombo.isLoggedIn());
		Assert.EndsWith("turnOn}]", Line(Dump(), "ShareTwitter"));
		Assert.Empty(Prime31.TwitterCombo.Posts);
		// One post pays 100, sets the counter to 15 and moves the bonus marker up to 0.68 below
		// the lights.
		Do("tap 471 1071\nwait 2");
		Assert.Single(Prime31.TwitterCombo.Posts);
		Assert.StartsWith("Just Scored", Prime31.TwitterCombo.Posts[0].text);
		Assert.Equal(supply + 100, GameController.Instance.currentSupply);
		Assert.Equal(supply + 100, Shown("ResultBoard", "Supply", 6));
		Assert.Equal("15", Saved("gamesTillTweetBonus"));
		Assert.Equal(Y("ShareButtons") - 0.68f, Y("BonusTwitter"), 2);
		// A second post in the same results pays nothing more.
		Do("tap 471 1071\nwait 2");
		Assert.Equal(2, Prime31.TwitterCombo.Posts.Count);
		Assert.Equal(supply + 100, GameController.Instance.currentSupply);
		// Facebook needs a login tap, then a share tap; its bonus is separate, so supply ends 200
		// above the base.
		Do("tap 561 1071\nwait 0.1\ntap 561 1071\nwait 2");
		Assert.True(Prime31.FacebookCombo.isSessionValid());
		Assert.Equal(supply + 200, GameController.Instance.currentSupply);

		// The next round's share gives nothing.
		supply = GameController.Instance.currentSupply;
		// Play again, start the round, end it; the share in this results pays nothing.
		Do("tap 320 760\nwait 2\ntap 320 700\nwait 1");
		ToResults();
		Do("tap 471 1071\nwait 2");
		Assert.Equal(3, Prime31.TwitterCombo.Posts.Count);
		Assert.Equal(supply, GameController.Instance.currentSupply);
		// Setup: 13 more rounds end (the end of each round calls RoundEnd).
		for (int i = 0; i < 13; i++) GameController.Instance.RoundEnd(0, ScoreType.Normal);
		// The counter was 15 after the share, the round just ended brought it to 14, and 13 more
		// calls leave 1.
		Assert.Equal("1", Saved("gamesTillTweetBonus"));
		// The 15th round after the share: the bonus is back.
		Do("tap 320 760\nwait 2\ntap 320 700\nwait 1");
		ToResults();
		supply = GameController.Instance.currentSupply;
		Do("tap 471 1071\nwait 2\ntap 561 1071\nwait 2");
		Assert.Equal(supply + 200, GameController.Instance.currentSupply);
	}

	[Fact]
	public void Job21_MissionsProgressArePaidReplacedAndKeptAcrossRuns() {
		Round();
		Do("wait 4");
		// Setup: a soldier moved under the treads, then the score just below 500.
		var soldier = Kids<PixelSoldier>(EnemyManager.Instance)[0];
		// A zero direction keeps the soldier from walking off the spot under the treads.
		soldier.direction = Vector2.zero;
		soldier.transform.position = new Vector3(0, -2.9f, 0);
		// From 489 the distance points reach 500 within 3 s, which meets the score mission and
		// plays the mission toast.
		GameScreen.Instance.scoreThisRound = 489;
		Assert.True(Within(3, () => GameScreen.Instance.scoreThisRound >= 500));
		Assert.Contains("audio=missionToast", Line(Dump(), "GameScreen"));
		Do("tap 607 1002\nwait 0.5");
		var m = Dump("MissionBoardCanvas");
		// The crushed soldier counts 1/30, and the met mission's place now shows the mines
		// mission.
		Assert.Contains("[text=\"1/30\"]", m);
		Assert.Contains("[text=\"Destroy 15 Mines.\"]", m);
		Do("tap 400 700\nwait 0.5");
		ToResults();
		// Supply is the 10 reward plus what this round collected.
		Assert.Equal(10 + GameScreen.Instance.supplyThisRound, GameController.Instance.currentSupply);
		Assert.Contains("anim{PlayOnce}", Line(Dump(), "MissionCheck1"));
		Assert.DoesNotContain("PlayOnce", Line(Dump(), "MissionCheck2"));

		// A restart with the same saves; the paid score mission does not return, the soldier kill
		// stays at 1/30, and a new rocketeer mission starts at 0/15.
		Start();
		NoTutorial();
		ToRound();
		Do("tap 607 1002\nwait 0.5");
		m = Dump("MissionBoardCanvas");
		Assert.Contains("[text=\"Kill 15 Rocketeers.\"]", m);
		Assert.DoesNotContain("Score 500", m);
		Assert.Contains("[text=\"1/30\"]", m);
		Assert.Contains("[text=\"0/15\"]", m);
	}

	[Fact]
	public void Rule_MissionKillsCountOnlyTheirEnemyAndDamageAndStopAtTheGoal() {
		NoTutorial();
		ToGame();
		// Needs 2 Soldier kills by any player damage; the last argument is the reward.
		var soldiers = new Mission(1, 1, MissionType.kill, EnemyType.Soldier, DamageType.AnyPlayer, "", 2, false, 10);
		// A wrong enemy type, then two kills by enemy damage (crushed by an enemy, an enemy mine),
		// so none count.
		soldiers.EnemyKilled(EnemyType.RocketSoldier, DamageType.PlayerCrushed);
		soldiers.EnemyKilled(EnemyType.Soldier, DamageType.EnemyCrushed);
		soldiers.EnemyKilled(EnemyType.Soldier, DamageType.EnemyMine);
		Assert.Equal(0, soldiers.current);
		soldiers.EnemyKilled(EnemyType.Soldier, DamageType.PlayerExplosion);
		Assert.False(soldiers.IsCheckSuccess());
		// The third qualifying kill finds the goal already met; current stays at 2, and reaching
		// it played the toast.
		soldiers.EnemyKilled(EnemyType.Soldier, DamageType.PlayerCrushed);
		soldiers.EnemyKilled(EnemyType.Soldier, DamageType.PlayerCrushed);
		Assert.True(soldiers.IsCheckSuccess());
		Assert.Equal(2, soldiers.current);
		Assert.Contains("audio=missionToast", Line(Dump(), "GameScreen"));
		// Any enemy, by one damage type only.
		var byMines = new Mission(8, 8, MissionType.kill, EnemyType.Blank, DamageType.PlayerMine, "", 10, false, 30);
		byMines.EnemyKilled(EnemyType.Soldier, DamageType.PlayerMine);
		byMines.EnemyKilled(EnemyType.TanTank, DamageType.PlayerMine);
		byMines.EnemyKilled(EnemyType.Soldier, DamageType.PlayerExplosion);
		Assert.Equal(2, byMines.current);
		// Any damage, the enemy's own included.
		var rockets = new Mission(7, 7, MissionType.kill, EnemyType.SoldierRocket, DamageType.Any, "", 10, false, 30);
		rockets.EnemyKilled(EnemyType.SoldierRocket, DamageType.EnemyExplosion);
		rockets.EnemyKilled(EnemyType.SoldierRocket, DamageType.PlayerSoldierRocket);
		Assert.Equal(2, rockets.current);
	}

	[Fact]
	public void Rule_MissionsOfOneRoundResetUnlessDoneAndPointMissionsFollowTheMode() {
		NoTutorial();
		ToGame();
		// Builds Soldier-by-crushing kill missions that differ only in the goal and the per-round
		// flag.
		Mission Kill(int required, bool perRound) => new Mission(5, 5, MissionType.kill, EnemyType.Soldier, DamageType.PlayerCrushed, "", required, perRound, 20);
		var perRound = Kill(15, true);
		var kept = Kill(15, false);
		var done = Kill(1, true);
		foreach (var m in new[] { perRound, kept, done }) m.EnemyKilled(EnemyType.Soldier, DamageType.PlayerCrushed);
		// NewRound zeroes an unfinished per-round mission. It keeps progress when the flag is
		// false, and a met mission keeps its 1 and its success.
		foreach (var m in new[] { perRound, kept, done }) m.NewRound();
		Assert.Equal(0, perRound.current);
		Assert.Equal(1, kept.current);
		Assert.Equal(1, done.current);
		Assert.True(done.IsCheckSuccess());

		var points = new Mission(1, 1, MissionType.points, EnemyType.Blank, DamageType.Any, "", 500, true, 10);
		var noFire = new Mission(14, 14, MissionType.pointsNoFire, EnemyType.Blank, DamageType.Any, "", 2000, true, 50);
		var normal = new Mission(22, 22, MissionType.pointsNormal, EnemyType.Blank, DamageType.Any, "", 8000, true, 70);
		// Points missions take the reached points, capped at the goal: 300 gives 300, and 600
		// gives 500.
		points.PointsReached(300);
		Assert.Equal(300, points.current);
		points.PointsReached(600);
		Assert.Equal(500, points.current);
		Assert.True(points.IsCheckSuccess());
		// pointsNoFire counts nothing while the mode is Normal; pointsNormal counts only in
		// Normal.
		noFire.PointsReached(2500);
		Assert.Equal(0, noFire.current);
		normal.PointsReached(100);
		Assert.Equal(100, normal.current);
		// Two mode taps go Normal, NoTurn, NoFire, after which the no-fire mission counts 2500 and
		// the normal one stays at 100.
		Do("tap 320 82\nwait 0.6\ntap 320 82\nwait 0.6");
		noFire.PointsReached(2500);
		normal.PointsReached(200);
		Assert.True(noFire.IsCheckSuccess());
		Assert.Equal(100, normal.current);
	}
}
