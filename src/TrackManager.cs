/*
 * Pools track objects for the tan tank, the player and the bike, with pool sizes set in the
 * inspector, all created in Start as inactive children of this object. Each public Spawn method
 * passes a position and rotation to the first inactive entry's tankTreadsBasicTrackScript, and a
 * full pool does nothing. The reset callback registered with GameScreen deactivates every entry
 * through allTracks.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackManager : MonoBehaviour {
  public static TrackManager Instance;
  private List<GameObject[]> allTracks;
  private GameObject[] tracksTanTank;
  public GameObject trackTanTank;
  public int trackTanTankCount;
  private GameObject[] tracksPlayer;
  public GameObject trackPlayer;
  public int trackPlayerCount;

  private GameObject[] tracksBike;
  public GameObject trackBike;
  public int trackBikeCount;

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

  /// <summary>
  /// allTracks is created first because GenerateArray appends every pool to it.
  /// </summary>
  private void LoadContent(){
    //All tracks
    allTracks = new List<GameObject[]>();

    //Load track dudes
    tracksTanTank = GenerateArray(trackTanTank, trackTanTankCount);
    tracksPlayer = GenerateArray(trackPlayer, trackPlayerCount);
    tracksBike = GenerateArray(trackBike, trackBikeCount);
  }

  public void SpawnTrackTanTank(Vector3 pos, Quaternion rotation){
    SpawnInactive(tracksTanTank, pos, rotation);
  }

  public void SpawnTrackPlayer(Vector3 pos, Quaternion rotation){
    SpawnInactive(tracksPlayer, pos, rotation);
  }

  public void SpawnTrackBike(Vector3 pos, Quaternion rotation){
    SpawnInactive(tracksBike, pos, rotation);
  }

  private GameObject[] GenerateArray(GameObject typeToInstantiate, int count){
    GameObject[] pool = new GameObject[count];
    for(int i=0; i<count; i++){
      pool[i] = Instantiate(typeToInstantiate) as GameObject;
			pool[i].transform.parent = transform;
      pool[i].SetActive(false);
    }

    allTracks.Add(pool);
    return pool;
  }

  /// <summary>
  /// Stops at the first inactive entry, so each call spawns at most one track; the same component
  /// type is used for all three pools.
  /// </summary>
  private void SpawnInactive(GameObject[] array, Vector3 pos, Quaternion rotation){
    for(int i=0; i<array.Length; i++){
      if(!array[i].activeInHierarchy){
        array[i].GetComponent<tankTreadsBasicTrackScript>().Spawn(pos, rotation);
        break;
      }
    }
  }

  private void Reset(){
    for(int i=0; i<allTracks.Count; i++){
      for(int e=0; e<allTracks[i].Length; e++){
        allTracks[i][e].SetActive(false);
      }
    }
  }
}
