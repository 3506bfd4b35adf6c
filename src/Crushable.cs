/*
 * Forwards a crush to the parent object. Its own colliders can be switched off, and while they are
 * off, crushes are ignored.
 */
using UnityEngine;

public class Crushable : MonoBehaviour {
	
	public BoxCollider2D boxCollider;

	public CircleCollider2D circleCollider;

	protected bool isCollidersActive = true;

	public void DisableColliders() {
		this.isCollidersActive = false;
		if( boxCollider != null ) {
			boxCollider.enabled = false;
			}
		if( circleCollider != null ) {
			circleCollider.enabled = false;
			}
		}
	
	public void EnableColliders() {
		this.isCollidersActive = true;
		if( boxCollider != null ) {
			boxCollider.enabled = true;
			}
		if( circleCollider != null ) {
			circleCollider.enabled = true;
			}
		}
	
	public void Crushed( bool isPlayer ) {
		// The flag is checked rather than the colliders, so the gate holds even when neither
		// collider field is assigned.
		if( this.isCollidersActive == true ) {
			this.transform.parent.gameObject.SendMessage( "Crushed", isPlayer );
			}
		}
	}
