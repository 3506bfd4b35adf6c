/*
 * Keeps a persistent singleton board with three mission slots, fills them from a fixed catalog,
 * routes game events to them and slides the board on and off screen. Start builds the catalog and
 * the three listings before asking GameController to load missions, so LoadMissionsFromSave must
 * not run before Start. A shared set of restricted indexes records every catalog mission already
 * handed out. Empty slots take the first catalog mission not in that set, or a random kill mission
 * once the catalog is used up. At round end MissionRoundEndCheck flags completed slots, and
 * SaveMissions swaps them out and passes the set and the current missions to GameController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionBoard : MonoBehaviour {

	public static MissionBoard Instance;

	/// <summary>
	/// Anchored y positions: the board opens from -40 past 355 to a peak of 370, then settles back
	/// to 355. posCurrent tracks the last applied position and drives the loop exits in both slide
	/// coroutines.
	/// </summary>
	Vector3 posOffScreen = new Vector3(0, -40, 0);
	Vector3 posOnScreen = new Vector3(0, 355, 0);
	Vector3 posOnScreenPeak = new Vector3(0, 370, 0);
	Vector3 posCurrent = new Vector3(0, -40, 0);
	RectTransform rectTransform;

	/// <summary>
	/// Set by ShowBoard and cleared by HideBoard. Each slide loop checks it every frame, so a later
	/// show or hide stops the slide already running.
	/// </summary>
	bool isSetToOpen;
	public float transitionTime;
    /// <summary>
    /// Indexes of missions already handed out, current or completed; LoadAvailableMission never
    /// picks a catalog mission in this set again.
    /// </summary>
    HashSet<int> restrictedMissionIndexes;
    List<Mission> missionList;

    public GameObject missionListing;
    GameObject missionListing1, missionListing2, missionListing3;


    /// <summary>
    /// Set by NewRound and consumed when the board finishes sliding off, which is when per-round
    /// progress is reset.
    /// </summary>
    bool isNewRound;
    /// <summary>
    /// Set by MissionRoundEndCheck for completed slots; SaveMissions replaces those slots and
    /// clears the flags.
    /// </summary>
    bool isMission1Replacable, isMission2Replacable, isMission3Replacable;

    private MissionListing mission1, mission2, mission3;

    public GameObject missionCheck1, missionCheck2, missionCheck3;
    Animator animCheckBox1, animCheckBox2, animCheckBox3;

    public AudioSource audioCheck;

	void Awake () {
		// The first board becomes the instance and survives scene loads; any later copy destroys
		// itself.
		if (Instance == null) {
			DontDestroyOnLoad (gameObject);
			Instance = this;
		} else if (Instance != this) {
			Destroy (gameObject);
		}
	}

	void Start () {
        restrictedMissionIndexes = new HashSet<int>();
        missionList = new List<Mission>();
        LoadMissionList ();
		
        // Three listings are cloned from the prefab and stacked under the board; slot numbers 1 to
        // 3 map to mission1 to mission3 throughout.
        missionListing1 = Instantiate(missionListing) as GameObject;
        missionListing2 = Instantiate(missionListing) as GameObject;
        missionListing3 = Instantiate(missionListing) as GameObject;
        missionListing1.transform.SetParent(transform);
        missionListing2.transform.SetParent(transform);
        missionListing3.transform.SetParent(transform);
        missionListing1.transform.localPosition = new Vector3(-1.9f, -1.67f, 0f);
        missionListing2.transform.localPosition = new Vector3(-1.9f, -2.2f, 0f);
        missionListing3.transform.localPosition = new Vector3(-1.9f, -2.74f, 0f);

        mission1 = missionListing1.GetComponent<MissionListing>();
        mission2 = missionListing2.GetComponent<MissionListing>();
        mission3 = missionListing3.GetComponent<MissionListing>();

        animCheckBox1 = missionCheck1.GetComponent<Animator>();
        animCheckBox2 = missionCheck2.GetComponent<Animator>();
        animCheckBox3 = missionCheck3.GetComponent<Animator>();

        // Listings and catalog are ready at this point, which the load step relies on. The board
        // is then hidden until ShowBoard activates it.
        rectTransform = Instance.GetComponent<RectTransform>();
        GameController.Instance.LoadMissions();
        gameObject.SetActive(false);
    }

	/// <summary>
	/// The order built here is the order in which LoadAvailableMission offers missions. Each entry
	/// gives order, index, type, target enemy, required damage source, text, required count,
	/// per-round reset and reward. Every entry uses the same value for order and index, 1 to 24.
	/// </summary>
	public void LoadMissionList () {
        // easy missions
        missionList.Add(new Mission(1, 1, MissionType.points, EnemyType.Blank, DamageType.Any, "Score 500 Points in any Mode.", 500, true, 10));
        missionList.Add(new Mission(2, 2, MissionType.kill, EnemyType.Soldier, DamageType.AnyPlayer, "Kill 30 soldiers.", 30, false, 10));
        missionList.Add(new Mission(3, 3, MissionType.kill, EnemyType.Mine, DamageType.AnyPlayer, "Destroy 15 Mines.", 15, false, 15));
        missionList.Add(new Mission(4, 4, MissionType.kill, EnemyType.RocketSoldier, DamageType.AnyPlayer, "Kill 15 Rocketeers.", 15, false, 20));
        missionList.Add(new Mission(5, 5, MissionType.kill, EnemyType.Soldier, DamageType.PlayerCrushed, "Crush 15 Soldiers in one round.", 15, true, 20));
        // medium and hard stuffs
        missionList.Add(new Mission(6, 6, MissionType.points, EnemyType.Blank, DamageType.Any, "Score 1500 Points in any Mode.", 1500, true, 30));
        missionList.Add(new Mission(7, 7, MissionType.kill, EnemyType.SoldierRocket, DamageType.Any, "Destroy 10 Soldier Rockets.", 10, false, 30));
        missionList.Add(new Mission(8, 8, MissionType.kill, EnemyType.Blank, DamageType.PlayerMine, "Kill 10 enemies with exploded Mines.", 10, false, 30));
        missionList.Add(new Mission(9, 9, MissionType.kill, EnemyType.EnemyBike, DamageType.AnyPlayer, "Destroy 5 Bikes.", 5, false, 35));
        missionList.Add(new Mission(10, 10, MissionType.kill, EnemyType.RocketSoldier, DamageType.PlayerCrushed, "Crush 10 Rocketeers in one round.", 10, true, 35));
        missionList.Add(new Mission(11, 11, MissionType.pointsNoTurn, EnemyType.Blank, DamageType.Any, "Score 1000 Points in No Turn Mode.", 1000, true, 35));
        missionList.Add(new Mission(12, 12, MissionType.kill, EnemyType.Mine, DamageType.AnyPlayer, "Destroy 30 Mines.", 30, false, 40));
        missionList.Add(new Mission(13, 13, MissionType.kill, EnemyType.Grenade, DamageType.AnyPlayer, "Destroy 10 Enemy Grenades.", 10, false, 40));
        missionList.Add(new Mission(14, 14, MissionType.pointsNoFire, EnemyType.Blank, DamageType.Any, "Score 2000 Points in No Fire Mode.", 2000, true, 50));
        missionList.Add(new Mission(15, 15, MissionType.kill, EnemyType.TanTank, DamageType.AnyPlayer, "Destroy 3 Tanks.", 3, false, 50));
        missionList.Add(new Mission(16, 16, MissionType.kill, EnemyType.BikeRider, DamageType.PlayerCrushed, "Crush 20 Bike Riders.", 20, false, 50));
        missionList.Add(new Mission(17, 17, MissionType.kill, EnemyType.TankRocket, DamageType.Any, "Destroy 15 Tank Rockets.", 15, false, 50));
        missionList.Add(new Mission(18, 18, MissionType.kill, EnemyType.RocketSoldier, DamageType.AnyPlayer, "Kill 50 Rocketeers.", 50, false, 55));
        missionList.Add(new Mission(19, 19, MissionType.kill, EnemyType.EnemyBike, DamageType.AnyPlayer, "Destroy 5 Bikes in one round.", 5, true, 60));
        missionList.Add(new Mission(20, 20, MissionType.kill, EnemyType.TanTank, DamageType.AnyPlayer, "Destroy 10 Tanks.", 10, false, 65));
        missionList.Add(new Mission(21, 21, MissionType.kill, EnemyType.RocketSoldier, DamageType.AnyPlayer, "Kill 20 Rocketeers in one round.", 20, true, 65));
        missionList.Add(new Mission(22, 22, MissionType.pointsNormal, EnemyType.Blank, DamageType.Any, "Score 8000 Points in Normal Mode.", 8000, true, 70));
        missionList.Add(new Mission(23, 23, MissionType.kill, EnemyType.Mine, DamageType.PlayerGrenade, "Destroy 5 Mines with Enemy Grenades.", 5, false, 75));
        missionList.Add(new Mission(24, 24, MissionType.kill, EnemyType.Soldier, DamageType.PlayerCrushed, "Crush 50 Soldiers in one round.", 50, true, 75));

        // Sorting by missionOrder makes the offering order follow missionOrder regardless of the
        // order of the Add calls above.
        missionList.Sort(delegate(Mission x, Mission y) {
            return x.missionOrder.CompareTo(y.missionOrder);
        });
	}

    /// <summary>
    /// Rebuilds slot contents from saved data. Index 0 is restricted, and a saved mission with
    /// index 0 or less counts as no mission. Each saved mission goes to the slot matching its
    /// parameter position, whatever slot it was saved with. It is restricted before the blanks are
    /// filled, so filling cannot pick a catalog mission already placed in another slot. NewRound at
    /// the end hides the board and resets per-round progress once the board has slid off.
    /// </summary>
    public void LoadMissionsFromSave(List<int> restrictedIndexes, Mission mission1Load, Mission mission2Load, Mission mission3Load) {
        restrictedMissionIndexes = new HashSet<int>();
        restrictedMissionIndexes.Add(0);
        foreach(int loadIndex in restrictedIndexes) {
            restrictedMissionIndexes.Add(loadIndex);
        }
        bool isMission1Loaded = false;
        bool isMission2Loaded = false;
        bool isMission3Loaded = false;
        if (mission1Load != null && mission1Load.missionIndex > 0) {
            mission1Load.missionSlot = 1;
            MissionSet(mission1Load);
            isMission1Loaded = true;
            restrictedMissionIndexes.Add(mission1Load.missionIndex);
        }
        if (mission2Load != null && mission2Load.missionIndex > 0) {
            mission2Load.missionSlot = 2;
            MissionSet(mission2Load);
            isMission2Loaded = true;
            restrictedMissionIndexes.Add(mission2Load.missionIndex);
        }
        if (mission3Load != null && mission3Load.missionIndex > 0) {
            mission3Load.missionSlot = 3;
            MissionSet(mission3Load);
            isMission3Loaded = true;
            restrictedMissionIndexes.Add(mission3Load.missionIndex);
        }

        // fill in the blanks
        
        if (!isMission1Loaded) LoadAvailableMission(1);
        if (!isMission2Loaded) LoadAvailableMission(2);
        if (!isMission3Loaded) LoadAvailableMission(3);

        NewRound();
    }

    /// <summary>
    /// Slots 1 to 3 overwrite that listing directly. Any other slot value, such as 0 from a freshly
    /// constructed mission, takes the first listing whose mission is null and records that slot on
    /// the mission.
    /// </summary>
    public void MissionSet(Mission missionToSet) {
        switch (missionToSet.missionSlot) {
            case 1:
                mission1.SetMission(missionToSet);
                break;
            case 2:
                mission2.SetMission(missionToSet);
                break;
            case 3:
                mission3.SetMission(missionToSet);
                break;
            default:
                if (mission1.mission == null) {
                    mission1.SetMission(missionToSet);
                    missionToSet.missionSlot = 1;
                } else if (mission2.mission == null) {
                    mission2.SetMission(missionToSet);
                    missionToSet.missionSlot = 2;
                } else if (mission3.mission == null) {
                    mission3.SetMission(missionToSet);
                    missionToSet.missionSlot = 3;
                } else {
                    // something is messed up
                }
                break;
        }
        // Runs even when no listing was free, so such a mission is still marked as handed out.
        restrictedMissionIndexes.Add(missionToSet.missionIndex);
    }

    /// <summary>
    /// Walks the catalog in order and takes the first index not yet restricted. Example: with
    /// indexes 0 to 5 restricted, slot 2 receives mission 6, the 1500 point mission. Once all 24
    /// are restricted, a random mission is created instead.
    /// </summary>
    private void LoadAvailableMission(int missionSlot) {
        bool isMissionSet = false;
        for (int i = 0; i < missionList.Count; i++) {
            if (restrictedMissionIndexes.Contains(missionList[i].missionIndex)) continue;
            else {
                // Restricting before placement keeps the next call from picking the same entry;
                // MissionSet adds it again, which the set ignores.
                restrictedMissionIndexes.Add(missionList[i].missionIndex);
                missionList[i].missionSlot = missionSlot;
                MissionSet(missionList[i]);
                isMissionSet = true;
                break;
            }
        }
        if (!isMissionSet) {
            Mission randMission = GenerateRandomMission();
            randMission.missionSlot = missionSlot;
            MissionSet(randMission);
        }
    }
    
    // enemy type, amount to kill, message
    private Mission GenerateRandomMission () {
        EnemyType targetEnemy = EnemyType.Blank;
        int targetAmount = 10;
        string missionMessage = string.Empty;
        // With integer bounds Range excludes the upper one, giving 0 to 7. Each value has a case,
        // so the defaults above are always replaced.
        int randomIndex = UnityEngine.Random.Range(0, 8);
        switch (randomIndex) {
            case 0:
                targetEnemy = EnemyType.EnemyBike;
                targetAmount = 25;
                missionMessage = "Destroy 25 Bikes.";
                break;
            case 1:
                targetEnemy = EnemyType.Grenade;
                targetAmount = 30;
                missionMessage = "Destroy 30 Grenades.";
                break;
            case 2:
                targetEnemy = EnemyType.Mine;
                targetAmount = 50;
                missionMessage = "Destroy 50 Mines.";
                break;
            case 3:
                targetEnemy = EnemyType.RocketSoldier;
                targetAmount = 50;
                missionMessage = "Kill 50 Rocketeers.";
                break;
            case 4:
                targetEnemy = EnemyType.Soldier;
                targetAmount = 70;
                missionMessage = "Kill 70 Soldiers.";
                break;
            case 5:
                targetEnemy = EnemyType.TanTank;
                targetAmount = 15;
                missionMessage = "Destroy 15 Tanks.";
                break;
            case 6:
                targetEnemy = EnemyType.SoldierRocket;
                targetAmount = 30;
                missionMessage = "Destroy 30 Soldier Rockets.";
                break;
            case 7:
                targetEnemy = EnemyType.TankRocket;
                targetAmount = 25;
                missionMessage = "Destroy 25 Tank Rockets.";
                break;
        }
        // Every generated mission shares order and index 999, accepts kills from any player
        // source, never resets per round and rewards 75. No catalog entry uses 999, so restricting
        // it does not affect catalog picks.
        return (new Mission(999, 999, MissionType.kill, targetEnemy, DamageType.AnyPlayer, missionMessage, targetAmount, false, 75));
    }

	/// <summary>
	/// The object is activated first because Unity cannot start a coroutine on an inactive object.
	/// The listings' text is refreshed before the slide begins.
	/// </summary>
	public void ShowBoard () {
        gameObject.SetActive(true);
		isSetToOpen = true;
        MissionUpdateBoard();
        StartCoroutine(BoardOnScreen());
	}

	public void HideBoard () {
		isSetToOpen = false;
		StartCoroutine (BoardOffScreen ());
	}

    /// <summary>
    /// Only flags the reset; BoardOffScreen resets the missions after the slide-off.
    /// </summary>
    public void NewRound() {
        isNewRound = true;
        HideBoard();
    }

	/// <summary>
	/// Uses real time, so the slide runs even when Time.timeScale is 0. SmoothStep clamps t to 0 to
	/// 1, so after transitionTime seconds yPos lands exactly on 370 and the first loop ends. The
	/// second loop then eases down to 355 over a fixed 0.1 seconds. Either loop stops early when
	/// HideBoard clears isSetToOpen.
	/// </summary>
	IEnumerator BoardOnScreen() {
		float startTime = Time.realtimeSinceStartup;
		float yPos = posOffScreen.y;
		while (posCurrent.y < posOnScreenPeak.y && isSetToOpen) {
			float t = (Time.realtimeSinceStartup - startTime) / transitionTime;
			yPos = Mathf.SmoothStep (posOffScreen.y, posOnScreenPeak.y, t);
			posCurrent = new Vector3 (0, yPos, 0);
			rectTransform.anchoredPosition = posCurrent;
			yield return null;
		}
		startTime = Time.realtimeSinceStartup;
		while (posCurrent.y > posOnScreen.y && isSetToOpen) {
			float t = (Time.realtimeSinceStartup - startTime) / 0.1f;
			yPos = Mathf.SmoothStep (posOnScreenPeak.y, posOnScreen.y, t);
			posCurrent = new Vector3 (0, yPos, 0);
			rectTransform.anchoredPosition = posCurrent;
			yield return null;
		}
	}

    /// <summary>
    /// Eases from 355 to -40 over transitionTime in real time, stopping early if ShowBoard runs
    /// meanwhile.
    /// </summary>
    IEnumerator BoardOffScreen() {
        float startTime = Time.realtimeSinceStartup;
        float yPos = posOnScreen.y;
        while (posCurrent.y > posOffScreen.y && !isSetToOpen) {
            float t = (Time.realtimeSinceStartup - startTime) / transitionTime;
            yPos = Mathf.SmoothStep(posOnScreen.y, posOffScreen.y, t);
            posCurrent = new Vector3(0, yPos, 0);
            rectTransform.anchoredPosition = posCurrent;
            yield return null;
        }
        // Per-round progress is reset here, after the slide, even when a show cut the slide short.
        if (isNewRound) {
            isNewRound = false;
            mission1.NewRound();
            mission2.NewRound();
            mission3.NewRound();
        }
        // for main menu
        if (!isSetToOpen) gameObject.SetActive(false);
    }

    /// <summary>
    /// Skips listings not yet created by Start. Each listing must already hold a mission, because
    /// UpdateMission reads it.
    /// </summary>
    void MissionUpdateBoard() {
        if (mission1 != null) mission1.UpdateMission();
        if (mission2 != null) mission2.UpdateMission();
        if (mission3 != null) mission3.UpdateMission();
    }

    /// <summary>
    /// One kill is offered to all three slots, so it can advance several missions at once; each
    /// Mission does its own filtering.
    /// </summary>
    public void MissionEnemyKilled(EnemyType enemyType, DamageType killedBy) {
        mission1.EnemyKilled(enemyType, killedBy);
        mission2.EnemyKilled(enemyType, killedBy);
        mission3.EnemyKilled(enemyType, killedBy);
    }

    /// <summary>
    /// Passes the round's running score; missions store it as their progress rather than adding it.
    /// </summary>
    public void MissionPointScored(int scoreThisRound) {
        mission1.PointsReached(scoreThisRound);
        mission2.PointsReached(scoreThisRound);
        mission3.PointsReached(scoreThisRound);
    }

    // Returns reward points of the completed mission
    public int MissionRoundEndCheck (int missionNumber) {
        // Also flags the slot so the next SaveMissions replaces it. Returns 0 for an incomplete
        // mission or for a number outside 1 to 3.
        switch (missionNumber) {
            case 1:
                if (mission1 != null && mission1.IsMissionComplete()) {
                    isMission1Replacable = true;
                    return mission1.GetMissionValue();
                }
                break;
            case 2:
                if (mission2 != null && mission2.IsMissionComplete()) {
                    isMission2Replacable = true;
                    return mission2.GetMissionValue();
                }
                break;
            case 3:
                if (mission3 != null && mission3.IsMissionComplete()) {
                    isMission3Replacable = true;
                    return mission3.GetMissionValue();
                }
                break;
        }
        return 0;
    }

    /// <summary>
    /// Must follow MissionRoundEndCheck for completed missions to be swapped. Each flagged slot is
    /// cleared and refilled from the catalog or with a random mission. Completed indexes stay
    /// restricted, so they are not offered again, and the saved state already holds the
    /// replacements.
    /// </summary>
    public void SaveMissions() {
        if (isMission1Replacable) {
            isMission1Replacable = false;
            mission1.mission = null;
            LoadAvailableMission(1);
        }
        if (isMission2Replacable) {
            isMission2Replacable = false;
            mission2.mission = null;
            LoadAvailableMission(2);
        }
        if (isMission3Replacable) {
            isMission3Replacable = false;
            mission3.mission = null;
            LoadAvailableMission(3);
        }

        GameController.Instance.SaveMissions(restrictedMissionIndexes, mission1.mission, mission2.mission, mission3.mission); 
    }

    /// <summary>
    /// Plays the slot's check animation; the sound plays for any number, even one outside 1 to 3.
    /// </summary>
    public void MissionCheckBox(int missionNumber) {
        switch (missionNumber) {
            case 1:
                animCheckBox1.SetTrigger("PlayOnce");
                break;
            case 2:
                animCheckBox2.SetTrigger("PlayOnce");
                break;
            case 3:
                animCheckBox3.SetTrigger("PlayOnce");
                break;
        }
        audioCheck.Play();
    }
}
