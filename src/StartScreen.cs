/*
 * Runs the title screen: a scrolling sand background built from pooled tiles, pooled track sprites
 * spawned at a fixed point, social login buttons whose lights follow login state, and a start
 * button that fades out and loads the game. Start builds both pools and the 7 by 10 tile grid and
 * subscribes to the Twitter and Facebook login events. Update recycles grid rows that fall below
 * the screen, moves the tracks and runs the startup and exit timers. Pointer input arrives through
 * ControlContinue and ControlEnd, which hit-test the button colliders.
 */
using UnityEngine;

public class StartScreen : MonoBehaviour {

	public static StartScreen Instance;

	public GameObject BGTile;
	private GameObject[,] bgTiles;
	private GameObject[] bgTilePool;
	/// <summary>
	/// Units per second; moves the tracks here and is read by StartScreenTile through Instance.
	/// </summary>
	public Vector3 scrollSpeed = new Vector3(0,-1,0);

	private bool isTwitterLoggedIn;
	private bool isFacebookLoggedIn;
	private bool isSocialLoggedIn;

	public Collider2D colStart;
	public Collider2D colTwitter;
	public Collider2D colFacebook;
	public Collider2D colGameCenter;
	public Collider2D colSoltetec;
	public Collider2D colHamster;
	
	public Animator animTwitter;
	public Animator animFacebook;
	public Animator animGameCenter;

	/// <summary>
	/// Seconds before the game state switches to TitleScreen and the scene fades in; until then the
	/// state is None.
	/// </summary>
	private float startupCountdown = 1f;

	/// <summary>
	/// The top row starts at exitPointTop, a row whose first tile drops below exitPointBot is moved
	/// up by ten rows, and tileSize is the spacing between tiles.
	/// </summary>
	private float exitPointTop = 6.5f;
	private float exitPointBot = -6.1f;
	private float tileSize = 1.279f;

	public Sprite tileSand1;
	public Sprite tileSand2;
	public Sprite tileSand3;
	public Sprite tileSand4;
	private int currentTileIndex = 0;

	private bool isMusicStarted = false;


	public TitleScreenSupply titleScreenSupply;

	public AudioSource audioSocialLight;
	public AudioSource audioStartGame;

	private GameObject[] tracksPlayer;
	public GameObject trackPlayer;
	public int trackPlayerCount;
	/// <summary>
	/// Seconds to the next track; SpawnTrack adds trackSpawnCounterReset to it rather than setting
	/// it, so leftover time carries over.
	/// </summary>
	public float trackSpawnCounter;
	public float trackSpawnCounterReset = 0.75f;
	private bool isSetToExit;
	private bool isExited;
	private float exitCountdown;

	public GameObject startButton;
	public GameObject soltetecButton;
	public GameObject syritoButton;


	private bool isSocialInitialized;

	/// <summary>
	/// One-second lockout after a social button press; each login event clears it.
	/// </summary>
	private float buttonPressCountdown;

	void Awake(){
		Instance = this;
	}

	void Start () {
		SceneFadeInOut.Instance.SetBlack ();
		PlayerControls.Instance.SetGameState (PlayerControls.GameState.None);
		if (!isMusicStarted) {
			TitleMusicPlayer.Instance.StartTitleMusic();
		}
		// Pool of 78 tiles, eight more than the grid has cells, each given a random sand sprite.
		bgTilePool = new GameObject[78];
		for(int i = 0;i < bgTilePool.Length;i++){
			bgTilePool[i] = Instantiate(BGTile);
			bgTilePool[i].transform.parent = gameObject.transform;
			bgTilePool[i].GetComponent<SpriteRenderer>().sprite = GetSandTile();
		}

		bgTiles = new GameObject[7,10];

		// Row h sits at exitPointTop minus h tile sizes, so row 0 is at 6.5 and row 9 at about
		// -5.01; columns start at x -3.5.
		for(int h = 9;h > -1 ;h--)
		{
			for(int v = 6;v > -1;v--)
			{
				bgTiles[v,h] = GetBGTile();
				float xPos = -3.5f + (tileSize * v);
				float yPos = exitPointTop - (tileSize * h);
				
				bgTiles[v,h].transform.position = new Vector3(xPos,yPos,0);
				
			}
		}
		if (GameController.Instance.IsTwitterLoggedIn) {
			animTwitter.SetTrigger ("turnOn");
			isTwitterLoggedIn = true;
		}
		if (GameController.Instance.IsFacebookLoggedIn) {
			animFacebook.SetTrigger ("turnOn");
			isFacebookLoggedIn = true;
		}
		// These handlers are removed only in StartGame.
		Prime31.TwitterManager.loginSucceededEvent += loginSucceededEvent;
		Prime31.FacebookManager.sessionOpenedEvent += sessionOpenedEvent;

		if (GameController.Instance.IsSocialLoggedIn) {
			isSocialLoggedIn = true;
			animGameCenter.SetTrigger ("turnOn");
		}
		tracksPlayer = new GameObject[trackPlayerCount];
		for (int i = 0; i < trackPlayerCount; i++) {
			tracksPlayer [i] = Instantiate (trackPlayer);
			tracksPlayer [i].transform.parent = transform;
			tracksPlayer [i].SetActive (false);
		}
		titleScreenSupply.SetSupplyCounter (GameController.Instance.currentSupply);
	}

	void loginSucceededEvent(string userName){
		if(!isTwitterLoggedIn){
			isTwitterLoggedIn = true;
			animTwitter.ResetTrigger ("turnOff");
			animTwitter.SetTrigger ("turnOn");
			audioSocialLight.Play();

		}
		buttonPressCountdown = 0;
	}
	void sessionOpenedEvent(){
		if(!isFacebookLoggedIn){
			isFacebookLoggedIn = true;
			animFacebook.ResetTrigger ("turnOff");
			animFacebook.SetTrigger ("turnOn");
			audioSocialLight.Play();
		}
		buttonPressCountdown = 0;
	}
	public void SocialLoggedIn(){
		if(!isSocialLoggedIn){
			isSocialLoggedIn = true;
			animGameCenter.ResetTrigger ("turnOff");
			animGameCenter.SetTrigger ("turnOn");
			audioSocialLight.Play();
		}
		buttonPressCountdown = 0;
	}

	public void FacebookLoggedOut (){
		if (isFacebookLoggedIn) {
			isFacebookLoggedIn = false;
			animFacebook.ResetTrigger ("turnOn");
			animFacebook.SetTrigger ("turnOff");
		}
	}
	public void TwitterLoggedOut (){
		if (isTwitterLoggedIn) {
			isTwitterLoggedIn = false;
			animTwitter.ResetTrigger ("turnOn");
			animTwitter.SetTrigger ("turnOff");
		}
	}

	public void onSupplyChange(){
		titleScreenSupply.SetSupplyCounter (GameController.Instance.currentSupply);
	}
	// Update is called once per frame
	void Update () {
		// Social setup runs on the first Update rather than in Start.
		if (!isSocialInitialized) {
			isSocialInitialized = true;
			GameController.Instance.SocialInitialize();
		}


		if(startupCountdown > 0){
			startupCountdown -= Time.deltaTime;
			if(startupCountdown <= 0){
				PlayerControls.Instance.SetGameState (PlayerControls.GameState.TitleScreen);
				SceneFadeInOut.Instance.FadeToClear(1);

			}
		}
		for (int i = 0; i <bgTiles.GetLength (1); i++) {

			// Column 0 stands for the whole row, and at most one row is recycled per frame.
			if(bgTiles[0,i].transform.position.y < exitPointBot){
				MoveTilesToTop (i);
				break;
			}
		}
		trackSpawnCounter -= Time.deltaTime;
		// SpawnTrack adds time only when a free track exists, so with all tracks active the
		// counter stays at or below zero and a spawn is retried every frame.
		if (trackSpawnCounter <= 0) {
			SpawnTrack ();
		}
		for (int i = 0; i < tracksPlayer.Length; i++) {
			if (tracksPlayer [i].activeInHierarchy) {
				tracksPlayer [i].transform.position += scrollSpeed * Time.deltaTime;
				// Tracks spawn at y 1.627 and are hidden below 0.8; at the default speed of 1 unit
				// per second each lives about 0.83 seconds.
				if (tracksPlayer [i].transform.position.y < 0.8f) {
					tracksPlayer [i].SetActive (false);
				}
			}
		}
		buttonPressCountdown -= Time.deltaTime;
		if (buttonPressCountdown < 0) {
			buttonPressCountdown = 0;

		}

		if (isSetToExit) {
			exitCountdown -= Time.deltaTime;
			// isExited makes the load start only once.
			if(exitCountdown < 0 && !isExited){
				isExited = true;
				LoadingScreen.Instance.StartLoadGameScreen();
			}
		}
	}

	private Sprite GetSandTile(){
		// The int overload excludes the upper bound, so index is 1 to 4 and the default case is
		// never taken.
		int index = Random.Range (1, 5);
		switch (index) {
		case 1:
			return Instantiate(tileSand1);

		case 2:
			return Instantiate(tileSand2);

		case 3:
			return Instantiate(tileSand3);

		case 4:
			return Instantiate(tileSand4);

		default:
			return Instantiate(tileSand1);
		}
	}

	private GameObject GetBGTile(){
		// Increments before reading, so the first tile handed out is index 1; index 0 is first
		// used after the cursor wraps.
		currentTileIndex++;
		if (currentTileIndex < bgTilePool.Length) {
			return bgTilePool[currentTileIndex];
		} else {
			currentTileIndex = 0;
			return bgTilePool[currentTileIndex];
		}
	}

	private void MoveTilesToTop(int yIndex){
		for (int i = 0; i < bgTiles.GetLength (0); i++) {
			Vector3 pos = bgTiles [i, yIndex].transform.position;
			// Moves the row up by ten tile sizes, 12.79 units, e.g. from -6.11 to 6.68, and puts
			// the next pool tiles there in place of the old ones.
			pos.y += (tileSize * bgTiles.GetLength (1));
			bgTiles [i, yIndex] = GetBGTile ();
			bgTiles [i, yIndex].transform.position = pos;


		}

	}

	private void SpawnTrack(){
		for (int i = 0; i < tracksPlayer.Length; i++) {
			if (!tracksPlayer [i].activeInHierarchy) {
				tracksPlayer [i].SetActive (true);
				tracksPlayer [i].transform.position = new Vector3 (1.509f, 1.627f, 0);
				trackSpawnCounter += trackSpawnCounterReset;
				return;
			}
		}
	}

	public void ControlStart(Vector3 pos, int ID){
	
	}	
	/// <summary>
	/// Resets the three button scales on every call, then, for pointer ID 0 only, shrinks whichever
	/// button is under the pointer as press feedback.
	/// </summary>
	public void ControlContinue(Vector3 pos, int ID){
		startButton.transform.localScale = new Vector3 (2, 2, 2);
		soltetecButton.transform.localScale = new Vector3 (2, 2, 2);
		syritoButton.transform.localScale = new Vector3 (2, 2, 2);
		if (isSetToExit || ID != 0) {
			return;
		}
		// Layer 5 is Unity's built-in UI layer; a zero direction makes the raycast return the
		// colliders at the point itself.
		int layerMask = 1 << 5;
		RaycastHit2D[] hit = Physics2D.RaycastAll (pos, Vector2.zero, 100, layerMask);
		
		for (int i = 0; i < hit.Length; i++) {
			if(hit[i].collider == colStart){
				startButton.transform.localScale = new Vector3 (1.95f,1.92f,1.95f);
			}else if(hit[i].collider == colSoltetec){
				soltetecButton.transform.localScale = new Vector3 (1.95f,1.92f,1.95f);
			}else if(hit[i].collider == colHamster){
				syritoButton.transform.localScale = new Vector3 (1.95f,1.92f,1.95f);
			}
		}
	}	
	public void ControlEnd(Vector3 pos, int ID){
		startButton.transform.localScale = new Vector3 (2, 2, 2);
		if (isSetToExit) {
			return;
		}
		int layerMask = 1 << 5;
		RaycastHit2D[] hit = Physics2D.RaycastAll (pos, Vector2.zero, 100, layerMask);
		
		for (int i = 0; i < hit.Length; i++) {
			if(hit[i].collider == colTwitter){
				// During the lockout, break leaves the hit loop, so no later hit from the same
				// release is handled.
				if(buttonPressCountdown > 0){
					break;
				}
				buttonPressCountdown = 1;
				// Already logged in: only the light and sound are replayed.
				if(GameController.Instance.IsTwitterLoggedIn){
					animTwitter.ResetTrigger ("turnOff");
					animTwitter.SetTrigger ("turnOn");
					audioSocialLight.Play();
				}
				else{
					GameController.Instance.TwitterLogin();
					
				}
			}else if(hit[i].collider == colFacebook){
				if(buttonPressCountdown > 0){
					break;
				}
				buttonPressCountdown = 1;
				if(GameController.Instance.IsFacebookLoggedIn){
					animFacebook.ResetTrigger ("turnOff");
					animFacebook.SetTrigger ("turnOn");
					audioSocialLight.Play();
				}
				else{
					GameController.Instance.FacebookLogin();
				}
			}else if(hit[i].collider == colGameCenter){
				if(buttonPressCountdown > 0){
					break;
				}
				buttonPressCountdown = 1;
				// Uses this screen's own flag, set in Start and SocialLoggedIn, rather than asking
				// GameController.
				if(isSocialLoggedIn){
					animGameCenter.ResetTrigger ("turnOff");
					animGameCenter.SetTrigger ("turnOn");
					audioSocialLight.Play();
				}
				else{
					GameController.Instance.SocialLogin();
				}
			}else if(hit[i].collider == colSoltetec){
				Application.OpenURL ("http://www.studio.example");
			}else if(hit[i].collider == colHamster){
				Application.OpenURL ("http://www.publisher.example");
			}else if(hit[i].collider == colStart){
				StartGame();
			}
		}
	}

	/// <summary>
	/// isSetToExit blocks further input, and exitCountdown starts the load once the start sound's
	/// length has passed, the same length that is handed to the fade.
	/// </summary>
	private void StartGame(){

		isSetToExit = true;
		PlayerControls.Instance.SetGameState (PlayerControls.GameState.None);
		Prime31.TwitterManager.loginSucceededEvent -= loginSucceededEvent;
		Prime31.FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
		SceneFadeInOut.Instance.FadeToBlack (0, audioStartGame.clip.length, 1);
		TitleMusicPlayer.Instance.StopMusic (2);
		audioStartGame.Play ();
		exitCountdown = audioStartGame.clip.length;

	}

}
