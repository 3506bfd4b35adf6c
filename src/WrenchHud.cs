/*
 * Singleton HUD icon whose Animator plays once per WrenchPlay; ItemWrench flies toward its
 * position.
 */
using UnityEngine;

public class WrenchHud : MonoBehaviour {
	public static WrenchHud Instance;
	Animator anim;
	void Awake() {
		Instance = this;
	}
	
	void Start() {
		anim = GetComponent<Animator>();
	}
	
	public void WrenchPlay() {
		anim.SetTrigger("PlayOnce");
	}
}
