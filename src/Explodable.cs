/*
 * Switches every Collider2D on this object on or off, and passes Explode with its DamageType on to
 * the parent object.
 */
using UnityEngine;

public class Explodable : MonoBehaviour {
	
	public void DisableColliders() {
		Collider2D[] cols = this.GetComponents<Collider2D>();
		foreach( Collider2D col in cols ) {
			col.enabled = false;
			}
		}
	
	public void EnableColliders() {
		Collider2D[] cols = this.GetComponents<Collider2D>();
		foreach( Collider2D col in cols ) {
			col.enabled = true;
			}
		}
	
	public void Explode( DamageType damageType ) {
		this.transform.parent.gameObject.SendMessage( "Explode", damageType );
		}
	}
