/*
 * Drives a five-digit flip display, with slot1 as the ones digit up to slot5 as the ten-thousands
 * digit. SupplyChange animates from supplyCurrent toward a target by starting a coroutine that
 * lerps over real time and pushes each step through ChangeSupplyCounter, while SetSupplyCounter
 * jumps there at once. SetMarketPrice instead writes a string's characters right-aligned onto the
 * slots. supplyCurrent is shared: the instant setter and both coroutines write it, and
 * SupplyChange compares against it.
 */
using System.Collections;
using UnityEngine;

public class ItemCostCounter : MonoBehaviour
{
	private FlipNumber slot1;

	public GameObject Slot1;

	private FlipNumber slot2;

	public GameObject Slot2;

	private FlipNumber slot3;

	public GameObject Slot3;

	private FlipNumber slot4;

	public GameObject Slot4;

	private FlipNumber slot5;

	public GameObject Slot5;

	private int supplyToSet;

	private int supplyCurrent;

	private bool isSupplyCountingUp;

	private bool isSupplyCountingDown;

	private bool isNumbersChanging;

	/// <summary>
	/// Each Slot object needs a FlipNumber component, or later calls on the cached slot throw.
	/// </summary>
	private void Awake()
	{
		slot1 = Slot1.GetComponent<FlipNumber>();
		slot2 = Slot2.GetComponent<FlipNumber>();
		slot3 = Slot3.GetComponent<FlipNumber>();
		slot4 = Slot4.GetComponent<FlipNumber>();
		slot5 = Slot5.GetComponent<FlipNumber>();
	}

	public void SupplyChange(int supplyToSet)
	{
		// An equal target starts no coroutine.
		if (supplyToSet != supplyCurrent)
		{
			this.supplyToSet = supplyToSet;
			if (supplyToSet > supplyCurrent)
			{
				isSupplyCountingUp = true;
				StartCoroutine(SupplyCountUp());
			}
			else
			{
				isSupplyCountingDown = true;
				StartCoroutine(SupplyCountDown());
			}
		}
	}

	public void SetSupplyCounter(int numberToSet)
	{
		supplyCurrent = numberToSet;
		// Splits the value into decimal digits, e.g. 4207 gives slot5 0, slot4 4, slot3 2, slot2
		// 0, slot1 7; values of 100000 or more pass slot5 a number above 9.
		int remaining = numberToSet;
		slot5.SetNumber(remaining / 10000);
		remaining %= 10000;
		slot4.SetNumber(remaining / 1000);
		remaining %= 1000;
		slot3.SetNumber(remaining / 100);
		remaining %= 100;
		slot2.SetNumber(remaining / 10);
		remaining %= 10;
		slot1.SetNumber(remaining);
	}

	public void SetMarketPrice(string numberToset)
	{
		char[] characters = numberToset.ToCharArray();
		FlipNumber flipNumber = null;
		// Walks from slot5 down to slot1 so slot i shows the character i places from the end;
		// "12.5" leaves slot5 untouched, then gives '1', '2', '.', '5'. Only the last five
		// characters are shown.
		for (int slotIndex = 4; slotIndex > -1; slotIndex--)
		{
			switch (slotIndex)
			{
			case 4:
				flipNumber = slot5;
				break;
			case 3:
				flipNumber = slot4;
				break;
			case 2:
				flipNumber = slot3;
				break;
			case 1:
				flipNumber = slot2;
				break;
			case 0:
				flipNumber = slot1;
				break;
			}
			if (characters.Length - slotIndex > 0)
			{
				SetNumber(flipNumber, characters[characters.Length - slotIndex - 1]);
			}
		}
	}

	private void SetNumber(FlipNumber flip, char number)
	{
		// The '.' character is passed as 10, and characters other than digits and '.' leave the
		// slot unchanged.
		switch (number)
		{
		case '0':
			flip.SetNumber(0);
			break;
		case '1':
			flip.SetNumber(1);
			break;
		case '2':
			flip.SetNumber(2);
			break;
		case '3':
			flip.SetNumber(3);
			break;
		case '4':
			flip.SetNumber(4);
			break;
		case '5':
			flip.SetNumber(5);
			break;
		case '6':
			flip.SetNumber(6);
			break;
		case '7':
			flip.SetNumber(7);
			break;
		case '8':
			flip.SetNumber(8);
			break;
		case '9':
			flip.SetNumber(9);
			break;
		case '.':
			flip.SetNumber(10);
			break;
		}
	}

	/// <summary>
	/// Same digit split as SetSupplyCounter, but uses ChangeNumber for animated steps and does not
	/// store supplyCurrent.
	/// </summary>
	private void ChangeSupplyCounter(int numberToSet)
	{
		int remaining = numberToSet;
		slot5.ChangeNumber(remaining / 10000);
		remaining %= 10000;
		slot4.ChangeNumber(remaining / 1000);
		remaining %= 1000;
		slot3.ChangeNumber(remaining / 100);
		remaining %= 100;
		slot2.ChangeNumber(remaining / 10);
		remaining %= 10;
		slot1.ChangeNumber(remaining);
	}

	private IEnumerator SupplyCountUp()
	{
		if (supplyCurrent == supplyToSet)
		{
			isSupplyCountingUp = true;
			yield break;
		}
		// The duration is 1 plus the square root of the difference over 1000 seconds, so a rise of
		// 9000 takes 4 seconds; real time ignores Time.timeScale.
		float timeToSpend = Mathf.Sqrt((float)(supplyToSet - supplyCurrent) * 0.001f);
		timeToSpend += 1f;
		int supplyAtStart = supplyCurrent;
		float startTime = Time.realtimeSinceStartup;
		float supplyCurrentFloat = 0f;
		while (isSupplyCountingUp)
		{
			float t = (Time.realtimeSinceStartup - startTime) / timeToSpend;
			// Once t passes 1, Mathf.Lerp clamps to supplyToSet, so the equality check ends the
			// loop.
			supplyCurrentFloat = Mathf.Lerp(supplyAtStart, supplyToSet, t);
			supplyCurrent = (int)supplyCurrentFloat;
			if (supplyCurrent == supplyToSet)
			{
				isSupplyCountingUp = false;
			}
			ChangeSupplyCounter(supplyCurrent);
			yield return null;
		}
		// Pins the display to the exact target after the loop.
		supplyCurrent = supplyToSet;
		ChangeSupplyCounter(supplyCurrent);
		isSupplyCountingUp = false;
	}

	private IEnumerator SupplyCountDown()
	{
		if (supplyCurrent == supplyToSet)
		{
			isSupplyCountingDown = true;
			yield break;
		}
		// Mirrors SupplyCountUp, with the difference taken the other way so it stays positive.
		float timeToSpend = Mathf.Sqrt((float)(supplyCurrent - supplyToSet) * 0.001f);
		timeToSpend += 1f;
		int supplyAtStart = supplyCurrent;
		float startTime = Time.realtimeSinceStartup;
		float supplyCurrentFloat = 0f;
		while (isSupplyCountingDown)
		{
			float t = (Time.realtimeSinceStartup - startTime) / timeToSpend;
			supplyCurrentFloat = Mathf.Lerp(supplyAtStart, supplyToSet, t);
			supplyCurrent = (int)supplyCurrentFloat;
			if (supplyCurrent == supplyToSet)
			{
				isSupplyCountingDown = false;
			}
			ChangeSupplyCounter(supplyCurrent);
			yield return null;
		}
		supplyCurrent = supplyToSet;
		ChangeSupplyCounter(supplyCurrent);
		isSupplyCountingDown = false;
	}
}
