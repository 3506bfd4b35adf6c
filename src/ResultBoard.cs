/*
 * Runs the end-of-round results board as a persistent singleton. ShowBoard resets every step flag,
 * reads this round's score and supply from GameScreen and passes them to GameController, then
 * starts Results. Results drives a chain of coroutines one after another, polling the flag each
 * one sets when it finishes. The board slides in and the score counts up on seven flip digits.
 * Supply then counts up on six digits through round gathering, three mission rewards and, if
 * unlocked, a doubler bonus, before the share buttons and three monitors become active.
 * ControlStart maps a tapped collider to a rank, play, store or share action, and play and store
 * slide the board away and hand control back to GameScreen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ResultBoard : MonoBehaviour
{
	/// <summary>
	/// Single live board. Awake keeps the first one across scene loads and destroys any later copy.
	/// </summary>
	public static ResultBoard Instance;
	public AudioSource audioHighScore;
	public AudioSource audioSource;
	public AudioSource audioChallengePress;
	public AudioClip audioBoardOut, audioMonitorOn, audioMonitorSelect, audioSupplyDoublerLightUp;

	/// <summary>
	/// Digit objects from ones to millions. Start caches their FlipNumber components into the
	/// lowercase fields below, which the counter methods write to.
	/// </summary>
	public GameObject Score1, Score10, Score100, Score1000, Score10000, Score100000, Score1000000;
	FlipNumber score1, score10, score100, score1000, score10000, score100000, score1000000;
	/// <summary>
	/// Six supply digits, from ones to hundred-thousands.
	/// </summary>
	public GameObject Supply1, Supply10, Supply100, Supply1000, Supply10000, Supply100000;
	FlipNumber supply1, supply10, supply100, supply1000, supply10000, supply100000;
	public GameObject RankMonitor, PlayMonitor, StoreMonitor;
	/// <summary>
	/// Resting local positions that ShowBoard restores on every showing, so bounces always start
	/// from the same spot.
	/// </summary>
	Vector3 rankMonitorPos = new Vector3(1.409f, -1.46f, 0.0f);
	Vector3 playMonitorPos = new Vector3(     0.0f, -1.45f, 0.0f);
	Vector3 storeMonitorPos = new Vector3(-1.41f, -1.47f, 0.0f);
	Animator rankMonitorAnimator, playMonitorAnimator, storeMonitorAnimator;
	public Collider2D colShareTwitter, colShareFacebook, colChallenge;
	public GameObject HiScore;
	public bool isHiScore, isResetHiScore;

	RectTransform rectTransform;
	/// <summary>
	/// Anchored y positions: the board enters from 240, overshoots to -250, then settles back up to
	/// -230.
	/// </summary>
	Vector3 posOffScreen = new Vector3(0.0f, 240.0f, 0.0f);
	Vector3 posOnScreen = new Vector3(0.0f, -230.0f, 0.0f), posOnScreenPeak = new Vector3(0.0f, -250.0f, 0.0f);
	/// <summary>
	/// isSetToOpen is true while the board is showing. The slide-in loop and the doubler glow run
	/// only while it holds, and the slide-out loop runs only once it is cleared. isDoneOpening is
	/// the flag Results polls for the slide-in.
	/// </summary>
	public bool isSetToOpen = false, isDoneOpening = false;
	/// <summary>
	/// Seconds for the slide in and the slide out. The settle after the overshoot always takes 0.1
	/// s.
	/// </summary>
	public float transitionTime;
	/// <summary>
	/// Last position written to the board, read by both slide loops as their stop test.
	/// </summary>
	Vector3 posCurrent;

	/// <summary>
	/// Step flags polled by Results. ShowBoard clears all of them before each showing.
	/// </summary>
	bool isScoreDone = false, isNewHighScore = false;
	public int scoreToSet;
	/// <summary>
	/// scoreHighPrev is the high score before this round, the threshold for the new-high-score
	/// effect.
	/// </summary>
	int scoreCurrent, scoreHighPrev, scoreHighNew;

	public Animator animSupplyDoubler;
	public Renderer doublerGlow;

	bool isSupplyPrimaryDone = false;

	int missionPoints;
	bool isMission1Done = false, isMission2Done = false, isMission3Done = false;

	bool isSupplyDoublerDone = false;
	bool isMonitorsDone = false;

	int supplyToSet, supplyCurrent;	// Total supply
	int supplyDoublerAddAmount;		// Additional amount to add from this round's gathering
	bool isScreenshotTaken = false;
	/// <summary>
	/// Allows one social post per showing. ShowBoard sets it and Share clears it.
	/// </summary>
	public bool isSharable = false;

	#region XD

	void Awake()
	{
		if(Instance == null)
		{
			DontDestroyOnLoad(gameObject); 
			Instance = this; 
		}
		else if(Instance != this)
		{
			Destroy(gameObject); 
		}
	}

	void Start()
	{
		HiScore.SetActive(false);

		rectTransform = Instance.GetComponent<RectTransform>();

		scoreCurrent = 0;	// Amount of score to rise
		scoreToSet = 0;		// Final score

		score1 = Score1.GetComponent<FlipNumber>();
		score10 = Score10.GetComponent<FlipNumber>();
		score100 = Score100.GetComponent<FlipNumber>();
		score1000 = Score1000.GetComponent<FlipNumber>();
		score10000 = Score10000.GetComponent<FlipNumber>();
		score100000 = Score100000.GetComponent<FlipNumber>();
		score1000000 = Score1000000.GetComponent<FlipNumber>();

		supply1 = Supply1.GetComponent<FlipNumber>();
		supply10 = Supply10.GetComponent<FlipNumber>();
		supply100 = Supply100.GetComponent<FlipNumber>();
		supply1000 = Supply1000.GetComponent<FlipNumber>();
		supply10000 = Supply10000.GetComponent<FlipNumber>();
		supply100000 = Supply100000.GetComponent<FlipNumber>();

		rankMonitorAnimator = RankMonitor.GetComponent<Animator>();
		playMonitorAnimator = PlayMonitor.GetComponent<Animator>();
		storeMonitorAnimator = StoreMonitor.GetComponent<Animator>();

		// Zero the score digits, then hide the board until ShowBoard reactivates it.
		SetScoreCounter(0);
		gameObject.SetActive(false);
	}

	// Function to start pressing a monitor
	public void ControlStart(Vector3 pos, int ID)
	{
		RaycastHit2D[] hits;
		int layerMask = 1 << 16; // For GameBoard layer (I made a new layer to make sure buttons aren't overlapped by various colliders).
		// A zero-length cast works as a point test, returning every GameBoard-layer collider under
		// the touch.
		hits = Physics2D.RaycastAll(pos, Vector2.zero, 100.0f, layerMask);
		// Each hit is checked in turn, so overlapping colliders under one touch would each fire
		// their action.
		for(int i = 0; i < hits.Length; i++)
		{
			if(hits[i].collider == RankMonitor.GetComponent<Collider2D>())
			{
				// Rank
				Rank();
			}
			else if(hits[i].collider == PlayMonitor.GetComponent<Collider2D>())
			{
				// Play
				Play();
			}
			else if(hits[i].collider == StoreMonitor.GetComponent<Collider2D>())
			{
				// Store
				Store();
			}
			else if(hits[i].collider == colShareTwitter)
			{
				// Twitter
				ShareButtons.Instance.PressTwitter();
			}
			else if(hits[i].collider == colShareFacebook)
			{
				// Facebook
				ShareButtons.Instance.PressFacebook();
			}
			else if(hits[i].collider == colChallenge)
			{
			}
		}
	}
	// Function to continue pressing a monitor
	public void ControlContinue(Vector3 pos, int ID)
	{
		RaycastHit2D[] hits;
		int layerMask = 1 << 16; // For GameBoard layer (I made a new layer to make sure buttons aren't overlapped by various colliders).
		hits = Physics2D.RaycastAll(pos, Vector2.zero, 100.0f, layerMask);
		for(int i = 0; i < hits.Length; i++)
		{
		}
	}
	// Function to stop pressing a monitor
	public void ControlEnd(Vector3 pos, int ID)
	{
		RaycastHit2D[] hits;
		int layerMask = 1 << 16; // For GameBoard layer (I made a new layer to make sure buttons aren't overlapped by various colliders).
		hits = Physics2D.RaycastAll(pos, Vector2.zero, 100.0f, layerMask);
		for(int i = 0; i < hits.Length; i++)
		{
		}
	}

	// Show and process results
	public void ShowBoard()
	{
		// Setup
		gameObject.SetActive(true);
		// Every step flag is cleared here because Results waits on each in turn. A flag left true
		// from the last showing would end its wait at once.
		isDoneOpening = false;

		isScoreDone = false;

		isSupplyPrimaryDone = false;

		isSupplyDoublerDone = false;

		isMonitorsDone = false;

		isMission1Done = isMission2Done = isMission3Done = false;

		// Set PlayerControls to results mode
		PlayerControls.Instance.SetGameState(PlayerControls.GameState.None);

		// Immediately fade to black
		SceneFadeInOut.Instance.FadeToBlack(0.0f, 0.5f, 0.5f);

		// Monitor setups
		RankMonitor.transform.localPosition = rankMonitorPos;
		PlayMonitor.transform.localPosition = playMonitorPos;
		StoreMonitor.transform.localPosition = storeMonitorPos;
		// Monitors start switched off with their colliders disabled, so no tap registers until
		// TurnOnMonitors enables them at the end of Results.
		rankMonitorAnimator.SetBool("isOn", false);
		playMonitorAnimator.SetBool("isOn", false);
		storeMonitorAnimator.SetBool("isOn", false);

		RankMonitor.GetComponent<Collider2D>().enabled = false;
		PlayMonitor.GetComponent<Collider2D>().enabled = false;
		StoreMonitor.GetComponent<Collider2D>().enabled = false;

		isScreenshotTaken = false;
		isSharable = true;

		HiScore.SetActive(false);

		// Score

		scoreToSet = GameScreen.Instance.GetScoreThisRound;	// Score achieved this round to reflect. It'll pass GameController.RoundEnd
		scoreCurrent = 0;
		isNewHighScore = false;
		// The previous high score is read before RoundEnd receives this round's score, so the
		// count-up compares against the value from before this round.
		scoreHighPrev = GameController.Instance.GetHighScore(GameScreen.Instance.scoreType);
		scoreHighNew = scoreHighPrev;
		
		GameController.Instance.RoundEnd(scoreToSet, GameScreen.Instance.scoreType);
								
		// Supply

		doublerGlow.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		animSupplyDoubler.ResetTrigger("turnOn");
		animSupplyDoubler.SetTrigger("turnOff");

		// The display starts from the stored total before this round's supply is added, and
		// supplyToSet is the target the first count climbs to. The controller is credited at once
		// while the board catches up visually.
		supplyCurrent = GameController.Instance.currentSupply;
		supplyToSet = supplyCurrent + GameScreen.Instance.GetSupplyThisRound;
		if(GameScreen.Instance.GetSupplyThisRound > 0) GameController.Instance.SupplyChange(GameScreen.Instance.GetSupplyThisRound, true);

		// Doubler base: this round's gathering, later raised by each mission reward. Example: 100
		// gathered plus missions of 50 and 30 gives 180 extra from the doubler.
		supplyDoublerAddAmount = GameScreen.Instance.GetSupplyThisRound;
		
		SetSupplyCounter(supplyCurrent);

		SetScoreCounter(0);

		StartCoroutine(Results());
	}

	/// <summary>
	/// Each step is started as its own coroutine and then waited on frame by frame until it sets
	/// its done flag, so steps run strictly in order.
	/// </summary>
	IEnumerator Results()
	{
		isSetToOpen = true;

		// Move onto screen
		StartCoroutine(BoardOnScreen());
		PlaySound(audioBoardOut);
		while(isDoneOpening == false)
		{
			yield return null;
		}

		// R-R-R-R-Rock n roll
		StartCoroutine(ScoreCountUp());
		while(isScoreDone == false)
		{
			yield return null;
		}

		// Supply

		StartCoroutine(SupplyCountUp());

		while(isSupplyPrimaryDone == false)
		{
			yield return null;
		}

		// Mission points 1
		missionPoints = MissionBoard.Instance.MissionRoundEndCheck(1);
		StartCoroutine(SupplyMissionCountUp(1, missionPoints));

		while(isMission1Done == false)
		{
			yield return null;
		}

		// Mission points 2
		missionPoints = MissionBoard.Instance.MissionRoundEndCheck(2);
		StartCoroutine(SupplyMissionCountUp(2, missionPoints));

		while(isMission2Done == false)
		{
			yield return null;
		}

		// Mission points 3
		missionPoints = MissionBoard.Instance.MissionRoundEndCheck(3);
		StartCoroutine(SupplyMissionCountUp(3, missionPoints));

		while(isMission3Done == false)
		{
			yield return null;
		}

		// Save Missions
		MissionBoard.Instance.SaveMissions();

		// Supply Doubler
		StartCoroutine(SupplyDoubler());

		while(isSupplyDoublerDone == false)
		{
			yield return null;
		}

		yield return new WaitForSeconds(1f);

		ShareButtons.Instance.ShowShareButtons();

		yield return new WaitForSeconds(0.45f);

		if (ShareButtons.Instance != null) ShareButtons.Instance.CheckBonuses();

		// Wait
		yield return new WaitForSeconds(0.75f);

		// Monitors
		StartCoroutine(TurnOnMonitors());
		while(isMonitorsDone == false)
		{
			yield return null;
		}

		// Input switches to results mode only after all monitors are live.
		PlayerControls.Instance.SetGameState(PlayerControls.GameState.Results);
	}

	// Slide up
	IEnumerator BoardOnScreen()
	{
		// Timing uses real time since startup, so the slide is unaffected by Time.timeScale.
		float startTime = Time.realtimeSinceStartup;
		float yPos = posOffScreen.y;

		// SmoothStep clamps t to 0..1, so yPos lands exactly on -250 and the loop ends. Clearing
		// isSetToOpen also stops it.
		while(posCurrent.y > posOnScreenPeak.y && isSetToOpen == true)
		{
			float t = (Time.realtimeSinceStartup - startTime) / transitionTime;
			yPos = Mathf.SmoothStep(posOffScreen.y, posOnScreenPeak.y, t);

			posCurrent = new Vector3(0.0f, yPos, 0.0f);

			rectTransform.anchoredPosition = posCurrent;

			yield return null;
		}

		// At the overshoot the three monitors each dip and return, with slightly different depths
		// and times.
		StartCoroutine(Bounce(RankMonitor, 0.15f, 0.1f));
		StartCoroutine(Bounce(PlayMonitor, 0.14f, 0.12f));
		StartCoroutine(Bounce(StoreMonitor, 0.16f, 0.13f));
		startTime = Time.realtimeSinceStartup;

		// The second phase settles from -250 up to -230 over 0.1 s, and the t >= 1 snap makes the
		// end value exact.
		while(posCurrent.y < posOnScreen.y && isSetToOpen == true)
		{
			float t = (Time.realtimeSinceStartup - startTime) / 0.1f;
			yPos = Mathf.SmoothStep(posOnScreenPeak.y, posOnScreen.y, t);

			posCurrent = new Vector3(0.0f, yPos, 0.0f);

			if(t >= 1.0f)
			{
				posCurrent = new Vector3(0.0f, posOnScreen.y, 0.0f);
			}

			rectTransform.anchoredPosition = posCurrent;

			yield return null;
		}

		isDoneOpening = true;
	}

	/// <summary>
	/// Moves an object down by bounceAmount and back up, each half taking bounceTime real seconds
	/// and ending exactly at its starting y. z is set to 0 throughout.
	/// </summary>
	IEnumerator Bounce(GameObject bounce, float bounceAmount, float bounceTime)
	{
		Vector3 bouncePos = bounce.transform.localPosition;
		float startPos = bouncePos.y;
		float currentPos = startPos;
		float targetPos = startPos - bounceAmount;
		float startTime = Time.realtimeSinceStartup;
		bool isBounceDownDone = false;

		while(isBounceDownDone == false)
		{
			float t = (Time.realtimeSinceStartup - startTime) / bounceTime;
			currentPos = Mathf.SmoothStep(startPos, targetPos, t);

			if(t >= 1.0f)
			{
				isBounceDownDone = true;
				currentPos = targetPos;
			}

			bounce.transform.localPosition = new Vector3(bouncePos.x, currentPos, 0.0f);

			yield return null;
		}

		bool isBounceUpDone = false;
		startTime = Time.realtimeSinceStartup;

		while(isBounceUpDone == false)
		{
			float t = (Time.realtimeSinceStartup - startTime) / bounceTime;
			currentPos = Mathf.SmoothStep(targetPos, startPos, t);

			if(t >= 1.0f)
			{
				isBounceUpDone = true;
				currentPos = startPos;
			}

			bounce.transform.localPosition = new Vector3(bouncePos.x, currentPos, 0.0f);

			yield return null;
		}
	}

	// Main score update routine
	IEnumerator ScoreCountUp()
	{
		yield return new WaitForSeconds(1f);

		// Count time grows with the square root of the score: 10,000 gives sqrt(15), about 3.9 s,
		// and anything from 24,000 up is capped at 6 s.
		float timeToSpend = Mathf.Sqrt(scoreToSet * 0.0015f);

		if(timeToSpend > 6)
		{
			timeToSpend = 6;
		}

		float startTime = Time.realtimeSinceStartup;
		float scoreCurrentFloat = 0;

		while(isScoreDone == false)
		{
			// A score of 0 gives 0 seconds, so t is 1 at once and the count ends on the first pass.
			float t = timeToSpend > 0 ? (Time.realtimeSinceStartup - startTime) / timeToSpend : 1f;
			scoreCurrentFloat = Mathf.Lerp(0, scoreToSet, t);
			// Truncation keeps the shown value at or below the target until the final pass sets it
			// exactly.
			scoreCurrent = (int)scoreCurrentFloat;

			if(t >= 1.0f)
			{
				scoreCurrent = scoreToSet;
				isScoreDone = true;
			}

			// The new-high-score effect fires once, on the first frame the running count passes
			// the previous high score.
			if(isNewHighScore == false && scoreCurrent > scoreHighPrev)
			{
				NewHighScore();
				isNewHighScore = true;
			}
			 
			ChangeScoreCounter(scoreCurrent);
			
			yield return null;
		}

		// Re-applies the final value and the high-score check after the loop, then raises the flag
		// Results polls.
		scoreCurrent = scoreToSet;
		ChangeScoreCounter(scoreCurrent);

		// Flickering High score
		if(isNewHighScore == false && scoreCurrent > scoreHighPrev)
		{
			NewHighScore();
			isNewHighScore = true;
		}

		isScoreDone = true;
	}


	// Supply

	//Supply Primary
	IEnumerator SupplyCountUp()
	{
		yield return new WaitForSeconds(1f);

		// No supply gathered: skip straight to done, which also avoids dividing by a zero
		// duration.
		if(supplyCurrent == supplyToSet)
		{
			isSupplyPrimaryDone = true;
			yield break;
		}

		// Same square-root pacing as the score, scaled for supply: 200 takes 1 s, and 5,000 or
		// more is capped at 5 s.
		float timeToSpend = Mathf.Sqrt((supplyToSet - supplyCurrent) * 0.005f);
		// The start is captured because supplyCurrent is overwritten each frame and would
		// otherwise shift the Lerp's start.
		int supplyAtStart = supplyCurrent;

		if(timeToSpend > 5)
		{
			timeToSpend = 5;
		}

		float startTime = Time.realtimeSinceStartup;
		float supplyCurrentFloat = 0;

		while(isSupplyPrimaryDone == false)
		{
			float t = (Time.realtimeSinceStartup - startTime) / timeToSpend;
			supplyCurrentFloat = Mathf.Lerp(supplyAtStart, supplyToSet, t);

			if(t >= 1.0f)
			{
				supplyCurrentFloat = supplyToSet;
				// Breaks before writing, so the exact target is applied once after the loop.
				break;
			}

			supplyCurrent = (int)supplyCurrentFloat;

			ChangeSupplyCounter(supplyCurrent);

			yield return null;
		}

		supplyCurrent = supplyToSet;

		ChangeSupplyCounter(supplyCurrent);
		yield return new WaitForSeconds(1f);

		// The done flag is raised only after a further second, giving Results its pause before the
		// missions.
		isSupplyPrimaryDone = true;
	}


	// Mission points
	IEnumerator SupplyMissionCountUp(int missionNumber, int missionSupply)
	{
		// Rewarded mission: tick its box, pause, count the reward onto the display, then credit it
		// to the controller and add it to the doubler base.
		if(missionSupply > 0)
		{
			yield return new WaitForSeconds(0.35f);

			MissionBoard.Instance.MissionCheckBox(missionNumber);

			yield return new WaitForSeconds(0.75f);

			int supplyToAdd = missionSupply;
			// supplyToSet is reused as this step's target, starting from whatever the previous
			// step left.
			supplyToSet = supplyCurrent + supplyToAdd;

			// Counting to supply amount
			float timeToSpend = Mathf.Sqrt(supplyToAdd * 0.005f);
			int supplyAtStart = supplyCurrent;

			if(timeToSpend > 5)
			{
				timeToSpend = 5;
			}

			float startTime = Time.realtimeSinceStartup;
			float supplyCurrentFloat = 0;

			bool isCountFinished = false;

			while(isCountFinished == false)
			{
				float t = (Time.realtimeSinceStartup - startTime) / timeToSpend;
				supplyCurrentFloat = Mathf.Lerp(supplyAtStart, supplyToSet, t);

				if(t >= 1.0f)
				{
					supplyCurrentFloat = supplyToSet;
					isCountFinished = true;
				}

				supplyCurrent = (int)supplyCurrentFloat;

				ChangeSupplyCounter(supplyCurrent);

				yield return null;
			}

			GameController.Instance.SupplyChange(missionSupply, true);

			supplyDoublerAddAmount += missionSupply;

			yield return new WaitForSeconds(1f);
		}

		// The done flag is set whether or not a reward was counted. Only 1 to 3 map to a flag.
		switch(missionNumber)
		{
			case 1:
				isMission1Done = true;
				break;

			case 2:
				isMission2Done = true;
				break;

			case 3:
				isMission3Done = true;
				break;
		}
	}

	// Supply Doubler
	IEnumerator SupplyDoubler()
	{
		// Runs only when the doubler is unlocked. Otherwise the step finishes at once.
		if(PlayerUnlocks.Instance.isSupplyDoubler == true)
		{
			yield return new WaitForSeconds(1f);

			animSupplyDoubler.ResetTrigger("turnOff");
			animSupplyDoubler.SetTrigger("turnOn");

			PlaySound(audioSupplyDoublerLightUp);

			// The glow keeps flickering after this step ends, until LeaveResults clears
			// isSetToOpen.
			StartCoroutine(SupplyDoublerGlow());

			yield return new WaitForSeconds(0.75f);

			// The doubler adds the accumulated base again, so the round's gathered and mission
			// supply counts twice. This duration uses the same square root with no cap: 20,000
			// takes 10 s.
			if(supplyDoublerAddAmount > 0)
			{
				int supplyAtStart = supplyCurrent;
				supplyToSet = supplyCurrent + supplyDoublerAddAmount;

				float startTime = Time.realtimeSinceStartup;
				float timeToSpend = Mathf.Sqrt(supplyDoublerAddAmount * 0.005f);
				float supplyCurrentFloat = 0;

				bool isCountFinished = false;

				while(isCountFinished == false)
				{
					float t = (Time.realtimeSinceStartup - startTime) / timeToSpend;
					supplyCurrentFloat = Mathf.Lerp(supplyAtStart, supplyToSet, t);

					if(t >= 1.0f)
					{
						supplyCurrentFloat = supplyToSet;
						isCountFinished = true;
					}

					supplyCurrent = (int)supplyCurrentFloat;

					ChangeSupplyCounter(supplyCurrent);

					yield return null;
				}

				supplyCurrent = supplyToSet;
				ChangeSupplyCounter(supplyCurrent);

				GameController.Instance.SupplyChange(supplyDoublerAddAmount, true);
			}

			yield return new WaitForSeconds(0.5f);
		}

		isSupplyDoublerDone = true;
	}

	IEnumerator SupplyDoublerGlow()
	{
		// Each frame picks a new alpha from 0.5 to 1 and keeps the colour's RGB.
		while(isSetToOpen)
		{
			doublerGlow.material.color = new Color(doublerGlow.material.color.r, doublerGlow.material.color.g, doublerGlow.material.color.b, Random.Range(0.5f, 1.0f));
			yield return null;
		}
	}

	/// <summary>
	/// Monitors light in store, rank, play order with short gaps. Their colliders are enabled only
	/// after the last one, so none can be tapped mid-sequence.
	/// </summary>
	IEnumerator TurnOnMonitors()
	{
		storeMonitorAnimator.SetBool("isOn", true);
		PlaySound(audioMonitorOn);
		yield return new WaitForSeconds(0.25f);

		rankMonitorAnimator.SetBool("isOn", true);
		PlaySound(audioMonitorOn);
		yield return new WaitForSeconds(0.25f);

		playMonitorAnimator.SetBool("isOn", true);
		PlaySound(audioMonitorOn);
		yield return new WaitForSeconds(0.14f);

		RankMonitor.GetComponent<Collider2D>().enabled = true;
		PlayMonitor.GetComponent<Collider2D>().enabled = true;
		StoreMonitor.GetComponent<Collider2D>().enabled = true;

		isMonitorsDone = true;
	}

	/// <summary>
	/// Waits for end of frame so ReadPixels copies the fully rendered image. It then saves a region
	/// sized in proportion to the camera's pixels as a PNG under persistentDataPath and sets
	/// isScreenshotTaken once written.
	/// </summary>
	IEnumerator Screenshot()
	{
		yield return new WaitForEndOfFrame();

		float heightPerUnit = Camera.main.pixelHeight / 11.36f;
		float widthPerUnit = Camera.main.pixelWidth / 6.38f;

		int startPointX = (int)(widthPerUnit * 0.7f);
		int startPointY = (int)(heightPerUnit * 6.75f); // Bottom
		int width = (int)(widthPerUnit * 4.98f);
		int height = (int)(heightPerUnit * 3.95f);

		Texture2D tex = new Texture2D(width, height);
		tex.ReadPixels(new Rect(startPointX, startPointY, width, height), 0, 0, false);
		tex.Apply();

		var bytes = tex.EncodeToPNG();
		// The texture is destroyed right after encoding, since only the PNG bytes are kept.
		Destroy(tex);

		System.IO.File.WriteAllBytes(Application.persistentDataPath + "/" + GameController.Instance.screenshotFileName, bytes);

		isScreenshotTaken = true;
	}

	void NewHighScore()
	{
		audioHighScore.Play();

		// Records the round's final score as the new high, not the running count at the moment of
		// crossing.
		scoreHighNew = scoreToSet;

		HiScore.SetActive(true);
	}

	// Counter
	void SetScoreCounter(int numberToSet)
	{
		// Splits the number into decimal digits from millions down: 1,234,567 gives 1,2,3,4,5,6,7.
		// Ten million or more passes a quotient above 9 to the millions digit. SetNumber is used
		// here for the reset to zero.
		int numberToSetTemp = numberToSet;

		score1000000.SetNumber(numberToSetTemp / 1000000);
		numberToSetTemp %= 1000000;

		score100000.SetNumber(numberToSetTemp / 100000);
		numberToSetTemp %= 100000;

		score10000.SetNumber(numberToSetTemp / 10000);
		numberToSetTemp %= 10000;

		score1000.SetNumber(numberToSetTemp / 1000);
		numberToSetTemp %= 1000;

		score100.SetNumber(numberToSetTemp / 100);
		numberToSetTemp %= 100;

		score10.SetNumber(numberToSetTemp / 10);
		numberToSetTemp %= 10;

		score1.SetNumber(numberToSetTemp);
	}

	/// <summary>
	/// Same digit split as SetScoreCounter but through ChangeNumber, called on every frame of the
	/// count-up.
	/// </summary>
	void ChangeScoreCounter(int numberToSet)
	{
		int numberToSetTemp = numberToSet;

		score1000000.ChangeNumber(numberToSetTemp / 1000000);
		numberToSetTemp %= 1000000;

		score100000.ChangeNumber(numberToSetTemp / 100000);
		numberToSetTemp %= 100000;

		score10000.ChangeNumber(numberToSetTemp / 10000);
		numberToSetTemp %= 10000;

		score1000.ChangeNumber(numberToSetTemp / 1000);
		numberToSetTemp %= 1000;

		score100.ChangeNumber(numberToSetTemp / 100);
		numberToSetTemp %= 100;

		score10.ChangeNumber(numberToSetTemp / 10);
		numberToSetTemp %= 10;

		score1.ChangeNumber(numberToSetTemp);
	}


	/// <summary>
	/// Supply uses six digits, hundred-thousands to ones: 54,321 gives 0,5,4,3,2,1.
	/// </summary>
	void SetSupplyCounter(int numberToSet)
	{
		int numberToSetTemp = numberToSet;

		supply100000.SetNumber(numberToSetTemp / 100000);
		numberToSetTemp %= 100000;

		supply10000.SetNumber(numberToSetTemp / 10000);
		numberToSetTemp %= 10000;

		supply1000.SetNumber(numberToSetTemp / 1000);
		numberToSetTemp %= 1000;

		supply100.SetNumber(numberToSetTemp / 100);
		numberToSetTemp %= 100;

		supply10.SetNumber(numberToSetTemp / 10);
		numberToSetTemp %= 10;

		supply1.SetNumber(numberToSetTemp);
	}

	void ChangeSupplyCounter(int numberToSet)
	{
		int numberToSetTemp = numberToSet;

		supply100000.ChangeNumber(numberToSetTemp / 100000);
		numberToSetTemp %= 100000;

		supply10000.ChangeNumber(numberToSetTemp / 10000);
		numberToSetTemp %= 10000;

		supply1000.ChangeNumber(numberToSetTemp / 1000);
		numberToSetTemp %= 1000;

		supply100.ChangeNumber(numberToSetTemp / 100);
		numberToSetTemp %= 100;

		supply10.ChangeNumber(numberToSetTemp / 10);
		numberToSetTemp %= 10;

		supply1.ChangeNumber(numberToSetTemp);
	}


	// Monitor selections
	void Play()
	{
		// Play and Store differ only in the flag passed on, which GameScreen receives once the
		// board has slid away.
		StartCoroutine(Bounce(PlayMonitor, 0.16f, 0.1f));
		StartCoroutine(LeaveResults(false));
	}
	void Store()
	{
		StartCoroutine(Bounce(StoreMonitor, 0.16f, 0.1f));
		StartCoroutine(LeaveResults(true));
	}
	IEnumerator LeaveResults(bool isEnteringGarage)
	{
		// Input stays blocked for the whole exit. isSetToOpen is cleared before BoardOffScreen
		// starts because its loop runs only while the flag is false.
		PlayerControls.Instance.SetGameState(PlayerControls.GameState.None);
		PlaySound(audioMonitorSelect);
		yield return new WaitForSeconds(0.3f);
		ShareButtons.Instance.HideShareButtons();
		
		MissionBoard.Instance.NewRound();

		isSetToOpen = false;
		StartCoroutine(BoardOffScreen(isEnteringGarage));
		SceneFadeInOut.Instance.FadeToBlack(0.0f, 0.5f, 1f);
	}

	/// <summary>
	/// Blocks input while the press sound plays, then restores results mode and issues a challenge
	/// with this round's score.
	/// </summary>
	IEnumerator ChallengeSelect()
	{
		PlayerControls.Instance.SetGameState(PlayerControls.GameState.None);
		audioChallengePress.Play();
		yield return new WaitForSeconds(0.5f);

		PlayerControls.Instance.SetGameState(PlayerControls.GameState.Results);
		GameController.Instance.SocialIssueChallenge(scoreToSet, GameScreen.Instance.scoreType);
	}

	// Slide down
	IEnumerator BoardOffScreen(bool isEnteringGarage)
	{
		float startTime = Time.realtimeSinceStartup;
		float yPos = posOnScreen.y;

		// Slides from -230 to 240 over transitionTime. Reopening the board sets isSetToOpen and
		// stops this loop.
		while(posCurrent.y < posOffScreen.y && isSetToOpen == false)
		{
			float t = (Time.realtimeSinceStartup - startTime) / transitionTime;
			yPos = Mathf.SmoothStep(posOnScreen.y, posOffScreen.y, t);

			posCurrent = new Vector3(0.0f, yPos, 0.0f);

			if(t >= 1.0f)
			{
				posCurrent = new Vector3(0.0f, posOffScreen.y, 0.0f);
			}

			rectTransform.anchoredPosition = posCurrent;

			yield return null;
		}

		yield return new WaitForSeconds(0.75f);

		// After a 0.75 s pause, control returns to GameScreen and the board hides itself.
		GameScreen.Instance.ReturnFromResults(isEnteringGarage);
		gameObject.SetActive(false);
	}


	// Social Buttons

	protected void Rank()
	{
		StartCoroutine(RankSelected());
	}
	/// <summary>
	/// Shows the leaderboard when logged in and otherwise starts a login, then restores results
	/// mode after the 0.3 s press delay.
	/// </summary>
	IEnumerator RankSelected()
	{
		PlayerControls.Instance.SetGameState(PlayerControls.GameState.None);
		PlaySound(audioMonitorSelect);
		StartCoroutine(Bounce(RankMonitor, 0.16f, 0.1f));
		yield return new WaitForSeconds(0.3f);
		if(GameController.Instance.IsSocialLoggedIn)
		{
			GameController.Instance.SocialShowLeaderboard(GameScreen.Instance.scoreType);
		}
		else
		{
			GameController.Instance.SocialLogin();
		}
		PlayerControls.Instance.SetGameState(PlayerControls.GameState.Results);
	}

	public void Share(bool isTwitter)
	{
		// The first call per showing posts this round's score. Later calls do nothing until
		// ShowBoard resets the flag.
		if(isSharable == true)
		{
			isSharable = false;
			GameController.Instance.SocialPost(scoreToSet, isTwitter);
		}
	}
	#endregion
	#region Special Thanks

	/// <summary>
	/// Credits the controller at once, while the board's supply digits catch up after a one-second
	/// delay.
	/// </summary>
	public void AddSupply(int supplyToAdd)
	{
		StartCoroutine(AddSupplyToResultBoard(supplyToAdd));

		GameController.Instance.SupplyChange(supplyToAdd, true);
	}

	IEnumerator AddSupplyToResultBoard(int supplyToAdd)
	{
		yield return new WaitForSeconds(1f);

		// Starts from whatever the display shows after the wait, so it builds on any count already
		// finished by then.
		int supplyAtStart = supplyCurrent;

		supplyToSet = supplyCurrent + supplyToAdd;

		// Counting to supply amount
		float startTime = Time.realtimeSinceStartup;
		// Same uncapped square-root pacing as the doubler: 200 takes 1 s.
		float timeToSpend = Mathf.Sqrt(supplyToAdd * 0.005f);
		float supplyCurrentFloat = 0;

		bool isCountFinished = false;

		while(isCountFinished == false)
		{
			float t = (Time.realtimeSinceStartup - startTime) / timeToSpend;
			supplyCurrentFloat = Mathf.Lerp(supplyAtStart, supplyToSet, t);

			if(t >= 1.0f)
			{
				supplyCurrentFloat = supplyToSet;
				isCountFinished = true;
			}

			supplyCurrent = (int)supplyCurrentFloat;

			ChangeSupplyCounter(supplyCurrent);

			yield return null;
		}

		supplyCurrent = supplyToSet;

		ChangeSupplyCounter(supplyCurrent);
	}

	#endregion
	#region Extra

	void PlaySound(AudioClip clip)
	{
		// PlayOneShot lets clips overlap on the shared source instead of cutting each other off.
		audioSource.PlayOneShot(clip);
	}

	#endregion
}
