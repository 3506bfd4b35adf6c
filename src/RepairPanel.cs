/*
 * Shows the repair offer panel, a persistent singleton that slides up with an overshoot, shows the
 * current supply on six digit counters, and runs a four second needle countdown. RepairApprove
 * either deducts the repair cost and animates the counters down or, when supply is short, leaves
 * for the store, and ReturnFromStore restarts the countdown afterwards. RepairCancel, or the
 * countdown running out, hides the panel with no repair and ends the game, while an approved
 * repair plays effects and then hands control back. Player input is set to
 * PlayerControls.GameState.None during each animation and restored to GameScreen only when the
 * panel can be used or the repair has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RepairPanel : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to reach Awake; later copies destroy themselves.
    /// </summary>
    public static RepairPanel Instance;

    private RectTransform rectTransform;

    /// <summary>
    /// Checked by the slide loops, so showing or hiding stops the opposite slide.
    /// </summary>
    private bool isSetToOpen;

    public GameObject needle;

    /// <summary>
    /// Supply shown on the counters; it can differ from GameController while the counters animate
    /// down.
    /// </summary>
    private int supplyCurrent;
	/// <summary>
	/// Target value for SupplyCountDown.
	/// </summary>
	private int supplyToSet;
	public GameObject Supply1;
	public GameObject Supply10;
	public GameObject Supply100;
	public GameObject Supply1000;
	public GameObject Supply10000;
	public GameObject Supply100000;
	private FlipNumber supply1;
    private FlipNumber supply10;
    private FlipNumber supply100;
    private FlipNumber supply1000;
    private FlipNumber supply10000;
    private FlipNumber supply100000;

	public Animator monitorYes;
	public Animator monitorNo;

    public AudioSource audioMonitorOn;
    public AudioSource audioMonitorSelect;
    public AudioSource audioRepair;
    public AudioSource audioRepairOnScreen;
    public AudioSource audioRepairOffScreen;

	public ParticleSystem particleRepair;

	/// <summary>
	/// The countdown coroutine runs while isCountDown is true; setting isCountDownReset restarts
	/// its timer from zero.
	/// </summary>
	private bool isCountDown;
	private bool isCountDownReset;

	public float transitionTime = 0.25f;
	private Vector3 posOffScreen = new Vector3(0, -574, 0);
	private Vector3 posOnScreen = new Vector3(0, -212, 0);
	/// <summary>
	/// Overshoot point, 14 units above the resting position, reached before settling.
	/// </summary>
	private Vector3 posOnScreenPeak = new Vector3(0, -212 + 14, 0);
	private Vector3 posCurrent = new Vector3(0, -574, 0);

    /// <summary>
    /// Supply deducted per repair.
    /// </summary>
    private int repairCost = 100;

    /// <summary>
    /// The surviving instance is kept across scene loads.
    /// </summary>
    private void Awake()
    {
        if (Instance == null) 
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
		} 
        else if (Instance != this)
        {
            Destroy(gameObject);
		}
    }

	void Start()
    {
		// The panel starts off screen with particles cleared, then is deactivated until
		// ShowRepairPanel.
		rectTransform = Instance.GetComponent<RectTransform>();

        supply1 = Supply1.GetComponent<FlipNumber>();
        supply10 = Supply10.GetComponent<FlipNumber>();
        supply100 = Supply100.GetComponent<FlipNumber>();
        supply1000 = Supply1000.GetComponent<FlipNumber>();
        supply10000 = Supply10000.GetComponent<FlipNumber>();
        supply100000 = Supply100000.GetComponent<FlipNumber>();

		rectTransform.anchoredPosition = posOffScreen;

		particleRepair.Stop();
		particleRepair.Clear();
        gameObject.SetActive(false);
	}

	/// <summary>
	/// Blocks player input until the slide-in and monitor animations in RepairOnScreen are done.
	/// </summary>
	public void ShowRepairPanel()
    {
        gameObject.SetActive(true);
        PlayerControls.Instance.SetGameState(PlayerControls.GameState.None);
        isSetToOpen = true;

        // particles reset
        particleRepair.Stop();
        particleRepair.Clear();

        supplyCurrent = GameController.Instance.currentSupply;
        SetSupplyCounter(supplyCurrent);

        // Needle starts at 87 degrees about the -z axis, the start of the countdown sweep.
        needle.transform.localRotation = Quaternion.AngleAxis(87, new Vector3(0, 0, -1));
        monitorYes.SetTrigger("off");
		monitorNo.SetTrigger("off");

        audioRepairOnScreen.Play();

		StartCoroutine(RepairOnScreen());
	}

	/// <summary>
	/// Slides from y -574 up to the peak of -198 over transitionTime, then settles to -212 in 0.1
	/// seconds.
	/// </summary>
	IEnumerator RepairOnScreen()
    {
        // Real time keeps the slide independent of Time.timeScale.
        float startTime = Time.realtimeSinceStartup;
        float yPos = posOffScreen.y;

        while (posCurrent.y < posOnScreenPeak.y && isSetToOpen)
        {
            float t = (Time.realtimeSinceStartup - startTime) / transitionTime;
            yPos = Mathf.SmoothStep(posOffScreen.y, posOnScreenPeak.y, t);
            posCurrent = new Vector3(posOnScreen.x, yPos, 0);

            // At t of 1 or more the position snaps to the peak so the less-than test ends the
            // loop.
            if (t >= 1.0f) { posCurrent = new Vector3(posOnScreen.x, posOnScreenPeak.y, 0); }

            rectTransform.anchoredPosition = posCurrent;

            yield return null;
        }

        // The settle phase starts its own clock.
        startTime = Time.realtimeSinceStartup;

        while (posCurrent.y > posOnScreen.y && isSetToOpen)
        {
            float t = (Time.realtimeSinceStartup - startTime) / 0.1f;
            yPos = Mathf.SmoothStep(posOnScreenPeak.y, posOnScreen.y, t);
            posCurrent = new Vector3(posOnScreen.x, yPos, 0);

            if (t >= 1.0f) { posCurrent = new Vector3(posOnScreen.x, posOnScreen.y, 0); }

            rectTransform.anchoredPosition = posCurrent;

            yield return null;
        }

        // After the slide the monitors turn on one at a time, a quarter second apart.
        yield return new WaitForSeconds(0.5f);

        audioMonitorOn.Play();
		monitorYes.SetTrigger("turnOn");

        yield return new WaitForSeconds(0.25f);

        audioMonitorOn.Play();
		monitorNo.SetTrigger("turnOn");

        // Input returns only after both monitors are on, and the countdown starts at the same
        // moment.
        PlayerControls.Instance.SetGameState(PlayerControls.GameState.GameScreen);

        isCountDown = true;
        StartCoroutine(CountDown());
	}

	/// <summary>
	/// Sweeps the needle from 87 to -87 degrees over 4 seconds; on timeout it blocks input and
	/// hides the panel with no repair.
	/// </summary>
	IEnumerator CountDown()
	{
		// Seconds before the offer expires.
		float timer = 4;
        float elapsedTime = 0;
        float percentage = 0;

		while (isCountDown)
		{
			// Restarts the sweep from 87 degrees without starting a new coroutine.
			if (isCountDownReset)
			{
				isCountDownReset = false;
                elapsedTime = 0;
			}

			float rotation = 87;

            // Uses Time.deltaTime, which follows Time.timeScale, unlike the slides.
            elapsedTime += Time.deltaTime;
            percentage = elapsedTime / timer;

            // Example: after 2 seconds percentage is 0.5 and the needle is at 0; at 4 seconds it
            // is clamped to 1 and the panel hides.
            if (percentage >= 1.0f)
			{
                PlayerControls.Instance.SetGameState(PlayerControls.GameState.None);
                percentage = 1;
                HideRepairPanel(false);
				isCountDown = false;
			}

            // Needle angle comes from the clamped percentage, so the last frame shows exactly -87.
            rotation = Mathf.Lerp(87, -87, percentage);

			needle.transform.localRotation = Quaternion.AngleAxis(rotation, new Vector3(0, 0, -1));

			yield return null;
        }
	}

	/// <summary>
	/// true runs the repair sequence before hiding; false leads to GameScreen.GameEnd.
	/// </summary>
	public void HideRepairPanel(bool isRepairActivated)
	{
        // Coroutines need an active object; when inactive, only the input state is restored.
        if (gameObject.activeInHierarchy)
        {
            isSetToOpen = false;
            StartCoroutine(RepairOffScreen(isRepairActivated));
        }
        else
        {
            PlayerControls.Instance.SetGameState(PlayerControls.GameState.GameScreen);
        }
	}

	/// <summary>
	/// When a repair is activated, particles, sound and two camera shakes play over about 2.15
	/// seconds before the panel moves.
	/// </summary>
	IEnumerator RepairOffScreen(bool isRepairActivated)
	{
		if (isRepairActivated)
		{
            GameScreen.Instance.RepairStarted();
            particleRepair.Play();

            yield return new WaitForSeconds(0.15f);

            audioRepair.Play();
            CameraManager.Instance.CameraShake(3, 1);

            yield return new WaitForSeconds(0.75f);

            CameraManager.Instance.CameraShake(3.5f, 0.75f);

            yield return new WaitForSeconds(1.25f);

            particleRepair.Stop();
		}

        // WaitForSeconds uses scaled time, unlike the slide below.
        yield return new WaitForSeconds(0.5f);

        float startTime = Time.realtimeSinceStartup;
        float yPos = posOnScreen.y;

        audioRepairOffScreen.Play();

        // Slides from the resting y down to -574; reopening the panel ends this loop.
        while (posCurrent.y > posOffScreen.y && !isSetToOpen)
        {
            float t = (Time.realtimeSinceStartup - startTime) / transitionTime;
            yPos = Mathf.SmoothStep(posOnScreen.y, posOffScreen.y, t);
            posCurrent = new Vector3(posOnScreen.x, yPos, 0);

            if (t >= 1.0f) { posCurrent = new Vector3(posOnScreen.x, posOffScreen.y, 0); }

            rectTransform.anchoredPosition = posCurrent;

            yield return null;
        }

		// After a repair, play resumes after one more second, with input restored after
		// RepairFinished.
		if (isRepairActivated)
		{
            yield return new WaitForSeconds(1.0f);

            GameScreen.Instance.RepairFinished();

            PlayerControls.Instance.SetGameState(PlayerControls.GameState.GameScreen);
		}
        else
        {
            // Hiding without a repair, by timeout or cancel, ends the game.
            GameScreen.Instance.GameEnd();
        }

        // Deactivates only if the panel was not reopened during the sequence.
        if (!isSetToOpen) { gameObject.SetActive(false); }
	}

	/// <summary>
	/// Splits the value into decimal digits, most significant first: 12345 gives 0, 1, 2, 3, 4, 5
	/// on the six counters.
	/// </summary>
	private void SetSupplyCounter(int numberToSet)
	{
		int n = numberToSet;

		supply100000.SetNumber(n / 100000); n = n % 100000;
		supply10000.SetNumber(n / 10000); n = n % 10000;
		supply1000.SetNumber(n / 1000); n = n % 1000;
		supply100.SetNumber(n / 100); n = n % 100;
		supply10.SetNumber(n / 10); n = n % 10;
		supply1.SetNumber(n);
	}

	/// <summary>
	/// Same digit split as SetSupplyCounter but calls ChangeNumber; it is used while the supply
	/// counts down, and SetSupplyCounter is used when the value is first loaded.
	/// </summary>
	private void ChangeSupplyCounter(int numberToSet)
	{
		int n = numberToSet;

		supply100000.ChangeNumber(n / 100000); n = n % 100000;
		supply10000.ChangeNumber(n / 10000); n = n % 10000;
		supply1000.ChangeNumber(n / 1000); n = n % 1000;
		supply100.ChangeNumber(n / 100); n = n % 100;
		supply10.ChangeNumber(n / 10); n = n % 10;
		supply1.ChangeNumber(n);
	}

    /// <summary>
    /// Input stays blocked from here until the repair or store sequence hands it back.
    /// </summary>
    public void RepairApprove()
    {
        PlayerControls.Instance.SetGameState(PlayerControls.GameState.None);

        audioMonitorSelect.Play();
        monitorYes.SetTrigger("selected");

        // With enough supply, the countdown is stopped and the counters start animating to the new
        // value.
        if (supplyCurrent >= repairCost)
        {
        	isCountDown = false;
        	supplyToSet = supplyCurrent - repairCost;
        	// The deduction is applied to GameController right away; only the on-screen counters
        	// are animated.
        	GameController.Instance.SupplyChange(-repairCost, true);

        	StartCoroutine(SupplyCountDown());
        }
		else
		{
			// store
			StartCoroutine(RepairStore());
		}
    }

	/// <summary>
	/// Lerps the shown supply from its start to supplyToSet over one second, truncating to whole
	/// numbers: 250 to 150 shows 200 halfway through.
	/// </summary>
	IEnumerator SupplyCountDown()
	{
		// Nothing to animate when the values already match.
		if (supplyCurrent == supplyToSet)
		{
			yield break;
		}

		float timeToSpend = 1.0f;
		int supplyAtStart = supplyCurrent;
		float startTime = Time.realtimeSinceStartup;
		float supplyCurrentFloat = 0;

		// Ends once the truncated value reaches the target, which happens at the latest when t
		// reaches 1.
		while (supplyCurrent > supplyToSet)
		{
			float t = (Time.realtimeSinceStartup - startTime) / timeToSpend;

			supplyCurrentFloat = Mathf.Lerp(supplyAtStart, supplyToSet, t);
			if (t >= 1.0f)
			{
				supplyCurrentFloat = supplyToSet;
			}

			supplyCurrent = (int)supplyCurrentFloat;
			ChangeSupplyCounter(supplyCurrent);

			yield return null;
		}

		// Snaps to the exact target and shows it before the pause.
		supplyCurrent = supplyToSet;
		ChangeSupplyCounter(supplyCurrent);

		// Holds the final count on screen briefly, then hides with a repair.
		yield return new WaitForSeconds(0.75f);

		HideRepairPanel(true);
	}

    /// <summary>
    /// Stops the countdown so it cannot also call HideRepairPanel.
    /// </summary>
    public void RepairCancel()
    {
        PlayerControls.Instance.SetGameState(PlayerControls.GameState.None);
		isCountDown = false;
        monitorNo.SetTrigger("selected");
		audioMonitorSelect.Play();

        HideRepairPanel(false);
    }

    /// <summary>
    /// With too little supply, this shows a message for 2 seconds and then leaves the panel for the
    /// store load.
    /// </summary>
    IEnumerator RepairStore()
    {
        // Waits one frame before stopping the countdown.
        yield return null;

        isCountDown = false;

        TutorialText.Instance.ShowText(TutorialText.TutText.notEnoughSupplies);

		yield return new WaitForSeconds(2.0f);

        TutorialText.Instance.HideText();

        yield return new WaitForSeconds(0.75f);

        GameScreen.Instance.PlayGarageSound();
        GameScreen.Instance.AdBannerStop();

        yield return new WaitForSeconds(0.5f);

        // The screen fades to black while the store loads.
        SceneFadeInOut.Instance.FadeToBlack(0, 0.5f, 1);
        LoadingScreen.Instance.StartLoadStoreFromRepair();
    }

    /// <summary>
    /// Reloads the supply, since it may have changed in the store, and restarts the countdown with
    /// the needle back at 87.
    /// </summary>
    public void ReturnFromStore()
    {
        supplyCurrent = GameController.Instance.currentSupply;
        SetSupplyCounter(supplyCurrent);

        needle.transform.localRotation = Quaternion.AngleAxis(87, new Vector3(0, 0, -1));

        // A new coroutine starts its elapsed time at zero, so the full 4 seconds are available
        // again.
        isCountDown = true;
        StartCoroutine(CountDown());
    }
}
