/*
 * Persistent singleton that jitters the camera and captures screenshots. CameraShake claims a free
 * slot in a pool of thirty shake objects built in Start. Each Update sums the slots' decaying
 * amounts, shakes the camera by that sum, and puts it back at the stored position once the sum is
 * zero. TakeScreenshot only sets a flag, which the next Update handles before any shake.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class CameraManager : MonoBehaviour {
	/// <summary>
	/// The local position read in Start; the camera returns here when a shake ends or a screenshot
	/// starts.
	/// </summary>
	private Vector3 cameraStoredPosition;
	
	private bool isCameraShake;
	
	private bool isTakeScreenshot;
	
	public float shakeDuration;
	private float shakeIntensity;
	
	public static CameraManager Instance;

	private CameraShake[] camShakes;
	
	
	//Will keep alive after scene change but only keep the latest version of the Singleton
	void Awake() {
		if( Instance == null ) {
			DontDestroyOnLoad( gameObject );
			Instance = this;
			}
		else if( Instance != this ) {
			Destroy( gameObject );
			}
		}
	
    void Start() {
        this.cameraStoredPosition = this.transform.localPosition;

        this.camShakes = new CameraShake[30];
        for( int i = 0; i < 30; ++i ) {
            this.camShakes[i] = new CameraShake();
            }
		}
	
	void Update() {
		if( this.isTakeScreenshot == true ) {
			this.transform.localPosition = this.cameraStoredPosition;
			StartCoroutine( Screenshot() );
			this.isTakeScreenshot = false;
			return;
			}
		
		// A zero deltaTime, as when time is paused, skips this block, so no slot decays and the
		// camera stays where it is.
		if( this.isCameraShake == true && Time.deltaTime > 0 ) {
			float shake = 0;

            for( int i = 0; i < this.camShakes.Length; ++i )
            {
                shake += this.camShakes[i].GetShakeAmount();
            }

            if( shake == 0 ) {
                this.isCameraShake = false;
                this.transform.localPosition = this.cameraStoredPosition;
            }
            else
            {
                // The offset is centred on x and y of zero, with z fixed at −3; slots holding 3
                // and 2 sum to 5, so each axis lands within ±0.5.
                this.transform.localPosition = new Vector3(Random.insideUnitSphere.x * shake * 0.1f, Random.insideUnitSphere.y * shake * 0.1f, -3.0f);
            }
        }
        
    }
    
	public void CameraShake( float intensity, float duration) {
        this.isCameraShake = true;

        // This relies on the pool built in Start. Only the first inactive slot is used; if all
        // thirty are active, the request is dropped.
        for( int i = 0; i < this.camShakes.Length; ++i )
        {
            if( this.camShakes[i].isActive == false )
            {
                this.camShakes[i].ApplyShake( intensity, duration );
                break;
            }
        }
    }

	public void TakeScreenshot() {
		this.isTakeScreenshot = true;
		}
	
	IEnumerator Screenshot() {
		// Waiting for the end of the frame lets rendering finish before ReadPixels reads the
		// screen.
		yield return new WaitForEndOfFrame();

        // Get's rid of the black bars top and bottom
        int moddedPixelHeight = (int)(Camera.main.pixelHeight *.92f);
        // For a view 1000 pixels high, 920 rows are kept, starting at row 40.
        int startHeight = (Camera.main.pixelHeight - moddedPixelHeight) / 2;

        Texture2D tex = new Texture2D( Camera.main.pixelWidth, moddedPixelHeight );
		tex.ReadPixels( new Rect(0, startHeight, Camera.main.pixelWidth, moddedPixelHeight ), 0, 0, false );
		tex.Apply();
		byte[] bytes = tex.EncodeToPNG();
		Destroy( tex );
		File.WriteAllBytes( Application.persistentDataPath + "/" + GameController.Instance.screenshotDeathFileName , bytes );
		}
	}
