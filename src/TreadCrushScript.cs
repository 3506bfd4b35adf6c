/*
 * Calls Crushed(true) on any object tagged Crushable that enters this trigger.
 */
using UnityEngine;

public class TreadCrushScript : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D col){
	
		switch(col.gameObject.tag){
		case "Crushable":
			col.gameObject.GetComponent<Crushable>().Crushed(true);
			break;
		}
	}
}
