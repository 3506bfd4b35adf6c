/*
 * Sets the CircleCollider2D radius from a level 0 to 4, from 0 at level 0 up to 3.5 at level 4;
 * PlayerTank passes its supply magnet unlock level. Any other level leaves the radius unchanged.
 */
using UnityEngine;

public class SupplyMagnet : MonoBehaviour {

    public void SetMagnetLevel(int magnetLevel) {
        switch (magnetLevel) {
            case 0:
                GetComponent<CircleCollider2D>().radius = 0;
                break;
            case 1:
                GetComponent<CircleCollider2D>().radius = 1.2f;
                break;
            case 2:
                GetComponent<CircleCollider2D>().radius = 1.6f;
                break;
            case 3:
                GetComponent<CircleCollider2D>().radius = 2.2f;
                break;
            case 4:
                GetComponent<CircleCollider2D>().radius = 3.5f;
                break;
        }
    }
}
