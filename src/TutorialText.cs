using UnityEngine;

/// <summary>
/// Prompt line of the tutorial and the start screen, shown on the object's TextMesh.
/// </summary>
public class TutorialText : MonoBehaviour {

	public static TutorialText Instance;

	public enum TutText { start, gameModes, garage, leaderboard, boost, turn, dragDown, sideToSide, fire, goodLuck, notEnoughSupplies }

	// One line per TutText, in the enum's order.
	private string[] messages = {
		"Touch to start",
		"Tap to change game mode",
		"Upgrade your tank in the garage",
		"See how your friends score",
		"Hold to boost",
		"Hold the pedals to turn",
		"Drag down to aim",
		"Slide side to side to aim",
		"Let go to fire",
		"Good luck!",
		"Not enough supplies"
	};

	private TextMesh textMesh;

	void Awake() {
		Instance = this;
		textMesh = GetComponent<TextMesh>();
		textMesh.text = "";
	}

	public void ShowText(TutText tutText) {
		textMesh.text = messages[(int)tutText];
	}

	public void HideText() {
		textMesh.text = "";
	}
}
