// The "Game" scene: the GameScreen root (play field, HUD, managers) and, beside it, the boards and
// panels that survive loads. Panels the scripts slide hold their parts at scale 100, so the parts
// are placed in world units while the panel moves in screen pixels.
using UnityEngine;
using static Build;

/// <summary>
/// Assembles the whole Game scene in one Build call. GameScreen's root gets the HUD canvas, the
/// player tank, the pull arrow, the managers (filled by GamePrefabs), the score displays and the
/// start area; the repair, share, result, mission and pause panels each get a root canvas of their
/// own. The build order carries data: the repair panel and share lights must exist before
/// GameScreen and the result board read their colliders, and the social lights before the pause
/// menu does. Three layers split touch input among GameScreen, the boards and the pause menu, and
/// clips are cached by name, so the first call sets a clip's length.
/// </summary>
public static class GameScene {
	/// <summary>
	/// Layer 5 holds GameScreen's touch targets, 16 the result monitors and share lights, 17 the
	/// pause controls and social lights; Box changes the object's layer only when given one.
	/// </summary>
	const int UiLayer = 5, BoardLayer = 16, PauseLayer = 17;

	public static void Build() {
		var root = Obj("GameScreen");
		var r = root.transform;
		var gs = root.AddComponent<GameScreen>();
		// Clip lengths default to 1 s; the short 0.3 s clips are the pause and unpause sounds.
		gs.audioMissionCompleteToast = Audio(root, "missionToast");
		gs.audioPause = Audio(root, "pause", 0.3f);
		gs.audioUnPause = Audio(root, "unPause", 0.3f);
		gs.audioGarageEnter = Audio(root, "garageEnter", 1.5f);
		gs.audioLeaderboard = Audio(root, "leaderboard");
		// Objects leave the field above and below these heights (enemies enter at 7).
		gs.mapExitPointTop = 7.5f;
		gs.mapExitPointBot = -7.5f;

		// HUD: pause button, pedals and boost gauge slide in screen pixels.
		var hud = Canvas("HUD", r).transform;
		// Anchored at the top-right corner, placed 33 pixels left of it and 134 down.
		var pause = Ui("PauseButton", hud, 1, 1, -33, -134);
		// GameScene's Part adds the sprite and, because this is a RectTransform, scale 100.
		Part(pause, "pauseButton");
		Box(pause, 0.6f, 0.6f, UiLayer);
		gs.pauseButton = pause;

		// Anchored at the bottom-left corner, 220 pixels right and 184 up.
		var pedals = Ui("TankPedals", hud, 0, 0, 220, 184);
		pedals.AddComponent<TankPedals>();
		// Both pedals sit at y -260 on the pedal panel, at x -159 and -45.
		gs.pedalLeft = Pedal("PedalLeft", pedals.transform, -159);
		gs.pedalRight = Pedal("PedalRight", pedals.transform, -45);
		// x -102 is midway between the pedals: (-159 + -45) / 2.
		var axis = Ui("PedalAxis", pedals.transform, 0.5f, 0.5f, -102, -200);
		Part(axis, "pedalAxis");
		gs.animPedalAxis = Anim(axis);

		var boost = Ui("BoostMeter", hud, 0, 0, 100, -150);
		Part(boost, "boostButton");
		Audio(boost, "boostOnScreen", 0.5f);
		Box(boost, 1f, 1f, UiLayer);
		var bm = boost.AddComponent<BoostMeter>();
		// The gauge starts on boostGauge5, the same cached sprite that becomes gaugeFaces[5]; the
		// faces run 0..5.
		bm.gauge = Spr(Obj("BoostGauge", boost.transform, 0, 0.65f), "boostGauge5");
		bm.gaugeFaces = new Sprite[6];
		for (int i = 0; i < 6; i++) bm.gaugeFaces[i] = Sprite("boostGauge" + i);
		gs.boost = boost;

		// Aiming: the field above the pedals and boost, below the pause button.
		var aim = Obj("AimRange", r, 0, 0.7f);
		// Centred at y 0.7, the 6.4 x 6.6 box spans y -2.6 to 4.0.
		gs.colAimRange = Box(aim, 6.4f, 6.6f, UiLayer);

		// Part and Anim gave the tank's body and turret children their Animators, so GetComponent
		// finds them.
		var tank = BuildTank(r, bm);
		gs.animatorTankBody = tank.tankBody.GetComponent<Animator>();
		gs.animatorTankTurret = tank.tankTurret.GetComponent<Animator>();

		// Arrow and shadow start off the field at (-10, -10); the shadow is a sibling under the
		// root, not the arrow's child.
		var arrow = Obj("PullArrow", r, -10, -10);
		var pa = arrow.AddComponent<PullArrowControls>();
		pa.spriteRenderer = Spr(arrow, "pullArrow");
		pa.anim = Anim(arrow);
		pa.shadow = Obj("PullArrowShadow", r, -10, -10);
		Spr(pa.shadow, "pullArrowShadow");
		pa.turret = tank.tankTurret;

		Obj("PlayerWeapons", r);
		// Each manager is added, then filled at once, so its prefab fields are set before the next
		// manager is built.
		GamePrefabs.FillBulletManager(Obj("BulletManager", r).AddComponent<BulletManager>());
		GamePrefabs.FillEnemyManager(Obj("EnemyManager", r).AddComponent<EnemyManager>());
		var bg = Obj("BGManager", r);
		Obj("BGTileContainer", bg.transform);
		Obj("BGDoodadContainer", bg.transform);
		// The two containers already exist when BGManager is added; only TombContainer is assigned
		// directly.
		var bgm = bg.AddComponent<BGManager>();
		bgm.TombContainer = Obj("TombContainer", bg.transform);
		GamePrefabs.FillBGManager(bgm);
		GamePrefabs.FillDebrisManager(Obj("DebrisManager", r).AddComponent<DebrisManager>());
		GamePrefabs.FillExplosionManager(Obj("ExplosionManager", r).AddComponent<ExplosionManager>());
		GamePrefabs.FillDustManager(Obj("DustManager", r).AddComponent<DustManager>());
		GamePrefabs.FillItemManager(Obj("ItemManager", r).AddComponent<ItemManager>());
		GamePrefabs.FillTrackManager(Obj("TrackManager", r).AddComponent<TrackManager>());
		GamePrefabs.FillPopupManager(Obj("PopupManager", r).AddComponent<PopupManager>());

		// Score (7 digits) and this round's supply (6 digits) along the top.
		var sdo = Ui("ScoreDisplay", hud, 0.5f, 1, 0, -33);
		// Scale 100 lets the digit offsets below be given in world units.
		sdo.transform.localScale = new Vector3(100, 100, 100);
		var sd = sdo.AddComponent<ScoreDisplay>();
		// Indexes 0..6 are score digits at y 0 and x = -1.2 - 0.3i (ones at -1.2, millions at
		// -3.0); 7..12 are supply digits at y -0.45 and x = 2.8 - 0.3(i - 7), from 2.8 down to
		// 1.3. The digits are plain Transforms, so Part does not rescale them.
		var s = new ScoreNumber[13];
		for (int i = 0; i < 13; i++) {
			var d = Part(Obj(i < 7 ? "Score" + i : "Supply" + (i - 7), sdo.transform, i < 7 ? -1.2f - 0.3f * i : 2.8f - 0.3f * (i - 7), i < 7 ? 0 : -0.45f), "scoreDigit");
			s[i] = d.AddComponent<ScoreNumber>();
			s[i].anim = Anim(d);
		}
		// Each array index maps to one place value, index 0 being the ones.
		sd.score1 = s[0]; sd.score10 = s[1]; sd.score100 = s[2]; sd.score1000 = s[3];
		sd.score10000 = s[4]; sd.score100000 = s[5]; sd.score1000000 = s[6];
		sd.supply1 = s[7]; sd.supply10 = s[8]; sd.supply100 = s[9];
		sd.supply1000 = s[10]; sd.supply10000 = s[11]; sd.supply100000 = s[12];
		gs.scoreDisplay = sd;
		// ItemWrench flies to the hud's RectTransform.
		var wrench = Ui("WrenchHud", sdo.transform, 0.5f, 0.5f, 1.0f, -0.45f);
		Spr(wrench, "wrenchHud");
		Anim(wrench);
		wrench.AddComponent<WrenchHud>();

		// Start area, scrolled away once the round starts: high scores, mode panel, garage, tomb.
		var sbo = Obj("ScoreBoard", r, -3.1f, -3.9f);
		Part(sbo, "scoreBoard");
		var sb = sbo.AddComponent<ScoreBoard>();
		var b = new ScoreBoardNumber[21];
		// Three rows of seven: row = i / 7 (main, turn, fire) and column = i % 7, x = 1.85 - 0.27
		// column, y = 0.35 - 0.3 row. For i = 9: row 1, column 2, at (1.31, 0.05).
		for (int i = 0; i < 21; i++) {
			var d = Part(Obj("Digit" + i, sbo.transform, 1.85f - 0.27f * (i % 7), 0.35f - 0.3f * (i / 7)), "scoreBoardDigit");
			Anim(d);
			b[i] = d.AddComponent<ScoreBoardNumber>();
		}
		sb.main1 = b[0]; sb.main10 = b[1]; sb.main100 = b[2]; sb.main1000 = b[3]; sb.main10000 = b[4]; sb.main100000 = b[5]; sb.main1000000 = b[6];
		sb.turn1 = b[7]; sb.turn10 = b[8]; sb.turn100 = b[9]; sb.turn1000 = b[10]; sb.turn10000 = b[11]; sb.turn100000 = b[12]; sb.turn1000000 = b[13];
		sb.fire1 = b[14]; sb.fire10 = b[15]; sb.fire100 = b[16]; sb.fire1000 = b[17]; sb.fire10000 = b[18]; sb.fire100000 = b[19]; sb.fire1000000 = b[20];
		// Centred at (0.95, 0.1), the 1.9 x 1 box covers board x 0 to 1.9 and y -0.4 to 0.6.
		gs.colScoreBoardRange = Box(Obj("ScoreBoardRange", sbo.transform, 0.95f, 0.1f), 1.9f, 1f, UiLayer);

		var mso = Obj("ModeSelect", r, 0, -5.181f);
		Part(mso, "modeSelect");
		var ms = mso.AddComponent<ModeSelect>();
		// All three plates sit at y -0.8: normal in the middle, no-turn at -0.5, no-fire at 0.5.
		ms.normalPlate = Part(Obj("NormalPlate", mso.transform, 0, -0.8f), "plateNormal");
		ms.noTurnPlate = Part(Obj("NoTurnPlate", mso.transform, -0.5f, -0.8f), "plateNoTurn");
		ms.noFirePlate = Part(Obj("NoFirePlate", mso.transform, 0.5f, -0.8f), "plateNoFire");
		ms.animMonitor = Anim(Part(Obj("ModeMonitor", mso.transform, 0, 0.3f), "modeMonitor"));
		ms.audioSelect = Audio(mso, "modeSelect", 0.3f);
		ms.audioPanel = Audio(mso, "modePanel", 0.3f);
		gs.colModeRange = Box(Obj("ModeRange", mso.transform, 0, 0.32f), 1.6f, 1f, UiLayer);

		var go = Obj("Garage", r, 3.197f, -5.6f);
		Part(go, "garage");
		var ga = go.AddComponent<Garage>();
		var mon = new Animator[4];
		// Four monitors at y 2.9, stepping 0.25 from x -1.1 to -0.35.
		for (int i = 0; i < 4; i++) mon[i] = Anim(Part(Obj("GarageMonitor" + (i + 1), go.transform, -1.1f + 0.25f * i, 2.9f), "garageMonitor"));
		ga.animMonitor1 = mon[0]; ga.animMonitor2 = mon[1]; ga.animMonitor3 = mon[2]; ga.animMonitor4 = mon[3];
		// A 5 s looping hum.
		ga.audioGarage = Audio(go, "garageHum", 5f);
		ga.audioGarage.loop = true;
		gs.colGarageRange = Box(Obj("GarageRange", go.transform, -0.7f, 2.38f), 1.3f, 1.8f, UiLayer);

		var pto = Obj("PlayerTomb", r, -2.75f, -2.6f);
		var pt = pto.AddComponent<PlayerTomb>();
		// The renderer starts on the tombHelmet sprite, the same cached instance as
		// spriteTombHelmet; the five names match the breakable tombs in GamePrefabs.
		pt.tombRenderer = Spr(pto, "tombHelmet");
		pt.spriteTombHelmet = Sprite("tombHelmet");
		pt.spriteTombCross = Sprite("tombWooden");
		pt.spriteTombStone = Sprite("tombStone");
		pt.spriteTombAngel = Sprite("tombAngel");
		pt.spriteTombMonolith = Sprite("tombMonolith");

		// Text3 adds the TextMesh and its MeshRenderer; TutorialText goes on the same object.
		Text3(Obj("TutorialText", r, 0, 1.2f)).gameObject.AddComponent<TutorialText>();
		var hand = Obj("TutorialHand", r);
		Spr(hand, "tutorialHand");
		Anim(hand);
		hand.AddComponent<TutorialHand>();

		var repair = BuildRepairPanel();
		// The Box on each monitor object is the BoxCollider2D found here.
		gs.colRepairYes = repair.monitorYes.GetComponent<BoxCollider2D>();
		gs.colRepairNo = repair.monitorNo.GetComponent<BoxCollider2D>();
		// The share lights are built first because the result board reads their colliders; the
		// social lights are passed into the pause menu the same way.
		var share = BuildShareButtons();
		BuildResultBoard(share);
		BuildMissionBoard();
		BuildPauseMenu(BuildSocialButtons());
	}

	// The player tank at (0, -3.4): a trigger hull tagged Player, treads, body, turret and magnet.
	static PlayerTank BuildTank(Transform r, BoostMeter bm) {
		// The hull is a 0.8 x 1.1 trigger; the treads' box below is slightly larger, 0.9 x 1.2.
		var go = Obj("PlayerTank", r, 0, -3.4f);
		go.tag = "Player";
		Box(go, 0.8f, 1.1f);
		var t = go.AddComponent<PlayerTank>();
		// The first AudioSource is the tank's own (PlaySound); the others are named fields.
		Audio(go);
		// The engine source and soundEngineIdle share one cached clip; a later call by the same
		// name gets this clip whatever length it asks for.
		t.audioSourceEngine = Audio(go, "engineIdle", 2f);
		t.audioSourceTurret = Audio(go);
		t.audioTurretRotation = Audio(go, "turretRotation", 0.5f);
		// The tank is built before FillEnemyManager, so this call creates the tankExplosion clip
		// at 2 s and the enemy tank's source later reuses it.
		t.audioTankExplosion = Audio(go, "tankExplosion", 2f);
		t.audioFireFail = Audio(go, "fireFail", 0.3f);
		t.soundEngineIdle = Clip("engineIdle", 2f);
		t.health = 1;
		t.tankTreads = Part(Obj("Treads", go.transform), "treads");
		Anim(t.tankTreads);
		t.tankTreads.AddComponent<TreadCrushScript>();
		Box(t.tankTreads, 0.9f, 1.2f);
		t.tankBody = Part(Obj("Body", go.transform), "tankBody");
		Anim(t.tankBody);
		t.tankTurret = Part(Obj("Turret", go.transform), "tankTurret");
		Anim(t.tankTurret);
		t.supplyMagnet = Obj("SupplyMagnet", go.transform);
		t.supplyMagnet.tag = "Magnet";
		t.supplyMagnet.AddComponent<SupplyMagnet>();
		// Radius 0 leaves the magnet's trigger circle with no size.
		Circle(t.supplyMagnet, 0);
		t.boostMeter = bm;
		GamePrefabs.FillPlayerTank(t);
		return t;
	}

	// A pedal at scale 100 (GameScreen squeezes it to 95 / 105 while pressed).
	static GameObject Pedal(string name, Transform panel, float x) {
		// Anchored at the pedal panel's centre, 260 pixels down.
		var p = Ui(name, panel, 0.5f, 0.5f, x, -260);
		Part(p, name);
		Box(p, 1.1f, 1f, UiLayer);
		return p;
	}

	// A sprite of the given name on the object; a panel object (RectTransform) also gets scale 100.
	static GameObject Part(GameObject go, string sprite) {
		Spr(go, sprite);
		// Objects from Obj have a plain Transform and keep scale 1; only Ui objects take scale
		// 100.
		if (go.transform is RectTransform) go.transform.localScale = new Vector3(100, 100, 100);
		return go;
	}

	// A sliding panel root that survives loads: a canvas holding the panel's RectTransform.
	static GameObject Panel(string name, float ax, float ay, float x, float y) {
		// Canvas is given no parent, so each panel hangs under a root canvas of its own.
		var p = Ui(name, Canvas(name + "Canvas").transform, ax, ay, x, y);
		p.transform.localScale = new Vector3(100, 100, 100);
		return p;
	}

	static GameObject Child(string name, GameObject parent, float x, float y, string sprite = null) {
		var go = Obj(name, parent.transform, x, y);
		if (sprite != null) Spr(go, sprite);
		return go;
	}

	// Repair offer: slides up from below the screen; yes / no monitors are GameScreen's layer-5 buttons.
	static RepairPanel BuildRepairPanel() {
		// Anchored at the screen's centre and placed 574 pixels below it.
		var p = Panel("RepairPanel", 0.5f, 0.5f, 0, -574);
		Child("RepairBack", p, 0, -1.7f, "repairPanel");
		var rp = p.AddComponent<RepairPanel>();
		rp.needle = Child("Needle", p, 0, -1.4f, "repairNeedle");
		var d = new GameObject[6];
		// Six digits at y -0.6, x = 0.75 - 0.3i: ones at 0.75, the highest place at -0.75.
		for (int i = 0; i < 6; i++) d[i] = Flip("Supply" + i, p.transform, 0.75f - 0.3f * i, -0.6f).gameObject;
		rp.Supply1 = d[0]; rp.Supply10 = d[1]; rp.Supply100 = d[2]; rp.Supply1000 = d[3]; rp.Supply10000 = d[4]; rp.Supply100000 = d[5];
		rp.monitorYes = Anim(Child("MonitorYes", p, -1f, -2.4f, "repairYes"));
		Box(rp.monitorYes.gameObject, 1.4f, 1f, UiLayer);
		rp.monitorNo = Anim(Child("MonitorNo", p, 1f, -2.4f, "repairNo"));
		Box(rp.monitorNo.gameObject, 1.4f, 1f, UiLayer);
		rp.audioMonitorOn = Audio(p, "monitorOn", 0.3f);
		rp.audioMonitorSelect = Audio(p, "monitorSelect", 0.3f);
		rp.audioRepair = Audio(p, "repair", 2f);
		rp.audioRepairOnScreen = Audio(p, "repairOnScreen", 0.5f);
		rp.audioRepairOffScreen = Audio(p, "repairOffScreen", 0.5f);
		// A child holding a ParticleSystem directly, not a prefab like those Particle makes.
		rp.particleRepair = Child("RepairParticle", p, 0, 1f).AddComponent<ParticleSystem>();
		return rp;
	}

	// Share lights on the results (top right), sliding in from the right.
	static ShareButtons BuildShareButtons() {
		// Anchored at the top-right corner and 214 pixels to its right.
		var p = Panel("ShareButtons", 1, 1, 214, -35);
		var sh = p.AddComponent<ShareButtons>();
		sh.animTwitterLight = Anim(Child("ShareTwitter", p, -0.45f, -0.3f, "shareTwitter"));
		Box(sh.animTwitterLight.gameObject, 0.8f, 0.5f, BoardLayer);
		sh.animFacebookLight = Anim(Child("ShareFacebook", p, 0.45f, -0.3f, "shareFacebook"));
		Box(sh.animFacebookLight.gameObject, 0.8f, 0.5f, BoardLayer);
		sh.bonusTwitterDisplay = Child("BonusTwitter", p, -0.45f, -0.68f, "shareBonus");
		sh.bonusFacebookDisplay = Child("BonusFacebook", p, 0.45f, -0.68f, "shareBonus");
		sh.audioLightOn = Audio(p, "lightOn", 0.3f);
		sh.audioSelect = Audio(p, "shareSelect", 0.3f);
		sh.audioOnScreen = Audio(p, "shareOnScreen", 0.3f);
		sh.audioRewardServo = Audio(p, "rewardServo", 0.5f);
		return sh;
	}

	// Results: drops in from above the screen (anchored top centre); monitors below the counters.
	static void BuildResultBoard(ShareButtons share) {
		var p = Panel("ResultBoard", 0.5f, 1, 0, 240);
		Child("ResultBack", p, 0, -0.3f, "resultBoard");
		var rb = p.AddComponent<ResultBoard>();
		rb.audioSource = Audio(p);
		rb.audioHighScore = Audio(p, "highScore", 2f);
		rb.audioChallengePress = Audio(p, "challengePress", 0.3f);
		// These four are bare clips; monitorOn and monitorSelect are the cached clips the repair
		// panel's sources already play.
		rb.audioBoardOut = Clip("boardOut", 0.5f);
		rb.audioMonitorOn = Clip("monitorOn", 0.3f);
		rb.audioMonitorSelect = Clip("monitorSelect", 0.3f);
		rb.audioSupplyDoublerLightUp = Clip("doublerLightUp", 0.5f);
		var sc = new GameObject[7];
		// Seven score digits at y 0.9 from x 0.9 to -0.9, then six supply digits at y 0.1 from
		// 0.75 to -0.75.
		for (int i = 0; i < 7; i++) sc[i] = Flip("Score" + i, p.transform, 0.9f - 0.3f * i, 0.9f).gameObject;
		rb.Score1 = sc[0]; rb.Score10 = sc[1]; rb.Score100 = sc[2]; rb.Score1000 = sc[3]; rb.Score10000 = sc[4]; rb.Score100000 = sc[5]; rb.Score1000000 = sc[6];
		var su = new GameObject[6];
		for (int i = 0; i < 6; i++) su[i] = Flip("Supply" + i, p.transform, 0.75f - 0.3f * i, 0.1f).gameObject;
		rb.Supply1 = su[0]; rb.Supply10 = su[1]; rb.Supply100 = su[2]; rb.Supply1000 = su[3]; rb.Supply10000 = su[4]; rb.Supply100000 = su[5];
		// Monitors at x 1.409, 0 and -1.41 on the row Monitor places at y -1.46.
		rb.RankMonitor = Monitor("RankMonitor", p, 1.409f);
		rb.PlayMonitor = Monitor("PlayMonitor", p, 0);
		rb.StoreMonitor = Monitor("StoreMonitor", p, -1.41f);
		// These are the boxes BuildShareButtons put on the share lights.
		rb.colShareTwitter = share.animTwitterLight.GetComponent<Collider2D>();
		rb.colShareFacebook = share.animFacebookLight.GetComponent<Collider2D>();
		rb.HiScore = Child("HiScore", p, 0, 1.35f, "hiScore");
		rb.animSupplyDoubler = Anim(Child("SupplyDoubler", p, 1.6f, 0.1f, "supplyDoubler"));
		rb.doublerGlow = Spr(Child("DoublerGlow", p, 1.6f, 0.1f), "doublerGlow");
		rb.transitionTime = 0.25f;
	}

	static GameObject Monitor(string name, GameObject board, float x) {
		// The sprite takes the monitor's name; the 1.2 x 1 box goes on layer 16.
		var m = Child(name, board, x, -1.46f, name);
		Anim(m);
		Box(m, 1.2f, 1f, BoardLayer);
		return m;
	}

	// Missions: rise from below the screen (anchored bottom centre) with the results and the pause menu.
	static void BuildMissionBoard() {
		// Anchored at the bottom centre, 40 pixels below it.
		var p = Panel("MissionBoard", 0.5f, 0, 0, -40);
		Child("MissionBack", p, 0, -1.5f, "missionBoard");
		var mb = p.AddComponent<MissionBoard>();
		mb.transitionTime = 0.25f;
		// A standalone prefab: definition text at x 0.3, status text at x 3.3.
		var l = Obj("MissionListing");
		var ml = l.AddComponent<MissionListing>();
		ml.missionDefinition = Text3(Obj("Definition", l.transform, 0.3f, 0)).gameObject;
		ml.missionStatus = Text3(Obj("Status", l.transform, 3.3f, 0)).gameObject;
		mb.missionListing = Prefab(l);
		float[] ys = { -1.67f, -2.2f, -2.74f };
		var c = new GameObject[3];
		// Three checks at x -2.3, one per listed y.
		for (int i = 0; i < 3; i++) Anim(c[i] = Child("MissionCheck" + (i + 1), p, -2.3f, ys[i], "missionCheck"));
		mb.missionCheck1 = c[0]; mb.missionCheck2 = c[1]; mb.missionCheck3 = c[2];
		mb.audioCheck = Audio(p, "missionCheck", 0.3f);
	}

	// Social lights of the pause menu (top right): PauseMenu's layer-17 buttons.
	static SocialButtons BuildSocialButtons() {
		var p = Panel("SocialButtons", 1, 1, 214, -68);
		var so = p.AddComponent<SocialButtons>();
		// Lights 0.6 apart at x -0.6, 0 and 0.6; the third goes to the animGamecenterLight field.
		so.animTwitterLight = Light("SocialTwitter", p, -0.6f);
		so.animFacebookLight = Light("SocialFacebook", p, 0);
		so.animGamecenterLight = Light("SocialGooglePlay", p, 0.6f);
		so.audioLightOn = Audio(p, "lightOn", 0.3f);
		return so;
	}

	static Animator Light(string name, GameObject panel, float x) {
		var go = Child(name, panel, x, 0, name);
		Box(go, 0.5f, 0.5f, PauseLayer);
		return Anim(go);
	}

	// Pause menu: the volume bar slides in from the left edge; a touch off its layer-17 controls resumes.
	static void BuildPauseMenu(SocialButtons social) {
		var root = Canvas("PauseMenu");
		var pm = root.AddComponent<PauseMenu>();
		// Anchored at the left edge's middle, 43 pixels left of it and 219 up; scale 100 as on the
		// other panels.
		var bar = Ui("VolumeBar", root.transform, 0, 0.5f, -43, 219);
		bar.transform.localScale = new Vector3(100, 100, 100);
		pm.VolumeBar = bar;
		// Icons and ranges have layer-17 boxes, fills none. Each range box is 1.2 tall: SFX from
		// -0.5 to 0.7, music from -2.4 to -1.2.
		pm.SFXIcon = Child("SFXIcon", bar, 0, 1f, "sfxIcon");
		Box(pm.SFXIcon, 0.6f, 0.5f, PauseLayer);
		pm.SFXVolumeRange = Child("SFXVolumeRange", bar, 0, 0.1f, "volumeRange");
		Box(pm.SFXVolumeRange, 0.6f, 1.2f, PauseLayer);
		pm.SFXVolumeFill = Child("SFXVolumeFill", bar, 0, -0.45f, "volumeFill");
		pm.MusicIcon = Child("MusicIcon", bar, 0, -0.9f, "musicIcon");
		Box(pm.MusicIcon, 0.6f, 0.5f, PauseLayer);
		pm.MusicVolumeRange = Child("MusicVolumeRange", bar, 0, -1.8f, "volumeRange");
		Box(pm.MusicVolumeRange, 0.6f, 1.2f, PauseLayer);
		pm.MusicVolumeFill = Child("MusicVolumeFill", bar, 0, -2.35f, "volumeFill");
		pm.colSocialTwitter = social.animTwitterLight.GetComponent<Collider2D>();
		pm.colSocialFacebook = social.animFacebookLight.GetComponent<Collider2D>();
		pm.colSocialGameCenter = social.animGamecenterLight.GetComponent<Collider2D>();
		// GameController.Instance must already be set when Build runs, or this read throws.
		pm.musicMixer = GameController.Instance.masterMixer;
		pm.audioSFXPing = Audio(root, "sfxPing", 0.2f);
		pm.audioMusicPing = Audio(root, "musicPing", 0.2f);
	}
}
