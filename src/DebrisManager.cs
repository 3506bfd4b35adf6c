/*
 * Pools falling debris pieces and launches them when things are hit, crushed or exploded. Start
 * clones each prefab its configured number of times under this object, leaves the clones inactive,
 * and records every pool in allDebris. Each public spawn method picks pools and piece counts, then
 * calls SpawnInactive, which reactivates the first free clone through its Debris component. Reset,
 * registered with GameScreen in Start, deactivates every clone so all pools are free again.
 * GameScreen.Instance must already exist when Start runs, because Start registers Reset with it.
 */
using UnityEngine;
using System.Collections.Generic;


public class DebrisManager : MonoBehaviour {


	/// <summary>
	/// Assigned in Awake; other scripts reach the spawn methods through it, and a second
	/// DebrisManager in the scene would overwrite it.
	/// </summary>
	public static DebrisManager Instance;
	
	
	/// <summary>
	/// Every pool built by GenerateArray is appended here, and Reset walks this list. It must be
	/// created in Start before the first GenerateArray call, which adds to it.
	/// </summary>
	List<GameObject[]> allDebris;


	/// <summary>
	/// Each debris kind uses the same three fields: the prefab to clone, the pool size set in the
	/// inspector, and the array that Start fills with that many inactive clones. The pool size caps
	/// how many pieces of that kind can be active at once.
	/// </summary>
	public GameObject bikeShardSmall;
	public int bikeShardSmallCount = 6;
	protected GameObject[] bikeShardsSmall;


	public GameObject bikeShardMed;
	public int bikeShardMedCount = 6;
	protected GameObject[] bikeShardsMed;


	public GameObject bikeShardLarge;
	public int bikeShardLargeCount = 4;
	protected GameObject[] bikeShardsLarge;


	public GameObject bikeGrenadeLeft;
	public int bikeGrenadeLeftCount = 4;
	protected GameObject[] bikeGrenadesLeft;

	public GameObject bikeGrenadeRight;
	public int bikeGrenadeRightCount = 4;
	protected GameObject[] bikeGrenadesRight;


	public GameObject plantDebris1;
	public int plantDebris1Count = 3;
	protected GameObject[] plantDebrisList1;

	public GameObject plantDebris2;
	public int plantDebris2Count = 3;
	protected GameObject[] plantDebrisList2;

	public GameObject plantDebris3;
	public int plantDebris3Count = 3;
	protected GameObject[] plantDebrisList3;


	public GameObject boneDebris1;
	public int boneDebris1Count = 3;
	protected GameObject[] boneDebrisList1;

	public GameObject boneDebris2;
	public int boneDebris2Count = 3;
	protected GameObject[] boneDebrisList2;

	public GameObject boneDebris3;
	public int boneDebris3Count = 3;
	protected GameObject[] boneDebrisList3;


	public GameObject metalSmallDebris1;
	public int metalSmallDebris1Count = 6;
	protected GameObject[] metalSmallDebrisList1;

	public GameObject metalSmallDebris2;
	public int metalSmallDebris2Count = 6;
	protected GameObject[] metalSmallDebrisList2;

	public GameObject metalSmallDebris3;
	public int metalSmallDebris3Count = 6;
	protected GameObject[] metalSmallDebrisList3;


	public GameObject enemyTankCan;
	public int enemyTankCanCount = 4;
	protected GameObject[] enemyTankCans;

	public GameObject enemyTankScrapSmall;
	public int enemyTankScrapSmallCount = 8;
	protected GameObject[] enemyTankScrapsSmall;

	public GameObject enemyTankScrapMed;
	public int enemyTankScrapMedCount = 8;
	protected GameObject[] enemyTankScrapsMed;

	public GameObject enemyTankScrapLarge;
	public int enemyTankScrapLargeCount = 8;
	protected GameObject[] enemyTankScrapsLarge;

	public GameObject enemyTankCap;
	public int enemyTankScrapCapCount = 8;
	protected GameObject[] enemyTankCaps;

	public GameObject enemyTankScrapPanel;
	public int enemyTankScrapPanelCount = 8;
	protected GameObject[] enemyTankScrapsPanel;


	public GameObject missileFin;
	public int missileFinCount = 8;
	protected GameObject[] missileFins;

	public GameObject missileShard;
	public int missileShardCount = 15;
	protected GameObject[] missileShards;

	public GameObject missilePoint;
	public int missilePointCount = 5;
	protected GameObject[] missilePoints;
	
	public GameObject missileBody;
	public int missileBodyCount = 15;
	protected GameObject[] missileBodies;

	
	public GameObject stoneLarge1;
	public int stoneLarge1Count = 15;
	protected GameObject[] stoneLarge1s;

	public GameObject stoneLarge2;
	public int stoneLarge2Count = 15;
	protected GameObject[] stoneLarge2s;

	public GameObject stoneMed;
	public int stoneMedCount = 15;
	protected GameObject[] StoneMeds;

	public GameObject stoneSmall;
	public int stoneSmallCount = 20;
	protected GameObject[] stoneSmalls;


	public GameObject woodLarge;
	public int woodLargeCount = 15;
	protected GameObject[] woodLarges;

	public GameObject woodMed;
	public int woodMedCount = 15;
	protected GameObject[] woodMeds;

	public GameObject woodSmall;
	public int woodSmallCount = 15;
	protected GameObject[] woodSmalls;

	
	public GameObject monolithTiny;
	public int monolithTinyCount = 15;
	protected GameObject[] monolithTinys;

	public GameObject monolithSmall1;
	public int monolithSmall1Count = 15;
	protected GameObject[] monolithSmall1s;
	
	public GameObject monolithSmall2;
	public int monolithSmall2Count = 15;
	protected GameObject[] monolithSmall2s;

	public GameObject monolithMid1;
	public int monolithMid1Count = 15;
	protected GameObject[] monolithMid1s;
	
	public GameObject monolithMid2;
	public int monolithMid2Count = 15;
	protected GameObject[] monolithMid2s;

	public GameObject monolithLarge;
	public int monolithLargeCount = 15;
	protected GameObject[] monolithLarges;


	/// <summary>
	/// Awake runs before any Start in the scene, so other components can use Instance from their
	/// own Start.
	/// </summary>
	void Awake() {
		Instance = this;
	}
	
	
	// Use this for initialization
	void Start() {

		//game reset event
		GameScreen.Instance.GameResetAdd(Reset);


		//Need to add all arrays to allDebris so we can clear this out in reset
		allDebris = new List<GameObject[]>();


		// Each call both returns the pool and registers it in allDebris. A new debris kind
		// therefore needs its own GenerateArray call here so that it can be spawned and so that
		// Reset clears it.
		bikeShardsSmall = GenerateArray(bikeShardSmall, bikeShardSmallCount);
		bikeShardsMed = GenerateArray(bikeShardMed, bikeShardMedCount);
		bikeShardsLarge = GenerateArray(bikeShardLarge, bikeShardLargeCount);
		bikeGrenadesLeft = GenerateArray(bikeGrenadeLeft, bikeGrenadeLeftCount);
		bikeGrenadesRight = GenerateArray(bikeGrenadeRight, bikeGrenadeRightCount);
		
		plantDebrisList1 = GenerateArray(plantDebris1, plantDebris1Count);
		plantDebrisList2 = GenerateArray(plantDebris2, plantDebris2Count);
		plantDebrisList3 = GenerateArray(plantDebris3, plantDebris3Count);
		
		boneDebrisList1 = GenerateArray(boneDebris1, boneDebris1Count);
		boneDebrisList2 = GenerateArray(boneDebris2, boneDebris2Count);
		boneDebrisList3 = GenerateArray(boneDebris3, boneDebris3Count);
		
		metalSmallDebrisList1 = GenerateArray(metalSmallDebris1, metalSmallDebris1Count);
		metalSmallDebrisList2 = GenerateArray(metalSmallDebris2, metalSmallDebris2Count);
		metalSmallDebrisList3 = GenerateArray(metalSmallDebris3, metalSmallDebris3Count);
		
		enemyTankCans = GenerateArray(enemyTankCan, enemyTankCanCount);
		enemyTankScrapsSmall = GenerateArray(enemyTankScrapSmall, enemyTankScrapSmallCount);
		enemyTankScrapsMed = GenerateArray(enemyTankScrapMed, enemyTankScrapMedCount);
		enemyTankScrapsLarge = GenerateArray(enemyTankScrapLarge, enemyTankScrapLargeCount);
		enemyTankCaps = GenerateArray(enemyTankCap, enemyTankScrapCapCount);
		enemyTankScrapsPanel = GenerateArray(enemyTankScrapPanel, enemyTankScrapPanelCount);
		
		missileFins = GenerateArray(missileFin, missileFinCount);
		missileShards = GenerateArray(missileShard, missileShardCount);
		missilePoints = GenerateArray(missilePoint, missilePointCount);
		missileBodies = GenerateArray(missileBody, missileBodyCount);
		
		stoneLarge1s = GenerateArray(stoneLarge1, stoneLarge1Count);
		stoneLarge2s = GenerateArray(stoneLarge2, stoneLarge2Count);
		StoneMeds = GenerateArray(stoneMed, stoneMedCount);
		stoneSmalls = GenerateArray(stoneSmall, stoneSmallCount);
		
		woodLarges = GenerateArray(woodLarge, woodLargeCount);
		woodMeds = GenerateArray(woodMed, woodMedCount);
		woodSmalls = GenerateArray(woodSmall, woodSmallCount);

		monolithTinys = GenerateArray(monolithTiny, monolithTinyCount);
		monolithSmall1s = GenerateArray(monolithSmall1, monolithSmall1Count);
		monolithSmall2s = GenerateArray(monolithSmall2, monolithSmall2Count);
		monolithMid1s = GenerateArray(monolithMid1, monolithMid1Count);
		monolithMid2s = GenerateArray(monolithMid2, monolithMid2Count);
		monolithLarges = GenerateArray(monolithLarge, monolithLargeCount);
	}
	
	
	#region spawning

	/// <summary>
	/// Every hit spawns two small shards and one medium shard. When isDestroyed is true, another
	/// two small, one medium and one large are spawned first, so a destroying hit takes 4 small, 2
	/// medium and 1 large. With the default pool of 6 small shards, a second destroying hit while
	/// the first pieces are still active gets only 2 small shards, because SpawnInactive skips a
	/// pool that has no free piece.
	/// </summary>
	public void DamageBike(Vector3 pos, bool isDestroyed, Vector2 dirOfOriginObject, float speedOfOriginObject) {
		if (isDestroyed) {
			SpawnInactive(bikeShardsSmall, pos, dirOfOriginObject, speedOfOriginObject);
			SpawnInactive(bikeShardsSmall, pos, dirOfOriginObject, speedOfOriginObject);
			SpawnInactive(bikeShardsMed, pos, dirOfOriginObject, speedOfOriginObject);
			SpawnInactive(bikeShardsLarge, pos, dirOfOriginObject, speedOfOriginObject);
		}

		SpawnInactive(bikeShardsSmall, pos, dirOfOriginObject, speedOfOriginObject);
		SpawnInactive(bikeShardsSmall, pos, dirOfOriginObject, speedOfOriginObject);
		SpawnInactive(bikeShardsMed, pos, dirOfOriginObject, speedOfOriginObject);
	}
	

	/// <summary>
	/// damagedHealth sets how much scrap appears. Values 4 and 3 give two small and one medium; 2
	/// adds a large; 1 adds a large, a panel and a can. A value of 0 gives four small, two medium
	/// and two large, so two of those at once use the whole default pool of 8 small scraps. Any
	/// other value spawns nothing.
	/// </summary>
	public void DamageEnemyTank(Vector3 pos, int damagedHealth, Vector2 dirOfOriginObject, float speedOfOriginObject) {
		switch (damagedHealth) {
			case 4:
				SpawnInactive(enemyTankScrapsSmall, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankScrapsSmall, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankScrapsMed, pos, dirOfOriginObject, speedOfOriginObject);
				break;
			case 3:
				SpawnInactive(enemyTankScrapsSmall, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankScrapsSmall, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankScrapsMed, pos, dirOfOriginObject, speedOfOriginObject);
				break;
			case 2:
				SpawnInactive(enemyTankScrapsSmall, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankScrapsSmall, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankScrapsMed, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankScrapsLarge, pos, dirOfOriginObject, speedOfOriginObject);
				break;
			case 1:
				SpawnInactive(enemyTankScrapsSmall, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankScrapsSmall, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankScrapsMed, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankScrapsLarge, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankScrapsPanel, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankCans, pos, dirOfOriginObject, speedOfOriginObject);
				break;
			case 0:
				SpawnInactive(enemyTankScrapsSmall, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankScrapsSmall, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankScrapsMed, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankScrapsLarge, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankScrapsSmall, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankScrapsSmall, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankScrapsMed, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(enemyTankScrapsLarge, pos, dirOfOriginObject, speedOfOriginObject);
				break;
		}
	}

	/// <summary>
	/// One random direction is drawn, each integer component in -100 to 99 before normalizing, and
	/// the left and right halves get opposite directions. The origin direction and speed are passed
	/// as zero through the five-argument overload.
	/// </summary>
	public void GrenadeExplode(Vector3 pos) {
		Vector2 dir = new Vector2(Random.Range(-100, 100), Random.Range(-100, 100)).normalized;
		SpawnInactive(bikeGrenadesLeft, pos, dir, Vector2.zero, 0);
		SpawnInactive(bikeGrenadesRight, pos, -dir, Vector2.zero, 0);
	}


	/// <summary>
	/// One piece from each of the three bone pools, with no inherited direction or speed.
	/// </summary>
	public void BoneExplosion(Vector3 pos) {
		SpawnInactive(boneDebrisList1, pos, Vector2.zero, 0);
		SpawnInactive(boneDebrisList2, pos, Vector2.zero, 0);
		SpawnInactive(boneDebrisList3, pos, Vector2.zero, 0);
	}


	/// <summary>
	/// Each piece draws its own direction, with x from -100 to 99 and y from 50 to 99. Because y is
	/// always positive, the normalized vector points into the upper half-plane. The negated
	/// GameScreen scrollSpeedBase goes in as the origin direction and 10 as the speed.
	/// </summary>
	public void BoneCrushed(Vector3 pos) {
		SpawnInactive(boneDebrisList1, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(boneDebrisList2, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(boneDebrisList3, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
	}

	
	/// <summary>
	/// Same shape as BoneExplosion, drawing one piece from each plant pool.
	/// </summary>
	public void PlantExplosion(Vector3 pos) {
		SpawnInactive(plantDebrisList1, pos, Vector2.zero, 0);
		SpawnInactive(plantDebrisList2, pos, Vector2.zero, 0);
		SpawnInactive(plantDebrisList3, pos, Vector2.zero, 0);
	}
	
	
	/// <summary>
	/// Same launch pattern as BoneCrushed, drawing from the three plant pools.
	/// </summary>
	public void PlantCrushed(Vector3 pos) {
		SpawnInactive(plantDebrisList1, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(plantDebrisList2, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(plantDebrisList3, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
	}
	

	/// <summary>
	/// Two pieces from each of the three small-metal pools, six in all. The default pools of six
	/// each allow three overlapping mine explosions before pieces start being skipped.
	/// </summary>
	public void MineExplosion(Vector3 pos) {
		SpawnInactive(metalSmallDebrisList1, pos, Vector2.zero, 0);
		SpawnInactive(metalSmallDebrisList2, pos, Vector2.zero, 0);
		SpawnInactive(metalSmallDebrisList3, pos, Vector2.zero, 0);
		SpawnInactive(metalSmallDebrisList1, pos, Vector2.zero, 0);
		SpawnInactive(metalSmallDebrisList2, pos, Vector2.zero, 0);
		SpawnInactive(metalSmallDebrisList3, pos, Vector2.zero, 0);
	}
	
	
	/// <summary>
	/// One point, fin, shard and body spawn on every call, then the missile unlock level adds more
	/// pieces.
	/// </summary>
	public void MissileExplosion(Vector3 pos, Vector2 dirOfOriginObject, float speedOfOriginObject) {
		//always there
		SpawnInactive(missilePoints, pos, dirOfOriginObject, speedOfOriginObject);
		SpawnInactive(missileFins, pos, dirOfOriginObject, speedOfOriginObject);
		SpawnInactive(missileShards, pos, dirOfOriginObject, speedOfOriginObject);
		SpawnInactive(missileBodies, pos, dirOfOriginObject, speedOfOriginObject);

		// For example, level 3 adds two shards, a fin and a body, giving 3 shards, 2 fins, 2
		// bodies and 1 point. Levels outside 1 to 4 add nothing. The point pool defaults to 5,
		// smaller than the others, so rapid explosions run out of points first.
		switch (PlayerUnlocks.Instance.tankMissile) {
			case 1:
				SpawnInactive(missileShards, pos, dirOfOriginObject, speedOfOriginObject);
				break;
			case 2:
				SpawnInactive(missileShards, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(missileFins, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(missileBodies, pos, dirOfOriginObject, speedOfOriginObject);
				break;
			case 3:
				SpawnInactive(missileShards, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(missileShards, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(missileFins, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(missileBodies, pos, dirOfOriginObject, speedOfOriginObject);
				break;
			case 4:
				SpawnInactive(missileShards, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(missileShards, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(missileFins, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(missileBodies, pos, dirOfOriginObject, speedOfOriginObject);
				SpawnInactive(missileBodies, pos, dirOfOriginObject, speedOfOriginObject);
				break;
		}
	}
	
	
	/// <summary>
	/// Two small, one medium and one large wood piece, none inheriting motion.
	/// </summary>
	public void WoodExplode(Vector3 pos) {
		SpawnInactive(woodSmalls, pos, Vector2.zero, 0);
		SpawnInactive(woodSmalls, pos, Vector2.zero, 0);
		SpawnInactive(woodMeds, pos, Vector2.zero, 0);
		SpawnInactive(woodLarges, pos, Vector2.zero, 0);
	}
	
	
	/// <summary>
	/// Same piece mix as WoodExplode, each piece launched with its own upward random direction as
	/// in BoneCrushed.
	/// </summary>
	public void WoodCrushed(Vector3 pos) {
		SpawnInactive(woodSmalls, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(woodSmalls, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(woodMeds, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(woodLarges, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
	}
	
	
	/// <summary>
	/// Five pieces: one of each large kind, a medium and two small. A statue adds another of each
	/// large kind and a medium, eight in all.
	/// </summary>
	public void StoneExplode(Vector3 pos, bool isStatue) {
		SpawnInactive(stoneLarge1s, pos, Vector2.zero, 0);
		SpawnInactive(stoneLarge2s, pos, Vector2.zero, 0);
		SpawnInactive(StoneMeds, pos, Vector2.zero, 0);
		SpawnInactive(stoneSmalls, pos, Vector2.zero, 0);
		SpawnInactive(stoneSmalls, pos, Vector2.zero, 0);

		if (isStatue) {
			SpawnInactive(stoneLarge1s, pos, Vector2.zero, 0);
			SpawnInactive(stoneLarge2s, pos, Vector2.zero, 0);
			SpawnInactive(StoneMeds, pos, Vector2.zero, 0);
		}
	}
	
	
	/// <summary>
	/// Same counts as StoneExplode, each piece launched upward with scroll motion as in
	/// BoneCrushed.
	/// </summary>
	public void StoneCrushed(Vector3 pos, bool isStatue) {
		SpawnInactive(stoneLarge1s, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(stoneLarge2s, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(StoneMeds, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(stoneSmalls, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(stoneSmalls, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);

		if (isStatue) {
			SpawnInactive(stoneLarge1s, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
			SpawnInactive(stoneLarge2s, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
			SpawnInactive(StoneMeds, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		}
	}


	/// <summary>
	/// Ten pieces: three tiny, two of each small kind, one of each mid kind and one large.
	/// </summary>
	public void MonolithExplode(Vector3 pos) {
		SpawnInactive(monolithTinys, pos, Vector2.zero, 0);
		SpawnInactive(monolithTinys, pos, Vector2.zero, 0);
		SpawnInactive(monolithTinys, pos, Vector2.zero, 0);
		SpawnInactive(monolithSmall1s, pos, Vector2.zero, 0);
		SpawnInactive(monolithSmall2s, pos, Vector2.zero, 0);
		SpawnInactive(monolithSmall1s, pos, Vector2.zero, 0);
		SpawnInactive(monolithSmall2s, pos, Vector2.zero, 0);
		SpawnInactive(monolithMid1s, pos, Vector2.zero, 0);
		SpawnInactive(monolithMid2s, pos, Vector2.zero, 0);
		SpawnInactive(monolithLarges, pos, Vector2.zero, 0);
	}


	/// <summary>
	/// Also ten pieces, but here each mid kind gets two and each small kind gets one, the reverse
	/// of MonolithExplode.
	/// </summary>
	public void MonolithCrushed(Vector3 pos) {
		SpawnInactive(monolithTinys, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(monolithTinys, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(monolithTinys, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(monolithMid1s, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(monolithMid2s, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(monolithMid1s, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(monolithMid2s, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(monolithSmall1s, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(monolithSmall2s, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
		SpawnInactive(monolithLarges, pos, new Vector2(Random.Range(-100, 100), Random.Range(50, 100)).normalized, -GameScreen.Instance.scrollSpeedBase, 10);
	}

	
	#region generic spawning methods
	
	/// <summary>
	/// Scans the pool from index 0 and hands the first inactive object to its Debris component's
	/// Spawn, then stops, so one call spawns at most one piece. A null array, which every pool
	/// field is until Start has run, makes the call do nothing; so does a pool whose objects are
	/// all active. Every pooled prefab needs a Debris component.
	/// </summary>
	private void SpawnInactive(GameObject[] array, Vector3 pos, Vector2 dirOfOriginObject, float speedOfOriginObject) {
		if (array == null)
			return;

		for (int i = 0; i < array.Length; i++) {
			// Being active is what marks a piece as in use. It becomes free again only once it is
			// deactivated, for example by Reset.
			if (!array[i].activeInHierarchy) {
				array[i].GetComponent<Debris>().Spawn(pos, dirOfOriginObject, speedOfOriginObject);
				return;
			}
		}
	}
	
	
	/// <summary>
	/// Same search as the four-argument overload, but it also passes an explicit launch direction
	/// to the matching Debris.Spawn overload, along with the origin direction and speed.
	/// </summary>
	private void SpawnInactive(GameObject[] array, Vector3 pos, Vector2 dir, Vector2 dirOfOriginObject, float speedOfOriginObject) {
		if (array == null)
			return;

		for (int i = 0; i < array.Length; i++) {
			if (!array[i].activeInHierarchy) {
				array[i].GetComponent<Debris>().Spawn(pos, dir, dirOfOriginObject, speedOfOriginObject);
				return;
			}
		}
	}
	
	
	#endregion
	
	#endregion

	
	/// <summary>
	/// Clones the prefab count times, parents each clone to this manager's transform and
	/// deactivates it so it starts out free. The pool is added to allDebris before it is returned.
	/// A count of zero gives an empty array that is still registered, and SpawnInactive then finds
	/// nothing in it.
	/// </summary>
	private GameObject[] GenerateArray(GameObject typeToInstantiate, int count) {
		GameObject[] pool = new GameObject[count];
		for (int i = 0; i < count; i++) {
			pool[i] = (GameObject)GameObject.Instantiate(typeToInstantiate);
			pool[i].transform.SetParent(transform);
			pool[i].SetActive(false);
		}

		allDebris.Add(pool);
		return pool;
	}
	
	/// <summary>
	/// Deactivates every piece in every registered pool, which frees all of them for reuse. The
	/// arrays and the cloned objects themselves are kept.
	/// </summary>
	private void Reset() {
		for (int i = 0; i < allDebris.Count; i++) {
			for (int j = 0; j < allDebris[i].Length; j++) {
				allDebris[i][j].SetActive(false);
			}
		}
	}
}
