/*
 * Pools ten iron and ten gold wrench pickups, created in Start as inactive children of this
 * object. A spawn request places the first inactive wrench of that kind at the given position
 * through its ItemBase component and does nothing when all ten are active. The reset callback
 * registered with GameScreen deactivates every wrench.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemManager : MonoBehaviour {
  public static ItemManager Instance;

  //All Items
  private List<GameObject[]> allItems;

  //WRENHCES
  public GameObject itemWrenchIron;
  private GameObject[] wrenchesIron;
  public GameObject itemWrenchGold;
  private GameObject[] wrenchesGold;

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
    //All Items
    allItems = new List<GameObject[]>();

    //Wrenches
    wrenchesIron = GenerateArray(itemWrenchIron, 10);
    // Each pool is fixed at ten entries.
    wrenchesGold = GenerateArray(itemWrenchGold, 10);
  }

  public void SpawnWrenchIron(Vector3 pos){
    SpawnInactive(wrenchesIron, pos);
  }

  public void SpawnWrenchGold(Vector3 pos){
    SpawnInactive(wrenchesGold, pos);
  }

  private void SpawnInactive(GameObject[] array, Vector3 pos){
    // Searches in array order and stops at the first inactive entry, so at most one wrench spawns
    // per call.
    for(int i=0; i<array.Length; i++){
      if(!array[i].activeInHierarchy){
        array[i].GetComponent<ItemBase>().Spawn(pos);
        break;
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

    allItems.Add(pool);
    return pool;
  }

  private void Reset(){
    for(int i=0; i<allItems.Count; i++){
      for(int e=0; e<allItems[i].Length; e++){
        allItems[i][e].SetActive(false);
      }
    }
  }
}
