using UnityEngine;

/// <summary>
/// Edge marker of an enemy tank: while the tank is off screen, the marker sits at the nearest
/// screen edge beside it.
/// </summary>
public class DangerGuide : MonoBehaviour {

	// World units between the marker and the screen edge.
	public float edgeMargin = 0.3f;

	private Transform target;
	private SpriteRenderer marker;

	void Awake() {
		marker = GetComponent<SpriteRenderer>();
		marker.enabled = false;
	}

	/// <summary>
	/// Stores the tank to follow and hangs the guide under it, so the guide is switched off,
	/// kept across scene loads and destroyed together with its tank.
	/// </summary>
	public void SetTransformParent(Transform parent) {
		target = parent;
		transform.SetParent(parent);
	}

	/// <summary>
	/// Called every frame while the tank lives.
	/// </summary>
	public void CheckBoundaries() {
		Camera cam = Camera.main;
		Vector3 min = cam.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
		Vector3 max = cam.ScreenToWorldPoint(new Vector3(cam.pixelWidth, cam.pixelHeight, 0f));
		Vector3 pos = target.position;

		if (pos.x < min.x || pos.x > max.x || pos.y < min.y || pos.y > max.y) {
			transform.position = new Vector3(Mathf.Clamp(pos.x, min.x + edgeMargin, max.x - edgeMargin), Mathf.Clamp(pos.y, min.y + edgeMargin, max.y - edgeMargin), 0f);
			// The tank turns; the marker stays upright.
			transform.rotation = Quaternion.identity;
			marker.enabled = true;
		}
		else {
			marker.enabled = false;
		}
	}

	public void TurnOff() {
		marker.enabled = false;
	}
}
