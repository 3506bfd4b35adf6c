// Jobs 5-9: the game scene before a round (tutorial, mode panel, scoreboard, garage, start).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Helpers of the game-scene tests (MenuTests, RoundTests, DeathTests).
public abstract class GamePlay : Play {
	// From the title: Start, until the game scene takes input (no round yet).
	protected void ToGame() => Do("wait 1.2\ntap 320 418\nwait 5");

	// After the first frame loaded the saves: later starts skip the tutorial.
	protected void NoTutorial() { Do("wait 0.1"); SkipTutorial(); }

	protected static string Line(string dump, string name) =>
		dump.Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith(name + " ")) ?? "";

	// The world position printed on a dump line.
	protected static Vector2 At(string line) {
		var p = line.Substring(line.IndexOf(" (") + 2).Split(')')[0].Split(", ");
		return new Vector2(float.Parse(p[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture));
	}

	protected float Y(string name) => At(Line(Dump(), name)).y;

	// The active children of a manager that carry T.
	protected static List<T> Kids<T>(Component parent) where T : Component {
		var r = new List<T>();
		for (int i = 0; i < parent.transform.childCount; i++) {
			var c = parent.transform.GetChild(i);
			if (c.gameObject.activeSelf && c.GetComponent<T>() != null) r.Add(c.GetComponent<T>());
		}
		return r;
	}

	// Steps 0.1 s at a time until the condition holds (true) or the time is up (false).
	protected bool Within(float seconds, System.Func<bool> cond) {
		for (float t = 0; t < seconds; t += 0.1f) {
			if (cond()) return true;
			Do("wait 0.1");
		}
		return cond();
	}

	// Death, the repair offer declined, until the results take input.
	protected void ToResults() { Die(); Do("wait 3.5\ntap 420 116\nwait 10"); }
}

public class MenuTests : GamePlay {
	[Fact]
	public void Job05_FirstRunPlaysTheTutorialThenTheRoundAndTheNextStartSkipsIt() {
		Do("wait 1.2\ntap 320 418");
		Assert.True(Within(3, () => Engine.ActiveSceneName == "Game"));
		// As on later starts, the screen stays black and takes no input for 1.5 s after the load.
		Do("wait 1.2");
		Assert.EndsWith("[sprite=black]", Line(Dump(), "SceneFade"));
		Assert.NotEqual(PlayerControls.GameState.TutorialGameScreen, PlayerControls.Instance.GetGameState);
		Do("wait 3.8");
		Assert.Contains("text=\"Tap to change game mode\"", Dump("TutorialText"));
		Assert.Contains("sprite=tutorialHand", Dump("TutorialHand"));
		Do("tap 320 700\nwait 58");
		// The player's touches are not taken: the hand plays the whole round start.
		Assert.True(GameController.Instance.isGameTutorialNeeded);
		Assert.Equal(0, GameScreen.Instance.scoreThisRound);
		Assert.Equal(PlayerControls.GameState.TutorialGameScreen, PlayerControls.Instance.GetGameState);
		Do("wait 4");
		Assert.False(GameController.Instance.isGameTutorialNeeded);
		Assert.Equal("False", Saved("isGameTutorialNeeded"));
		Assert.Equal(PlayerControls.GameState.GameScreen, PlayerControls.Instance.GetGameState);
		Assert.Equal(ScoreType.Normal, GameScreen.Instance.scoreType);
		Assert.DoesNotContain("sprite=", Dump("TutorialHand"));
		Do("wait 2");
		Assert.True(GameScreen.Instance.scoreThisRound >= 1);

		Start();
		ToGame();
		Assert.True(Within(3, () => Dump("TutorialText").Contains("text=\"Touch to start\"")));
		Assert.DoesNotContain("sprite=", Dump("TutorialHand"));
		Do("tap 320 700\nwait 0.1");
		Assert.Contains("audio=engineIdle", Line(Dump(), "PlayerTank"));
	}

	[Fact]
	public void Job06_ModePanelCyclesNormalNoTurnNoFireNormal() {
		NoTutorial();
		ToGame();
		Assert.Equal(ScoreType.Normal, GameScreen.Instance.scoreType);
		Do("tap 320 82\nwait 0.6");
		Assert.Equal(ScoreType.NoTurn, GameScreen.Instance.scoreType);
		Assert.Equal(-5.48f, Y("NoTurnPlate"), 2);
		Assert.Equal(-5.98f, Y("NoFirePlate"), 2);
		Assert.Contains("anim{flash}", Line(Dump(), "ModeMonitor"));
		Do("tap 320 82\nwait 0.6");
		Assert.Equal(ScoreType.NoFire, GameScreen.Instance.scoreType);
		Assert.Equal(-5.48f, Y("NoFirePlate"), 2);
		Do("tap 320 82\nwait 0.6");
		Assert.Equal(ScoreType.Normal, GameScreen.Instance.scoreType);
		Assert.Equal(-5.98f, Y("NoTurnPlate"), 2);
		Assert.Equal(-5.98f, Y("NoFirePlate"), 2);
		// Mode taps never start the round.
		Assert.DoesNotContain("audio=engineIdle", Line(Dump(), "PlayerTank"));
	}

	[Fact]
	public void Job07_ScoreBoardShowsTheLeaderboardOfTheMode() {
		NoTutorial();
		ToGame();
		Do("tap 105 188\nwait 0.1");
		Assert.Contains("audio=leaderboard", Line(Dump(), "GameScreen"));
		Do("wait 1");
		Assert.Equal("LEADERBOARD_MAIN_ID", Prime31.PlayGameServices.LastShownLeaderboard);
		Do("tap 320 82\nwait 0.6\ntap 105 188\nwait 1.1");
		Assert.Equal("LEADERBOARD_NO_TURN_ID", Prime31.PlayGameServices.LastShownLeaderboard);
		Do("tap 320 82\nwait 0.6\ntap 105 188\nwait 1.1");
		Assert.Equal("LEADERBOARD_NO_FIRE_ID", Prime31.PlayGameServices.LastShownLeaderboard);
		// Back on the game screen, still before the round.
		Assert.Equal(PlayerControls.GameState.GameScreen, PlayerControls.Instance.GetGameState);
		Assert.DoesNotContain("audio=engineIdle", Line(Dump(), "PlayerTank"));
	}

	[Fact]
	public void Job08_GarageLoadsTheStoreScene() {
		NoTutorial();
		ToGame();
		Do("tap 570 246\nwait 0.1");
		Assert.Contains("selected", Line(Dump(), "GarageMonitor1"));
		Assert.Contains("audio=garageEnter", Line(Dump(), "GameScreen"));
		Do("wait 3");
		Assert.Equal("Store", Engine.ActiveSceneName);
		Assert.NotNull(ShopScreen.Instance);
		Assert.Equal("", Dump("GameScreen"));
		Assert.NotEqual("", Dump("MonitorBack"));
	}

	[Fact]
	public void Job09_ATouchStartsTheRoundTheWorldScrollsAndDistanceScores() {
		NoTutorial();
		ToGame();
		Do("wait 3");
		Assert.Equal(0, GameScreen.Instance.scoreThisRound);
		float board = Y("ScoreBoard");
		Assert.DoesNotContain("audio=engineIdle", Line(Dump(), "PlayerTank"));
		Do("tap 320 700\nwait 0.1");
		var d = Dump();
		Assert.Contains("audio=engineIdle", Line(d, "PlayerTank"));
		Assert.Contains("anim{turnOn}", Line(d, "Body"));
		Assert.Contains("audio=levelMusic", Line(d, "MusicPlayer"));
		Do("wait 2.4");
		// Speed builds up to 2.5 units a second in 0.83 s; one point per 5 units.
		Assert.InRange(board - Y("ScoreBoard"), 5.1f, 5.4f);
		Assert.Equal(1, GameScreen.Instance.scoreThisRound);
		Assert.Contains("anim{1}", Line(Dump(), "Score0"));
		Do("wait 2");
		Assert.Equal(2, GameScreen.Instance.scoreThisRound);
		Assert.EndsWith(",2}]", Line(Dump(), "Score0"));
	}

	[Fact]
	public void Rule_ModeSwitchIgnoresTouchesForHalfASecondAndNoFireAddsOnePercentPerPoint() {
		NoTutorial();
		ToGame();
		Do("tap 320 82\nwait 0.1\ntap 320 82\ntap 320 700\nwait 0.5");
		Assert.Equal(ScoreType.NoTurn, GameScreen.Instance.scoreType);
		Assert.DoesNotContain("audio=engineIdle", Line(Dump(), "PlayerTank"));
		Do("tap 320 82\nwait 0.6\ntap 320 700\nwait 0.1");
		Assert.Equal(ScoreType.NoFire, GameScreen.Instance.scoreType);
		// Setup: a running score; the next distance points add 1 % of the total, truncated.
		GameScreen.Instance.scoreThisRound = 98;
		Do("wait 2.4");
		Assert.Equal(99, GameScreen.Instance.scoreThisRound);
		GameScreen.Instance.scoreThisRound = 250;
		Do("wait 2");
		Assert.Equal(253, GameScreen.Instance.scoreThisRound);
	}
}
