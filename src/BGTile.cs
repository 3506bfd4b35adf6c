/*
 * A map tile that scrolls and wraps horizontally, with a setter for its sprite.
 */
using UnityEngine;

public class BGTile : MapScroll 
{ 
	public void SetTileSprite(Sprite newSprite) {
		gameObject.GetComponent<SpriteRenderer>().sprite = newSprite;
	}         
}
