// Jobs 1-4: the title screen.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class TitleTests : Play {
	/// <summary>
	/// Takes the first dump line whose trimmed text starts with the name followed by a space, so a
	/// longer name with the same start does not match. First throws if no line matches.
	/// </summary>
	static string Line(string dump, string name) => dump.Split('\n').First(l => l.TrimStart().StartsWith(name + " "));

	[Fact]
	public void Job01_TitleShowsSavedSupplyScrollsAndFadesIn() {
		Do("wait 0.1");
		// The supply is changed and the title restarted so the counter shows the loaded 1234.
		GameController.Instance.SupplyChange(1234, true);
		Start();
		Do("wait 0.5");
		var d = Dump("TitleScreenSupply");
		// Each object shows one digit of 1234 (thousands 1, hundreds 2, tens 3, ones 4), placed
		// 0.3 apart.
		Assert.Contains("Supply1000 (-0.15, -0.20) [sprite=1]", d);
		Assert.Contains("Supply100 (0.15, -0.20) [sprite=2]", d);
		Assert.Contains("Supply10 (0.45, -0.20) [sprite=3]", d);
		Assert.Contains("Supply1 (0.75, -0.20) [sprite=4]", d);
		Assert.Contains("[sprite=black]", Line(Dump(), "SceneFade"));
		string tiles = Dump("StartScreen"), marks = Line(tiles, "TrackPlayer(Clone)");
		Do("wait 0.7");
		// The sand tiles and track marks differ from 0.7 s earlier, so the background is
		// scrolling.
		Assert.NotEqual(tiles.Split('\n').Where(l => l.Contains("SandTile")), Dump("StartScreen").Split('\n').Where(l => l.Contains("SandTile")));
		Assert.NotEqual(marks, Line(Dump("StartScreen"), "TrackPlayer(Clone)"));
		// Mid-fade the overlay has a fractional alpha. A second later its line has no sprite or
		// alpha left.
		Assert.Matches(@"a=0\.\d\d", Line(Dump(), "SceneFade"));
		Do("wait 1");
		Assert.Equal("SceneFade (0.00, 0.00)", Line(Dump(), "SceneFade").Trim());
	}

	[Fact]
	public void Job02_SocialLightsLogInAndIgnoreASecondPressWithinOneSecond() {
		var twitter = GameObject.Find("TwitterLight").GetComponent<Animator>().TriggersSet;
		var facebook = GameObject.Find("FacebookLight").GetComponent<Animator>().TriggersSet;
		Do("wait 1.2");
		Assert.Empty(twitter);
		Do("tap 160 248");
		Assert.True(Prime31.TwitterCombo.isLoggedIn());
		Assert.Equal(new[] { "turnOn" }, twitter);
		// Of two quick taps only one adds a trigger. After a 1 s wait the next tap counts again,
		// giving 3.
		Do("tap 160 248\ntap 160 248");
		Assert.Equal(2, twitter.Count);
		Do("wait 1\ntap 160 248");
		Assert.Equal(3, twitter.Count);
		Do("wait 1\ntap 320 248");
		Assert.True(Prime31.FacebookCombo.isSessionValid());
		Assert.Equal(new[] { "turnOn" }, facebook);
		Assert.Contains("anim{turnOn}", Line(Dump(), "GooglePlayLight"));
		Assert.True(Prime31.PlayGameServices.isSignedIn());
	}

	[Fact]
	public void Job03_LogosOpenTheirAddresses() {
		// Do returns the script's output, one open command per logo tap.
		var o = Do("wait 1.2\ntap 140 98\ntap 500 98");
		Assert.Equal(new[] { "open http://www.studio.example", "open http://www.publisher.example" }, o.Trim().Split('\n'));
	}

	[Fact]
	public void Job04_StartFadesOutAndLoadsTheGameScene() {
		// 0.3 s after the start tap the title scene is still active, with a sound playing during
		// the fade.
		Do("wait 1.2\ntap 320 418\nwait 0.3");
		Assert.Equal("Title", Engine.ActiveSceneName);
		Assert.Contains("audio=", Line(Dump(), "StartScreen"));
		Do("wait 4");
		Assert.Equal("Game", Engine.ActiveSceneName);
		Assert.NotNull(GameScreen.Instance);
		Assert.True(StartScreen.Instance == null);
	}
}
