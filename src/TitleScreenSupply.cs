/*
 * Shows a supply value at once on six FlipNumber digit displays, ones up to hundred-thousands.
 * Awake caches the components, so SetSupplyCounter already works when StartScreen calls it from
 * its Start.
 */
using UnityEngine;

public class TitleScreenSupply : MonoBehaviour {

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


	


	// Use this for initialization
	void Awake() {
		supply1 = Supply1.GetComponent<FlipNumber>();
		supply10 = Supply10.GetComponent<FlipNumber>();
		supply100 = Supply100.GetComponent<FlipNumber>();
		supply1000 = Supply1000.GetComponent<FlipNumber>();
		supply10000 = Supply10000.GetComponent<FlipNumber>();
		supply100000 = Supply100000.GetComponent<FlipNumber>();
	}
	
	/// <summary>
	/// Splits the value by place: 52407 sets 0, 5, 2, 4, 0, 7 from the top display down.
	/// </summary>
	public void SetSupplyCounter(int numberToSet)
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

}
