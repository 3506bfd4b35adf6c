using UnityEngine;
using System.Collections;

/// <summary>
/// Music of the game and the store: looping level and shop music, a death tune, and a fade out.
/// The title has its own TitleMusicPlayer.
/// </summary>
public class MusicPlayer : MonoBehaviour {

	public static MusicPlayer Instance;

	private AudioSource audioSource;
	public AudioClip levelMusic;
	public AudioClip shopMusic;
	public AudioClip deathMusic;

	void Awake() {
		if (Instance == null) {
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}
		else if (Instance != this) {
			Destroy(gameObject);
		}
		audioSource = GetComponent<AudioSource>();
	}

	public void StartLevelMusic() {
		PlayMusic(levelMusic, true);
	}

	public void StartShopMusic() {
		PlayMusic(shopMusic, true);
	}

	/// <summary>
	/// The level music stops and the death tune plays once.
	/// </summary>
	public void PlayerDeath() {
		PlayMusic(deathMusic, false);
	}

	// A new tune stops a fade out still running, so that fade does not stop the new tune.
	private void PlayMusic(AudioClip clip, bool isLoop) {
		StopAllCoroutines();
		audioSource.Stop();
		audioSource.clip = clip;
		audioSource.loop = isLoop;
		audioSource.volume = 1;
		audioSource.Play();
	}

	public void StopMusic(float fadeTime) {
		StopAllCoroutines();
		StartCoroutine(FadeOut(fadeTime));
	}

	IEnumerator FadeOut(float fadeTime) {
		float startTime = Time.realtimeSinceStartup;
		float volumeStart = audioSource.volume;
		float t = 0;
		// The source is stopped only after the volume reaches 0.
		while (t < 1) {
			yield return null;
			t = fadeTime > 0 ? (Time.realtimeSinceStartup - startTime) / fadeTime : 1;
			audioSource.volume = Mathf.SmoothStep(volumeStart, 0, t);
		}
		audioSource.Stop();
	}

	public bool IsMusicPlaying() {
		return audioSource.isPlaying;
	}
}
