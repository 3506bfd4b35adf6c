// The game scene's prefabs (blank art, silent clips), handed to the fields of the scripts that Instantiate them.
using UnityEngine;
using static Build;

/// <summary>
/// Builds each prefab template the game scene's managers spawn and writes it into the field its
/// script expects. Each public Fill method serves one manager or the player tank; the private
/// helpers stack Build's primitives (named objects, name-cached sprites and clips, trigger or solid
/// colliders) into roots, some with tagged Crushable and Explodable children, and every template
/// passes through Prefab only once it is complete. Because sprites and clips are cached by name,
/// parts that share a name share one instance. Numbered fields are found by reflection, so renaming
/// such a field in a script breaks the matching name here only at run time.
/// </summary>
public static class GamePrefabs {
	// Wrench drop chances of everything that rolls for one (gold is checked first, iron is cumulative).
	const int IronChance = 20, GoldChance = 5;

	/// <summary>
	/// Each enemy kind is a finished prefab plus the count the manager keeps beside it.
	/// </summary>
	public static void FillEnemyManager(EnemyManager m) {
		// Soldier builds the whole prefab through Enemy with health 1 and size 1, so only the
		// point value differs between the two kinds: 10 and 20.
		m.soldierType = Soldier<PixelSoldier>("PixelSoldier", EnemyType.Soldier, 10);
		m.soldierCount = 9;
		m.RocketSoldier = Soldier<PixelSoldierRocket>("PixelSoldierRocket", EnemyType.RocketSoldier, 20);
		m.rocketSoldierCount = 6;

		// Size 1 gives a 0.3 x 0.4 trigger box and a 0.15 solid circle; speed 0 keeps the mine
		// where it is placed.
		var mine = Enemy<Mine>("Mine", EnemyType.Mine, 1, 30, 1f);
		mine.speed = 0;
		mine.crushable = Crush(mine.gameObject, 0.3f, 0.3f);
		mine.audioExplode = Clip("mineExplode");
		m.mineType = Prefab(mine.gameObject);
		m.mineCount = 4;

		// Size 1.5 scales the colliders to a 0.45 x 0.6 box and a 0.225 circle; health 3, worth
		// 100 points.
		var bike = Enemy<EnemyBike>("EnemyBike", EnemyType.EnemyBike, 3, 100, 1.5f);
		bike.audioEngine = Audio(bike.gameObject, "bikeEngine");
		bike.audioEngine.loop = true;
		// The tire sits 0.25 below the bike's centre and gets its own Animator.
		bike.tire = Part("BikeTire", bike.transform, 0, -0.25f);
		Anim(bike.tire);
		bike.grenadeLeft = Part("BikeGrenadeLeft", bike.transform, -0.2f, 0);
		bike.grenadeRight = Part("BikeGrenadeRight", bike.transform, 0.2f, 0);
		bike.smokingSmallParticle = Particle("bikeSmoke");
		bike.destroyedBikeParticle = Particle("bikeDestroyed");
		// The rider is a prefab of its own, built by Rider; the bike only holds the reference.
		bike.rider = Rider();
		m.bike = Prefab(bike.gameObject);
		m.bikeCount = 3;

		// Size 2.5 gives a 0.75 x 1.0 box and a 0.375 circle; health 6, worth 500 points.
		var tank = Enemy<EnemyTankTan>("EnemyTankTan", EnemyType.TanTank, 6, 500, 2.5f);
		tank.tankTurret = Part("TankTurret", tank.transform);
		Anim(tank.tankTurret);
		tank.tankShadow = Part("TankShadow", tank.transform);
		// The TankShadow part just made already shows this cached sprite, so shadowNormal is the
		// very same instance the renderer starts with.
		tank.shadowNormal = Sprite("TankShadow");
		tank.shadowDestroyed = Sprite("TankShadowDestroyed");
		tank.smokingSmallParticle = Particle("tankSmoke");
		tank.destroyedTankParticle = Particle("tankDestroyed");
		// Enemy already added a clipless AudioSource, so the tank root ends with three sources;
		// the destroyed and engine sounds are bare clips.
		tank.audioExplosion = Audio(tank.gameObject, "tankExplosion");
		tank.audioFireReady = Audio(tank.gameObject, "tankFireReady");
		tank.audioTankDestroyed = Clip("tankDestroyed");
		tank.audioEngine = Clip("tankEngine");
		tank.turretRotateSpeed = 60;
		// The danger guide is a separate root with no parent, made into a prefab of its own.
		var guide = Obj("DangerGuide");
		Spr(guide, "DangerGuide");
		guide.AddComponent<DangerGuide>();
		tank.tankDangerGuide = Prefab(guide);
		m.tankTan = Prefab(tank.gameObject);
		m.tankTanCount = 3;
	}

	public static void FillBulletManager(BulletManager m) {
		// Rocket sets the tag to the object's name, so these two templates carry the tags
		// SoldierRocket and TankRocket.
		m.rocketSmall = Rocket<EnemySoldierRocket>("SoldierRocket", EnemyType.SoldierRocket, DamageType.EnemySoldierRocket, 6, 20);
		m.tankMissile = Rocket<EnemyTankRocket>("TankRocket", EnemyType.TankRocket, DamageType.EnemyTankRocket, 7, 50);

		// The root shows only the shadow; the animated body is the GrenadeBody child.
		var go = Obj("Grenade");
		go.tag = "Grenade";
		Spr(go, "GrenadeShadow");
		var g = go.AddComponent<EnemyGrenade>();
		g.grenadeCollider = Circle(go, 0.12f);
		g.grenade = Part("GrenadeBody", go.transform);
		Anim(g.grenade);
		// This finds the SpriteRenderer that Part put on the body child.
		g.grenadeRenderer = g.grenade.GetComponent<Renderer>();
		g.explodable = Expl(go, 0.15f);
		g.audioSourceFire = Audio(go, "grenadeThrow");
		g.audioSourceHit = Audio(go, "grenadeExplode");
		g.pointValue = 30;
		m.grenade = Prefab(go);
	}

	public static void FillPlayerTank(PlayerTank t) {
		// The first missile flies straight; the second has gravity applied and arcs.
		t.bulletType1 = Missile("PlayerMissile", false);
		t.bulletType2 = Missile("PlayerMissileArc", true);
		t.destroyedTankParticle = Particle("playerTankDestroyed");
	}

	public static void FillExplosionManager(ExplosionManager m) {
		// Trigger radii grow 0.5, 0.75, 1; every blast collides for 0.1 s.
		m.explosionSmall = Blast("ExplosionSmall", 0.5f);
		m.explosionMid = Blast("ExplosionMid", 0.75f);
		m.explosionLarge = Blast("ExplosionLarge", 1f);
	}

	public static void FillDustManager(DustManager m) {
		m.dustPoofMicro = Dust("DustPoofMicro");
		m.dustPoofMini = Dust("DustPoofMini");
		m.dustPoofSmall = Dust("DustPoofSmall");
		m.dustExplosionSmall = Dust("DustExplosionSmall");
		m.dustExplosionMed = Dust("DustExplosionMed");
		m.dustExplosionLarge = Dust("DustExplosionLarge");
		m.dustPoofTanTank = Dust("DustPoofTanTank");
	}

	// One debris piece per GameObject field (37), named after the field; pool counts keep their defaults.
	public static void FillDebrisManager(DebrisManager m) {
		// Every public GameObject field counts, whatever its name; fields of other types are
		// skipped. A field named X gets a root with sprite XShadow and an airborne child with
		// sprite X.
		foreach (var f in typeof(DebrisManager).GetFields()) {
			if (f.FieldType != typeof(GameObject)) continue;
			var go = Obj(f.Name);
			Spr(go, f.Name + "Shadow");
			var d = go.AddComponent<Debris>();
			d.airBorne = Part(f.Name, go.transform);
			d.speedRange = new Vector2(1f, 3f);
			d.vertRange = new Vector2(2f, 4f);
			d.spawnRadius = 0.1f;
			f.SetValue(m, Prefab(go));
		}
	}

	public static void FillItemManager(ItemManager m) {
		m.itemWrenchIron = Wrench("ItemWrenchIron", 5);
		m.itemWrenchGold = Wrench("ItemWrenchGold", 25);
	}

	public static void FillBGManager(BGManager m) {
		// The tile prefab starts on tileSand1, the same cached sprite the manager's tileSand1
		// field receives.
		var tile = Obj("BGTile");
		Spr(tile, "tileSand1");
		tile.AddComponent<BGTile>();
		m.BGTile = Prefab(tile);
		// Set goes through GetField, so a missing field name makes GetField return null and
		// SetValue then throws.
		for (int i = 1; i <= 4; i++) Set(m, "tileSand" + i, Sprite("tileSand" + i));

		var d = Obj("BGDoodad");
		d.tag = "BGDoodad";
		Spr(d, "doodad1");
		d.AddComponent<BGDoodad>();
		m.doodad = Prefab(d);
		for (int i = 1; i <= 46; i++) Set(m, "doodad" + i, Sprite("doodad" + i));

		// Odd ones throw plant debris, even ones bones.
		for (int i = 1; i <= 7; i++) {
			// The name drives Breakable's assets: BGDoodadDestruct3 uses the sprites
			// BGDoodadDestruct3 and BGDoodadDestruct3Broken and the clip BGDoodadDestruct3Crush.
			var go = Obj("BGDoodadDestruct" + i);
			var b = go.AddComponent<BGDoodadDestruct>();
			Breakable(go, "BGDoodad", out b.spriteRenderer, out b.solid, out b.broken, out b.colliderWeapon, out b.colliderCollision, out b.crushable, out b.explodable, out b.audioSourceCrush);
			b.isHittableByProjectile = true;
			// For i = 1..7 exactly one flag is true: 1, 3, 5, 7 plant, 2, 4, 6 bone.
			b.isExplodeBoneDebris = i % 2 == 0;
			b.isExplodePlantDebris = i % 2 == 1;
			b.itemWrenchIronChance = IronChance;
			b.itemWrenchGoldChance = GoldChance;
			Set(m, "doodadDestruct" + i, Prefab(go));
		}

		string[] tombs = { "tombHelmet", "tombWooden", "tombStone", "tombAngel", "tombMonolith" };
		for (int i = 0; i < tombs.Length; i++) {
			var go = Obj(tombs[i]);
			var t = go.AddComponent<TombDoodad>();
			Breakable(go, "Tomb", out t.spriteRenderer, out t.solid, out t.broken, out t.colliderWeapon, out t.colliderCollision, out t.crushable, out t.explodable, out t.audioSourceCrush);
			// tombType is the array index, 0 for tombHelmet through 4 for tombMonolith, so
			// reordering the array renumbers the types.
			t.tombType = i;
			t.isShootable = true;
			t.itemWrenchIronChance = IronChance;
			t.itemWrenchGoldChance = GoldChance;
			// The name label is a TextMesh child 0.4 below the tomb.
			var n = Obj("TombName", go.transform, 0, -0.4f);
			t.nameText = Text3(n);
			t.nameLayerSettings = n.AddComponent<LayerSettings>();
			t.nameLayerSettings.SortingLayerName = "PlayField";
			Set(m, tombs[i], Prefab(go));
		}
	}

	// Vehicles lay about one mark a frame and a mark fades in about 2.9 s: 180 each.
	public static void FillTrackManager(TrackManager m) {
		m.trackTanTank = Track("TrackTanTank");
		m.trackPlayer = Track("TrackPlayer");
		m.trackBike = Track("TrackBike");
		// The chained assignment gives all three counts the same 180.
		m.trackTanTankCount = m.trackPlayerCount = m.trackBikeCount = 180;
	}

	public static void FillPopupManager(PopupManager m) {
		var go = Obj("Popup");
		Text3(go);
		go.AddComponent<popup>();
		m.popup = Prefab(go);
	}

	// An enemy root: tag Enemy, sprite, Animator, AudioSource, a trigger box (weapons, blasts) and a solid circle.
	static T Enemy<T>(string name, EnemyType type, int health, int points, float size) where T : EnemyBase {
		// Size scales both root colliders from size 1's 0.3 x 0.4 box and 0.15 circle; the circle
		// is solid. Health starts full, and the crush value equals the point value.
		var go = Obj(name);
		go.tag = "Enemy";
		Spr(go, name);
		Anim(go);
		Audio(go);
		Box(go, 0.3f * size, 0.4f * size);
		Circle(go, 0.15f * size, false);
		var e = go.AddComponent<T>();
		e.enemyType = type;
		e.health = e.healthCurrent = health;
		e.pointValue = e.pointCrushValue = points;
		e.itemWrenchIronChance = IronChance;
		e.itemWrenchGoldChance = GoldChance;
		return e;
	}

	static GameObject Soldier<T>(string name, EnemyType type, int points) where T : PixelSoldier {
		var s = Enemy<T>(name, type, 1, points, 1f);
		s.speed = 3;
		s.isExplosionApplicable = true;
		// GetComponent looks only at the root, which Enemy gave exactly one box and one circle;
		// the Crushable child's box is not found.
		s.colliderWeapon = s.GetComponent<BoxCollider2D>();
		s.colliderCollision = s.GetComponent<CircleCollider2D>();
		s.crushable = Crush(s.gameObject, 0.3f, 0.2f);
		// The airborne child's sprite is the soldier's name plus Airborne.
		s.pixelSoldierAirborne = Part(name + "Airborne", s.transform);
		s.animAirborne = Anim(s.pixelSoldierAirborne);
		s.audioCrush = Clip("soldierCrush");
		s.audioLand = Clip("soldierLand");
		return Prefab(s.gameObject);
	}

	// The rider a destroyed bike throws (not tagged Enemy: it is no EnemyBase).
	static GameObject Rider() {
		// Not built through Enemy, so the rider's root has no colliders; only the Crushable
		// child's box is hit.
		var go = Obj("BikeRider");
		Spr(go, "BikeRider");
		Anim(go);
		var r = go.AddComponent<BikeRider>();
		r.airborne = Part("BikeRiderAirborne", go.transform);
		r.crushable = Crush(go, 0.3f, 0.2f);
		r.particleDrag = Particle("riderDrag");
		r.audioCrush = Audio(go, "riderCrush");
		r.pointsCrushValue = 50;
		r.itemWrenchIronChance = IronChance;
		r.itemWrenchGoldChance = GoldChance;
		return Prefab(go);
	}

	static GameObject Rocket<T>(string name, EnemyType type, DamageType damageType, float speed, int points) where T : EnemyWeaponBase {
		// Shot supplies sprite, trigger box and the component; tag, sounds and trail follow, and
		// damage is always 1.
		var w = Shot<T>(name);
		w.gameObject.tag = name;
		w.explodable = Expl(w.gameObject, 0.15f);
		w.audioSourceFire = Audio(w.gameObject, name + "Fire");
		w.audioSourceHit = Audio(w.gameObject, name + "Hit");
		w.isWeaponTrail = true;
		w.weaponTrail = Particle(name + "Trail");
		w.particleTrailOffset = 0.2f;
		w.speed = speed;
		w.damage = 1;
		w.weaponDamageType = damageType;
		w.enemyType = type;
		w.pointValue = points;
		return Prefab(w.gameObject);
	}

	// The player's missile; the arcing one (gravity) is the second type.
	static GameObject Missile(string name, bool gravity) {
		// Only the straight missile gets the extra PlayerWeaponMissileStraight component; both
		// live 5 s.
		var w = Shot<PlayerBullet>(name);
		Anim(w.gameObject);
		if (!gravity) w.gameObject.AddComponent<PlayerWeaponMissileStraight>();
		w.isGravityApplied = gravity;
		w.isExplodeOnEnemyContact = true;
		w.isPullPowerApplied = true;
		w.lifeTime = 5;
		w.audioSourceFire = Audio(w.gameObject, "missileFire");
		w.audioSourceHit = Audio(w.gameObject, "missileHit");
		w.weaponTrail = Particle(name + "Trail");
		w.particleTrailOffset = 0.25f;
		return Prefab(w.gameObject);
	}

	// A projectile root: sprite and a trigger box.
	static T Shot<T>(string name) where T : BaseMovement {
		// The box is 0.15 x 0.3, and T is added last so it is the value returned.
		var go = Obj(name);
		Spr(go, name);
		Box(go, 0.15f, 0.3f);
		return go.AddComponent<T>();
	}

	static GameObject Blast(string name, float radius) {
		var go = Obj(name);
		var e = go.AddComponent<Explosion>();
		e.circleCol = Circle(go, radius);
		e.collisionTime = 0.1f;
		e.explosionParticle = Particle(name + "Particle");
		return Prefab(go);
	}

	static GameObject Dust(string name) {
		var go = Obj(name);
		go.AddComponent<DustPoof>().dustParticle = Particle(name + "Particle");
		return Prefab(go);
	}

	/// <summary>
	/// A Rigidbody2D with a 0.2 trigger circle; iron is worth 5 and gold 25.
	/// </summary>
	static GameObject Wrench(string name, int value) {
		var go = Obj(name);
		Spr(go, name);
		Audio(go);
		go.AddComponent<Rigidbody2D>();
		Circle(go, 0.2f);
		var w = go.AddComponent<ItemWrench>();
		w.soundSpawn = Clip("wrenchSpawn");
		w.soundPickup = Clip("wrenchPickup");
		w.pickupValue = value;
		return Prefab(go);
	}

	static GameObject Track(string name) {
		var go = Obj(name);
		// Spr returns the renderer, which goes straight into the track script.
		go.AddComponent<tankTreadsBasicTrackScript>().spriteRenderer = Spr(go, name);
		return Prefab(go);
	}

	// The common parts of a breakable doodad or tomb: sprite (solid/broken), trigger box and solid
	// circle on the root, Crushable and Explodable children, crush sound.
	static void Breakable(GameObject go, string tag, out SpriteRenderer sr, out Sprite solid, out Sprite broken,
			out Collider2D weapon, out Collider2D collision, out Crushable crushable, out Explodable explodable, out AudioSource crush) {
		// solid is the sprite the renderer already shows; broken is the cached sprite named after
		// the object plus Broken.
		go.tag = tag;
		sr = Spr(go, go.name);
		solid = sr.sprite;
		broken = Sprite(go.name + "Broken");
		weapon = Box(go, 0.4f, 0.5f);
		collision = Circle(go, 0.2f, false);
		crushable = Crush(go, 0.4f, 0.3f);
		explodable = Expl(go, 0.25f);
		crush = Audio(go, go.name + "Crush");
	}

	// A child with a sprite of its own name.
	static GameObject Part(string name, Transform parent, float x = 0, float y = 0) {
		// A child at local (x, y) whose sprite has the child's own name.
		var go = Obj(name, parent, x, y);
		Spr(go, name);
		return go;
	}

	// A child tagged Crushable: the treads' (and enemy tanks') trigger target, relayed to the parent.
	static Crushable Crush(GameObject parent, float w, float h) {
		// The child sits at the parent's origin with a w x h trigger box and is named and tagged
		// Crushable.
		var go = Obj("Crushable", parent.transform);
		go.tag = "Crushable";
		var c = go.AddComponent<Crushable>();
		c.boxCollider = Box(go, w, h);
		return c;
	}

	// A child tagged Explodable: blasts reaching it explode the parent.
	static Explodable Expl(GameObject parent, float r) {
		// The child sits at the parent's origin with a trigger circle of radius r.
		var go = Obj("Explodable", parent.transform);
		go.tag = "Explodable";
		Circle(go, r);
		return go.AddComponent<Explodable>();
	}

	// Public fields numbered in the scripts (doodad1..46, tileSand1..4, doodadDestruct1..7, the tombs).
	static void Set(object o, string field, object v) => o.GetType().GetField(field).SetValue(o, v);
}
