/*
 * Pooled pickup item built on BaseMovement: Spawn reactivates and resets it, a 2D trigger collects
 * it on Player contact or sets isMagnetized on Magnet contact, and Update then steers it toward
 * the point (0, -3.682). Items are only deactivated, never destroyed, so Spawn must clear what a
 * previous life left.
 */
using UnityEngine;

public class ItemBase : BaseMovement {
	
	public AudioClip soundSpawn;
	public AudioClip soundPickup;
	protected AudioSource audioSource;
	
	protected bool isMagnetized = false;
	
	protected override void Awake() {
		base.Awake();
		audioSource = GetComponent<AudioSource>();
	}
	
	protected override void Update() {
		base.Update();
		
		// Speed grows by 350 per second (about 5.8 per frame at 60 fps), and the direction is
		// recomputed from the current position every frame.
		if( isMagnetized ) {
			speed += 350.0f * Time.deltaTime;
			direction = new Vector2(-transform.position.x, -3.682f - transform.position.y);
			direction.Normalize();
			direction *= speed * Time.deltaTime;
			
			GetComponent<Rigidbody2D>().velocity = direction;
		}
		
		// Bottom Screen Exit
		if( transform.position.y < GameScreen.Instance.mapExitPointBot ) {
			BottomScreenExit();
		}
	}
	
	
	//========================================================
	// CUSTOM FUNCTIONS
	
	// Called by Enemies when Spawning stuffs
	public virtual void Spawn(Vector3 pos) {
		gameObject.SetActive(true);
		audioSource.PlayOneShot(soundSpawn);
		// Cleared so a reused item does not keep its old motion or magnet pull.
		direction = Vector2.zero;
		speed = 0.0f;
		transform.position = pos;
		isMagnetized = false;
	}
	
	//========================================================
	// TRIGGERS
	
	virtual protected void PickedUp() {
		// Play Pickup Sound
		audioSource.PlayOneShot(soundPickup);
		
		// Set to False
		gameObject.SetActive(false);
	}
	
	virtual protected void MagnetRange() {
		isMagnetized = true;
	}
	
	virtual protected void OnTriggerEnter2D(Collider2D col) {
		// Hit the Player, pick up
		if( col.gameObject.CompareTag("Player") ) {
			PickedUp();
		} else if( col.gameObject.CompareTag("Magnet") ) {
			isMagnetized = true;
		}
	}
	
	virtual protected void BottomScreenExit()
	{
		gameObject.SetActive(false);
	}
	//=======================================================================
	
}
