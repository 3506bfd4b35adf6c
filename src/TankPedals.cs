/*
 * Slides the tank pedals panel onto the screen with a small overshoot and slides it off again,
 * unless the current score type is NoTurn. Both slides use real time and read the shared
 * isSetToOpen flag, so a new show or hide call ends the other slide on its next frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TankPedals : MonoBehaviour
{
    /// <summary>
    /// Replaced by each instance that runs Awake, and not kept across scene loads.
    /// </summary>
    public static TankPedals Instance;

    protected Vector3 posOnScreen = new Vector3(220, 368, 0);
    protected Vector3 posOnScreenPeak = new Vector3(220, 375, 0);
    protected Vector3 posOffScreen = new Vector3(220, 184, 0);

    private RectTransform rectTransform;
    private Vector3 posCurrent;

    bool isSetToOpen;

    void Awake()
    {
        Instance = this;
    }

	void Start()
    {
        rectTransform = gameObject.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = posOffScreen;
	}

	public void ShowPedals()
    {
        // Pedals are never shown for the NoTurn score type.
        if (GameScreen.Instance.scoreType == ScoreType.NoTurn)
        {
            return;
        }

        isSetToOpen = true;
        StartCoroutine(PopIn());
	}

	public void HidePedals()
    {
        isSetToOpen = false;
        StartCoroutine(PopOut());
	}

    /// <summary>
    /// Rises from y 184 to the peak 375 in 0.25 seconds, then settles to 368 in 0.1 seconds.
    /// </summary>
    IEnumerator PopIn()
    {
        float startTime = Time.realtimeSinceStartup;
        float yPos = posOnScreen.y;
        // Each pop-in starts from the off-screen position, even if a pop-out was partway through.
        posCurrent = posOffScreen;
        float transitionTime = 0.25f;

        while (posCurrent.y < posOnScreenPeak.y && isSetToOpen)
        {
            float t = (Time.realtimeSinceStartup - startTime) / transitionTime;
            yPos = Mathf.SmoothStep(posOffScreen.y, posOnScreenPeak.y, t);
            posCurrent = new Vector3(posOnScreen.x, yPos, 0);

            if (t >= 1.0f) { posCurrent = posOnScreenPeak; }

            rectTransform.anchoredPosition = posCurrent;

            yield return null;
        }

        startTime = Time.realtimeSinceStartup;

        while (posCurrent.y > posOnScreen.y && isSetToOpen)
        {
            float t = (Time.realtimeSinceStartup - startTime) / 0.1f;
            yPos = Mathf.SmoothStep(posOnScreenPeak.y, posOnScreen.y, t);
            // Keeps the settle from dropping below the resting height.
            if (yPos < posOnScreen.y) { yPos = posOnScreen.y; }
            posCurrent = new Vector3(posOnScreen.x, yPos, 0);

            if (t >= 1.0f) { posCurrent = posOnScreen; }

            rectTransform.anchoredPosition = posCurrent;

            yield return null;
        }
	}

	/// <summary>
	/// Moves down to y 184 over 0.4 seconds.
	/// </summary>
	IEnumerator PopOut()
    {
        float startTime = Time.realtimeSinceStartup;
        // The interpolation always starts from the on-screen height of 368, not from the panel's
        // current position.
        float yPos = posOnScreen.y;
        float transitionTime = 0.4f;

        while (posCurrent.y > posOffScreen.y && !isSetToOpen)
        {
            float t = (Time.realtimeSinceStartup - startTime) / transitionTime;
            yPos = Mathf.SmoothStep(posOnScreen.y, posOffScreen.y, t);
            posCurrent = new Vector3(posOnScreen.x, yPos, 0);

            if (t >= 1.0f) { posCurrent = posOffScreen; }

            rectTransform.anchoredPosition = posCurrent;

            yield return null;
        }
	}
}
