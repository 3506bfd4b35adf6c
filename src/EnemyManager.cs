/*
 * Drives enemy spawning from five pools built in Start as inactive children of this object. Update
 * runs one countdown per enemy kind; when it ends it tries a spawn, which succeeds only while
 * fewer than that kind's cap are active, then restarts the countdown. UpdateScore sets the caps
 * from the score. PlayerDied zeroes them and blocks score updates until PlayerRepaired, and the
 * GameScreen reset callback clears the caps and returns every enemy to its pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour {
  public static EnemyManager Instance;

  /// <summary>
  /// While true, UpdateScore leaves the caps untouched, so they stay at zero after PlayerDied.
  /// </summary>
  private bool isPlayerDead = false;

  //All Enemies
  private List<GameObject[]> allEnemies;

  //Soldier
  private GameObject[] soldiers;
  public GameObject soldierType;
  public int soldierCount;
  /// <summary>
  /// Caps start at zero, so nothing spawns until UpdateScore raises one; the first countdown then
  /// runs one second.
  /// </summary>
  private float countDownToSoldierSpawn = 1f;
  private int soldierMax;

  //Soldier Rocket
  private GameObject[] RocketSoldiers;
  public GameObject RocketSoldier;
  public int rocketSoldierCount;
  private float countDownToRocketSoldierSpawn = 1f;
  private int rocketSoldierMax;

  //Mine
  private GameObject[] mines;
  public GameObject mineType;
  public int mineCount;
  private float countDownToMineSpawn = 1f;
  private int mineMax;

  //Bike
  private GameObject[] bikes;
  public GameObject bike;
  public int bikeCount;
  private int bikeMax;
  private float countDownToBikeSpawn = 1f;

  //Tank Tan
  private GameObject[] tankTans;
  public GameObject tankTan;
  public int tankTanCount;
  private int tankTanMax;
  private float countDownToTankTanSpawn = 1f;

  private void Awake() {
    Instance = this;
  }

  // Use this for initialization
  private void Start () {
    //Game linker
    GameScreen.Instance.GameResetAdd(Reset);

    //Load
    LoadContent();
  }

  private void LoadContent(){
    //All Enemies
    allEnemies = new List<GameObject[]>();

    //Soldiers
    soldiers = GenerateArray(soldierType, soldierCount);

    //Soldier Rocket
    RocketSoldiers = GenerateArray(RocketSoldier, rocketSoldierCount);

    //Mine
    mines = GenerateArray(mineType, mineCount);

    //Bike
    bikes = GenerateArray(bike, bikeCount);

    tankTans = GenerateArray(tankTan, tankTanCount);
  }

  /// <summary>
  /// Each countdown runs only while its cap is above zero, so it holds its current value whenever
  /// the cap is zero.
  /// </summary>
  private void Update(){
    //Soldier
    if(soldierMax > 0){
      countDownToSoldierSpawn -= Time.deltaTime;
      if(countDownToSoldierSpawn <= 0){
        // The countdown restarts even when SpawnSoldier spawns nothing because the cap is already
        // reached.
        SpawnSoldier();
        // The next wait is a random base interval divided by the cap, so higher caps spawn faster;
        // with soldierMax 3 the wait falls between about 0.083 and 1.167 seconds.
        countDownToSoldierSpawn = Random.Range(0.25f, 3.5f);
        countDownToSoldierSpawn /= soldierMax;
      }
    }//soldier

    //Soldier Rocket
    if(rocketSoldierMax > 0){
      countDownToRocketSoldierSpawn -= Time.deltaTime;
      if(countDownToRocketSoldierSpawn <= 0){
        SpawnRocketSoldier();
        countDownToRocketSoldierSpawn = Random.Range(1f, 4.5f);
        countDownToRocketSoldierSpawn /= rocketSoldierMax;
      }
    }//soldier rocket

    //Mine
    if(mineMax > 0){
      countDownToMineSpawn -= Time.deltaTime;
      if(countDownToMineSpawn <= 0){
        SpawnMine();
        countDownToMineSpawn = Random.Range(2.1f, 5.5f);
        countDownToMineSpawn /= mineMax;
      }
    }//mine

    //Bike
    if(bikeMax > 0){
      countDownToBikeSpawn -= Time.deltaTime;
      if(countDownToBikeSpawn <= 0){
        SpawnBike();
        countDownToBikeSpawn = Random.Range(5f, 10f);
        countDownToBikeSpawn /= bikeMax;
      }
    }//bike

    //Tank Tan
    if(tankTanMax > 0){
      countDownToTankTanSpawn -= Time.deltaTime;
      if(countDownToTankTanSpawn <= 0){
        SpawnTankTan();
        countDownToTankTanSpawn = Random.Range(10f, 20f);
        countDownToTankTanSpawn /= tankTanMax;
      }
    }//tankTan
  }

  /// <summary>
  /// Thresholds are tested in ascending order and each passing block overwrites all five caps, so
  /// the highest threshold passed wins. For 600, the blocks above 1, 50, 200 and 500 run, ending at
  /// 5 soldiers, 2 rocket soldiers, 2 mines and no bikes or tanks. A score of 1 or less changes
  /// nothing.
  /// </summary>
  public void UpdateScore(int newScore){
    if(isPlayerDead){
      return;
    }

    if(newScore > 1){
      soldierMax = 3;
      rocketSoldierMax = 0;
      mineMax = 0;
      bikeMax = 0;
      tankTanMax = 0;
    }

    if(newScore > 50){
      soldierMax = 4;
      rocketSoldierMax = 0;
      mineMax = 1;
      bikeMax = 0;
      tankTanMax = 0;
    }

    if(newScore > 200){
      soldierMax = 5;
      rocketSoldierMax = 1;
      mineMax = 1;
      bikeMax = 0;
      tankTanMax = 0;
    }

    if(newScore > 500){
      soldierMax = 5;
      rocketSoldierMax = 2;
      mineMax = 2;
      bikeMax = 0;
      tankTanMax = 0;
    }

    if(newScore > 1000){
      soldierMax = 5;
      rocketSoldierMax = 2;
      mineMax = 2;
      bikeMax = 1;
      tankTanMax = 0;
    }

    if(newScore > 1500){
      soldierMax = 6;
      rocketSoldierMax = 3;
      mineMax = 2;
      bikeMax = 1;
      tankTanMax = 0;
    }

    if(newScore > 2000){
      soldierMax = 7;
      rocketSoldierMax = 3;
      mineMax = 2;
      bikeMax = 2;
      tankTanMax = 0;
    }

    if(newScore > 3000){
      soldierMax = 8;
      rocketSoldierMax = 2;
      mineMax = 1;
      bikeMax = 1;
      tankTanMax = 1;
    }

    if(newScore > 4500){
      soldierMax = 8;
      rocketSoldierMax = 3;
      mineMax = 2;
      bikeMax = 2;
      tankTanMax = 1;
    }

    if(newScore > 5500){
      soldierMax = 7;
      rocketSoldierMax = 3;
      mineMax = 3;
      bikeMax = 2;
      tankTanMax = 2;
    }

    if(newScore > 7000){
      soldierMax = 8;
      rocketSoldierMax = 4;
      mineMax = 3;
      bikeMax = 2;
      tankTanMax = 2;
    }

    if(newScore > 9000){
      soldierMax = 8;
      rocketSoldierMax = 5;
      mineMax = 3;
      bikeMax = 3;
      tankTanMax = 3;
    }

    if(newScore > 12000){
      soldierMax = 9;
      rocketSoldierMax = 6;
      mineMax = 4;
      bikeMax = 3;
      tankTanMax = 3;
    }
  }

  private void SpawnSoldier(){
    if(ActiveCount(soldiers) < soldierMax){
      SpawnInactive(soldiers);
    }
  }

  private void SpawnRocketSoldier(){
    if(ActiveCount(RocketSoldiers) < rocketSoldierMax){
      SpawnInactive(RocketSoldiers);
    }
  }

  private void SpawnMine(){
    if(ActiveCount(mines) < mineMax){
      SpawnInactive(mines);
    }
  }

  private void SpawnBike(){
    if(ActiveCount(bikes) < bikeMax){
      SpawnInactive(bikes);
    }
  }

  private void SpawnTankTan(){
    if(ActiveCount(tankTans) < tankTanMax){
      SpawnInactive(tankTans);
    }
  }

  /// <summary>
  /// Activates the first inactive entry through EnemyBase.Spawn; if every entry is active nothing
  /// happens, so a cap larger than the pool is limited by the pool size.
  /// </summary>
  private void SpawnInactive(GameObject[] array){
    for(int i=0; i<array.Length; i++){
      if(!array[i].activeInHierarchy){
        array[i].GetComponent<EnemyBase>().Spawn();
        break;
      }
    }
  }

  /// <summary>
  /// Counts entries active in the hierarchy, the same test SpawnInactive uses to find a free entry.
  /// </summary>
  private int ActiveCount(GameObject[] array){
    int returnValue = 0;
    for(int i=0; i<array.Length; i++){
      if(array[i].activeInHierarchy){
        returnValue++;
      }
    }
    return returnValue;
  }

  /// <summary>
  /// Pool size comes from the inspector count; allEnemies must already exist because each pool is
  /// appended to it for PlayerRepaired and Reset.
  /// </summary>
  private GameObject[] GenerateArray(GameObject typeToInstantiate, int count){
    GameObject[] pool = new GameObject[count];
    for(int i=0; i<count; i++){
      pool[i] = Instantiate(typeToInstantiate) as GameObject;
			pool[i].transform.parent = transform;
      pool[i].SetActive(false);
    }

    allEnemies.Add(pool);
    return pool;
  }

  /// <summary>
  /// Zeroing the caps stops every countdown; enemies already active are not deactivated here.
  /// </summary>
  public void PlayerDied(){
    isPlayerDead = true;
    mineMax = rocketSoldierMax = soldierMax = bikeMax = tankTanMax = 0;
  }

  /// <summary>
  /// Calls Repaired on every pooled enemy, active or not, before clearing the flag; caps stay zero
  /// until the next UpdateScore call.
  /// </summary>
  public void PlayerRepaired(){
    for(int i=0; i<allEnemies.Count; i++){
      for(int e=0; e<allEnemies[i].Length; e++){
        allEnemies[i][e].GetComponent<EnemyBase>().Repaired();
      }
    }
    isPlayerDead = false;
  }

  /// <summary>
  /// Calls UnSpawn on each enemy before deactivating it, and clears the dead flag so score updates
  /// apply again.
  /// </summary>
  private void Reset(){
    isPlayerDead = false;
    mineMax = rocketSoldierMax = soldierMax = tankTanMax = bikeMax = 0;
    for(int i=0; i<allEnemies.Count; i++){
      for(int e=0; e<allEnemies[i].Length; e++){
        allEnemies[i][e].GetComponent<EnemyBase>().UnSpawn();
        allEnemies[i][e].SetActive(false);
      }
    }
  }
}
