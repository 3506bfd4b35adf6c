/*
 * Singleton board that shows the high score of each ScoreType as seven animated digits. Start
 * places it at the left screen edge and registers Reset with GameScreen's game reset. Reset
 * reactivates the board and writes all three high scores from GameController through SetNumber.
 * SetNumber splits a score into decimal digits from the millions down and sends each digit to its
 * ScoreBoardNumber. Leading zeros are sent as -1. Between resets the board scrolls with the map
 * and deactivates far below.
 */
using UnityEngine;

public class ScoreBoard : MonoBehaviour {
	public static ScoreBoard Instance;

	/// <summary>
	/// Digit displays for the Normal score; the suffix is the place value each shows.
	/// </summary>
	public ScoreBoardNumber main1;
	public ScoreBoardNumber main10;
	public ScoreBoardNumber main100;
	public ScoreBoardNumber main1000;
	public ScoreBoardNumber main10000;
	public ScoreBoardNumber main100000;
	public ScoreBoardNumber main1000000;

	/// <summary>
	/// Digit displays for the NoTurn score, same layout.
	/// </summary>
	public ScoreBoardNumber turn1;
	public ScoreBoardNumber turn10;
	public ScoreBoardNumber turn100;
	public ScoreBoardNumber turn1000;
	public ScoreBoardNumber turn10000;
	public ScoreBoardNumber turn100000;
	public ScoreBoardNumber turn1000000;

	/// <summary>
	/// Digit displays for the NoFire score, same layout.
	/// </summary>
	public ScoreBoardNumber fire1;
	public ScoreBoardNumber fire10;
	public ScoreBoardNumber fire100;
	public ScoreBoardNumber fire1000;
	public ScoreBoardNumber fire10000;
	public ScoreBoardNumber fire100000;
	public ScoreBoardNumber fire1000000;

	public Vector3 posStart = new Vector3(-3.14f, -3.9f, 0);

	void Awake() {
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		GameScreen.Instance.GameResetAdd(new GameScreen.GameResetDelegate(Reset)); 
		// Only x is used: the world x of the left screen edge plus 0.1.
		posStart.x = Camera.main.ScreenToWorldPoint(new Vector3(0, 0.5f, 0)).x + 0.1f;
		transform.position = posStart;
	}

	// Update is called once per frame
	void Update () { 
		transform.position = transform.position + GameScreen.scrollSpeed; 
		if (transform.position.y < -16f) { 
			gameObject.SetActive(false);
		}
	}
 
	/// <summary>
	/// Reads the stored high score for each of the three modes and redraws all 21 digits.
	/// </summary>
	public void Reset() {		
		transform.position = posStart;
		gameObject.SetActive(true);
		SetNumber(ScoreType.Normal, GameController.Instance.GetHighScore(ScoreType.Normal));
		SetNumber(ScoreType.NoTurn, GameController.Instance.GetHighScore(ScoreType.NoTurn));
		SetNumber(ScoreType.NoFire, GameController.Instance.GetHighScore(ScoreType.NoFire));
	}

	/// <summary>
	/// Each case peels digits with / and %. Once a nonzero digit has appeared, isActive keeps every
	/// lower digit shown, including zeros. A value of ten million or more sends a millions value
	/// above 9. Only Normal, NoTurn and NoFire are handled; any other type changes no digits.
	/// </summary>
	public void SetNumber(ScoreType scoreType, int numberToSet) {
		int currentCalculation = numberToSet;
		int displayNumber = 0;
		bool isActive = false;
		switch(scoreType) {
			case ScoreType.Normal:  
				// Example 4070: the millions, hundred-thousands and ten-thousands digits get -1,
				// then 4, 0, 7 and 0 follow.
				displayNumber = currentCalculation/1000000;
				if (displayNumber != 0) {
					isActive = true;
    				main1000000.SetNumber(displayNumber);
				} else {
    				main1000000.SetNumber(-1);
				} 
				// Keeps only the remainder below a million for the next place value.
				currentCalculation = currentCalculation % 1000000;
				displayNumber = currentCalculation/100000;
				// Zero is blanked only while no higher digit has been shown.
				if (displayNumber != 0 || isActive) {
					isActive = true;
    				main100000.SetNumber(displayNumber);
				} else {
    				main100000.SetNumber(-1);
				} 
				currentCalculation = currentCalculation % 100000;
				displayNumber = currentCalculation/10000;
				if (displayNumber != 0 || isActive) {
					isActive = true;
    				main10000.SetNumber(displayNumber);
				} else {
    				main10000.SetNumber(-1);
				} 

				currentCalculation = currentCalculation % 10000;
				displayNumber = currentCalculation/1000;
				if (displayNumber != 0 || isActive) {
					isActive = true;
					main1000.SetNumber(displayNumber);
				} else {
    				main1000.SetNumber(-1);
				}
				currentCalculation = currentCalculation % 1000;
				displayNumber = currentCalculation/100;
				if (displayNumber != 0 || isActive) {
					isActive = true;
					main100.SetNumber(displayNumber);
				} else {
    				main100.SetNumber(-1);
				}
				currentCalculation = currentCalculation % 100;
				displayNumber = currentCalculation/10;
				if (displayNumber != 0 || isActive) {
					isActive = true;
					main10.SetNumber(displayNumber);
				} else {
    				main10.SetNumber(-1);
				}
				// Both branches show the ones digit, so a score of 0 reads as a single 0 rather
				// than a blank board.
				currentCalculation = currentCalculation % 10;
				if (displayNumber != 0 || isActive) {
					isActive = true;
					main1.SetNumber(currentCalculation);
				} else {
    				main1.SetNumber(currentCalculation);
				}
				break;
			// Same digit split as Normal, written to the turn displays.
			case ScoreType.NoTurn: 
				displayNumber = currentCalculation/1000000;
				if (displayNumber != 0) {
					isActive = true;
    				turn1000000.SetNumber(displayNumber);
				} else {
    				turn1000000.SetNumber(-1);
				} 
				currentCalculation = currentCalculation % 1000000;
				displayNumber = currentCalculation/100000;
				if (displayNumber != 0 || isActive) {
					isActive = true;
    				turn100000.SetNumber(displayNumber);
				} else {
    				turn100000.SetNumber(-1);
				} 
				currentCalculation = currentCalculation % 100000;
				displayNumber = currentCalculation/10000;
				if (displayNumber != 0 || isActive) {
					isActive = true;
    				turn10000.SetNumber(displayNumber);
				} else {
    				turn10000.SetNumber(-1);
				} 
				currentCalculation = currentCalculation % 10000;
				displayNumber = currentCalculation/1000;
				if (displayNumber != 0 || isActive) {
					isActive = true;
					turn1000.SetNumber(displayNumber);
				} else {
    				turn1000.SetNumber(-1);
				}
				currentCalculation = currentCalculation % 1000;
				displayNumber = currentCalculation/100;
				if (displayNumber != 0 || isActive) {
					isActive = true;
					turn100.SetNumber(displayNumber);
				} else {
    				turn100.SetNumber(-1);
				}
				currentCalculation = currentCalculation % 100;
				displayNumber = currentCalculation/10;
				if (displayNumber != 0 || isActive) {
					isActive = true;
					turn10.SetNumber(displayNumber);
				} else {
    				turn10.SetNumber(-1);
				}
				currentCalculation = currentCalculation % 10;
				if (displayNumber != 0 || isActive) {
					isActive = true;
					turn1.SetNumber(currentCalculation);
				} else {
    				turn1.SetNumber(currentCalculation);
				}
				break;
			// Same digit split as Normal, written to the fire displays.
			case ScoreType.NoFire: 
				displayNumber = currentCalculation/1000000;
				if (displayNumber != 0) {
					isActive = true;
    				fire1000000.SetNumber(displayNumber);
				} else {
    				fire1000000.SetNumber(-1);
				} 
				currentCalculation = currentCalculation % 1000000;
				displayNumber = currentCalculation/100000;
				if (displayNumber != 0 || isActive) {
					isActive = true;
    				fire100000.SetNumber(displayNumber);
				} else {
    				fire100000.SetNumber(-1);
				} 
				currentCalculation = currentCalculation % 100000;
				displayNumber = currentCalculation/10000;
				if (displayNumber != 0 || isActive) {
					isActive = true;
    				fire10000.SetNumber(displayNumber);
				} else {
    				fire10000.SetNumber(-1);
				} 
				currentCalculation = currentCalculation % 10000;
				displayNumber = currentCalculation/1000;
				if (displayNumber != 0 || isActive) {
					isActive = true;
					fire1000.SetNumber(displayNumber);
				} else {
    				fire1000.SetNumber(-1);
				}
				currentCalculation = currentCalculation % 1000;
				displayNumber = currentCalculation/100;
				if (displayNumber != 0 || isActive) {
					isActive = true;
					fire100.SetNumber(displayNumber);
				} else {
    				fire100.SetNumber(-1);
				}
				currentCalculation = currentCalculation % 100;
				displayNumber = currentCalculation/10;
				if (displayNumber != 0 || isActive) {
					isActive = true;
					fire10.SetNumber(displayNumber);
				} else {
    				fire10.SetNumber(-1);
				}
				currentCalculation = currentCalculation % 10;
				if (displayNumber != 0 || isActive) {
					isActive = true;
					fire1.SetNumber(currentCalculation);
				} else {
    				fire1.SetNumber(currentCalculation);
				}
				break;
		} 
	} 
}
