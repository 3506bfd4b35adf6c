/*
 * One scoreboard digit: SetNumber writes the value into the Animator's "display" integer, which is
 * cached in Start.
 */
using UnityEngine;

public class ScoreBoardNumber : MonoBehaviour {
	private Animator anim;
	
	// Use this for initialization
	void Start () {
		anim = gameObject.GetComponent<Animator>(); 
	} 
	
	public void SetNumber(int numberToSet) {
		anim.SetInteger("display", numberToSet);
	} 
}
