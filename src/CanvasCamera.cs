using UnityEngine;

public class CanvasCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Binds the canvas to whichever camera is tagged main when this starts.
		this.GetComponent<Canvas>().worldCamera = Camera.main;
		}
	}
