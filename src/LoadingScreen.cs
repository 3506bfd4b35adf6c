using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Loads the game and store scenes. The callers fade the screen and set the game state first.
/// The game screen and its boards survive the store visit, and leaving the store loads nothing.
/// </summary>
public class LoadingScreen : MonoBehaviour {

	public static LoadingScreen Instance;

	// The repair panel starts its 0.5 s fade to black just before asking for the store, so the
	// store waits that long; the other callers have faded already.
	public float repairFadeTime = 0.5f;

	void Awake() {
		if (Instance == null) {
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}
		else if (Instance != this) {
			Destroy(gameObject);
		}
	}

	public void StartLoadGameScreen() {
		SceneManager.LoadScene("Game");
	}

	public void StartLoadStore() {
		GameScreen.Instance.ExitingGameScreen();
		SceneManager.LoadScene("Store");
	}

	/// <summary>
	/// The store opens on its supplies, and leaving it returns to the repair offer.
	/// </summary>
	public void StartLoadStoreFromRepair() {
		StartCoroutine(ShopFromRepair());
	}

	IEnumerator ShopFromRepair() {
		float startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < repairFadeTime)
			yield return null;
		StartLoadStore();
		// The store is built at the end of this frame; its ShopScreen starts in the frame after
		// it appears, so one more frame is waited before the shop is told.
		while (ShopScreen.Instance == null)
			yield return null;
		yield return null;
		ShopScreen.Instance.ShopFromRepair();
	}
}
