// Jobs 27 and 28: saves across restarts (and the old save format), and ads.
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the game by scripted taps and waits, then calls Start() to check what is read
/// back after a restart.
/// </summary>
public class SavesTests : Play {
	[Fact]
	public void Job27_SettingsScoresKillsSupplyUnlocksAndMissionsSurviveARestart() {
		SkipTutorial();
		var gc = GameController.Instance;
		ToRound();
		// The volumes set here are the values the restarted controller must report.
		gc.SetVolumeSFX(0.3f);
		gc.SetVolumeMusic(0.8f);
		// Two soldiers crushed and some points, as the enemies' deaths report them.
		GameScreen.Instance.EnemyKilled(EnemyType.Soldier, DamageType.PlayerCrushed);
		GameScreen.Instance.EnemyKilled(EnemyType.Soldier, DamageType.PlayerCrushed);
		GameScreen.Instance.ScoreAdd(300, Vector3.zero);
		Die();
		// Tap 420 116 declines the repair and the 9 s wait covers the results. Ending the round
		// this way is what makes gamesPlayed 1 and puts the 300 added points into the high score.
		Do("wait 3.5\ntap 420 116\nwait 9");
		int high = gc.scoreHigh;
		Assert.True(high >= 300);
		// These are changed after the round, so the restart checks cover changes made from the
		// menus as well as those made at a round's end.
		gc.SupplyChange(777, true);
		PlayerUnlocks.Instance.Unlock("missile");
		PlayerUnlocks.Instance.TombPurchased(3);
		PlayerUnlocks.Instance.TombEquipped(3);

		Start();
		Do("wait 0.1");
		// Instance is read again because the earlier gc reference may belong to the object from
		// before the restart.
		gc = GameController.Instance;
		Assert.Equal(0.3f, gc.GetVolumeSFX);
		Assert.Equal(0.8f, gc.GetVolumeMusic);
		Assert.Equal(high, gc.scoreHigh);
		Assert.Equal(1, gc.gamesPlayed);
		Assert.False(gc.isGameTutorialNeeded);
		Assert.Equal(777, gc.currentSupply);
		var u = PlayerUnlocks.Instance;
		// Unlock("missile") appears as tankMissile level 1. Tomb 3, bought and equipped, appears
		// as the angel flag and tombCurrent 3.
		Assert.Equal((1, true, 3), (u.tankMissile, u.isPurchasedTombAngel, u.tombCurrent));
		gc.SaveData();
		// The two EnemyKilled calls count two soldier kills, which the save stores as the string
		// "2".
		Assert.Equal("2", Saved("killedSoldiers"));
		Do("wait 1.2\ntap 320 418\nwait 5");
		var board = MissionBoard.Instance.transform;
		Mission kill = null;
		// Scans the board's children for the soldier mission. Children without a MissionListing
		// give null through ?. and are skipped.
		for (int i = 0; i < board.childCount; i++) {
			var m = board.GetChild(i).GetComponent<MissionListing>()?.mission;
			if (m != null && m.missionDetails == "Kill 30 soldiers.") kill = m;
		}
		Assert.Equal(2, kill.current);

		// Save files cut short (as by a crash while writing): the program starts as on a first run.
		foreach (var name in new[] { "treadsDataFile.dat", "treadsInventory.dat", "missions.dat" }) {
			var path = Path.Combine(Data, name);
			var bytes = File.ReadAllBytes(path);
			// Keeps the first half of each file, so a 101-byte file becomes 50 bytes.
			File.WriteAllBytes(path, bytes[..(bytes.Length / 2)]);
		}
		Start();
		Do("wait 1.2\ntap 320 418\nwait 5");
		// Loading the cut files must not throw. The game must fall back to the first-run defaults:
		// supply 0 and the tutorial needed.
		Assert.Equal(0, Engine.ExceptionCount);
		Assert.Equal(0, GameController.Instance.currentSupply);
		Assert.True(GameController.Instance.isGameTutorialNeeded);
	}

	[Fact]
	public void Rule_AnOldSaveFileIsReadOnceAndConverted() {
		// CreateDirectory returns the existing folder if there is one, so the old file can be
		// written whether or not the game has made the folder.
		string old = Path.Combine(Directory.CreateDirectory(Data).FullName, "treadsInfo.dat");
		using (var f = File.Create(old)) new BinaryFormatter().Serialize(f, new SaveData { Version = "2", GamesPlayed = 7 });
		Do("wait 0.1");
		Assert.Equal(7, GameController.Instance.gamesPlayed);
		// The old file is deleted once read, so the second Start() can only get 7 from the new
		// save.
		Assert.False(File.Exists(old));
		Assert.Equal("7", Saved("gamesPlayed"));
		Start();
		Do("wait 0.1");
		Assert.Equal(7, GameController.Instance.gamesPlayed);
	}

	// A round: start it, die, decline the repair, wait for the results, play again.
	void Round(bool ads) {
		// The banner must be hidden in play and must return after death only when ads are on.
		// Later, tap 320 760 plays again.
		Do("tap 320 700\nwait 2.5");
		Assert.False(AdMobAndroid.BannerShown);
		Die();
		Do("wait 3.5");
		Assert.Equal(ads, AdMobAndroid.BannerShown);
		Do("tap 420 116\nwait 9\ntap 320 760\nwait 3");
	}

	[Fact]
	public void Job28_BannerInMenusAndDeathInterstitialEveryThirdRoundNoneAfterNoAds() {
		SkipTutorial();
		Do("wait 1.2\ntap 320 418\nwait 5");
		Assert.True(AdMobAndroid.BannerShown);
		// seen[r] holds the running totals of requested and shown interstitials after round r + 1.
		var seen = new (int, int)[3];
		for (int r = 0; r < 3; r++) {
			Round(true);
			seen[r] = (AdMobAndroid.InterstitialsRequested, AdMobAndroid.InterstitialsShown);
		}
		// No request after round one and a request after round two. After round three there are
		// two requests and the first interstitial shown.
		Assert.Equal(new[] { (0, 0), (1, 0), (2, 1) }, seen);
		Assert.True(AdMobAndroid.BannerShown);
		// "no ads" bought in the store (the billing stand-in grants this one purchase).
		GoogleIAB.TestGrantNextPurchase();
		// Opens the store, picks the upgrade section, buys its first item and goes back to the
		// game.
		Do("tap 570 246\nwait 4\ntap 400 128\nwait 2.5\ntap 320 628\nwait 2.1\ntap 80 128\nwait 4");
		Assert.False(PlayerUnlocks.Instance.isAds);
		Assert.False(AdMobAndroid.BannerShown);
		for (int r = 0; r < 3; r++) Round(false);
		// Still 1: the three rounds after the purchase show no further interstitial.
		Assert.Equal(1, AdMobAndroid.InterstitialsShown);
	}
}
