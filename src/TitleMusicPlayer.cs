using UnityEngine;
using System.Collections;

/// <summary>
/// Looping title music with smooth volume fades.
/// </summary>
public class TitleMusicPlayer : MonoBehaviour {

	public static TitleMusicPlayer Instance;
	
	public AudioSource audioSource;
	public AudioClip bgmTitle;
	// Use this for initialization
	void Awake () {
		Instance = this;
	}
	
	void Start () {
		
	}
	public void StartTitleMusic(){
		audioSource.loop = true;
		audioSource.clip = bgmTitle;
		audioSource.volume = 0;
		audioSource.Play ();
		// The music starts at volume 0 and fades in over 5 seconds.
		StartCoroutine (FadeIn (5));
	}
	public void StopMusic(float fadeTime){
		// A fade-in still running would keep raising the volume.
		StopAllCoroutines ();
		StartCoroutine (FadeOut (fadeTime));
	}
	IEnumerator FadeIn(float fadeTime){
		float startTime = Time.realtimeSinceStartup;
		float currentVolume = 0;
		// SmoothStep clamps its result to 1, so the loop ends once t reaches 1. A fadeTime of 0 or
		// less ends it on the first pass.
		while(currentVolume < 1){
			float t = (Time.realtimeSinceStartup - startTime)/fadeTime;
			currentVolume = Mathf.SmoothStep (0f, 1f, t);
			if(currentVolume < 1){
				audioSource.volume = currentVolume;	
			}else{
				currentVolume = 1;
			}
			yield return null;
		}
	}

	IEnumerator FadeOut(float fadeTime){
		float startTime = Time.realtimeSinceStartup;
		// Fades from the volume the music has now, which is below 1 if the fade-in was cut short.
		float startVolume = audioSource.volume;
		float currentVolume = startVolume;
		// The source is stopped only after the volume reaches 0.
		while(currentVolume > 0){
			float t = (Time.realtimeSinceStartup - startTime)/fadeTime;
			currentVolume = Mathf.SmoothStep (startVolume, 0f, t);
			if(currentVolume > 0){
				audioSource.volume = currentVolume;	
			}else{
				currentVolume = 0;
			}
			yield return null;
		}
		audioSource.Stop ();
	}

	public bool IsMusicPlaying(){
		return audioSource.isPlaying;
	}
}
