using System.Collections;
using UnityEngine;

/// <summary>
/// Boost charge of the player tank and its gauge. Holding the boost button spends the charge and
/// the tank runs at BoostSpeed; otherwise the charge refills. The boost upgrade (tankBoost 0..4)
/// sets the speed, how long a full charge lasts and how fast it refills.
/// </summary>
public class BoostMeter : MonoBehaviour
{
	public static BoostMeter Instance;

	// Per upgrade level 0..4. Level 1 lasts longer and refills faster ("recharge and efficiency"),
	// level 2 doubles the charge ("double"), level 3 is faster, longer and refills faster, level 4
	// is the maximum of all three.
	public float[] boostSpeeds = { 4f, 4f, 4f, 5f, 5.5f };
	public float[] boostSeconds = { 1f, 1.5f, 3f, 4f, 5f };
	public float[] rechargeSeconds = { 6f, 4.5f, 4.5f, 3.5f, 2.5f };

	// The gauge shows the charge as one of these faces, empty first, full last.
	public SpriteRenderer gauge;
	public Sprite[] gaugeFaces;

	// Gauge positions (anchoredPosition, anchored bottom-left) and slide times in real seconds.
	public Vector2 posOnScreen = new Vector2(100f, 253f);
	public Vector2 posOffScreen = new Vector2(100f, -150f);
	public float showTime = 0.25f;
	public float hideTime = 0.4f;

	private float boostSpeed;
	private float boostTime;
	private float rechargeTime;
	// 0 empty to 1 full.
	private float charge = 1f;
	private bool isBoosting;
	private bool isBoostHeld;
	// Set when a boost empties the charge; the button must be let go before the next boost.
	private bool isSpent;

	private RectTransform rectTransform;
	private AudioSource audioSource;
	private bool isSetToOpen;

	public bool IsBoosting { get { return isBoosting; } }

	public float BoostSpeed { get { return boostSpeed; } }

	void Awake()
	{
		Instance = this;
		rectTransform = GetComponent<RectTransform>();
		audioSource = GetComponent<AudioSource>();
		rectTransform.anchoredPosition = posOffScreen;
		ApplyLevel(0);
	}

	/// <summary>
	/// Called every frame the boost button is held. Works whichever of this and BoostUpdate runs
	/// first in a frame.
	/// </summary>
	public void Boost()
	{
		isBoostHeld = true;
	}

	/// <summary>
	/// Called once a frame while the engine runs.
	/// </summary>
	public void BoostUpdate()
	{
		if (isBoostHeld && !isSpent && charge > 0f)
		{
			isBoosting = true;
			charge -= Time.deltaTime / boostTime;
			if (charge <= 0f)
			{
				charge = 0f;
				isBoosting = false;
				isSpent = true;
			}
		}
		else
		{
			isBoosting = false;
			if (!isBoostHeld)
			{
				isSpent = false;
			}
			charge = Mathf.Min(1f, charge + Time.deltaTime / rechargeTime);
		}
		isBoostHeld = false;
		ShowCharge();
	}

	public void Reset()
	{
		charge = 1f;
		isBoosting = false;
		isBoostHeld = false;
		isSpent = false;
		ShowCharge();
	}

	public void ApplyUnlocks()
	{
		ApplyLevel(PlayerUnlocks.Instance.tankBoost);
	}

	void ApplyLevel(int level)
	{
		boostSpeed = boostSpeeds[level];
		boostTime = boostSeconds[level];
		rechargeTime = rechargeSeconds[level];
	}

	void ShowCharge()
	{
		gauge.sprite = gaugeFaces[(int)(charge * (gaugeFaces.Length - 1) + 0.5f)];
	}

	public void ShowGauge()
	{
		isSetToOpen = true;
		StartCoroutine(Slide(posOnScreen, showTime, true));
	}

	public void HideGauge()
	{
		isSetToOpen = false;
		StartCoroutine(Slide(posOffScreen, hideTime, false));
	}

	public void PlayAudioOnScreen()
	{
		audioSource.Play();
	}

	/// <summary>
	/// Slides from where the gauge is to the target on real time, so it also moves while paused.
	/// Stops when the other slide is asked for.
	/// </summary>
	IEnumerator Slide(Vector2 posTarget, float transitionTime, bool isOpen)
	{
		float startTime = Time.realtimeSinceStartup;
		Vector2 posStart = rectTransform.anchoredPosition;
		float t = 0f;

		while (t < 1f && isSetToOpen == isOpen)
		{
			t = (Time.realtimeSinceStartup - startTime) / transitionTime;
			rectTransform.anchoredPosition = Vector2.Lerp(posStart, posTarget, Mathf.SmoothStep(0f, 1f, t));
			yield return null;
		}
	}
}
