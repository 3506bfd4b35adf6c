/*
 * Scrolls an endless sand background and drops pooled scenery and score-marker tombs onto it.
 * Start builds the pools once: a 105-tile pool that feeds an 8 by 12 tile grid, 46 plain and 7
 * destructible doodads, and ten tombs for each of five tomb types. The doodads and tombs are
 * created inactive. Each frame Update recycles at most one tile row that has fallen below the
 * screen, and each recycled row arms one delayed doodad spawn. Score updates walk per-mode tomb
 * lists sorted by ascending score and spawn the next tomb as the score nears it. Reset, registered
 * with GameScreen, deactivates the pools and rewinds that walk; FriendTomb holds one list entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class BGManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so other objects can reach it from their Start onward.
	/// </summary>
	public static BGManager Instance = null;
	/// <summary>
	/// Counts down only while a doodad spawn is armed; after each spawn it is reset to a random
	/// 0.15 to 1.4 seconds.
	/// </summary>
	private float doodadSpawnCount = 1;//lets delay this so all can be done in one frame

	public GameObject BGTile = null;
	/// <summary>
	/// Visible tile grid indexed [column, row], 8 columns by 12 rows; row 0 starts at
	/// mapExitPointTop and each following row starts one tileSize lower.
	/// </summary>
	private GameObject[,] bgTiles = null;
	/// <summary>
	/// Round-robin source of grid tiles; it holds 105, nine more than the 96 grid cells.
	/// </summary>
	private GameObject[] bgTilePool = null;
	private Transform BGcontainer = null;
	private Transform BGDoodadContainer = null;
	public GameObject TombContainer = null;
	public Sprite tileSand1 = null;
	public Sprite tileSand2 = null;
	public Sprite tileSand3 = null;
	public Sprite tileSand4 = null;
	/// <summary>
	/// World width and height of one tile; the grid spans 8 x 1.279 = 10.232 units across and 12 x
	/// 1.279 = 15.348 units tall.
	/// </summary>
	private float tileSize = 1.279f;

	/// <summary>
	/// Set once the player's own tomb has appeared this round, so the high-score fallback in
	/// UpdateScore cannot spawn a second one; cleared by Reset.
	/// </summary>
	private bool isPlayerTombSpawned = false;
	/// <summary>
	/// Position in the current mode's ascending list of the next entry not yet spawned this round.
	/// </summary>
	private int indexTomb = 0;
	/// <summary>
	/// Player's best score for the current mode, read in RoundStart; zero turns the fallback player
	/// tomb off.
	/// </summary>
	private int playerHighScore = 0;

	/// <summary>
	/// Every pool made by GenerateArray, kept so LoadContent can reparent them all and Reset can
	/// deactivate them in one loop.
	/// </summary>
	private List<GameObject[]> allTombs = null;
	/// <summary>
	/// Per-mode leaderboard entries, kept sorted by ascending score so UpdateScore can walk them in
	/// order.
	/// </summary>
	private List<FriendTomb> tombsHighScore = null;
	private List<FriendTomb> tombsNoFire = null;
	private List<FriendTomb> tombsNoTurn = null;
	//pools
	private GameObject[] tombHelmets = null;
	private GameObject[] tombWoodens = null;
	private GameObject[] tombStones = null;
	private GameObject[] tombAngels = null;
	private GameObject[] tombMonoliths = null;
	//types to instantiate
	public GameObject tombHelmet = null;
	public GameObject tombWooden = null;
	public GameObject tombStone = null;
	public GameObject tombAngel = null;
	public GameObject tombMonolith = null;

	/// <summary>
	/// One object per doodad sprite, so each sprite can be on screen at most once at a time.
	/// </summary>
	private GameObject[] doodadPool = null;
	/// <summary>
	/// Armed whenever a tile row is recycled and cleared by the next doodad spawn, so doodads only
	/// appear while rows keep recycling.
	/// </summary>
	private bool isDoodadSpawnable = false;

	public GameObject doodad = null;
	public Sprite doodad1 = null;
	public Sprite doodad2 = null;
	public Sprite doodad3 = null;
	public Sprite doodad4 = null;
	public Sprite doodad5 = null;
	public Sprite doodad6 = null;
	public Sprite doodad7 = null;
	public Sprite doodad8 = null;
	public Sprite doodad9 = null;
	public Sprite doodad10 = null;
	public Sprite doodad11 = null;
	public Sprite doodad12 = null;
	public Sprite doodad13 = null;
	public Sprite doodad14 = null;
	public Sprite doodad15 = null;
	public Sprite doodad16 = null;
	public Sprite doodad17 = null;
	public Sprite doodad18 = null;
	public Sprite doodad19 = null;
	public Sprite doodad20 = null;
	public Sprite doodad21 = null;
	public Sprite doodad22 = null;
	public Sprite doodad23 = null;
	public Sprite doodad24 = null;
	public Sprite doodad25 = null;
	public Sprite doodad26 = null;
	public Sprite doodad27 = null;
	public Sprite doodad28 = null;
	public Sprite doodad29 = null;
	public Sprite doodad30 = null;
	public Sprite doodad31 = null;
	public Sprite doodad32 = null;
	public Sprite doodad33 = null;
	public Sprite doodad34 = null;
	public Sprite doodad35 = null;
	public Sprite doodad36 = null;
	public Sprite doodad37 = null;
	public Sprite doodad38 = null;
	public Sprite doodad39 = null;
	public Sprite doodad40 = null;
	public Sprite doodad41 = null;
	public Sprite doodad42 = null;
	public Sprite doodad43 = null;
	public Sprite doodad44 = null;
	public Sprite doodad45 = null;
	public Sprite doodad46 = null;
	/// <summary>
	/// One object per destructible prefab; these are started through BGDoodadDestruct.Spawn rather
	/// than plain activation.
	/// </summary>
	private GameObject[] doodadDestructPool = null;
	public GameObject doodadDestruct1 = null;
	public GameObject doodadDestruct2 = null;
	public GameObject doodadDestruct3 = null;
	public GameObject doodadDestruct4 = null;
	public GameObject doodadDestruct5 = null;
	public GameObject doodadDestruct6 = null;
	public GameObject doodadDestruct7 = null;

	/// <summary>
	/// Index of the pool tile GetBGTile handed out last.
	/// </summary>
	private int currentTileIndex = 0;
	/// <summary>
	/// Seconds left before another tomb may spawn; SpawnTomb sets it to 0.5 and Update lowers it
	/// every frame, letting it go below zero.
	/// </summary>
	private float tombTimeCounter = 0;

	void Awake () {
		Instance = this;
	}
	
	// Use this for initialization
	void Start () {
		// Registers Reset to run on every game reset.
		GameScreen.Instance.GameResetAdd(Reset);
		LoadContent();
	}
	/// <summary>
	/// Needs scene objects named BGDoodadContainer and BGTileContainer. allTombs must exist before
	/// any GenerateArray call because that method adds to it.
	/// </summary>
	private void LoadContent(){
		BGDoodadContainer = GameObject.Find("BGDoodadContainer").transform;
		BGcontainer = GameObject.Find("BGTileContainer").transform;

		bgTilePool = new GameObject[105];
		for(int i = 0; i < bgTilePool.Length; i++){
			bgTilePool[i] = GameObject.Instantiate(BGTile) as GameObject;
			bgTilePool[i].transform.parent = BGcontainer;
			// GetSandTile picks one of four sand sprites at random and returns a copy, so each
			// pooled tile keeps one look for its lifetime.
			bgTilePool[i].GetComponent<SpriteRenderer>().sprite = GetSandTile();
		}

		bgTiles = new GameObject[8,12];//starting at far right going down
		// Rows are filled from the bottom (yIndex 11) upward and columns right to left. Because
		// GetBGTile increments first, the grid takes pool indices 1 to 96. Column 7 sits at x =
		// -4.5 + 7 x 1.279 = 4.453.
		for(int yIndex = bgTiles.GetLength(1)-1; yIndex > -1; yIndex--){
			for(int xIndex = bgTiles.GetLength(0)-1; xIndex > -1; xIndex--){
				bgTiles[xIndex,yIndex] = GetBGTile();
				float xPos = -4.5f + (tileSize*xIndex);
				float yPos = GameScreen.Instance.mapExitPointTop - (tileSize*yIndex);
				bgTiles[xIndex,yIndex].transform.position = new Vector3(xPos, yPos, 0);
			}
		}

		// Each sprite field gets its own inactive doodad object, in field order.
		doodadPool = new GameObject[46];
		doodadPool[0] = GetDoodad(doodad1);
		doodadPool[1] = GetDoodad(doodad2);
		doodadPool[2] = GetDoodad(doodad3);
		doodadPool[3] = GetDoodad(doodad4);
		doodadPool[4] = GetDoodad(doodad5);
		doodadPool[5] = GetDoodad(doodad6);
		doodadPool[6] = GetDoodad(doodad7);
		doodadPool[7] = GetDoodad(doodad8);
		doodadPool[8] = GetDoodad(doodad9);
		doodadPool[9] = GetDoodad(doodad10);
		doodadPool[10] = GetDoodad(doodad11);
		doodadPool[11] = GetDoodad(doodad12);
		doodadPool[12] = GetDoodad(doodad13);
		doodadPool[13] = GetDoodad(doodad14);
		doodadPool[14] = GetDoodad(doodad15);
		doodadPool[15] = GetDoodad(doodad16);
		doodadPool[16] = GetDoodad(doodad17);
		doodadPool[17] = GetDoodad(doodad18);
		doodadPool[18] = GetDoodad(doodad19);
		doodadPool[19] = GetDoodad(doodad20);
		doodadPool[20] = GetDoodad(doodad21);
		doodadPool[21] = GetDoodad(doodad22);
		doodadPool[22] = GetDoodad(doodad23);
		doodadPool[23] = GetDoodad(doodad24);
		doodadPool[24] = GetDoodad(doodad25);
		doodadPool[25] = GetDoodad(doodad26);
		doodadPool[26] = GetDoodad(doodad27);
		doodadPool[27] = GetDoodad(doodad28);
		doodadPool[28] = GetDoodad(doodad29);
		doodadPool[29] = GetDoodad(doodad30);
		doodadPool[30] = GetDoodad(doodad31);
		doodadPool[31] = GetDoodad(doodad32);
		doodadPool[32] = GetDoodad(doodad33);
		doodadPool[33] = GetDoodad(doodad34);
		doodadPool[34] = GetDoodad(doodad35);
		doodadPool[35] = GetDoodad(doodad36);
		doodadPool[36] = GetDoodad(doodad37);
		doodadPool[37] = GetDoodad(doodad38);
		doodadPool[38] = GetDoodad(doodad39);
		doodadPool[39] = GetDoodad(doodad40);
		doodadPool[40] = GetDoodad(doodad41);
		doodadPool[41] = GetDoodad(doodad42);
		doodadPool[42] = GetDoodad(doodad43);
		doodadPool[43] = GetDoodad(doodad44);
		doodadPool[44] = GetDoodad(doodad45);
		doodadPool[45] = GetDoodad(doodad46);

		doodadDestructPool = new GameObject[7];
		doodadDestructPool[0] = GetDoodadDestructible(doodadDestruct1);
		doodadDestructPool[1] = GetDoodadDestructible(doodadDestruct2);
		doodadDestructPool[2] = GetDoodadDestructible(doodadDestruct3);
		doodadDestructPool[3] = GetDoodadDestructible(doodadDestruct4);
		doodadDestructPool[4] = GetDoodadDestructible(doodadDestruct5);
		doodadDestructPool[5] = GetDoodadDestructible(doodadDestruct6);
		doodadDestructPool[6] = GetDoodadDestructible(doodadDestruct7);

		allTombs = new List<GameObject[]>();
		tombsHighScore = new List<FriendTomb>();
		tombsNoTurn = new List<FriendTomb>();
		tombsNoFire = new List<FriendTomb>();
		// The five pools line up with tomb types 0 to 4 in SpawnTomb: helmet, wooden, stone,
		// angel, monolith.
		tombHelmets = GenerateArray(tombHelmet, 10);
		tombWoodens = GenerateArray(tombWooden, 10);
		tombStones = GenerateArray(tombStone, 10);
		tombAngels = GenerateArray(tombAngel, 10);
		tombMonoliths = GenerateArray(tombMonolith, 10);

		// Parenting is done here because GenerateArray, unlike the doodad helpers, sets no parent.
		for(int j = 0; j < allTombs.Count; j++){
			for(int i = 0; i < allTombs[j].Length; i++){
				allTombs[j][i].transform.SetParent(TombContainer.transform);
			}
		}
		// The lists are rebuilt only when GameController flags new tomb data; LoadTombList clears
		// that flag.
		if(GameController.Instance.isTombsUpdated){
			LoadTombList();
		}
	}
	// Update is called once per frame
	void Update () {
		
		// Only column 0 is tested because a whole row shares one y. The break limits recycling to
		// one row per frame.
		for(int i = 0; i < bgTiles.GetLength(1); i++){
			if(bgTiles[0,i].transform.position.y < GameScreen.Instance.mapExitPointBot){
				//if teh first left bgTile y axis is off screen
				MoveTilesToTop(i);
				break;
			}
		}

		if(isDoodadSpawnable){
			// The countdown runs only while a spawn is armed, so frames with no recycled row add
			// no time.
			doodadSpawnCount -= Time.deltaTime;
			if(doodadSpawnCount < 0){
				// A doodad is placed at a random x in [-3, 3] at y 6. If every object in the drawn
				// pool is busy, nothing appears, but the armed spawn is still used up.
				doodadSpawnCount = UnityEngine.Random.Range(0.15f, 1.4f);
				GameObject dood = GetRandomDoodad();
				if(dood != null){
					float xpos = UnityEngine.Random.Range(-3f,3f);
					dood.transform.position = new Vector2(xpos, 6);
				}
				isDoodadSpawnable = false;
			}
		}
		// Lowered every frame, so the 0.5 s tomb cooldown keeps running even while no score
		// arrives.
		tombTimeCounter -= Time.deltaTime;
	}

	public void RoundStart(){
		// Cached once per round for the fallback check in UpdateScore.
		playerHighScore = GameController.Instance.GetHighScore(GameScreen.Instance.scoreType);
	}
	/// <summary>
	/// Spawns at most one tomb per call, and none within 0.5 s of the previous tomb. The current
	/// mode's list is scanned from indexTomb. Because the list is ascending, the first entry with
	/// newScore &gt;= score - 1 is the lowest entry not yet shown, so its tomb appears one point
	/// before that score is reached. Example: with entries 40 and 90, a score of 39 spawns the 40
	/// tomb and sets indexTomb to 1, and a later score of 89 spawns the 90 tomb.
	/// </summary>
	public void UpdateScore(int newScore){
		if(tombTimeCounter > 0)return;
		switch(GameScreen.Instance.scoreType){
		case ScoreType.Normal:
			for(int i = indexTomb; i < tombsHighScore.Count; i++){
				if(newScore >= tombsHighScore[i].score-1){
					// The player's own entry is shown with the player's current tomb type and a
					// quarter of its score as points (200 becomes 50). It also marks the fallback
					// below as used.
					if(tombsHighScore[i].name == GameController.Instance.playerName){
						isPlayerTombSpawned = true;
						SpawnTomb(PlayerUnlocks.Instance.tombCurrent, tombsHighScore[i].name, (int)(tombsHighScore[i].score*0.25f));
					}else{
						SpawnTomb(tombsHighScore[i].tombType, tombsHighScore[i].name, tombsHighScore[i].score);
					}
					// Moving past the entry means it is never spawned twice in one round, even
					// when its pool had no free tomb.
					indexTomb = i+1;
					return;
				}
			}
			break;
		case ScoreType.NoTurn:
			for(int i = indexTomb; i < tombsNoTurn.Count; i++){
				if(newScore >= tombsNoTurn[i].score-1){
					if(tombsNoTurn[i].name == GameController.Instance.playerName){
						isPlayerTombSpawned = true;
						SpawnTomb(PlayerUnlocks.Instance.tombCurrent, tombsNoTurn[i].name, (int)(tombsNoTurn[i].score*0.25f));
					}else{
						SpawnTomb(tombsNoTurn[i].tombType, tombsNoTurn[i].name, tombsNoTurn[i].score);
					}
					indexTomb = i+1;
					return;
				}
			}
			break;
		case ScoreType.NoFire:
			for(int i = indexTomb; i < tombsNoFire.Count; i++){
				if(newScore >= tombsNoFire[i].score-1){
					if(tombsNoFire[i].name == GameController.Instance.playerName){
						isPlayerTombSpawned = true;
						SpawnTomb(PlayerUnlocks.Instance.tombCurrent, tombsNoFire[i].name, (int)(tombsNoFire[i].score*0.25f));
					}else{
						SpawnTomb(tombsNoFire[i].tombType, tombsNoFire[i].name, tombsNoFire[i].score);
					}
					indexTomb = i+1;
					return;
				}
			}
			break;
		}
		// Covers the case where the list gave no player tomb: the player's tomb appears one point
		// before the cached high score. This check is only reached on calls where no list tomb
		// spawned.
		if(!isPlayerTombSpawned && playerHighScore > 0 && newScore >= playerHighScore-1){
			isPlayerTombSpawned = true;
			SpawnTomb(PlayerUnlocks.Instance.tombCurrent, GameController.Instance.playerName, (int)(playerHighScore*0.25f));
		}
	}
	/// <summary>
	/// Starts the 0.5 s cooldown even when tombType matches no case. Each type scales the points
	/// down further, truncating toward zero: a value of 1000 gives 500, 350, 250, 150 or 10 for
	/// types 0 to 4.
	/// </summary>
	private void SpawnTomb(int tombType, string name, int pointValue){
		tombTimeCounter = 0.5f;
		switch(tombType){
		case 0:
			SpawnInactive(tombHelmets, name, (int)(pointValue*0.5f));
			break;
		case 1:
			SpawnInactive(tombWoodens, name, (int)(pointValue*0.35f));
			break;
		case 2:
			SpawnInactive(tombStones, name, (int)(pointValue*0.25f));
			break;
		case 3:
			SpawnInactive(tombAngels, name, (int)(pointValue*0.15f));
			break;
		case 4:
			SpawnInactive(tombMonoliths, name, (int)(pointValue*0.01f));//If you're score is lower than the secret tomb, it should be difficult to be very accurate.
			break;
		}
	}

	/// <summary>
	/// Copies each mode's entries from GameController into the existing lists and sorts them by
	/// ascending score. A null or empty source leaves that list empty.
	/// </summary>
	private void LoadTombList(){
		List<FriendTomb> loadedTombs = GameController.Instance.GetTombsHighScore();
		tombsHighScore.Clear();
		if(loadedTombs != null){
			if(loadedTombs.Count > 0){
				for(int i = 0; i < loadedTombs.Count; i++){
					tombsHighScore.Add(loadedTombs[i]);
				}
				tombsHighScore.Sort((FriendTomb x, FriendTomb y) => x.score.CompareTo(y.score));
			}
		}

		loadedTombs = GameController.Instance.GetTombsNoSteer();
		tombsNoTurn.Clear();
		if(loadedTombs != null){
			if(loadedTombs.Count > 0){
				for(int i = 0; i < loadedTombs.Count; i++){
					tombsNoTurn.Add(loadedTombs[i]);
				}
				tombsNoTurn.Sort((FriendTomb x, FriendTomb y) => x.score.CompareTo(y.score));
			}
		}

		loadedTombs = GameController.Instance.GetTombsNoFire();
		tombsNoFire.Clear();
		if(loadedTombs != null){
			if(loadedTombs.Count > 0){
				for(int i = 0; i < loadedTombs.Count; i++){
					tombsNoFire.Add(loadedTombs[i]);
				}
				tombsNoFire.Sort((FriendTomb x, FriendTomb y) => x.score.CompareTo(y.score));
			}
		}
		GameController.Instance.isTombsUpdated = false;
	}
	/// <summary>
	/// Finds the player's entry in the given mode's list by playerID and replaces it with one
	/// holding the new score and the current tomb type, then re-sorts. FriendTomb is a struct, so a
	/// field cannot be assigned through the list indexer and the entry is rebuilt instead. The new
	/// entry is appended before RemoveAt(i), so i still points at the old entry. If no ID matches,
	/// only the sort runs.
	/// </summary>
	public void UpdatePlayerTomb(int scoreToSet, ScoreType scoreType){
		switch(scoreType){
		case ScoreType.Normal:
			for(int i = 0; i < tombsHighScore.Count; i++){
				if(tombsHighScore[i].ID == GameController.Instance.playerID){
					tombsHighScore.Add(new FriendTomb(tombsHighScore[i].ID, tombsHighScore[i].name, scoreToSet, PlayerUnlocks.Instance.tombCurrent));
					tombsHighScore.RemoveAt(i);
					break;
				}
			}
			tombsHighScore.Sort((FriendTomb x, FriendTomb y) => x.score.CompareTo(y.score));
			break;
		case ScoreType.NoTurn:
			for(int i = 0; i < tombsNoTurn.Count; i++){
				if(tombsNoTurn[i].ID == GameController.Instance.playerID){
					tombsNoTurn.Add(new FriendTomb(tombsNoTurn[i].ID, tombsNoTurn[i].name, scoreToSet, PlayerUnlocks.Instance.tombCurrent));
					tombsNoTurn.RemoveAt(i);
					break;
				}
			}
			tombsNoTurn.Sort((FriendTomb x, FriendTomb y) => x.score.CompareTo(y.score));
			break;
		case ScoreType.NoFire:
			for(int i = 0; i < tombsNoFire.Count; i++){
				if(tombsNoFire[i].ID == GameController.Instance.playerID){
					tombsNoFire.Add(new FriendTomb(tombsNoFire[i].ID, tombsNoFire[i].name, scoreToSet, PlayerUnlocks.Instance.tombCurrent));
					tombsNoFire.RemoveAt(i);
					break;
				}
			}
			tombsNoFire.Sort((FriendTomb x, FriendTomb y) => x.score.CompareTo(y.score));
			break;
		}
	}
	/// <summary>
	/// Same replacement, but each score is kept and only the tomb type changes, in all three lists.
	/// The null checks let it run before LoadContent has created the lists.
	/// </summary>
	public void UpdatePlayerTomb(int tombCurrent){
		//only need to update the Types for the player for now, will need to update score if more leader boards are added
		if(tombsHighScore != null){
			for(int i = 0; i < tombsHighScore.Count; i++){
				if(tombsHighScore[i].ID == GameController.Instance.playerID){
					tombsHighScore.Add(new FriendTomb(tombsHighScore[i].ID, tombsHighScore[i].name, tombsHighScore[i].score, tombCurrent));
					tombsHighScore.RemoveAt(i);
					break;
				}
			}
			tombsHighScore.Sort((FriendTomb x, FriendTomb y) => x.score.CompareTo(y.score));
		}

		if(tombsNoTurn != null){
			for(int i = 0; i < tombsNoTurn.Count; i++){
				if(tombsNoTurn[i].ID == GameController.Instance.playerID){
					tombsNoTurn.Add(new FriendTomb(tombsNoTurn[i].ID, tombsNoTurn[i].name, tombsNoTurn[i].score, tombCurrent));
					tombsNoTurn.RemoveAt(i);
					break;
				}
			}
			tombsNoTurn.Sort((FriendTomb x, FriendTomb y) => x.score.CompareTo(y.score));
		}

		if(tombsNoFire != null){
			for(int i = 0; i < tombsNoFire.Count; i++){
				if(tombsNoFire[i].ID == GameController.Instance.playerID){
					tombsNoFire.Add(new FriendTomb(tombsNoFire[i].ID, tombsNoFire[i].name, tombsNoFire[i].score, tombCurrent));
					tombsNoFire.RemoveAt(i);
					break;
				}
			}
			tombsNoFire.Sort((FriendTomb x, FriendTomb y) => x.score.CompareTo(y.score));
		}
	}
	/// <summary>
	/// Each plain doodad shares the one doodad prefab and differs only by the sprite passed to
	/// BGDoodad.
	/// </summary>
	private GameObject GetDoodad(Sprite doodadSprite){
		GameObject newDoo = GameObject.Instantiate(doodad) as GameObject;
		newDoo.transform.parent = BGDoodadContainer;
		newDoo.GetComponent<BGDoodad>().SetDoodadSprite(doodadSprite);
		newDoo.SetActive(false);
		return newDoo;
	}
	private GameObject GetDoodadDestructible(GameObject toInstantiate){
		GameObject newDoo = GameObject.Instantiate(toInstantiate) as GameObject;
		newDoo.transform.parent = BGDoodadContainer;
		newDoo.SetActive(false);
		return newDoo;
	}
	/// <summary>
	/// Draws 1 to 52, since Random.Range excludes its int maximum. Values 1 to 45 pick a plain
	/// doodad and 46 to 52 a destructible one. Inside the chosen pool the search starts at a random
	/// index, runs to the end, then wraps from 0 back to the start; with start 40 it checks 40 to
	/// 45, then 0 to 39. Returns the first inactive object, or null when every object in that pool
	/// is active.
	/// </summary>
	private GameObject GetRandomDoodad(){
		int randomDoodad = UnityEngine.Random.Range(1,doodadPool.Length+doodadDestructPool.Length);
		if(randomDoodad < doodadPool.Length){//if it's just a BGDoodad
			int randDoodIndex = UnityEngine.Random.Range(0,doodadPool.Length);
			int firstIndex = randDoodIndex;
			for(int i = randDoodIndex; i < doodadPool.Length; i++){//include the whole pool to be sure
				if(!doodadPool[i].activeInHierarchy){
					doodadPool[i].SetActive(true);
					return doodadPool[i];
				}
			}
			for(int i = 0; i < firstIndex; i++){//include the whole pool to be sure
				if(!doodadPool[i].activeInHierarchy){
					doodadPool[i].SetActive(true);
					return doodadPool[i];
				}
			}
		}else{
			int randDoodIndex = UnityEngine.Random.Range(0,doodadDestructPool.Length);
			int firstIndex = randDoodIndex;
			for(int i = randDoodIndex; i < doodadDestructPool.Length; i++){//include the whole pool to be sure
				if(!doodadDestructPool[i].activeInHierarchy){
					doodadDestructPool[i].GetComponent<BGDoodadDestruct>().Spawn();
					return doodadDestructPool[i];
				}
			}
			for(int i = 0; i < firstIndex; i++){//include the whole pool to be sure
				if(!doodadDestructPool[i].activeInHierarchy){
					doodadDestructPool[i].GetComponent<BGDoodadDestruct>().Spawn();
					return doodadDestructPool[i];
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Hands out pool tiles in rotation, incrementing before reading: the first call returns index
	/// 1, and the call after index 104 returns 0.
	/// </summary>
	private GameObject GetBGTile(){
		currentTileIndex+=1;
		if(currentTileIndex < bgTilePool.Length){
			return bgTilePool[currentTileIndex];
		}else{
			currentTileIndex = 0;
			return bgTilePool[currentTileIndex];
		}
	}

	//index of yIndex pool to move to the top
	private void MoveTilesToTop(int yIndex){
		// Each cell of the row gets the next pool tile at the old tile's x, with y raised by the
		// full grid height, 12 x 1.279 = 15.348. A row that was lowest therefore lands one
		// tileSize above the highest row. After this, row indices no longer run top to bottom; the
		// rows form a ring.
		isDoodadSpawnable = true;
		for(int j = 0; j < bgTiles.GetLength(0); j++){
			Vector3 tilePos = bgTiles[j,yIndex].transform.position;
			tilePos.y += tileSize*bgTiles.GetLength(1);
			bgTiles[j,yIndex] = GetBGTile();
			bgTiles[j,yIndex].transform.position = tilePos;
		}
	}

	private Sprite GetSandTile(){
		// Random.Range(1,5) yields 1 to 4, one value for each sand sprite.
		switch(UnityEngine.Random.Range(1,5)){
		case 1:
			return GameObject.Instantiate(tileSand1);
		case 2:
			return GameObject.Instantiate(tileSand2);
		case 3:
			return GameObject.Instantiate(tileSand3);
		case 4:
			return GameObject.Instantiate(tileSand4);
		}
		return GameObject.Instantiate(tileSand1);
	}
	/// <summary>
	/// Creates count inactive copies and registers the array in allTombs.
	/// </summary>
	private GameObject[] GenerateArray(GameObject typeToInstantiate, int count){
		GameObject[] newArray = new GameObject[count];
		for(int i = 0; i < count; i++){
			newArray[i] = Instantiate(typeToInstantiate) as GameObject;
			newArray[i].SetActive(false);
		}
		allTombs.Add(newArray);
		return newArray;
	}
	/// <summary>
	/// Uses the first inactive tomb in the array and places it at a random x in [-3, 3] at y 5.75.
	/// If every tomb in the array is active, nothing spawns.
	/// </summary>
	private void SpawnInactive(GameObject[] array, string nameOfPlayer, int pointValue){
		for(int i = 0; i < array.Length; i++){
			if(!array[i].activeInHierarchy){
				array[i].GetComponent<TombDoodad>().Spawn(nameOfPlayer, pointValue);
				float xpos = UnityEngine.Random.Range(-3f,3f);
				array[i].transform.position = new Vector2(xpos, 5.75f);
				break;
			}
		}
	}
	/// <summary>
	/// Deactivates every tomb and doodad and rewinds the per-round tomb walk. Tile positions and a
	/// pending doodad spawn are left as they are.
	/// </summary>
	private void Reset(){
		for(int i = 0; i < allTombs.Count; i++){
			for(int o = 0; o < allTombs[i].Length; o++){
				allTombs[i][o].SetActive(false);
			}
		}
		for(int o = 0; o < doodadPool.Length; o++){
			doodadPool[o].SetActive(false);
		}
		for(int o = 0; o < doodadDestructPool.Length; o++){
			doodadDestructPool[o].SetActive(false);
		}
		isPlayerTombSpawned = false;
		indexTomb = 0;
		tombTimeCounter = 0;
		if(GameController.Instance.isTombsUpdated){
			LoadTombList();
		}
	}
}

/// <summary>
/// One leaderboard entry: player ID, display name, score, and tomb type 0 to 4 as read by
/// SpawnTomb.
/// </summary>
public struct FriendTomb{
	public string ID;
	public string name;
	public int score;
	public int tombType;
	public FriendTomb(string ID, string name, int score, int tombType){
		this.ID = ID;
		this.name = name;
		this.score = score;
		this.tombType = tombType;
	}
}
