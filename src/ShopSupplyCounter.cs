/*
 * Shows a supply amount on six FlipNumber digit displays and counts it up or down to a new value
 * over time. Start caches the digit components and shows the current supply from GameController
 * without animation. SupplyChange then runs one counting coroutine, which each frame lerps
 * supplyCurrent toward supplyToSet and passes each step to ChangeSupplyCounter. supplyCurrent is
 * shared, so a later call counts on from wherever the last count stopped.
 */
using UnityEngine;
using System.Collections;

public class ShopSupplyCounter : MonoBehaviour {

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

	/// <summary>
	/// Target of the running count, read by the coroutines every frame.
	/// </summary>
	private int supplyToSet;
	/// <summary>
	/// Value last shown on the displays, rewritten by the coroutines each frame.
	/// </summary>
	private int supplyCurrent;

	private bool isSupplyCountingUp;
	private bool isSupplyCountingDown;
	private bool isNumbersChanging;
	// Use this for initialization
	void Start () {
		// Each of the six GameObjects must carry a FlipNumber component.
		supply1 = Supply1.GetComponent<FlipNumber>();
		supply10 = Supply10.GetComponent<FlipNumber>();
		supply100 = Supply100.GetComponent<FlipNumber>();
		supply1000 = Supply1000.GetComponent<FlipNumber>();
		supply10000 = Supply10000.GetComponent<FlipNumber>();
		supply100000 = Supply100000.GetComponent<FlipNumber>();

		supplyCurrent = GameController.Instance.currentSupply;
		SetSupplyCounter (supplyCurrent);
	}

	/// <summary>
	/// Picks the count direction from the current value. A call that arrives mid-count stops the
	/// running count and counts on from the value it reached.
	/// </summary>
	public void SupplyChange(int supplyToSet){
		if(supplyToSet != supplyCurrent){
			this.supplyToSet = supplyToSet;
			StopAllCoroutines();
			if(supplyToSet > supplyCurrent){
				isSupplyCountingUp = true;
				StartCoroutine(SupplyCountUp ());
			}
			else{
				isSupplyCountingDown = true;
				StartCoroutine(SupplyCountDown ());
			}
		}
	}

	/// <summary>
	/// Splits the value by place and sets each display at once: 4321 gives 0, 0, 4, 3, 2, 1 from
	/// the top display down, and a value of a million or more passes a number above 9 to the top
	/// display.
	/// </summary>
	private void SetSupplyCounter(int numberToSet)
	{
		int number = numberToSet;
		
		supply100000.SetNumber(number/100000);
		number %= 100000;
		supply10000.SetNumber(number/10000);
		number %= 10000;
		supply1000.SetNumber(number/1000);
		number %= 1000;
		supply100.SetNumber(number/100);
		number %= 100;
		supply10.SetNumber(number/10);
		number %= 10;
		supply1.SetNumber(number);
	}

	/// <summary>
	/// Same place split as SetSupplyCounter, but calls ChangeNumber, which the coroutines use for
	/// every intermediate value.
	/// </summary>
	private void ChangeSupplyCounter(int numberToSet)
	{
		int number = numberToSet;
		
		supply100000.ChangeNumber(number/100000);
		number %= 100000;
		supply10000.ChangeNumber(number/10000);
		number %= 10000;
		supply1000.ChangeNumber(number/1000);
		number %= 1000;
		supply100.ChangeNumber(number/100);
		number %= 100;
		supply10.ChangeNumber(number/10);
		number %= 10;
		supply1.ChangeNumber(number);
	}

	IEnumerator SupplyCountUp(){
		if(supplyCurrent == supplyToSet){
			isSupplyCountingUp = true;
			yield break;
		}
		// Duration grows with the square root of the gap: a change of 4000 gives sqrt(4) + 1 = 3
		// seconds, a change of 10 about 1.1 seconds.
		float timeToSpend = Mathf.Sqrt( (supplyToSet - supplyCurrent) * 0.001f );
		timeToSpend += 1;
		int supplyAtStart = supplyCurrent;
		// Real time is used, so the count still runs while Time.timeScale is zero.
		float startTime = Time.realtimeSinceStartup;
		float supplyCurrentFloat = 0;
	
		while(isSupplyCountingUp){
			// Lerp clamps t to 1, so once the duration has passed the value equals the target and
			// the loop ends.
			float t = (Time.realtimeSinceStartup - startTime)/timeToSpend;
			supplyCurrentFloat = Mathf.Lerp((float)supplyAtStart,(float)supplyToSet,t);
			supplyCurrent = (int)supplyCurrentFloat;
			if(supplyCurrent == supplyToSet){
				isSupplyCountingUp = false;
			}
			ChangeSupplyCounter (supplyCurrent);
			yield return null;
		}
		supplyCurrent = supplyToSet;
		ChangeSupplyCounter (supplyCurrent);
		isSupplyCountingUp = false;
	}

	IEnumerator SupplyCountDown(){
		if(supplyCurrent == supplyToSet){
			isSupplyCountingDown = true;
			yield break;
		}
		float timeToSpend = Mathf.Sqrt( (supplyCurrent - supplyToSet) * 0.001f );
		timeToSpend += 1;
		int supplyAtStart = supplyCurrent;
		float startTime = Time.realtimeSinceStartup;
		float supplyCurrentFloat = 0;
		
		while(isSupplyCountingDown){
			float t = (Time.realtimeSinceStartup - startTime)/timeToSpend;
			supplyCurrentFloat = Mathf.Lerp((float)supplyAtStart,(float)supplyToSet,t);
			// The int cast truncates, so counting down from 10 to 5 a lerped 5.4 already equals
			// the target and ends the loop before t reaches 1.
			supplyCurrent = (int)supplyCurrentFloat;
			if(supplyCurrent == supplyToSet){
				isSupplyCountingDown = false;
			}
			ChangeSupplyCounter (supplyCurrent);
			yield return null;
		}
		supplyCurrent = supplyToSet;
		ChangeSupplyCounter (supplyCurrent);
		isSupplyCountingDown = false;
	}
}
