/*
 * Singleton grave marker whose sprite follows the player's equipped tomb. Reset is the single
 * update path. It is called from Start, from GameScreen's game reset and from PlayerUnlocks'
 * tomb-equipped callback. It repositions and reactivates the marker, picks one of five sprites by
 * PlayerUnlocks.tombCurrent, and passes the same index to BGManager. Between resets it scrolls
 * with the map and deactivates far below.
 */
using UnityEngine;

public class PlayerTomb : MonoBehaviour {
	public static PlayerTomb Instance;

	public SpriteRenderer tombRenderer;
	public Sprite spriteTombHelmet; 
	public Sprite spriteTombCross;
	public Sprite spriteTombStone;
	public Sprite spriteTombAngel;
	public Sprite spriteTombMonolith;

	public Vector3 posStart = new Vector3(-2.75f, -2.6f, 0);

	void Awake() {
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		PlayerUnlocks.Instance.AddTombEquipped(new PlayerUnlocks.onTombEquipped(onTombEquipped)); 

		GameScreen.Instance.GameResetAdd(new GameScreen.GameResetDelegate(Reset)); 
		transform.position = posStart; 
		// Called directly so the correct sprite shows before any game reset happens.
		Reset();
	}

	private void onTombEquipped() {
		Reset();
	}

	// Update is called once per frame
	void Update () { 
		transform.position = transform.position + GameScreen.scrollSpeed; 
		if (transform.position.y < -16f) { 
			gameObject.SetActive(false);
		}
	}
 
	public void Reset() {				
		transform.position = posStart;
		gameObject.SetActive(true);
		// Indices 0–4 map to the five sprites; any other value leaves the current sprite
		// unchanged.
		switch(PlayerUnlocks.Instance.tombCurrent) {
			case 0: tombRenderer.sprite = spriteTombHelmet; break;
			case 1: tombRenderer.sprite = spriteTombCross; break;
			case 2: tombRenderer.sprite = spriteTombStone; break;
			case 3: tombRenderer.sprite = spriteTombAngel; break;
			case 4: tombRenderer.sprite = spriteTombMonolith; break;
		}
		// Skipped while BGManager.Instance is null; the sprite is still updated.
		if (BGManager.Instance != null)
			BGManager.Instance.UpdatePlayerTomb(PlayerUnlocks.Instance.tombCurrent);
	}
}
