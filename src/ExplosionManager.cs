/*
 * Keeps three fixed pools of five explosion objects each, built in Start as inactive children of
 * this object. Each public Spawn method forwards position, damage amount, damage type and damage
 * target to the first inactive entry's Explosion component; when every entry in a pool is active
 * the request does nothing. The reset callback registered with GameScreen deactivates every entry
 * through allExplosions.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExplosionManager : MonoBehaviour {
  public static ExplosionManager Instance;
  private List<GameObject[]> allExplosions;
  public GameObject explosionSmall;
  protected GameObject[] explosionsSmall;
  public GameObject explosionMid;
  protected GameObject[] explosionsMid;
  public GameObject explosionLarge;
  protected GameObject[] explosionsLarge;

  private int explosionsSmallCount = 5;
  private int explosionsMidCount = 5;
  private int explosionsLargeCount = 5;


  private void Awake() {
    Instance = this;
  }

  // Use this for initialization
  private void Start () {
    //Game linker
    GameScreen.Instance.GameResetAdd(Reset);

    //Load stuff
    allExplosions = new List<GameObject[]>();
    // allExplosions must be created before these calls because GenerateArray appends each pool to
    // it.
    explosionsSmall = GenerateArray(explosionSmall, explosionsSmallCount);
    explosionsMid = GenerateArray(explosionMid, explosionsMidCount);
    explosionsLarge = GenerateArray(explosionLarge, explosionsLargeCount);
  }

	public void SpawnExplosionSmall(Vector3 pos, int dmg, DamageType dmgType, DamageAppliedTo damageAppliedTo){
    SpawnInactive(explosionsSmall, pos, dmg, dmgType, damageAppliedTo);
  }

	public void SpawnExplosionMid(Vector3 pos, int dmg, DamageType dmgType, DamageAppliedTo damageAppliedTo){
    SpawnInactive(explosionsMid, pos, dmg, dmgType, damageAppliedTo);
  }

	public void SpawnExplosionLarge(Vector3 pos, int dmg, DamageType dmgType, DamageAppliedTo damageAppliedTo){
    SpawnInactive(explosionsLarge, pos, dmg, dmgType, damageAppliedTo);
  }

  private void SpawnInactive(GameObject[] array, Vector3 pos, int dmg, DamageType dmgType, DamageAppliedTo damageAppliedTo){
    // The arrays stay null until Start has run, so a request before then spawns nothing.
    if(array == null){
      return;
    }

    for(int i=0; i<array.Length; i++){
      // Scans in array order and returns after the first inactive entry, so one call spawns at
      // most one explosion.
      if(!array[i].activeInHierarchy){
        array[i].GetComponent<Explosion>().Spawn(pos, dmg, dmgType, damageAppliedTo);
        return;
      }
    }
  }

  private GameObject[] GenerateArray(GameObject typeToInstantiate, int count){
    GameObject[] pool = new GameObject[count];
    for(int i=0; i<count; i++){
      pool[i] = Instantiate(typeToInstantiate) as GameObject;
      pool[i].transform.parent = transform;
      pool[i].SetActive(false);
    }

    allExplosions.Add(pool);
    return pool;
  }

  /// <summary>
  /// Only deactivates entries; nothing on the Explosion components is changed here.
  /// </summary>
  private void Reset(){
    for(int i=0; i<allExplosions.Count; i++){
      for(int e=0; e<allExplosions[i].Length; e++){
        allExplosions[i][e].SetActive(false);
      }
    }
  }
}
