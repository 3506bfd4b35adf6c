using UnityEngine;

/// <summary>
/// One debug marker that follows a touch.
/// </summary>
public class DebugTouchDisplay : MonoBehaviour {

	// Which marker this is, and the finger it showed last.
	public int touchID;
	public int fingerID;

	public void SetTouchID(int id) {
		touchID = id;
	}

	public void SetTouch(Vector3 worldPos, int fingerId) {
		fingerID = fingerId;
		transform.position = new Vector3(worldPos.x, worldPos.y, 0f);
	}
}
