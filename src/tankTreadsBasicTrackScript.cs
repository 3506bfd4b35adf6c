/*
 * A fading tread mark that scrolls with the map. Spawn places and rotates it and sets it fully
 * opaque. Each Update scrolls and wraps it through MapScroll, lowers its alpha and deactivates it
 * when the alpha drops below zero or it passes the bottom exit point.
 */
using UnityEngine;

public class tankTreadsBasicTrackScript : MapScroll 
{
    public SpriteRenderer spriteRenderer;
	/// <summary>
	/// Opacity from 1 down; it drives the sprite colour's alpha.
	/// </summary>
	float alpha;

	public float vanishSpeed = 0.35f;

	public void Spawn(Vector3 position, Quaternion angle) {
		gameObject.SetActive(true);
		alpha = 1f;
		GetComponent<Renderer>().enabled = true;
		transform.position = position;
		transform.rotation = angle;
	}

	protected override void Update() {  
		base.Update ();    

		// At the default 0.35 per second, the mark fades out in about 2.9 s.
		alpha  -= vanishSpeed * Time.deltaTime;    
        if(alpha < 0f){
			
            gameObject.SetActive(false);
			GetComponent<Renderer>().enabled = false;
			return;
        } 
		// The colour is written only after the fade check, so a negative alpha is never applied.
		spriteRenderer.color = new Color(1f, 1f, 1f, alpha);

		if (transform.position.y < GameScreen.Instance.mapExitPointBot) {
			BottomScreenExit();
		} 
	}

	/// <summary>
	/// Virtual so subclasses can handle the bottom exit differently; the base version hides and
	/// deactivates the mark.
	/// </summary>
	protected virtual void BottomScreenExit() {
		gameObject.SetActive(false);
		GetComponent<Renderer>().enabled = false;
	}
}
