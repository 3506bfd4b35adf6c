/*
 * Drives one digit's Animator: ChangeNumber fires the trigger named after a value from 0 to 9 and
 * skips repeats.
 */
using UnityEngine;

public class ScoreNumber : MonoBehaviour {
	private int prevNumber = 0;
	public Animator anim;
	
	public void ChangeNumber(int number) {
		// If this number's already there, nevermind
		if( prevNumber == number ) return;
		
		// IF the number's changed...
		prevNumber = number;
		// Clears triggers left pending by earlier calls so that only the new digit can fire.
		anim.ResetTrigger("0");
		anim.ResetTrigger("1");
		anim.ResetTrigger("2");
		anim.ResetTrigger("3");
		anim.ResetTrigger("4");
		anim.ResetTrigger("5");
		anim.ResetTrigger("6");
		anim.ResetTrigger("7");
		anim.ResetTrigger("8");
		anim.ResetTrigger("9");
		
		// Values outside 0 to 9 match no case: they are stored and leave no trigger set.
		switch( number ) {
		case 0:
			anim.SetTrigger("0");
			break;
		case 1:
			anim.SetTrigger("1");
			break;
		case 2:
			anim.SetTrigger("2");
			break;
		case 3:
			anim.SetTrigger("3");
			break;
		case 4:
			anim.SetTrigger("4");
			break;
		case 5:
			anim.SetTrigger("5");
			break;
		case 6:
			anim.SetTrigger("6");
			break;
		case 7:
			anim.SetTrigger("7");
			break;
		case 8:
			anim.SetTrigger("8");
			break;
		case 9:
			anim.SetTrigger("9");
			break;
		}
		
	}
}
