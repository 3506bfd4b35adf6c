/*
 * Shows a score and a supply value on two rows of ScoreNumber digits assigned in the inspector,
 * with no counting or timing of its own. Each method splits the integer into decimal digits by
 * division and remainder, highest place first, and passes each digit to ChangeNumber: seven places
 * for score and six for supply.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreDisplay : MonoBehaviour
{
	public ScoreNumber score1, score10, score100, score1000, score10000, score100000, score1000000;
	public ScoreNumber supply1, supply10, supply100, supply1000, supply10000, supply100000;
	#region Counter

	/// <summary>
	/// Example: 1,234,567 gives 1,2,3,4,5,6,7. At ten million or more the millions place receives a
	/// quotient above 9.
	/// </summary>
	public void ChangeScoreCounter(int numberToSet)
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

	public void ChangeSupplyCounter(int numberToSet)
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

	#endregion
}
