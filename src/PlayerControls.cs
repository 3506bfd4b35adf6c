/*
 * Reads the touch input each frame and passes it to whichever screen matches the current game
 * state. The first PlayerControls is kept across scene loads, and any later copy destroys its
 * object. Update turns each touch into a world point with z set to 0, then chooses ControlStart,
 * ControlContinue or ControlEnd based on the touch phase. Each dispatch reads that screen's static
 * Instance, so callers must set a state only while the matching screen exists.
 */
using UnityEngine;

/// <summary>
/// Reads the touches every frame and hands them, as world points, to the screen of the current
/// game state. Nothing else reads touches.
/// </summary>
public class PlayerControls : MonoBehaviour {

	public static PlayerControls Instance;

	public enum GameState { None, TitleScreen, GameScreen, TutorialGameScreen, PauseMenu, Results, ShopScreen }
	/// <summary>
	/// This value changes only through SetGameState, and it starts as None, so touches go nowhere
	/// until a screen sets the state.
	/// </summary>
	private GameState gameState = GameState.None;

	private GameObject tank;

	void Awake() {
		if (Instance == null) {
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}
		else if (Instance != this) {
			Destroy(gameObject);
		}
	}

	public void SetGameState(GameState state) {
		gameState = state;
	}

	public GameState GetGameState {
		get { return gameState; }
	}

	public void SetTank(GameObject tankObject) {
		tank = tankObject;
	}

	void Update() {
		for (int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			// Camera.main is looked up for every touch. The touch position arrives with z 0, and
			// the z of the result is reset afterwards.
			Vector3 pos = Camera.main.ScreenToWorldPoint(touch.position);
			pos.z = 0;
			switch (touch.phase) {
				case TouchPhase.Began:
					ControlStart(pos, touch.fingerId);
					break;
				// Held fingers are sent every frame, moving or not: pedals and boost act only here.
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					ControlContinue(pos, touch.fingerId);
					break;
				case TouchPhase.Ended:
				// A cancelled touch is handled like a lifted finger, so the screen still gets an
				// end for it.
				case TouchPhase.Canceled:
					ControlEnd(pos, touch.fingerId);
					break;
			}
		}
	}

	// None and TutorialGameScreen send nothing.
	private void ControlStart(Vector3 pos, int ID) {
		switch (gameState) {
			case GameState.TitleScreen: StartScreen.Instance.ControlStart(pos, ID); break;
			case GameState.GameScreen: GameScreen.Instance.ControlStart(pos, ID); break;
			case GameState.PauseMenu: PauseMenu.Instance.ControlStart(pos, ID); break;
			case GameState.Results: ResultBoard.Instance.ControlStart(pos, ID); break;
			case GameState.ShopScreen: ShopScreen.Instance.ControlStart(pos, ID); break;
		}
	}

	private void ControlContinue(Vector3 pos, int ID) {
		switch (gameState) {
			case GameState.TitleScreen: StartScreen.Instance.ControlContinue(pos, ID); break;
			case GameState.GameScreen: GameScreen.Instance.ControlContinue(pos, ID); break;
			case GameState.PauseMenu: PauseMenu.Instance.ControlContinue(pos, ID); break;
			case GameState.Results: ResultBoard.Instance.ControlContinue(pos, ID); break;
			case GameState.ShopScreen: ShopScreen.Instance.ControlContinue(pos, ID); break;
		}
	}

	private void ControlEnd(Vector3 pos, int ID) {
		switch (gameState) {
			case GameState.TitleScreen: StartScreen.Instance.ControlEnd(pos, ID); break;
			case GameState.GameScreen: GameScreen.Instance.ControlEnd(pos, ID); break;
			case GameState.PauseMenu: PauseMenu.Instance.ControlEnd(pos, ID); break;
			case GameState.Results: ResultBoard.Instance.ControlEnd(pos, ID); break;
			case GameState.ShopScreen: ShopScreen.Instance.ControlEnd(pos, ID); break;
		}
	}
}
