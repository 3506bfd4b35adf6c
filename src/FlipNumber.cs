using UnityEngine;

/// <summary>
/// One flip digit of a counter. Faces 0 to 9 are the digits and face 10 is the decimal point.
/// </summary>
public class FlipNumber : MonoBehaviour {

	// Eleven sprites: "0" to "9", then ".".
	public Sprite[] faces;
	// Seconds a flip takes; the new face shows at its middle.
	public float flipTime = 0.1f;

	private SpriteRenderer spriteRenderer;
	private Vector3 baseScale;
	private int numberTarget = -1;
	private float flipCounter;

	// Ready in Awake, because counters set their digits before this Start would run.
	void Awake() {
		spriteRenderer = GetComponent<SpriteRenderer>();
		baseScale = transform.localScale;
	}

	/// <summary>
	/// Shows the face at once, ending any flip.
	/// </summary>
	public void SetNumber(int number) {
		numberTarget = number;
		flipCounter = 0f;
		transform.localScale = baseScale;
		spriteRenderer.sprite = faces[number];
	}

	/// <summary>
	/// Flips to the face. Called every frame during counts, so a face already shown or flipping in
	/// is left alone, and a change during a flip only swaps the face that flip ends on.
	/// </summary>
	public void ChangeNumber(int number) {
		if (number == numberTarget) {
			return;
		}
		numberTarget = number;
		if (flipCounter <= 0f) {
			flipCounter = flipTime;
		}
	}

	// Real time, so counts shown while the game is paused still flip.
	void Update() {
		if (flipCounter > 0f) {
			flipCounter -= Time.unscaledDeltaTime;
			if (flipCounter <= flipTime * 0.5f) {
				spriteRenderer.sprite = faces[numberTarget];
			}
			if (flipCounter < 0f) {
				flipCounter = 0f;
			}
			// The digit folds shut in the first half of the flip and opens again in the second.
			transform.localScale = new Vector3(baseScale.x, baseScale.y * Mathf.Abs(flipCounter / flipTime * 2f - 1f), baseScale.z);
		}
	}
}
