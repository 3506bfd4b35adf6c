/*
 * Singleton garage backdrop with four monitor animators and a looping sound. In Start it places
 * itself on the right edge of the screen and registers Reset with GameScreen's game reset. Attract
 * is a coroutine that runs until isAttract is cleared. It blinks the monitors in turn and fades
 * the sound in. The object scrolls with the map and shuts itself and its sound off once it is far
 * below.
 */
using UnityEngine;
using System.Collections;

public class Garage : MonoBehaviour {
	public static Garage Instance;
	
	public Animator animMonitor1;
	public Animator animMonitor2;
	public Animator animMonitor3;
	public Animator animMonitor4;

	public AudioSource audioGarage;
	
	public Vector3 posStart = new Vector3(3.197f, -5.6f, 0);

	/// <summary>
	/// Guards Attract so only one blink loop runs at once. Clearing it ends the running loop at its
	/// next frame.
	/// </summary>
	private bool isAttract = false;

	void Awake() {
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		GameScreen.Instance.GameResetAdd(new GameScreen.GameResetDelegate(Reset)); 

		// Only the x value is used: the world x of the right screen edge plus 0.001.
		posStart.x = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0.5f, 0)).x + 0.001f;
		transform.position = posStart;

	}

	// Update is called once per frame
	void Update () { 
		transform.position = transform.position + GameScreen.scrollSpeed; 
		// Stopping the loop and the sound here lets Reset start them fresh when the garage comes
		// back.
		if (transform.position.y < -16f) { 
			isAttract = false;
			audioGarage.Stop();
			gameObject.SetActive(false);
		}
	}
 
	/// <summary>
	/// The Attract started here runs one frame's pass. Then Resetting synchronously clears
	/// isAttract, so any running loop ends, and a new loop starts 0.5 s later.
	/// </summary>
	public void Reset() 
	{
		transform.position = posStart;
		gameObject.SetActive(true);
		// Starts silent; Attract raises the volume afterwards.
		audioGarage.volume = 0;
		audioGarage.Play();

		StartCoroutine(Attract());
		animMonitor1.SetTrigger("off");	
		animMonitor2.SetTrigger("off");
		animMonitor3.SetTrigger("off");
		animMonitor4.SetTrigger("off");

		StartCoroutine(Resetting());
	}

	private IEnumerator Resetting() {
		isAttract = false;
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(Attract());
	}

	public void StartAttract() {
		StartCoroutine(Attract());
	}
	
	/// <summary>
	/// Exits at once if a loop is already running, so repeated calls never stack.
	/// </summary>
	private IEnumerator Attract() {
		if (isAttract)
			yield break;

		isAttract = true;
		int monitorToFlash = 0;
		float countdownTillNext = 2f;
		while(isAttract == true) 
		{
			// Fades in about 0.01 per second, reaching 0.1 after roughly ten seconds.
			if (audioGarage.volume < 0.1f) {
				audioGarage.volume += Time.deltaTime*0.01f;
			}

			countdownTillNext -= Time.deltaTime;
			if (countdownTillNext <= 0f) {
				// One cycle blinks monitors 1, 2, 3 and 4 at 0.2 s gaps, then pauses 2 s before
				// monitor 1 again. The first blink comes 2 s after the loop starts.
				switch (monitorToFlash) {
					case 0:
						animMonitor1.SetTrigger("blink");
						countdownTillNext = 0.2f;
						monitorToFlash = 1;
						break;
					case 1:
						animMonitor2.SetTrigger("blink");
						countdownTillNext = 0.2f;
						monitorToFlash = 2;
						break;
					case 2:
						animMonitor3.SetTrigger("blink");
						countdownTillNext = 0.2f;
						monitorToFlash = 3;
						break;
					case 3:
						animMonitor4.SetTrigger("blink");
						countdownTillNext = 2f;
						monitorToFlash = 0;
						break;
				}
			}	
			yield return null;
		}
	}
	 
	/// <summary>
	/// Ends the attract loop and clears any pending blink trigger before setting "selected", so a
	/// queued blink cannot fire after the selection shows.
	/// </summary>
	public void MonitorsSelected() {
		isAttract = false;

		animMonitor1.ResetTrigger("blink");
		animMonitor1.SetTrigger("selected");
		animMonitor2.ResetTrigger("blink");
		animMonitor2.SetTrigger("selected");
		animMonitor3.ResetTrigger("blink");
		animMonitor3.SetTrigger("selected");  
		animMonitor4.ResetTrigger("blink");
		animMonitor4.SetTrigger("selected");  		
	}
}
