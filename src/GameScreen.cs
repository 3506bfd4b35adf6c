/*
 * Runs one round of a scrolling tank game from a single persistent object. After a startup fade it
 * either plays a scripted tutorial or blinks a start prompt until a touch starts the round. During
 * play it advances scrolling and distance score each frame. Touches reach ControlStart,
 * ControlContinue and ControlEnd, which raycast the UI layer and route hits to the pedals, boost,
 * aiming, repair buttons or the pre-round menu. A death starts timed countdowns that lead to a
 * repair offer or to the results boards, and GameReset clears round state and then calls the
 * registered reset callbacks. The flags isGameStarted, isPlayerDead and isControlsAvailable decide
 * which input and UI are live, and banner and interstitial ads are started and stopped around
 * these changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameScreen : MonoBehaviour
{
	/// <summary>
	/// Singleton reference assigned in Awake; the rest of the game reaches this component through
	/// it.
	/// </summary>
	public static GameScreen Instance;
	public delegate void GameResetDelegate();
	/// <summary>
	/// Multicast callback built up by GameResetAdd and invoked directly at the end of GameReset, so
	/// at least one method must be registered before the first reset.
	/// </summary>
	private GameResetDelegate gameReset;
	/// <summary>
	/// Enemy types killed while alive this round, in kill order with duplicates kept; cleared in
	/// GameReset and handed to GameController by LogEnemiesKilled.
	/// </summary>
	private List<EnemyType> killedEnemies;
	
	public ScoreType scoreType;
		
	/// <summary>
	/// Seconds before the game state is set and the fade-in starts; Update counts it down normally,
	/// but Tutorial counts it down itself because Update skips that branch while the tutorial runs.
	/// </summary>
	private float startupCountdown = 1.5f;
	private bool isGameStarted = false;
	public bool isPlayerDead = false;
	/// <summary>
	/// Set true by every round start and cleared by the first death, so only the first death in a
	/// round waits for the repair panel.
	/// </summary>
	private bool isPlayerFirstDeath = false;
	/// <summary>
	/// Both countdowns are overwritten in PlayerDied before PlayerDeathCountdowns reads them, so
	/// these initial values are replaced before use.
	/// </summary>
	private float deathCountdown = 8f;
	private float repairCountdown = 2f;
	
	public int scoreThisRound;
	public int supplyThisRound;
	public ScoreDisplay scoreDisplay;
	
	private enum ControlType { Pedals, VirtualStick }
	
	/// <summary>
	/// Counts down once per GameEnd and returns to 3 when an interstitial is shown;
	/// AdInterstitialCount and AdInterstitialShow both read it.
	/// </summary>
	public int playsTillFullScreenAd = 3;
	public int timesPlayedThisSession = 0;
	private bool isInterstitialAdReady = false;
	
	/// <summary>
	/// Distance-score accumulator: scrollSpeed.y is added each frame, and each time the total
	/// reaches zero or below, one point is scored and 5 is added back. With scrollSpeedBase.y = -2
	/// that is one point every 2.5 seconds at any frame rate; it only falls when the y scroll is
	/// negative.
	/// </summary>
	private float distanceTillPoint = 5f;
	private float distanceTillPointCurrent = 5f;
	
	public Vector2 scrollSpeedBase;
	/// <summary>
	/// Per-frame world displacement, scrollSpeedBase times deltaTime, recomputed by Update during
	/// play and by the TutorialGameStart loop; static so that scrolling objects can read it without
	/// a reference.
	/// </summary>
	public static Vector3 scrollSpeed;
	public float mapExitPointBot;
	public float mapExitPointTop;

	public GameObject pauseButton;

	/// <summary>
	/// Timer for the blinking start prompt; Start and GameReset set it to 5 so the first blink
	/// waits 5 seconds.
	/// </summary>
	private float startTextCounter = 0.5f;
	private bool isStartTextShowing = false;
	public AudioSource audioMissionCompleteToast;
	public AudioSource audioPause;
	public AudioSource audioUnPause;
	public AudioSource audioGarageEnter;
	public AudioSource audioLeaderboard;
	
	//gauge
	public Animator animPedalAxis;
	private enum enumPedalAxis { straight, left, right }
	/// <summary>
	/// Remembers which pedal animation trigger was last set, so the triggers fire only when the
	/// direction changes and not on every frame of a held touch.
	/// </summary>
	enumPedalAxis pedalAxis;
	/// <summary>
	/// Delay after a round starts before aiming, the boost gauge and the pedals become usable;
	/// Update counts it down and RepairFinished shortens it to 0.5.
	/// </summary>
	private float timeTillControlsAvailable = 2f;
	public float timeTillControlsAvailableReset = 2f;
	private bool isControlsAvailable = false;
	
	public Animator animatorTankBody;
	public Animator animatorTankTurret;
	
	//controls
	private ControlType controlType;
	public GameObject pedalLeft;
	public GameObject pedalRight;
	private BoxCollider2D colPedalLeft;
	private BoxCollider2D colPedalRight;
	private BoxCollider2D colBoost;
	/// <summary>
	/// Touch ID that currently owns aiming; -1 means no finger is aiming, and only the first finger
	/// to touch the aim area claims it.
	/// </summary>
	private int aimID = -1;
	
	public Collider2D colAimRange;
	public BoxCollider2D colGarageRange;
	public BoxCollider2D colScoreBoardRange;
	public BoxCollider2D colModeRange;
	public BoxCollider2D colRepairYes;
	public BoxCollider2D colRepairNo;
	
	public GameObject boost;
	
	private bool isGameTutorialNeeded = false;
	private bool isTutorialStarted = false;
	private bool isLoadedGameScreen = false;
	private bool isTutorialGameStart = false;
	private bool isTutorialBoosting = false;
	private bool isTutorialTurningLeft = false;
	private bool isTutorialTurningRight = false;
	private bool isTutorialAiming = false;
	
	//awake so it happens before OnEnable
	void Awake()
	{
		// The first instance is kept across scene loads and any later copy destroys itself, so
		// Instance always points at the surviving one.
		if (Instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
	}
	
	// Use this for initialization
	void Start()
	{
		// Screen starts black and is faded in by the startup countdown in Update or Tutorial.
		SceneFadeInOut.Instance.SetBlack();
		startTextCounter = 5f;
		
		isGameTutorialNeeded = GameController.Instance.isGameTutorialNeeded;
		
		killedEnemies = new List<EnemyType>();
		
		colPedalLeft = pedalLeft.GetComponent<BoxCollider2D>();
		colPedalRight = pedalRight.GetComponent<BoxCollider2D>();
		colBoost = boost.GetComponent<BoxCollider2D>();
		
		colAimRange.enabled = false;
		
		// Marks an interstitial as loaded; AdInterstitialShow needs this flag, and
		// AdInterstitialCount clears it before each new request.
		AdMobAndroidManager.interstitialReceivedAdEvent += () =>
		{
			isInterstitialAdReady = true;
		};
	}
	
	/// <summary>
	/// Prepares a fresh round: zeroes the score and supply and pushes them to the display, restarts
	/// the control delay, resets the tank, scoreboard and garage, and starts a banner. Called on
	/// the first Update and when returning from the store for any reason other than repair. The
	/// pause button sits 52 units lower while ads are enabled.
	/// </summary>
	public void LoadedGameScreen()
	{
		isLoadedGameScreen = true;
		
		scoreThisRound = 0;
		supplyThisRound = 0;
		
		ScoreUpdate();
		SupplyUpdate();
		
		timeTillControlsAvailable = timeTillControlsAvailableReset;
		
		PlayerTank.Instance.ApplyUnlocks();
		PlayerTank.Instance.Reset();
		ScoreBoard.Instance.Reset();
		Garage.Instance.Reset();
		
		AdBannerStart();
		
		//set pause button pos
		if(PlayerUnlocks.Instance.isAds == true)
		{
			pauseButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-33f, -134f, 0f);
		}
		else
		{
			pauseButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-33f, -82f, 0f);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		// Runs once, on the first frame after Start, so the other singletons used by
		// LoadedGameScreen have finished their own Start.
		if(isLoadedGameScreen == false)
		{
			LoadedGameScreen();
		}
		
		if(isGameTutorialNeeded == true)
		{
			// isTutorialStarted keeps the coroutine from being started again on later frames; the
			// tutorial then drives the whole screen until it clears isGameTutorialNeeded.
			if(isTutorialStarted == false)
			{
				isTutorialStarted = true;
				AdBannerStop();
				StartCoroutine(Tutorial());
			}
		}
		else if(isGameTutorialNeeded == false)
		{
			if(startupCountdown > 0)
			{
				startupCountdown -= Time.deltaTime;
				
				if(startupCountdown <= 0)
				{
					PlayerControls.Instance.SetGameState(PlayerControls.GameState.GameScreen);
					
					SceneFadeInOut.Instance.FadeToClear(1f);
				}
			}
			
			if(isGameStarted == true)
			{
				// Controls stay hidden until the delay runs out. In NoTurn mode the pedals are
				// never shown, though the gauge and aiming still turn on.
				if(isControlsAvailable == false)
				{
					timeTillControlsAvailable -= Time.deltaTime;
					
					if(timeTillControlsAvailable <= 0)
					{
						isControlsAvailable = true;
						
						colAimRange.enabled = true;
						
						BoostMeter.Instance.ShowGauge();
						
						if(scoreType != ScoreType.NoTurn)
						{
							TankPedals.Instance.ShowPedals();
						}
					}
				}
				
				scrollSpeed = scrollSpeedBase * Time.deltaTime;
				
				//score for surviving
				distanceTillPointCurrent += scrollSpeed.y;
				if(distanceTillPointCurrent <= 0)
				{
					distanceTillPointCurrent += distanceTillPoint;
					ScoreAddDistance(1);
				}
			}
			else if(isGameStarted == false)
			{
				//do nothing but wait for user to touch to start
				
				startTextCounter -= Time.deltaTime;
				// Blink cycle: showing the prompt adds 1.5 seconds and hiding it adds 1, so the
				// text is visible for 1.5 s and hidden for 1 s until a touch starts the round.
				if(startTextCounter <= 0)
				{
					if(isStartTextShowing == true)
					{
						TutorialText.Instance.HideText();
						
						startTextCounter ++;
					}
					else
					{
						TutorialText.Instance.ShowText(TutorialText.TutText.start);
						
						startTextCounter += 1.5f;
					}
					
					isStartTextShowing = !isStartTextShowing;
				}
			}
		}
	}
	
	/// <summary>
	/// Scripted demonstration driven by fixed waits. It moves the hand through the mode button,
	/// garage, leaderboard and start, then boost, pedals and two aiming passes, and finally saves
	/// that the tutorial is done and switches to normal play. Because WaitForSeconds uses scaled
	/// time, pausing stretches the script.
	/// </summary>
	private IEnumerator Tutorial()
	{
		//wait to load start game screen
		while(startupCountdown > 0)
		{
			startupCountdown -= Time.deltaTime;
			
			if(startupCountdown <= 0)
			{
				PlayerControls.Instance.SetGameState(PlayerControls.GameState.TutorialGameScreen);
				
				SceneFadeInOut.Instance.FadeToClear(1f);
			}
			yield return null;
		}
		
		//wait to end game screen
		yield return new WaitForSeconds(1.5f);
		
		//show hand to touch, wait, touch
		TutorialHand.Instance.FadeIn(new Vector3(0f, 0f, 0f));
		
		yield return new WaitForSeconds(0.75f);
		
		TutorialHand.Instance.MoveFinger(new Vector3(0f, -4.86f, 0f), 0.75f);
		
		yield return new WaitForSeconds(1f);
		
		//modes
		TutorialText.Instance.ShowText(TutorialText.TutText.gameModes);
		
		yield return new WaitForSeconds(1.25f);
		
		TutorialHand.Instance.SetAnimation("handClick");
		
		yield return new WaitForSeconds(0.15f);
		
		// Three mode changes cycle Normal to NoTurn to NoFire and back, so the tutorial leaves the
		// starting mode unchanged.
		StartCoroutine(ChangeMode());
		
		yield return new WaitForSeconds(1.25f);
		
		TutorialHand.Instance.SetAnimation("handClick");
		
		yield return new WaitForSeconds(0.15f);
		
		StartCoroutine(ChangeMode());
		
		yield return new WaitForSeconds(1.25f);
		
		TutorialHand.Instance.SetAnimation("handClick");
		
		yield return new WaitForSeconds(0.15f);
		
		StartCoroutine(ChangeMode());
		
		yield return new WaitForSeconds(1f);
		
		TutorialText.Instance.HideText();
		
		yield return new WaitForSeconds(0.75f);
		
		//garage
		TutorialHand.Instance.MoveFinger(new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0.5f, 0f)).x - 0.7f, -3.22f, 0f), 0.75f);
		
		yield return new WaitForSeconds(1f);
		
		TutorialText.Instance.ShowText(TutorialText.TutText.garage);
		
		yield return new WaitForSeconds(1f);
		
		TutorialHand.Instance.SetAnimation("handClick");
		
		yield return new WaitForSeconds(0.15f);
		
		audioGarageEnter.Play();
		
		// Only the garage selection animation plays; LoadGarage is not started here, so the
		// tutorial stays on this screen.
		Garage.Instance.MonitorsSelected();
		
		//enter garge
		yield return new WaitForSeconds(3f);
		
		Garage.Instance.StartAttract();
		
		TutorialText.Instance.HideText();
		
		yield return new WaitForSeconds(0.75f);
		
		//leaderboard
		TutorialHand.Instance.MoveFinger(new Vector3(-Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0.5f, 0f)).x + 1.05f, -3.8f, 0f), 0.75f);
		
		yield return new WaitForSeconds(1f);
		
		TutorialText.Instance.ShowText(TutorialText.TutText.leaderboard);
		
		yield return new WaitForSeconds(1f);
		
		TutorialHand.Instance.SetAnimation("handClick");
		
		yield return new WaitForSeconds(0.15f);
		
		audioLeaderboard.Play();
		
		//enter leaderboard
		yield return new WaitForSeconds(3f);
		
		TutorialText.Instance.HideText();
		
		yield return new WaitForSeconds(0.75f);
		
		//start
		TutorialHand.Instance.MoveFinger(new Vector3(0f, 0f, 0f), 0.75f);
		
		yield return new WaitForSeconds(1f);
		
		TutorialText.Instance.ShowText(TutorialText.TutText.start);
		
		yield return new WaitForSeconds(1f);
		
		TutorialHand.Instance.SetAnimation("handClick");
		
		yield return new WaitForSeconds(0.15f);
		
		// Same engine and animator start as GameStart, but isGameStarted stays false so Update
		// neither scrolls nor scores; TutorialGameStart takes over scrolling.
		PlayerTank.Instance.StartEngine();
		isPlayerFirstDeath = true;
		
		animatorTankBody.ResetTrigger("turnOff");
		animatorTankBody.SetTrigger("turnOn");
		
		animatorTankTurret.ResetTrigger("turnOff");
		animatorTankTurret.SetTrigger("turnOn");
		
		MusicPlayer.Instance.StartLevelMusic();
		
		// Runs alongside this script and each frame reads the isTutorial flags that the steps
		// below switch on and off.
		StartCoroutine(TutorialGameStart());
		
		yield return new WaitForSeconds(1f);
		
		//boost
		TutorialText.Instance.HideText();
		
		yield return new WaitForSeconds(0.75f);
		
		BoostMeter.Instance.ShowGauge();
		
		yield return new WaitForSeconds(0.35f);
		
		TutorialHand.Instance.MoveFinger(new Vector3(-Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0.5f, 0f)).x + 1f, -3.15f, 0f), 0.75f);
		
		yield return new WaitForSeconds(1f);
		
		TutorialText.Instance.ShowText(TutorialText.TutText.boost);
		
		yield return new WaitForSeconds(1f);
		
		TutorialHand.Instance.SetAnimation("handDown");
		
		yield return new WaitForSeconds(0.15f);
		
		// Boost is applied every frame for the roughly 0.85 seconds this flag stays true.
		isTutorialBoosting = true;
		
		yield return new WaitForSeconds(0.85f);
		
		TutorialHand.Instance.SetAnimation("handUp");
		
		isTutorialBoosting = false;
		
		yield return new WaitForSeconds(1f);
		
		//pedals
		TutorialText.Instance.HideText();
		
		yield return new WaitForSeconds(0.75f);
		
		TankPedals.Instance.ShowPedals();
		
		BoostMeter.Instance.PlayAudioOnScreen();
		
		yield return new WaitForSeconds(0.35f);
		
		TutorialHand.Instance.MoveFinger(new Vector3(-Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0.5f, 0f)).x + 0.61f, -4.6f, 0f), 0.5f);
		
		yield return new WaitForSeconds(0.75f);
		
		TutorialText.Instance.ShowText(TutorialText.TutText.turn);
		
		yield return new WaitForSeconds(1.25f);
		
		TutorialHand.Instance.SetAnimation("handDown");
		
		yield return new WaitForSeconds(0.15f);
		
		isTutorialTurningLeft = true;
		
		yield return new WaitForSeconds(0.5f);
		
		TutorialHand.Instance.SetAnimation("handUp");
		
		isTutorialTurningLeft = false;
		
		yield return new WaitForSeconds(0.5f);
		
		TutorialHand.Instance.MoveFinger(new Vector3(-Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0.5f, 0f)).x + 1.75f, -4.6f, 0f), 0.25f);
		
		yield return new WaitForSeconds(0.5f);
		
		TutorialHand.Instance.SetAnimation("handDown");
		
		yield return new WaitForSeconds(0.15f);
		
		isTutorialTurningRight = true;
		
		yield return new WaitForSeconds(1f);
		
		TutorialHand.Instance.SetAnimation("handUp");
		
		isTutorialTurningRight = false;
		
		yield return new WaitForSeconds(0.5f);
		
		TutorialHand.Instance.MoveFinger(new Vector3(-Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0.5f, 0f)).x + 0.61f, -4.6f, 0f), 0.25f);
		
		yield return new WaitForSeconds(0.5f);
		
		TutorialHand.Instance.SetAnimation("handDown");
		
		yield return new WaitForSeconds(0.15f);
		
		isTutorialTurningLeft = true;
		
		yield return new WaitForSeconds(1f);
		
		TutorialHand.Instance.SetAnimation("handUp");
		
		isTutorialTurningLeft = false;
		
		yield return new WaitForSeconds(0.5f);
		
		TutorialHand.Instance.MoveFinger(new Vector3(-Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0.5f, 0f)).x + 1.75f, -4.6f, 0f), 0.25f);
		
		yield return new WaitForSeconds(0.5f);
		
		TutorialHand.Instance.SetAnimation("handDown");
		
		yield return new WaitForSeconds(0.15f);
		
		isTutorialTurningRight = true;
		
		yield return new WaitForSeconds(0.5f);
		
		TutorialHand.Instance.SetAnimation("handUp");
		
		isTutorialTurningRight = false;
		
		yield return new WaitForSeconds(1f);
		
		//aiming
		TutorialText.Instance.HideText();
		
		yield return new WaitForSeconds(0.75f);
		
		TutorialText.Instance.ShowText(TutorialText.TutText.dragDown);
		
		yield return new WaitForSeconds(0.25f);
		
		TutorialHand.Instance.MoveFinger(new Vector3(1.45f, -1.4f, 0f), 0.75f);
		
		yield return new WaitForSeconds(1f);
		
		TutorialHand.Instance.SetAnimation("handDown");
		
		yield return new WaitForSeconds(0.15f);
		
		isTutorialAiming = true;
		
		// The hand position is fed to the aim controls as a pretend touch with ID 10;
		// TutorialGameStart keeps updating it while isTutorialAiming is true.
		PullArrowControls.Instance.ControlStart(TutorialHand.Instance.GetPos, 10);
		
		yield return new WaitForSeconds(0.25f);
		
		TutorialHand.Instance.MoveFinger(new Vector3(1.45f, -2.8f, 0f), 1f);
		
		yield return new WaitForSeconds(1.25f);
		
		TutorialText.Instance.HideText();
		
		yield return new WaitForSeconds(0.35f);
		
		TutorialText.Instance.ShowText(TutorialText.TutText.sideToSide);
		
		yield return new WaitForSeconds(0.75f);
		
		TutorialHand.Instance.MoveFinger(new Vector3(0f, -2.8f, 0f), 1f);
		
		yield return new WaitForSeconds(1.25f);
		
		TutorialHand.Instance.MoveFinger(new Vector3(2.9f, -2.8f, 0f), 2f);
		
		yield return new WaitForSeconds(2.25f);
		
		TutorialText.Instance.HideText();
		
		yield return new WaitForSeconds(0.35f);
		
		TutorialText.Instance.ShowText(TutorialText.TutText.fire);
		
		yield return new WaitForSeconds(1f);
		
		TutorialHand.Instance.SetAnimation("handUp");
		
		PullArrowControls.Instance.ControlEnd(TutorialHand.Instance.GetPos, 10);
		
		isTutorialAiming = false;
		
		yield return new WaitForSeconds(0.5f);
		
		//bad shooting
		TutorialText.Instance.HideText();
		
		yield return new WaitForSeconds(0.5f);
		
		TutorialText.Instance.ShowText(TutorialText.TutText.dragDown);
		
		yield return new WaitForSeconds(0.25f);
		
		TutorialHand.Instance.MoveFinger(new Vector3(1.45f, -1.4f, 0f), 0.75f);
		
		yield return new WaitForSeconds(1.5f);
		
		TutorialHand.Instance.SetAnimation("handDown");
		
		yield return new WaitForSeconds(0.15f);
		
		isTutorialAiming = true;
		
		PullArrowControls.Instance.ControlStart(TutorialHand.Instance.GetPos, 10);
		
		yield return new WaitForSeconds(0.25f);
		
		TutorialHand.Instance.MoveFinger(new Vector3(1.45f, -2.8f, 0f), 1f);
		
		yield return new WaitForSeconds(1.25f);
		
		TutorialText.Instance.HideText();
		
		yield return new WaitForSeconds(0.35f);
		
		TutorialText.Instance.ShowText(TutorialText.TutText.sideToSide);
		
		yield return new WaitForSeconds(0.75f);
		
		TutorialHand.Instance.MoveFinger(new Vector3(2.9f, -2.8f, 0f), 1f);
		
		yield return new WaitForSeconds(1.25f);
		
		TutorialHand.Instance.MoveFinger(new Vector3(0f, -2.8f, 0f), 2f);
		
		yield return new WaitForSeconds(2.25f);
		
		TutorialText.Instance.HideText();
		
		yield return new WaitForSeconds(0.35f);
		
		TutorialText.Instance.ShowText(TutorialText.TutText.fire);
		
		yield return new WaitForSeconds(1f);
		
		TutorialHand.Instance.SetAnimation("handUp");
		
		PullArrowControls.Instance.ControlEnd(TutorialHand.Instance.GetPos, 10);
		
		isTutorialAiming = false;
		
		yield return new WaitForSeconds(0.5f);
		
		//good luck!
		TutorialText.Instance.HideText();
		
		yield return new WaitForSeconds(0.75f);
		
		TutorialHand.Instance.FadeOut();
		
		yield return new WaitForSeconds(0.5f);
		
		TutorialText.Instance.ShowText(TutorialText.TutText.goodLuck);
		
		yield return new WaitForSeconds(1.5f);
		
		TutorialText.Instance.HideText();
		
		//start game for real
		GameController.Instance.isGameTutorialNeeded = false;
		GameController.Instance.SaveData();
		
		// Ends the TutorialGameStart loop on its next frame, before normal Update scrolling takes
		// over.
		isTutorialGameStart = false;
		
		isGameTutorialNeeded = false;
		
		// Skips the usual controls delay because the tutorial has already shown the gauge and
		// pedals.
		isControlsAvailable = true;
		PlayerControls.Instance.SetGameState(PlayerControls.GameState.GameScreen);
		
		isGameStarted = true;
		colAimRange.enabled = true;
		
		BGManager.Instance.RoundStart();
		
		AdBannerStop();
	}
	
	private IEnumerator TutorialGameStart()
	{
		isTutorialGameStart = true;
		
		while(isTutorialGameStart)
		{
			scrollSpeed = scrollSpeedBase * Time.deltaTime;
			
			if(isTutorialBoosting == true)
			{
				PlayerTank.Instance.Boost();
			}
			
			if(isTutorialTurningLeft == true)
			{
				PlayerTank.Instance.Turn(true);
				
				if(pedalAxis != enumPedalAxis.left)
					{
					pedalAxis = enumPedalAxis.left;
					animPedalAxis.ResetTrigger("turnStraight");
					animPedalAxis.ResetTrigger("turnRight");
					animPedalAxis.SetTrigger("turnLeft");
				}
				// The pressed pedal shrinks to 95 and the other grows to 105; 100 is the resting
				// scale.
				pedalLeft.transform.localScale = new Vector3(95f, 95f, 95f);
				pedalRight.transform.localScale = new Vector3(105f, 105f, 105f);
			}
			else if(isTutorialTurningRight == true)
			{
				PlayerTank.Instance.Turn(false);
				
				if(pedalAxis != enumPedalAxis.right)
				{
					pedalAxis = enumPedalAxis.right;
					animPedalAxis.ResetTrigger("turnStraight");
					animPedalAxis.ResetTrigger("turnLeft");
					animPedalAxis.SetTrigger("turnRight");
				}
				pedalLeft.transform.localScale = new Vector3(105f, 105f, 105f);
				pedalRight.transform.localScale = new Vector3(95f, 95f, 95f);
			}
			else
			{
				if(pedalAxis != enumPedalAxis.straight)
				{
					pedalAxis = enumPedalAxis.straight;
					animPedalAxis.ResetTrigger("turnRight");
					animPedalAxis.ResetTrigger("turnLeft");
					animPedalAxis.SetTrigger("turnStraight");
				}
				
				pedalLeft.transform.localScale = new Vector3(100f, 100f, 100f);
				pedalRight.transform.localScale = new Vector3(100f, 100f, 100f);
			}
			
			if(isTutorialAiming == true)
			{
				PullArrowControls.Instance.ControlContinue(TutorialHand.Instance.GetPos, 10);
			}
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Reactivates the screen after the store. Returning from repair keeps the round and hands back
	/// to the repair panel; any other return resets the round through LoadedGameScreen and asks for
	/// a review. aimID is cleared because touches from before leaving no longer exist.
	/// </summary>
	public void EnteringGameScreenFromStore(bool isFromRepair)
	{
		gameObject.SetActive(true);
		AdBannerStart();
		
		if(isFromRepair == true)
		{
			PlayerTank.Instance.ApplyUnlocks();
			RepairPanel.Instance.ReturnFromStore();
		}
		else
		{
			GameController.Instance.SocialReviewRequest();
			
			LoadedGameScreen();
		}
		
		SceneFadeInOut.Instance.FadeToClear(0.5f);
		
		PlayerControls.Instance.SetGameState(PlayerControls.GameState.GameScreen);
		
		aimID = -1;
	}
	
	public void ExitingGameScreen()
	{
		//reset control states
		aimID = -1;
		
		gameObject.SetActive(false);
	}
	
	private IEnumerator ExitingGameScreenDelay()
	{
		yield return new WaitForSeconds(1.5f);
		
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Handles a new touch. The zero-direction raycast returns every UI-layer collider under the
	/// point, and each hit is routed by state: pause at any time, then pedals, boost or aim while
	/// alive, repair buttons while dead, and garage, mode or leaderboard before a round. The menu
	/// hits return at once, so a touch anywhere else before a round starts the game.
	/// </summary>
	public void ControlStart(Vector3 pos, int ID)
	{
		int layerMask = 1 << 5;	//ui
		RaycastHit2D[] hits = Physics2D.RaycastAll(pos, Vector2.zero, 100f, layerMask);
		
		bool isPause = false;
		bool isAim = false;
		
		for(int a = 0; a < hits.Length; a ++)
		{
			//pause
			if(hits[a].collider == pauseButton.GetComponent<Collider2D>())
			{
				GamePause();
				
				isPause = true;
			}
			else if(isGameStarted == true)
			{
				//touch if player didnt die
				if(isPlayerDead == false)
				{
					if(hits[a].collider == colPedalLeft)
					{
						PlayerTank.Instance.Turn(true);
					}
					else if(hits[a].collider == colPedalRight)
					{
						PlayerTank.Instance.Turn(false);
					}
					else if(hits[a].collider == colBoost)
					{
						PlayerTank.Instance.Boost();
					}
					else if(hits[a].collider == colAimRange)
					{
						// Only the first finger on the aim area claims it; a second finger there
						// is ignored while aimID is held.
						if(aimID == -1)
						{
							aimID = ID;
							
							isAim = true;
						}
					}
				}
				else
				{
					//repair panel
					if(hits[a].collider == colRepairYes)
					{
						RepairPanel.Instance.RepairApprove();
					}
					else if(hits[a].collider == colRepairNo)
					{
						RepairPanel.Instance.RepairCancel();
					}
				}
			}
			//start game. touch if game is over
			else if(isGameStarted == false)
			{
				if(hits[a].collider == colGarageRange)
				{
					audioGarageEnter.Play();
					
					Garage.Instance.MonitorsSelected();
					
					StartCoroutine(LoadGarage(1.5f, false));
					
					return;
				}
				
				if(hits[a].collider == colModeRange)
				{
					StartCoroutine(ChangeMode());
					
					return;
				}
				
				if(hits[a].collider == colScoreBoardRange)
				{
					StartCoroutine(LoadLeaderboard());
					
					return;
				}
			}
		}
		
		// A pause touch before the round does not start it; during play, aiming begins only for
		// the finger that claimed aimID in the loop.
		if(isGameStarted == false && isPause == false)
		{
			GameStart();
		}
		else
		{
			if(isAim == true)
			{
				//start aim if it did not hit a option between pedals
				PullArrowControls.Instance.ControlStart(pos, aimID);
			}
		}
	}
	
	/// <summary>
	/// Handles a held or dragged touch. Nothing responds while dead; only the finger that owns
	/// aimID moves the aim. The pedals and boost react on every frame a finger is over them, so
	/// sliding onto a pedal turns without a fresh press.
	/// </summary>
	public void ControlContinue(Vector3 pos, int ID)
	{
		if(isPlayerDead == true)
		{
			return;
		}
		
		//continue aim
		if(ID == aimID)
		{
			PullArrowControls.Instance.ControlContinue(pos, ID);
		}	
		
		int layerMask = 1 << 5;	//ui
		RaycastHit2D[] hits = Physics2D.RaycastAll(pos, Vector2.zero, 100f, layerMask);
		
		for(int a = 0; a < hits.Length; a ++)
		{
			//touching pedals ( no mouse down/up like touch, a drag input to add control scropt )
			if(hits[a].collider == colPedalLeft)
			{
				PlayerTank.Instance.Turn(true);
				
				if(pedalAxis != enumPedalAxis.left)
				{
					pedalAxis = enumPedalAxis.left;
					animPedalAxis.ResetTrigger("turnStraight");
					animPedalAxis.ResetTrigger("turnRight");
					animPedalAxis.SetTrigger("turnLeft");
				}
				pedalLeft.transform.localScale = new Vector3(95f, 95f, 95f);
				pedalRight.transform.localScale = new Vector3(105f, 105f, 105f);
			}
			else if(hits[a].collider == colPedalRight)
			{
				PlayerTank.Instance.Turn(false);
				
				if(pedalAxis != enumPedalAxis.right)
				{
					pedalAxis = enumPedalAxis.right;
					animPedalAxis.ResetTrigger("turnStraight");
					animPedalAxis.ResetTrigger("turnLeft");
					animPedalAxis.SetTrigger("turnRight");
				}
				pedalLeft.transform.localScale = new Vector3(105f, 105f, 105f);
				pedalRight.transform.localScale = new Vector3(95f, 95f, 95f);
			}
			else if(hits[a].collider == colBoost)
			{
				PlayerTank.Instance.Boost();
			}
		}
	}
	
	/// <summary>
	/// Releasing the aiming finger fires through PullArrowControls and frees aimID; releasing any
	/// other finger returns the pedals to straight, wherever it was lifted.
	/// </summary>
	public void ControlEnd(Vector3 pos, int ID)
	{
		//end aim, reset touch id
		if(ID == aimID )
		{
			PullArrowControls.Instance.ControlEnd(pos, ID);
			aimID = -1;
		}
		else
		//reset pedals if you release on them
		{
			if(pedalAxis != enumPedalAxis.straight)
			{
				pedalAxis = enumPedalAxis.straight;
				animPedalAxis.ResetTrigger("turnRight");
				animPedalAxis.ResetTrigger("turnLeft");
				animPedalAxis.SetTrigger("turnStraight");
			}
			pedalLeft.transform.localScale = new Vector3(100f, 100f, 100f);
			pedalRight.transform.localScale = new Vector3(100f, 100f, 100f);
		}
	}
	
	public void GameResetAdd(GameResetDelegate gameResetMethod)
	{
		gameReset += gameResetMethod;
	}
	
	/// <summary>
	/// Prepares to play again. isGameStarted is cleared before GameUnPause so that unpausing does
	/// not re-show controls or stop the banner. Plays are counted and a ready interstitial may
	/// show. The registered callbacks run last, so they see the zeroed score and supply.
	/// </summary>
	public void GameReset()
	{
		//to play the game again
		isPlayerDead = false;
		isGameStarted = false;
		
		GameUnPause();
		
		aimID = -1;
		
		ScoreReset();
		SupplyReset();
		
		killedEnemies.Clear();
		
		PullArrowControls.Instance.AimEnd();
		
		startTextCounter = 5f;
		TutorialText.Instance.HideText();
		
		timeTillControlsAvailable = timeTillControlsAvailableReset;
		isControlsAvailable = false;
		
		timesPlayedThisSession ++;

		AdInterstitialShow();
		
		//set puause button pos
		if(PlayerUnlocks.Instance.isAds == true)
		{
			pauseButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-33f, -134f, 0f);
		}
		else
		{
			pauseButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-33f, -82f, 0f);
		}
		
		gameReset();
	}
	
	/// <summary>
	/// Starts a round from the menu: removes the banner, starts the engine and the on animations,
	/// hides the blinking prompt and starts music and background. The controls delay in Update then
	/// runs before the controls are usable.
	/// </summary>
	private void GameStart()
	{
		AdBannerStop();
		
		PlayerTank.Instance.StartEngine();
		isPlayerFirstDeath = true;
		
		animatorTankBody.ResetTrigger("turnOff");
		animatorTankBody.SetTrigger("turnOn");
		
		animatorTankTurret.ResetTrigger("turnOff");
		animatorTankTurret.SetTrigger("turnOn");
		
		startTextCounter = 3f;
		
		if(isStartTextShowing == true)
		{
			TutorialText.Instance.HideText();
			isStartTextShowing = false;
		}
		
		isGameStarted = true;
		
		MusicPlayer.Instance.StartLevelMusic();
		
		BGManager.Instance.RoundStart();
		
		pedalLeft.transform.localScale = new Vector3(100f, 100f, 100f);
		pedalRight.transform.localScale = new Vector3(100f, 100f, 100f);
	}
	
	/// <summary>
	/// Moves input to the results state, shows the results and mission boards, and advances the
	/// interstitial counter.
	/// </summary>
	public void GameEnd()
	{
		PlayerControls.Instance.SetGameState(PlayerControls.GameState.Results);
		
		ResultBoard.Instance.ShowBoard();
		MissionBoard.Instance.ShowBoard();
		
		AdInterstitialCount();
	}
	
	//ads
	private void AdBannerStart()
	{
		if(PlayerUnlocks.Instance.isAds == true)
		{
			AdMobAndroid.createBanner("YOUR_ADMOB_BANNER_UNIT_ID", AdMobAndroidAd.smartBanner, AdMobAdPlacement.TopCenter);
		}
	}
	
	public void AdBannerStop()
	{
		AdMobAndroid.destroyBanner();
	}
	
	/// <summary>
	/// Counter trace from 3: the first GameEnd leaves 2, the second leaves 1 and requests an ad,
	/// and the third leaves 0, clears the ready flag and requests again. The next GameReset can
	/// then show the ad if it has loaded.
	/// </summary>
	private void AdInterstitialCount()
	{
		playsTillFullScreenAd --;
		
		if(playsTillFullScreenAd <= 1)
		{
			isInterstitialAdReady = false;
			
			AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
		}
	}
	
	/// <summary>
	/// Needs ads enabled, a loaded ad and the counter at zero or below; showing it restarts the
	/// count at 3.
	/// </summary>
	private void AdInterstitialShow()
	{
		//if the ad is ready and it has been played 3 times, show it!
		if(PlayerUnlocks.Instance.isAds == true && isInterstitialAdReady == true && playsTillFullScreenAd <= 0)
		{
			AdMobAndroid.displayInterstital();
			
			playsTillFullScreenAd = 3;
		}
	}
	
	public void PlayGarageSound()
	{
		audioGarageEnter.Play();
	}
	
	/// <summary>
	/// Blocks input with GameState.None and re-arms the start prompt for the next visit. From the
	/// menu it waits 1 s and fades to black; from results the screen is already black from
	/// ReturnFromResults, so only waitTime passes before the store loads.
	/// </summary>
	private IEnumerator LoadGarage(float waitTime, bool isEnteringFromResults)
	{
		AdBannerStop();
		
		PlayerControls.Instance.SetGameState(PlayerControls.GameState.None);
		
		//start game for next time
		startTextCounter = 5f;
		
		if(isStartTextShowing == true)
		{
			TutorialText.Instance.HideText();
		}
		
		if(isEnteringFromResults == false)
		{
			yield return new WaitForSeconds(1f);
			
			SceneFadeInOut.Instance.FadeToBlack(0f, 0.5f, 1f);
		}
		
		yield return new WaitForSeconds(waitTime);
		
		LoadingScreen.Instance.StartLoadStore();
	}
	
	/// <summary>
	/// Blocks input for half a second while the mode cycles Normal to NoTurn to NoFire to Normal,
	/// then restores whatever state was active before, so the tutorial keeps its own state.
	/// </summary>
	private IEnumerator ChangeMode()
	{
		PlayerControls.GameState prevState = PlayerControls.Instance.GetGameState;
		
		PlayerControls.Instance.SetGameState(PlayerControls.GameState.None);
		
		//change mode
		switch (scoreType)
		{
		case ScoreType.Normal:
		
			scoreType = ScoreType.NoTurn;
			
			break;
			
		case ScoreType.NoTurn:
		
			scoreType = ScoreType.NoFire;
			
			break;
			
		case ScoreType.NoFire:
		
			scoreType = ScoreType.Normal;
			
			break;
		}
		
		ModeSelect.Instance.SetScoreType(scoreType);
		
		yield return new WaitForSeconds(0.5f);
		
		PlayerControls.Instance.SetGameState(prevState);
	}
	
	/// <summary>
	/// Input is blocked for the one-second sound delay, then the leaderboard for the current mode
	/// opens and input returns to the game screen.
	/// </summary>
	private IEnumerator LoadLeaderboard()
	{
		PlayerControls.Instance.SetGameState(PlayerControls.GameState.None);
		
		audioLeaderboard.Play();
		
		yield return new WaitForSeconds(1f);
		
		GameController.Instance.SocialShowLeaderboard(scoreType);
		
		PlayerControls.Instance.SetGameState(PlayerControls.GameState.GameScreen);
	}
	
	/// <summary>
	/// Resets the round behind a black screen, then either loads the garage after 0.25 s or fades
	/// back into the menu with input on the game screen.
	/// </summary>
	public void ReturnFromResults(bool isEnteringGarage)
	{
		SceneFadeInOut.Instance.SetBlack();
		
		GameReset();
		
		if(isEnteringGarage == true)
		{
			StartCoroutine(LoadGarage(0.25f, true));
		}
		else
		{
			SceneFadeInOut.Instance.FadeToClear(0.5f);
			
			PlayerControls.Instance.SetGameState(PlayerControls.GameState.GameScreen);
		}
	}
	
	/// <summary>
	/// Setting timeScale to 0 freezes every deltaTime countdown and WaitForSeconds wait here. The
	/// gauge and pedals are hidden only if they were showing, and a banner runs only while a round
	/// is in progress.
	/// </summary>
	public void GamePause()
	{
		Time.timeScale = 0;
		
		//hide texts
		if(isStartTextShowing == true)
		{
			TutorialText.Instance.HideText();
		}
		
		PlayerControls.Instance.SetGameState(PlayerControls.GameState.PauseMenu);
		
		PauseMenu.Instance.Spawn();
		
		Instance.audioPause.Play();
		
		pauseButton.SetActive(false);
		
		if(isGameStarted == true && isControlsAvailable == true)
		{
			BoostMeter.Instance.HideGauge();
			TankPedals.Instance.HidePedals();
		}
		
		if(isGameStarted == true)
		{
			AdBannerStart();
		}
	}
	
	public void GameUnPause()
	{
		PlayerControls.Instance.SetGameState(PlayerControls.GameState.GameScreen);
		
		Time.timeScale = 1;
		
		Instance.audioUnPause.Play();
		
		pauseButton.SetActive(true);
		
		// A dead tank keeps its controls hidden and its banner; during the controls delay only the
		// banner that GamePause started is removed.
		if(isGameStarted == true && isPlayerDead == false)
		{
			if(isControlsAvailable == true)
			{
				BoostMeter.Instance.ShowGauge();
				TankPedals.Instance.ShowPedals();
			}
			AdBannerStop();
		}
	}

	/// <summary>
	/// Stops the tank, hides the controls and turns off aiming. The first death of a round waits
	/// 0.5 s plus 1.5 s and then offers repair; later deaths set repairCountdown to 0, so they wait
	/// 0.5 s plus about 2.5 s and go to results.
	/// </summary>
	public void PlayerDied()
	{
		AdBannerStart();
		
		isPlayerDead = true;
		
		animatorTankBody.ResetTrigger("turnOn");
		animatorTankBody.SetTrigger("turnOff");
		
		animatorTankTurret.ResetTrigger("turnOn");
		animatorTankTurret.SetTrigger("turnOff");
		
		MusicPlayer.Instance.PlayerDeath();
		
		BoostMeter.Instance.HideGauge();
		
		TankPedals.Instance.HidePedals();
		
		colAimRange.enabled = false;
		
		if(isPlayerFirstDeath == true)
		{
			isPlayerFirstDeath = false;
			
			deathCountdown = 4.5f;
			repairCountdown = 1.5f;
		}
		else
		{
			repairCountdown = 0f;
			deathCountdown = 2.5f;
		}
		
		StartCoroutine(PlayerDeathCountdowns());
	}
	
	/// <summary>
	/// The 0.5 s wait comes before the screenshot; the repairCountdown value set in PlayerDied
	/// picks the branch.
	/// </summary>
	private IEnumerator PlayerDeathCountdowns()
	{
		//wait for message
		yield return new WaitForSeconds(0.5f);
		
		CameraManager.Instance.TakeScreenshot();
		
		if(repairCountdown > 0)
		{
			//wait to show repair panel
			while(repairCountdown > 0)
			{
				repairCountdown -= Time.deltaTime;
				
				yield return null;
			}
			
			RepairPanel.Instance.ShowRepairPanel();
		}
		else
		{
			//wait to end game
			while(deathCountdown >= 0)
			{
				deathCountdown -= Time.deltaTime;
				
				yield return null;
			}
			
			// A repair that finishes during the wait clears isPlayerDead, and the round then
			// carries on instead of ending.
			if(isPlayerDead == true)
			{
				GameEnd();
			}
		}
	}
	
	/// <summary>
	/// Drops any aim in progress and frees aimID so the next touch after the repair can claim it.
	/// </summary>
	public void RepairStarted()
	{
		PlayerTank.Instance.Repairing();
		
		PullArrowControls.Instance.AimEnd();
		
		aimID = -1;
	}
	
	/// <summary>
	/// Revives the tank for the same round with the score kept. The short 0.5 s delay lets Update
	/// re-show the gauge, pedals and aiming through its normal path.
	/// </summary>
	public void RepairFinished()
	{
		isPlayerDead = false;
		
		MusicPlayer.Instance.StartLevelMusic();
		
		PlayerTank.Instance.Reset();
		
		animatorTankBody.ResetTrigger("turnOff");
		animatorTankBody.SetTrigger("turnOn");
		
		animatorTankTurret.ResetTrigger("turnOff");
		animatorTankTurret.SetTrigger("turnOn");
		
		PlayerTank.Instance.StartEngine();
		
		EnemyManager.Instance.PlayerRepaired();
		BulletManager.Instance.PlayerRepaired();
		
		timeTillControlsAvailable = 0.5f;
		isControlsAvailable = false;
		
		AdBannerStop();
	}
	
	public void SetScrollSpeed(Vector2 newScroll)
	{
		scrollSpeedBase = newScroll;
	}
	
	/// <summary>
	/// Kills after death are not counted toward either the list or the missions.
	/// </summary>
	public void EnemyKilled(EnemyType enemyType, DamageType killedBy)
	{
		//log enemy kills for tracking at the endgame game controller calls LogEnemiesKilled
		if(isPlayerDead == false)
		{
			killedEnemies.Add(enemyType);
			
			MissionBoard.Instance.MissionEnemyKilled(enemyType, killedBy);
		}
	}
	
	public void LogEnemiesKilled()
	{
		GameController.Instance.SetEnemyKills(killedEnemies);
	}
	
	/// <summary>
	/// Points are ignored while dead; otherwise a yellow popup shows the amount at posOfScore.
	/// </summary>
	public void ScoreAdd(int pointsToAdd, Vector3 posOfScore)
	{
		//add score
		if(isPlayerDead == false)
		{
			PopupManager.Instance.SpawnTextPopup(posOfScore, pointsToAdd.ToString(), Color.yellow);
			
			scoreThisRound += pointsToAdd;
			
			ScoreUpdate();
		}
	}
	
	/// <summary>
	/// In NoFire mode, 1% of the new total is added and truncated. At 250 the point makes 251, and
	/// 2.51 adds 2 for 253; below 100 the bonus is 0, for example 51 gives 0.51, which adds
	/// nothing.
	/// </summary>
	public void ScoreAddDistance(int pointsToAdd)
	{
		scoreThisRound += pointsToAdd;
		
		if(scoreType == ScoreType.NoFire)
		{
			scoreThisRound += (int)(scoreThisRound * 0.01f);
		}
		
		ScoreUpdate();
	}
	
	/// <summary>
	/// Sends the score to the display, enemy spawning, background and missions, so all of them
	/// track the same value.
	/// </summary>
	private void ScoreUpdate()
	{
		scoreDisplay.ChangeScoreCounter(scoreThisRound);
		
		EnemyManager.Instance.UpdateScore(scoreThisRound);
		BGManager.Instance.UpdateScore(scoreThisRound);
		
		MissionBoard.Instance.MissionPointScored(scoreThisRound);
	}
	
	public int GetScoreThisRound
	{
		get{ return scoreThisRound; }
	}
	
	private void ScoreReset()
	{
		scoreThisRound = 0;
		ScoreUpdate();
	}
	
	public void SupplyAdd(int supplyToAdd, Vector3 posOfSupply)
	{
		WrenchHud.Instance.WrenchPlay();
		
		supplyThisRound += supplyToAdd;
		SupplyUpdate();
	}
	
	private void SupplyUpdate()
	{
		scoreDisplay.ChangeSupplyCounter(supplyThisRound);
	}
	
	public int GetSupplyThisRound
	{
		get{ return supplyThisRound; }
	}
	
	private void SupplyReset()
	{
		supplyThisRound = 0;
		SupplyUpdate();
	}
}
