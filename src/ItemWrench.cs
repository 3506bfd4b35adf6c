/*
 * Wrench pickup that, on contact, flies toward the WrenchHud for 0.35 s, then adds pickupValue to
 * supplies and deactivates.
 */
using UnityEngine;

public class ItemWrench : ItemBase 
{
	public int pickupValue;
	
	//BOOLEANS
	bool isFlyingToHud = false;
	float counterToHud = 0.0f;
	
	override protected void Update() {
		// While flying, base.Update is skipped, so neither magnet steering nor the bottom exit
		// applies.
		if( isFlyingToHud ) {
			counterToHud -= Time.deltaTime;
			transform.position += new Vector3(direction.x, direction.y, 0) * Time.deltaTime;
			
			// Released Directly into the supply counter
			if( counterToHud <= 0.0f ) {
				GameScreen.Instance.SupplyAdd(pickupValue, transform.position);
				gameObject.SetActive(false);
			}
		} else {
			base.Update();
		}
	}
	
	override public void Spawn(Vector3 pos) {
		base.Spawn(pos);
		isFlyingToHud = false;
	}
	
	override protected void PickedUp() {
		// Play Pickup Sound
		audioSource.PlayOneShot(soundPickup);
		isMagnetized = false;
		isFlyingToHud = true;
		
		direction = WrenchHud.Instance.GetComponent<RectTransform>().position - transform.position;
		// Velocity is 2.5 times the offset per second, so over 0.35 s it covers 0.875 of the
		// distance.
		direction *= 2.5f;
		
		counterToHud = 0.35f;
	}
	
}
