// The "Title" scene: the camera, the root that survives loads, and the start screen with its buttons.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using static Build;

public static class TitleScene {
	/// <summary>
	/// Every button and social light collider on the start screen is given this layer value.
	/// </summary>
	const int UiLayer = 5;

	/// <summary>
	/// The camera is tagged MainCamera so that Camera.main can find it. PlayerControls and
	/// DangerGuide both use Camera.main to convert points.
	/// </summary>
	public static void Build() {
		var cam = Obj("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraManager>();

		// When the title is built again, the Awake of PlayerControls, PlayerUnlocks or
		// LoadingScreen finds an Instance already set and destroys this new root object.
		BuildRoot();

		var ss = Obj("StartScreen");
		var s = ss.AddComponent<StartScreen>();
		s.audioSocialLight = Audio(ss, "socialLight", 0.5f);
		s.audioStartGame = Audio(ss, "startGame", 2f);

		var tile = Obj("SandTile");
		Spr(tile, "sand1");
		tile.AddComponent<StartScreenTile>();
		// The tile prefab starts with the sand1 sprite. The four sand sprites are passed
		// separately to StartScreen.
		s.BGTile = Prefab(tile);
		s.tileSand1 = Sprite("sand1");
		s.tileSand2 = Sprite("sand2");
		s.tileSand3 = Sprite("sand3");
		s.tileSand4 = Sprite("sand4");

		var track = Obj("TrackPlayer");
		Spr(track, "trackPlayer");
		s.trackPlayer = Prefab(track);
		s.trackPlayerCount = 4;

		Spr(Obj("TitleLogo", ss.transform, 0, 3.6f), "titleLogo");

		// Buttons are drawn at scale 2 (ControlContinue puts them back to 2).
		s.startButton = Button("StartButton", ss.transform, 0, -1.5f, 2.4f, 1f, out s.colStart);
		s.soltetecButton = Button("StudioLogo", ss.transform, -1.8f, -4.7f, 2f, 0.8f, out s.colSoltetec);
		s.syritoButton = Button("PublisherLogo", ss.transform, 1.8f, -4.7f, 2f, 0.8f, out s.colHamster);
		s.animTwitter = Light("TwitterLight", ss.transform, -1.6f, out s.colTwitter);
		s.animFacebook = Light("FacebookLight", ss.transform, 0, out s.colFacebook);
		s.animGameCenter = Light("GooglePlayLight", ss.transform, 1.6f, out s.colGameCenter);

		var sup = Obj("TitleScreenSupply", ss.transform, 0, -0.2f);
		var t = sup.AddComponent<TitleScreenSupply>();
		Digits(t, "Supply", 6, sup.transform);
		s.titleScreenSupply = t;

		var mus = Obj("TitleMusicPlayer");
		var tm = mus.AddComponent<TitleMusicPlayer>();
		tm.audioSource = Audio(mus);
		tm.bgmTitle = Clip("bgmTitle", 90f);

		var dbg = Obj("DebugManager");
		var dm = dbg.AddComponent<DebugManager>();
		var touch = Obj("TouchDisplay");
		Spr(touch, "touchDisplay");
		touch.AddComponent<DebugTouchDisplay>();
		dm.TouchDisplay = Prefab(touch);
		// The touch markers start switched off.
		dm.isTouchDisplay = false;
	}

	// The root that survives loads: GameController and the flow singletons.
	static void BuildRoot() {
		var root = Obj("GameController");
		Audio(root);
		var gc = root.AddComponent<GameController>();
		gc.masterMixer = new AudioMixer();
		var dbgText = Canvas("DebugText", root.transform);
		Ui("Text", dbgText.transform, 0.5f, 0.5f, 0, 0, 600, 400).AddComponent<Text>();
		gc.debugTextObject = dbgText;
		root.AddComponent<PlayerControls>();
		root.AddComponent<PlayerUnlocks>();
		root.AddComponent<LoadingScreen>();

		var fade = Obj("SceneFade", root.transform);
		// Spr must run before SceneFadeInOut is added, because its Awake fetches the
		// SpriteRenderer as soon as the component is attached.
		Spr(fade, "black").color = Color.black;
		fade.AddComponent<SceneFadeInOut>();

		var music = Obj("MusicPlayer", root.transform);
		// The AudioSource is added first, because MusicPlayer.Awake reads it when the component is
		// attached.
		Audio(music);
		var mp = music.AddComponent<MusicPlayer>();
		mp.levelMusic = Clip("levelMusic", 120f);
		mp.shopMusic = Clip("shopMusic", 60f);
		mp.deathMusic = Clip("deathMusic", 4f);
	}

	// A button drawn at scale 2 with a layer-5 collider of w x h world units.
	static GameObject Button(string name, Transform parent, float x, float y, float w, float h, out Collider2D col) {
		var go = Obj(name, parent, x, y);
		Spr(go, name);
		go.transform.localScale = new Vector3(2, 2, 2);
		// The box is halved because the object is scaled by 2. For example, the start button's 2.4
		// by 1 becomes a box of 1.2 by 0.5, which covers 2.4 by 1 in world units.
		col = Box(go, w / 2, h / 2, UiLayer);
		return go;
	}

	// A social light: Animator (turnOn / turnOff) and a layer-5 collider.
	static Animator Light(string name, Transform parent, float x, out Collider2D col) {
		// The three lights lie in one row at y -3.2, spaced 1.6 apart.
		var go = Obj(name, parent, x, -3.2f);
		Spr(go, name);
		col = Box(go, 1f, 1f, UiLayer);
		return Anim(go);
	}
}
