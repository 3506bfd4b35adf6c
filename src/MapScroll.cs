using UnityEngine;

/// <summary>
/// Everything that scrolls with the map adds GameScreen.scrollSpeed each frame and wraps sideways
/// across a 9-unit-wide band.
/// </summary>
public class MapScroll : MonoBehaviour
{
	protected virtual void Update() 
	{		
		transform.position = transform.position + GameScreen.scrollSpeed; 
		HorizontalTransfer();
	}

    /// <summary>
    /// An object leaving one side reappears on the other. For example, x = -4.6 becomes 4.4.
    /// </summary>
    protected void HorizontalTransfer()
    {
        if (transform.position.x < -4.5f)
        {
            Vector3 newPosition = transform.position;
            newPosition.x += 9;
            transform.position = newPosition;
        }
        else if (transform.position.x > 4.5f)
        {
            Vector3 newPosition = transform.position;
            newPosition.x -= 9;
            transform.position = newPosition;
        }
    }
}
