/*
 * Scene-persistent share panel that slides in from the right with an overshoot and shows one light
 * per network from the GameController login state. CheckBonuses raises a bonus display for each
 * network whose GameController flag is false. Show and Hide only flip isSetToOpen and start
 * coroutines, and each slide loop checks that flag every frame. A later call therefore stops the
 * earlier slide, and the slide-out deactivates the object only if no reopen came in. Button
 * presses either start a login or, once RefreshActive has cached it, share through ResultBoard.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ShareButtons : MonoBehaviour {
	public static ShareButtons Instance;
	
	private bool isOnScreen;
	public GameObject bonusTwitterDisplay;
	public GameObject bonusFacebookDisplay;
	bool isBonusTwitterHidden;
	bool isBonusFacebookHidden;
	private RectTransform rectTransform;
	private bool isSetToOpen = false;
	
	/// <summary>
	/// Local y of the bonus displays: hidden at -0.68, shown lower at -1.04.
	/// </summary>
	private float bonusHiddenPosY = -0.68f;
	private float bonusShownPosY = -1.04f;
	
	void Awake() {
		// The first instance survives scene loads; any later copy destroys itself.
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
		// The panel starts hidden; ShowShareButtons reactivates it.
		gameObject.SetActive(false);
	}
	
	public float transitionTime = 0.25f;
	
	/// <summary>
	/// Anchored x runs from 214 off screen to a -157 peak, then settles back to -124; posCurrent
	/// tracks where the panel is.
	/// </summary>
	Vector3 posOffScreen = new Vector3(214,-35, 0);
	Vector3 posOnScreen = new Vector3(-124,-35, 0);
	Vector3 posOnScreenPeak = new Vector3(-157,-35, 0);
	Vector3 posCurrent = new Vector3(214,-35, 0);
	
	public AudioSource audioLightOn;
	public AudioSource audioSelect;
	public AudioSource audioOnScreen;
	public AudioSource audioRewardServo;
	
	public void ShowShareButtons() {
		gameObject.SetActive(true);
		isSetToOpen = true;
		
		isBonusTwitterHidden = true;
		isBonusFacebookHidden = true;
		
		// Both bonus displays are snapped hidden so their positions match the hidden flags that
		// CheckBonuses compares.
		bonusTwitterDisplay.transform.localPosition = new Vector3(bonusTwitterDisplay.transform.localPosition.x, bonusHiddenPosY, 0);
		bonusFacebookDisplay.transform.localPosition = new Vector3(bonusFacebookDisplay.transform.localPosition.x, bonusHiddenPosY, 0);
		
		RefreshActive();
		isOnScreen = true;
		
		StartCoroutine(ShareOnScreen());
		
		audioOnScreen.Play();
	}
	public void HideShareButtons() {
		isSetToOpen = false;
		isOnScreen = false;
		StartCoroutine(ShareOffScreen());
	}
	
	
	
	public void CheckBonuses() {
		bool isSound = false;
		
		// TWITTER
		if( isBonusTwitterHidden != GameController.Instance.isTweeted ) {
			// Play the sounde
			isSound = true;
			
			// Decide how to move
			if( isBonusTwitterHidden ) {
				StartCoroutine(MoveBonus(bonusTwitterDisplay, true));
				isBonusTwitterHidden = false;
			} else {
				StartCoroutine(MoveBonus(bonusTwitterDisplay, false));
				isBonusTwitterHidden = true;
			}
		}
		
		// FACEBOOK
		if( isBonusFacebookHidden != GameController.Instance.isFacebookShared ) {
			// Play the sounde
			isSound = true;
			
			// Decide how to move
			if( isBonusFacebookHidden ) {
				StartCoroutine(MoveBonus(bonusFacebookDisplay, true));
				isBonusFacebookHidden = false;
			} else {
				StartCoroutine(MoveBonus(bonusFacebookDisplay, false));
				isBonusFacebookHidden = true;
			}
		}
		
		// Sound stuff
		if( isSound ) {
			audioRewardServo.Play();
		}
	}
	
	IEnumerator MoveBonus(GameObject bonus, bool isShowing) {
		float startTime = Time.realtimeSinceStartup;
		float yPosStart;
		float yPosTarget;
		
		if( isShowing ) {
			yPosStart = bonusHiddenPosY;
			yPosTarget = bonusShownPosY;
		} else {
			yPosStart = bonusShownPosY;
			yPosTarget = bonusHiddenPosY;
		}
		
		float yPosCurrent = yPosStart;
		float moveTime = 0.45f;
		bool isFinished = false;
		
		// This delay counts scaled time, but startTime was taken before it, so at time scale 1 the
		// first frame after the delay already has t near 0.15 / 0.45, about 0.33.
		yield return new WaitForSeconds(0.15f);
		
		while( !isFinished ) {
			float t = (Time.realtimeSinceStartup - startTime) / (moveTime);

			yPosCurrent = Mathf.SmoothStep(yPosStart, yPosTarget, t);
			
			bonus.transform.localPosition = new Vector3(bonus.transform.localPosition.x, yPosCurrent, 0);
			
			if (t >= 1.0f) {
				isFinished = true;
				bonus.transform.localPosition = new Vector3(bonus.transform.localPosition.x, yPosTarget, 0);
			}
			yield return null;
		}
		
	}
	
	IEnumerator ShareOnScreen() {
		float startTime = Time.realtimeSinceStartup;
		
		float xPos = posOffScreen.x;
		
		// Move onto screen, and peak
		while( posCurrent.x > posOnScreenPeak.x && isSetToOpen ) {
			float t = (Time.realtimeSinceStartup - startTime) / (transitionTime);

			xPos = Mathf.SmoothStep(posOffScreen.x, posOnScreenPeak.x, t);
			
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
	
	IEnumerator ShareOffScreen() {
		float startTime = Time.realtimeSinceStartup;
		
		float xPos = posOnScreen.x;
		
		// Stops early if the panel is reopened, and then skips the deactivation below.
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
		// Caches each login in a field that PressTwitter and PressFacebook read, so after a login,
		// JustLoggedIn must run before a press takes the share path.
		if( GameController.Instance.IsTwitterLoggedIn ) {
			isTwitterLoggedIn = true;
			TwitterLight(true);
		} else {
			isTwitterLoggedIn = false;
			TwitterLight(false);
		}
		if( GameController.Instance.IsFacebookLoggedIn ) {
			isFacebookLoggedIn = true;
			FacebookLight(true);
		} else {
			isFacebookLoggedIn = false;
			FacebookLight(false);
		}
	}
	
	// Lights
	public Animator animTwitterLight;
	public Animator animFacebookLight;
	
	bool isTwitterLoggedIn = false;
	bool isFacebookLoggedIn = false;
	
	void TwitterLight(bool isOn) {
		if( isOn ) {
			// Resetting the opposite trigger keeps a pending one from flipping the light back.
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

	public void JustLoggedIn() {
		// Does nothing while the panel is inactive, since ShowShareButtons refreshes the lights on
		// opening; the sound plays only between ShowShareButtons and HideShareButtons.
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
	
	public void PressTwitter() {
		if( !isTwitterLoggedIn ) {
			GameController.Instance.TwitterLogin();
		} else {
			audioSelect.Play();
			// Passes true for Twitter; PressFacebook passes false.
			ResultBoard.Instance.Share(true);
		}
	}
	
	public void PressFacebook() {
		if( !isFacebookLoggedIn ) {
			GameController.Instance.FacebookLogin();
		} else {
			audioSelect.Play();
			ResultBoard.Instance.Share(false);
		}
	}
	
	//-----------------------------------------
}
