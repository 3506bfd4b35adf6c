using UnityEngine;
using System.Collections;

/// <summary>
/// A black full-screen cover whose alpha fades between scenes and behind menus. It runs on real
/// time, since the pause menu uses it while the game is stopped. A new fade stops the previous one.
/// </summary>
public class SceneFadeInOut : MonoBehaviour {

	public static SceneFadeInOut Instance;

	private SpriteRenderer cover;

	void Awake() {
		if (Instance == null) {
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}
		else if (Instance != this) {
			Destroy(gameObject);
		}
		cover = GetComponent<SpriteRenderer>();
	}

	public void SetBlack() {
		StopAllCoroutines();
		SetAlpha(1);
	}

	public void FadeToClear(float fadeTime) {
		StopAllCoroutines();
		StartCoroutine(Fade(0, fadeTime, 0));
	}

	/// <summary>
	/// alpha is how dark it ends: 1 black, 0.75 behind the pause menu, 0.5 behind the results.
	/// </summary>
	public void FadeToBlack(float delay, float fadeTime, float alpha) {
		StopAllCoroutines();
		StartCoroutine(Fade(delay, fadeTime, alpha));
	}

	IEnumerator Fade(float delay, float fadeTime, float alpha) {
		float startTime = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < startTime)
			yield return null;
		float alphaStart = cover.color.a;
		float t = 0;
		// A fadeTime of 0 or less sets the end alpha on the next frame.
		while (t < 1) {
			yield return null;
			t = fadeTime > 0 ? (Time.realtimeSinceStartup - startTime) / fadeTime : 1;
			SetAlpha(Mathf.Lerp(alphaStart, alpha, t));
		}
	}

	private void SetAlpha(float alpha) {
		cover.color = new Color(0, 0, 0, alpha);
		// A clear cover is switched off, so nothing is shown for it.
		cover.enabled = alpha > 0;
	}
}
