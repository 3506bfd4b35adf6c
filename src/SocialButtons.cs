/*
 * Scene-persistent settings panel with the same slide-in, overshoot and slide-out as the share
 * panel, showing Twitter, Facebook and leaderboard login lights from GameController state. Each
 * button logs out, logs in, or, for the leaderboard, opens it for GameScreen's score type. Both
 * slide loops read isSetToOpen every frame, so Show and Hide cancel each other's slide. The
 * slide-out deactivates the object only if no reopen came in.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SocialButtons : MonoBehaviour {
	public static SocialButtons Instance;
	
	private bool isOnScreen;
	private RectTransform rectTransform;
	private bool isSetToOpen = false;
	
	void Awake() {
		// The first instance persists across scenes; later copies destroy themselves.
		if( Instance == null ) {
			DontDestroyOnLoad(gameObject);
			Instance = this;
		} else if( Instance != this ) {
			Destroy(gameObject);
		}
	}
	
	// Use this for initialization
	void Start () {
		rectTransform = Instance.GetComponent<RectTransform>();
		isOnScreen = false;
		gameObject.SetActive(false);
	}
	
	public float transitionTime = 0.25f;
	
	/// <summary>
	/// Anchored x slides from 214 off screen to a -190 peak, then back to -157 at rest.
	/// </summary>
	Vector3 posOffScreen = new Vector3(214,-68, 0);
	Vector3 posOnScreen = new Vector3(-157,-68, 0);
	Vector3 posOnScreenPeak = new Vector3(-190,-68, 0);
	Vector3 posCurrent = new Vector3(214, -68, 0);
	
	public AudioSource audioLightOn;
	
	public void ShowSocialButtons() {
		// Already shown or sliding in: a second slide would fight the first.
		if( isOnScreen )
			return;
		
		gameObject.SetActive(true);
		isSetToOpen = true;
		
		RefreshActive();
		isOnScreen = true;
		
		StartCoroutine(SocialOnScreen());
	}
	public void HideSocialButtons() {
		isSetToOpen = false;
		// Clearing isOnScreen lets a Show right after this pass its guard and reverse the slide.
		isOnScreen = false;
		StartCoroutine(SocialOffScreen());
	}
	
	IEnumerator SocialOnScreen() {
		float startTime = Time.realtimeSinceStartup;
		
		// Starts where the panel is, so a reopen during a slide-out does not snap it off screen.
		float xStart = posCurrent.x;
		float xPos = posOffScreen.x;
		
		// Move onto screen, and peak
		while( posCurrent.x > posOnScreenPeak.x && isSetToOpen ) {
			float t = (Time.realtimeSinceStartup - startTime) / (transitionTime);

			xPos = Mathf.SmoothStep(xStart, posOnScreenPeak.x, t);
			
			posCurrent = new Vector3(xPos, posOnScreen.y, 0);
			rectTransform.anchoredPosition = posCurrent;
			
			yield return null;
		}
		
		// Set for move back to original spot
		startTime = Time.realtimeSinceStartup;
		float tempTransitionTime = 0.10f;
		
		// Move back to on screen
		while( posCurrent.x < posOnScreen.x && isSetToOpen ) {
			float t = (Time.realtimeSinceStartup - startTime) / (tempTransitionTime);

			xPos = Mathf.SmoothStep(posOnScreenPeak.x, posOnScreen.x, t);
			
			posCurrent = new Vector3(xPos, posOnScreen.y, 0);
			rectTransform.anchoredPosition = posCurrent;
			
			yield return null;
		}
	}
	
	IEnumerator SocialOffScreen() {
		float startTime = Time.realtimeSinceStartup;
		
		float xPos = posOnScreen.x;
		
		// Interpolates from the resting x -157 to 214; stops once reopened, and only a
		// still-closed panel is deactivated.
		while( posCurrent.x < posOffScreen.x && !isSetToOpen ) {
			float t = (Time.realtimeSinceStartup - startTime) / (transitionTime);

			xPos = Mathf.SmoothStep(posOnScreen.x, posOffScreen.x, t);
			
			posCurrent = new Vector3(xPos, posOnScreen.y, 0);
			rectTransform.anchoredPosition = posCurrent;
			
			yield return null;
		}
		
		// Turn off the object
		if( !isSetToOpen )
			gameObject.SetActive(false);
	}
	
	
	//-----------------------------------------
	// When Logging in for the first time, update lights
	public void RefreshActive() {
		// Reads the login state from GameController on each call.
		if( GameController.Instance.IsTwitterLoggedIn ) {
			TwitterLight(true);
		} else {
			TwitterLight(false);
		}
		if( GameController.Instance.IsFacebookLoggedIn ) {
			FacebookLight(true);
		} else {
			FacebookLight(false);
		}
		if( GameController.Instance.IsSocialLoggedIn ) {
			GameCenterLight(true);
		} else {
			GameCenterLight(false);
		}
	}
	
	// Lights
	public Animator animTwitterLight;
	public Animator animFacebookLight;
	public Animator animGamecenterLight;
	
	bool isTwitterLoggedIn = false;
	bool isFacebookLoggedIn = false;
	bool isGameCenterLoggedIn = false;
	
	/// <summary>
	/// Resetting the opposite trigger keeps a pending one from undoing this change.
	/// </summary>
	void TwitterLight(bool isOn) {
		if( isOn ) {
			animTwitterLight.ResetTrigger("turnOff");
			animTwitterLight.SetTrigger("turnOn");
		} else {
			animTwitterLight.ResetTrigger("turnOn");
			animTwitterLight.SetTrigger("turnOff");
		}
	}
	void FacebookLight(bool isOn) {
		if( isOn ) {
			animFacebookLight.ResetTrigger("turnOff");
			animFacebookLight.SetTrigger("turnOn");
		} else {
			animFacebookLight.ResetTrigger("turnOn");
			animFacebookLight.SetTrigger("turnOff");
		}
	}
	void GameCenterLight(bool isOn) {
		if( isOn ) {
			animGamecenterLight.ResetTrigger("turnOff");
			animGamecenterLight.SetTrigger("turnOn");
		} else {
			animGamecenterLight.ResetTrigger("turnOn");
			animGamecenterLight.SetTrigger("turnOff");
		}
	}

	public void JustLoggedIn() {
		// Skipped while inactive, since ShowSocialButtons refreshes the lights on opening; the
		// sound plays only between Show and Hide.
		if( gameObject.activeInHierarchy ) {
			if( isOnScreen ) {
				audioLightOn.Play();
			}
			RefreshActive();
		}
	}
	//-----------------------------------------
	
	
	//-----------------------------------------
	// BUTTON stuff
	
	public void ActivateTwitter() {
		// Logout turns the light off at once; a login leaves the light to RefreshActive, for
		// instance through JustLoggedIn.
		if( GameController.Instance.IsTwitterLoggedIn ) {
			GameController.Instance.TwitterLogout();
			
			animTwitterLight.ResetTrigger("turnOn");
			animTwitterLight.SetTrigger("turnOff");
		} else {
			GameController.Instance.TwitterLogin();
		}
		
	}
	
	public void ActivateFacebook() {
		if( GameController.Instance.IsFacebookLoggedIn ) {
			GameController.Instance.FacebookLogout();
			
			animFacebookLight.ResetTrigger("turnOn");
			animFacebookLight.SetTrigger("turnOff");
		} else {
			 GameController.Instance.FacebookLogin();
		}
	}
	
	public void ActivateGameCenter() {
		if( GameController.Instance.IsSocialLoggedIn ) {
			// When logged in, this button opens the leaderboard for GameScreen.Instance.scoreType
			// instead of logging out.
			GameController.Instance.SocialShowLeaderboard(GameScreen.Instance.scoreType);
		} else {
			GameController.Instance.SocialLogin();
		}
	}
	
	//-----------------------------------------
}
