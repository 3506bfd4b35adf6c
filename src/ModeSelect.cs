/*
 * Singleton mode-select panel that shows the current ScoreType. It has one sliding plate for
 * NoTurn and one for NoFire, plus a monitor animation. SetScoreType is the entry point. It ignores
 * repeats; otherwise it plays the select sound, flashes the monitor and starts the coroutines that
 * raise or lower the plates. Reset, registered with GameScreen in Start, repositions and
 * reactivates the panel and syncs it to GameScreen's score type. Like the other backdrop pieces,
 * it scrolls with the map and deactivates far below.
 */
using UnityEngine;
using System.Collections;

public class ModeSelect : MonoBehaviour {
	public static ModeSelect Instance;

	/// <summary>
	/// Last type shown; SetScoreType compares against it to skip a repeated selection.
	/// </summary>
	private ScoreType scoreType;
	
	public GameObject normalPlate;
	public GameObject noTurnPlate;
	public GameObject noFirePlate;
	
	public Animator animMonitor;

	public AudioSource audioSelect;
	public AudioSource audioPanel;
   
	public Vector3 posStart = new Vector3(0f, -5.181f, 0);

	void Awake() {
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		GameScreen.Instance.GameResetAdd(new GameScreen.GameResetDelegate(Reset)); 
		transform.position = posStart; 
	}    

	// Update is called once per frame
	void Update () { 
		transform.position = transform.position + GameScreen.scrollSpeed;
		// Deactivates once it is far enough below; Reset turns it back on.
		if (transform.position.y < -16f) { 
			gameObject.SetActive(false);
		}
	}
	
	public void Reset() 
	{
		gameObject.SetActive(true);
		transform.position = posStart;
		// Does nothing audible if GameScreen's type equals the one already shown.
		SetScoreType(GameScreen.Instance.scoreType);
	}

	public void SetScoreType(ScoreType changeTo) {
		// Returning early here also skips the sound, flash and plate movement.
		if (scoreType == changeTo)
			return;
			
		scoreType = changeTo;
		audioSelect.Play();
		animMonitor.SetTrigger("flash");
		switch(changeTo) {
			case ScoreType.Normal:
				StartCoroutine(PanelNormal());
				break;
			case ScoreType.NoTurn:
				StartCoroutine(PanelUp(noTurnPlate));
				break;
			case ScoreType.NoFire:
				StartCoroutine(PanelUp(noFirePlate));
				break;
		}
	} 	

	/// <summary>
	/// Lowers the NoFire plate, then the NoTurn plate 0.12 s later. Panel sounds play about 0.2 s
	/// and 0.32 s after the start.
	/// </summary>
	private IEnumerator PanelNormal() {
		StartCoroutine(PanelDown(noFirePlate));
		yield return new WaitForSeconds(0.12f); 
		StartCoroutine(PanelDown(noTurnPlate));
		yield return new WaitForSeconds(0.08f); 
		audioPanel.Play();
		yield return new WaitForSeconds(0.12f); 
		audioPanel.Play();
	}
 
	private IEnumerator PanelUp(GameObject panel) {
		// Uses realtimeSinceStartup, which ignores Time.timeScale, so the slide runs at the same
		// speed even if game time is slowed or paused.
		float startTime = Time.realtimeSinceStartup;
		float yPos = panel.transform.localPosition.y;
		float transitionTime = 0.2f;
		// SmoothStep clamps t, so yPos reaches exactly -0.3 once 0.2 s have passed and the loop
		// ends. A plate already at -0.3 or above skips the loop but still plays the sound and
		// shake.
		while(yPos < -0.3f) {
			float t = ( Time.realtimeSinceStartup - startTime )/transitionTime;
			// Always eases from -0.8, whatever the plate's starting height.
			yPos = Mathf.SmoothStep(-0.8f, -0.3f, t); 
			panel.transform.localPosition = new Vector3(panel.transform.localPosition.x, yPos, 0);
			if (yPos > -0.3f)
				yPos = -0.3f;
			yield return null;
		}
		audioPanel.Play();
		CameraManager.Instance.CameraShake(0.75f, 0.3f);
	}
	
	private IEnumerator PanelDown(GameObject panel) {
		float startTime = Time.realtimeSinceStartup;
		float yPos = panel.transform.localPosition.y;
		float transitionTime = 0.2f;
		// Mirror of PanelUp: eases from -0.3 down to -0.8 over 0.2 s of real time, but ends with
		// only the camera shake and no sound.
		while(yPos > -0.8f) {
			float t = ( Time.realtimeSinceStartup - startTime )/transitionTime;
			yPos = Mathf.SmoothStep(-0.3f, -0.8f, t); 
			panel.transform.localPosition = new Vector3(panel.transform.localPosition.x, yPos, 0);
			if (yPos < -0.8f)
				yPos = -0.8f;
			yield return null;
		}
		CameraManager.Instance.CameraShake(0.75f, 0.3f);
	}
}
