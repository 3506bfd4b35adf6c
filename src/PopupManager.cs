/*
 * Pools fifteen text popups as inactive children of this object. SpawnTextPopup hands position,
 * text and colour to the first inactive one through its popup component, and the GameScreen reset
 * callback deactivates them all.
 */
using UnityEngine;

public class PopupManager : MonoBehaviour {
  public static PopupManager Instance;
  public GameObject popup;

  private GameObject[] popups;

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
  /// Builds the pool and then spawns one popup straight away, so one entry is active right after
  /// loading.
  /// </summary>
  private void LoadContent(){
    popups = new GameObject[15];
    for(int i=0; i<popups.Length; i++){
      popups[i] = Instantiate(popup) as GameObject;
      popups[i].transform.SetParent(transform);
      popups[i].SetActive(false);
    }

	//Preload JITT
	SpawnTextPopup(new Vector3(100, 100, 100), string.Empty, Color.red);
  }

  public void SpawnTextPopup(Vector3 pos, string text, Color colorOfText){
    for(int i=0; i<popups.Length; i++){
      if(!popups[i].activeInHierarchy){
        popups[i].GetComponent<popup>().Spawn(pos, text, colorOfText);
        return;
      }
    }
  }

  private void Reset(){
    for(int i=0; i<popups.Length; i++){
      popups[i].SetActive(false);
    }
  }
}
