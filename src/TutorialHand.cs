using UnityEngine;

/// <summary>
/// Hand of the first-run tutorial: fades in and out, slides to where it shows a touch and plays its
/// press animations. Runs on game time, like the tutorial's waits.
/// </summary>
public class TutorialHand : MonoBehaviour {

	public static TutorialHand Instance;

	// Seconds a fade in or out takes.
	public float fadeTime = 0.25f;

	private SpriteRenderer spriteRenderer;
	private Animator anim;
	private float alpha;
	private float alphaTarget;

	private Vector3 moveFrom;
	private Vector3 moveTo;
	private float moveTime;
	private float moveCounter;

	void Awake() {
		Instance = this;
		spriteRenderer = GetComponent<SpriteRenderer>();
		anim = GetComponent<Animator>();
		SetAlpha(0f);
	}

	/// <summary>
	/// World position of the fingertip, z 0, used as the hand's touch point.
	/// </summary>
	public Vector3 GetPos {
		get { return new Vector3(transform.position.x, transform.position.y, 0f); }
	}

	public void FadeIn(Vector3 pos) {
		transform.position = pos;
		moveCounter = 0f;
		alphaTarget = 1f;
	}

	public void FadeOut() {
		alphaTarget = 0f;
	}

	/// <summary>
	/// Slides from where the hand is now to the point over that many seconds.
	/// </summary>
	public void MoveFinger(Vector3 to, float seconds) {
		moveFrom = transform.position;
		moveTo = to;
		moveTime = seconds;
		moveCounter = seconds;
	}

	public void SetAnimation(string trigger) {
		anim.SetTrigger(trigger);
	}

	void Update() {
		if (alpha != alphaTarget) {
			float step = Time.deltaTime / fadeTime;
			SetAlpha(alphaTarget > alpha ? Mathf.Min(alphaTarget, alpha + step) : Mathf.Max(alphaTarget, alpha - step));
		}
		if (moveCounter > 0f) {
			moveCounter -= Time.deltaTime;
			// Lerp clamps, so the hand ends exactly on the point.
			transform.position = Vector3.Lerp(moveFrom, moveTo, 1f - moveCounter / moveTime);
		}
	}

	// The renderer is off while fully faded out.
	void SetAlpha(float a) {
		alpha = a;
		Color color = spriteRenderer.color;
		color.a = a;
		spriteRenderer.color = color;
		spriteRenderer.enabled = a > 0f;
	}
}
