/*
 * Keeps fixed-size pools of dust effect objects, created once in Start as inactive children of
 * this object, so effects are reused rather than instantiated during play. Each public Spawn
 * method passes its pool to SpawnInactive, which hands the position to the first inactive entry's
 * DustPoof component. Every pool is also recorded in allDust so the reset callback registered with
 * GameScreen can deactivate them all.
 */
using UnityEngine;
using System.Collections.Generic;

public class DustManager : MonoBehaviour {
  /// <summary>
  /// Set in Awake, so other scripts can reach it from their own Start onward.
  /// </summary>
  public static DustManager Instance;
  private List<GameObject[]> allDust;
  public GameObject dustPoofMicro;
  protected GameObject[] dustPoofsMicro;
  public GameObject dustPoofMini;
  protected GameObject[] dustPoofsMini;
  public GameObject dustPoofSmall;
  protected GameObject[] dustPoofsSmall;
  public GameObject dustExplosionSmall;
  protected GameObject[] dustExplosionsSmall;
  public GameObject dustExplosionMed;
  protected GameObject[] dustExplosionsMed;
  public GameObject dustExplosionLarge;
  protected GameObject[] dustExplosionsLarge;
  public GameObject dustPoofTanTank;
  protected GameObject[] dustPoofsTanTank;

  /// <summary>
  /// Pool sizes are fixed in code; once every entry of a pool is active, further spawn requests of
  /// that kind do nothing.
  /// </summary>
  private int dustPoofMicroCount = 50;
  private int dustPoofMiniCount = 5;
  private int dustPoofSmallCount = 5;
  private int dustExplosionSmallCount = 5;
  private int dustExplosionMedCount = 5;
  private int dustExplosionLargeCount = 5;
  private int dustPoofTanTankCount = 3;

  private void Awake() {
    Instance = this;
  }

  // Use this for initialization
  private void Start () {
    //Game linker
    GameScreen.Instance.GameResetAdd(Reset);

    //Load stuff
    allDust = new List<GameObject[]>();
    // allDust must exist before these calls because GenerateArray appends each pool to it.
    dustPoofsMicro = GenerateArray(dustPoofMicro, dustPoofMicroCount);
    dustPoofsMini = GenerateArray(dustPoofMini, dustPoofMiniCount);
    dustPoofsSmall = GenerateArray(dustPoofSmall, dustPoofSmallCount);
    dustExplosionsSmall = GenerateArray(dustExplosionSmall, dustExplosionSmallCount);
    dustExplosionsMed = GenerateArray(dustExplosionMed, dustExplosionMedCount);
    dustExplosionsLarge = GenerateArray(dustExplosionLarge, dustExplosionLargeCount);
    dustPoofsTanTank = GenerateArray(dustPoofTanTank, dustPoofTanTankCount);
  }

  public void SpawnDustPoofMicro(Vector3 pos){
    SpawnInactive(dustPoofsMicro, pos);
  }

  public void SpawnDustPoofMini(Vector3 pos){
    SpawnInactive(dustPoofsMini, pos);
  }

  public void SpawnDustPoofSmall(Vector3 pos){
    SpawnInactive(dustPoofsSmall, pos);
  }

	public void SpawnDustExplosionSmall(Vector3 pos){
    SpawnInactive(dustExplosionsSmall, pos);
  }

	public void SpawnDustExplosionMed(Vector3 pos){
    SpawnInactive(dustExplosionsMed, pos);
  }

	public void SpawnDustExplosionLarge(Vector3 pos){
    SpawnInactive(dustExplosionsLarge, pos);
  }

  public void SpawnDustPoofTanTank(Vector3 pos){
    SpawnInactive(dustPoofsTanTank, pos);
  }

  private void SpawnInactive(GameObject[] array, Vector3 pos){
    // The arrays stay null until Start has built them, so a spawn request before then does
    // nothing.
    if(array == null){
      return;
    }

    for(int i=0; i<array.Length; i++){
      // The scan runs in array order, so the lowest-index free entry is reused; each entry is
      // expected to carry a DustPoof component.
      if(!array[i].activeInHierarchy){
        array[i].GetComponent<DustPoof>().Spawn(pos);
        return;
      }
    }
  }

  private GameObject[] GenerateArray(GameObject typeToInstantiate, int count){
    GameObject[] pool = new GameObject[count];
    for(int i=0; i<count; i++){
      pool[i] = Instantiate(typeToInstantiate) as GameObject;
      pool[i].transform.SetParent(transform);
      pool[i].SetActive(false);
    }

    allDust.Add(pool);
    return pool;
  }

  private void Reset(){
    for(int i=0; i<allDust.Count; i++){
      for(int e=0; e<allDust[i].Length; e++){
        allDust[i][e].SetActive(false);
      }
    }
  }
}
