/*
 * Shows debug markers for up to five touches. Start creates five inactive clones under this
 * object, each given its slot index. While isTouchDisplay is set, Update activates one marker per
 * current touch and moves it to that touch's world position, then hides the unused ones.
 */
using UnityEngine;


public class DebugManager : MonoBehaviour {

	public static DebugManager Instance;


	public GameObject TouchDisplay;
	public bool isTouchDisplay;
	protected GameObject[] touchDisplays;

	void Awake() {
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		touchDisplays = new GameObject[5];
		for (int i = 0; i < 5; i++) {
			touchDisplays [i] = (GameObject)GameObject.Instantiate (TouchDisplay);
			touchDisplays [i].transform.SetParent (gameObject.transform);
			touchDisplays [i].GetComponent<DebugTouchDisplay> ().SetTouchID (i);
			touchDisplays [i].SetActive (false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (isTouchDisplay) {
			for (int i = 0; i < touchDisplays.Length; i++) {
				// Touches beyond the fifth get no marker. When the flag is cleared, Update does
				// nothing, so markers keep their last state.
				if (i < Input.touchCount) {
					if (!touchDisplays [i].activeInHierarchy) 
						touchDisplays [i].SetActive (true);
					touchDisplays [i].GetComponent<DebugTouchDisplay> ().SetTouch (Camera.main.ScreenToWorldPoint (Input.GetTouch (i).position), Input.GetTouch (i).fingerId);
				} else if (touchDisplays[i].activeInHierarchy)
					touchDisplays [i].SetActive (false);
			}			
		}
	}
}
