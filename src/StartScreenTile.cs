using UnityEngine;

/// <summary>
/// Drifts the tile each frame at the shared title-screen scroll speed.
/// </summary>
public class StartScreenTile : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		transform.position += (StartScreen.Instance.scrollSpeed * Time.deltaTime);
	}

	public void SetTileSprite(Sprite newSprite){
		gameObject.GetComponent<SpriteRenderer>().sprite = newSprite;
	}
}
