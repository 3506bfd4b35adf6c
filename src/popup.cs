/*
 * Pooled floating text: Spawn sets its text, colour and position, then it rises 2 units per second
 * for one second and deactivates.
 */
using UnityEngine;

public class popup : MapScroll {
	TextMesh text;
	float lifeCounter = 1.0f;
	
	void Awake() {
		text = GetComponent<TextMesh>();
		// Put on the UI sorting layer at order 5, so it draws above lower orders there.
		text.GetComponent<Renderer>().sortingLayerName = "UI";
		text.GetComponent<Renderer>().sortingOrder = 5;
		text.text = string.Empty;
	}
	
	protected override void Update() {
		lifeCounter -= Time.deltaTime;
		
		if( lifeCounter <= 0.0f ) {
			gameObject.SetActive(false);
		} else {
			Vector3 pos = transform.position;
			pos += new Vector3(0,2.0f,0) * Time.deltaTime;
			transform.position = pos;
			base.Update();
		}
	}
	
	public void Spawn(Vector3 pos, string score, Color colorOfText) {
		gameObject.SetActive(true);
		lifeCounter = 1.0f;
		transform.position = pos;
		text.text = score;
		text.color = colorOfText;
	}
}
