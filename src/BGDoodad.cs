/*
 * A decoration that scrolls with the map and switches itself off once it passes below GameScreen's
 * bottom exit point; its sprite can be swapped at runtime.
 */
using UnityEngine;

public class BGDoodad : MapScroll {
	public bool isHittableByProjectile = false;
    
	protected override void Update() {  
		base.Update ();
		if (transform.position.y < GameScreen.Instance.mapExitPointBot) {
			gameObject.SetActive(false);
			return;
		} 
	}

	public void SetDoodadSprite(Sprite newSprite) { 
		gameObject.GetComponent<SpriteRenderer>().sprite = newSprite;
	}         
}
