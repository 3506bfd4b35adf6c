/*
 * Keeps one controller alive across scene loads and connects the game to outside services and to
 * local storage. On Start it loads saved progress and inventory from binary files, then attaches
 * the Google Play billing handlers. SocialInitialize is a separate step that attaches the Google
 * Play Games, Facebook and Twitter handlers and starts a silent sign-in. A successful sign-in
 * starts a coroutine that pulls four leaderboards in a fixed order and builds the friend tomb
 * lists, which screens read back through getters. Purchases, share bonuses and round results
 * change supply, unlocks and scores, and these paths end by writing the data or inventory file.
 * Other screens are reached through their static Instance fields, many of which are null-checked
 * before use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;
using UnityEngine.Audio;

public class GameController : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Static, so every instance shares it. While it is false, DebugText returns at once and writes
    /// nothing.
    /// </summary>
    public static bool isDebugMode = false;

    public delegate void onSupplyChange();
    private onSupplyChange supplyChanged;
    private bool isSoomlaGiftingNeeded = false;
    private bool isPlayerDead = false;

    /// <summary>
    /// Best scores for the three playable modes. RoundEnd raises them from local play, and
    /// GooglePlayLoadScoresSucceededEvent raises them when the server holds a higher value.
    /// SaveData and LoadData persist them.
    /// </summary>
    public int scoreHigh = 0;
    public int scoreNoTurn = 0;
    public int scoreNoFire = 0;
    /// <summary>
    /// Incremented once per RoundEnd and saved. During LoadData a legacy treadsInfo.dat can also
    /// supply it.
    /// </summary>
    public int gamesPlayed = 0;

    /// <summary>
    /// Lifetime kill tallies, one per enemy or weapon type. SetEnemyKills raises them, and SaveData
    /// stores them under keys that equal the field names.
    /// </summary>
    private int killedSoldiers;
    private int killedRocketSoldiers;
    private int killedMines;
    private int killedBikes;
    private int killedBikeRiders;
    private int killedTanks;
    private int killedWeaponSoldierRockets;
    private int killedWeaponGrenades;
    private int killedWeaponTankRockets;

    private AudioSource audioSource;
    public AudioMixer masterMixer;
    /// <summary>
    /// Set to the version found in an older save when that version differs from version. It stays
    /// "0" when no mismatch is found.
    /// </summary>
    private string versionPrev = "0";
    /// <summary>
    /// Written as the "version" entry of every save, and LoadData compares the stored entry against
    /// it.
    /// </summary>
    private string version = "3";
    public string playerName = "Me";
    public string playerID = "None";

    /// <summary>
    /// Slider values meant to run from 0 to 1. SetVolumeSFX and SetVolumeMusic turn them into mixer
    /// decibels.
    /// </summary>
    private float volumeMusic = 0.5f;
    private float volumeSFX = 0.5f;
    public bool isGameTutorialNeeded = true;

    /// <summary>
    /// Holds the game state that MarketPurchaseStarted parks while a store transaction runs. None
    /// means nothing is waiting to be restored.
    /// </summary>
    private PlayerControls.GameState marketStoredGameState = PlayerControls.GameState.None;

    /// <summary>
    /// A relative path appended to Application.persistentDataPath, so it keeps its leading slash.
    /// Start replaces it before LoadData runs, so LoadData and everything after it use the
    /// replacement name.
    /// </summary>
    private string fileNameInventory = "/treadsSoomla.dat";

    /// <summary>
    /// Start overwrites these IDs. GooglePlayLoadScoresSucceededEvent matches incoming scores
    /// against the same literal strings, so a changed ID must be changed in both places.
    /// </summary>
    public string leaderboardMainID = "highScore";
    public string leaderboardNoTurnID = "noSteerScore";
    public string leaderboardNoFireID = "noFireScore";
    public string leaderboardTotalID = "totalScore";
    public string leaderboardTombsID = "treadsTomb";
    public string leaderboardSupplyID = "supply";
    public string screenshotFileName = "screenshot.png";
    public string screenshotDeathFileName = "screenshotDeath.png";

    /// <summary>
    /// Completion flags for the four leaderboard loads. ProcessTombs waits on each one in turn.
    /// Only GooglePlayLoadScoresSucceededEvent sets them, and nothing in this class clears them.
    /// </summary>
    private bool isScoreHighLoaded;
    private bool isScoreSteerLoaded;
    private bool isScoreFireLoaded;
    private bool isTombsLoaded;

    /// <summary>
    /// True while a store transaction is pending. MarketPurchaseDisconnect clears it, or the
    /// countdown clears it after ten seconds, and either one ends the countdown loop.
    /// </summary>
    private bool isMarketChecking;

    public bool isBillingSupported;
    /// <summary>
    /// The player's currency. SupplyChange keeps it at zero or above, and SaveInventory stores it
    /// under "supply".
    /// </summary>
    public int currentSupply;

    private bool isGameCenterAchievementData = false;
    /// <summary>
    /// Public flag set once the tomb leaderboard has been merged into the lists, or skipped because
    /// it came back empty. Nothing in this class clears it.
    /// </summary>
    public bool isTombsUpdated = false;

    /// <summary>
    /// Friend entries for each mode, built from the leaderboard loads. Each list is null until the
    /// first load for its mode finishes, and the GetTombs getters hand it out by reference.
    /// </summary>
    private List<FriendTomb> tombsHighScore;
    private List<FriendTomb> tombsNoSteer;
    private List<FriendTomb> tombsNoFire;

    private bool isFacebookPublishPermission;
    protected bool isGamecenterFriendsLoaded = false;

    //bonuses
    public bool isTweeted = false;
    public bool isFacebookShared = false;
    public bool isChallenged = false;

    /// <summary>
    /// Rounds left before each share bonus can be earned again. A successful share sets its counter
    /// to 15 and its flag to true. RoundEnd counts the counter down and clears the flag at zero.
    /// While the flag is true, no new bonus is granted.
    /// </summary>
    private int gamesTillTweetBonus = 0;
    private int gamesTillFacebookBonus = 0;
    private int gamesTillChallengeBonus = 0;


    //debug
    private bool isDebugLocked;
    /// <summary>
    /// Start calls GetComponentInChildren on this object, so it must be assigned before Start runs.
    /// </summary>
    public GameObject debugTextObject;
    /// <summary>
    /// Emptied in Start. DebugText then appends to it or replaces it, and it stops changing once a
    /// failed leaderboard call sets isDebugLocked.
    /// </summary>
    private Text debugText;
    #endregion


    /// <summary>
    /// The single surviving controller. Awake sets it, and other scripts read it as
    /// GameController.Instance.
    /// </summary>
    public static GameController Instance = null;

    /// <summary>
    /// The first controller to wake is kept alive across scene loads and becomes Instance. Any
    /// later copy, such as one in a scene that is loaded again, destroys its own GameObject, so
    /// saved state and settings live in one object.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            DontDestroyOnLoad(this.gameObject);

            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Order matters here. The leaderboard IDs and the inventory file name are set before LoadData,
    /// which reads both the data file and the inventory file. The billing handlers are attached
    /// before GoogleIAB.init starts the billing setup whose result arrives through those events.
    /// </summary>
    void Start()
    {
        // Empties the on-screen debug log so DebugText starts from a blank string.
        debugText = debugTextObject.GetComponentInChildren<Text>();
        debugText.text = string.Empty;


        // PlaySound plays through this source, so the GameObject needs an AudioSource component.
        audioSource = GetComponent<AudioSource>();

        leaderboardTotalID = "LEADERBOARD_TOTAL_ID";
        leaderboardMainID = "LEADERBOARD_MAIN_ID";
        leaderboardNoTurnID = "LEADERBOARD_NO_TURN_ID";
        leaderboardNoFireID = "LEADERBOARD_NO_FIRE_ID";
        leaderboardTombsID = "LEADERBOARD_TOMBS_ID";
        leaderboardSupplyID = "LEADERBOARD_SUPPLY_ID";

        fileNameInventory = "/treadsInventory.dat";

        // Reads saved progress, then the inventory through LoadInventory. PlayerUnlocks.Instance
        // must already exist, because the inventory entries are written straight into it.
        LoadData();

        // The purchase success, purchase failure and consume handlers all end in
        // MarketPurchaseDisconnect, which releases the shop screen and restores the paused game
        // state.
        GoogleIABManager.billingSupportedEvent += GoogleBillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += GoogleBillingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += GoogleQueryInventorySuccessEvent;
        GoogleIABManager.queryInventoryFailedEvent += GoogleQueryInventoryFailedEvent;
        GoogleIABManager.purchaseSucceededEvent += GooglePurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += GooglePurchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

        // The billing setup reports back through billingSupportedEvent or
        // billingNotSupportedEvent.
        GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_KEY");
    }


    #region Google
    /// <summary>
    /// True while a Google Play Games session is signed in. Score reporting and challenges check it
    /// first and start a sign-in when it is false.
    /// </summary>
    public bool IsSocialLoggedIn
    {
        get
        {
            return Prime31.PlayGameServices.isSignedIn();
        }
    }
    /// <summary>
    /// Social features depend on this call. It attaches the handlers first and only then starts the
    /// silent sign-in, so the authentication result reaches GooglePlayAuthenticated. It also
    /// initializes the Facebook and Twitter combos.
    /// </summary>
    public void SocialInitialize()
    {
        SocialEvents();
        SocialLogin();

        //now init Facebook and Twitter
        Prime31.FacebookCombo.init();
        Prime31.TwitterCombo.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
    }
    private void SocialEvents()
    {
        //listen to some events
        Prime31.GPGManager.authenticationSucceededEvent += GooglePlayAuthenticated;
        Prime31.GPGManager.authenticationFailedEvent += GooglePlayAuthenticationFailed;
        Prime31.GPGManager.licenseCheckFailedEvent += GooglePlayLicenseCheckFailed;
        Prime31.GPGManager.loadPlayerCompletedEvent += GooglePlayPlayerCompletedEvent;
        Prime31.GPGManager.loadScoresSucceededEvent += GooglePlayLoadScoresSucceededEvent;
        Prime31.GPGManager.loadScoresFailedEvent += loadScoresFailedEvent;
        // A second handler on the same event as GooglePlayLoadScoresSucceededEvent. Both run on
        // every load: the first does the tomb work and this one only writes a debug line.
        Prime31.GPGManager.loadScoresSucceededEvent += loadScoresSucceededEvent;
        Prime31.GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent += loadCurrentPlayerLeaderboardScoreSucceededEvent;
        Prime31.GPGManager.loadCurrentPlayerLeaderboardScoreFailedEvent += loadCurrentPlayerLeaderboardScoreFailedEvent;

        // Facebook session, permission and share results. The share-dialog failure goes to the
        // same handler as general dialog failures, and every handler attached here resets
        // ResultBoard.isSharable.
        Prime31.FacebookManager.sessionOpenedEvent += FacebookLoginSucceededEvent;
        Prime31.FacebookManager.reauthorizationSucceededEvent += FacebookReauthorizationSucceedEvent;
        Prime31.FacebookManager.reauthorizationFailedEvent += FacebookReauthorizationFailedEvent;
        Prime31.FacebookManager.loginFailedEvent += FacebookLoginFailedEvent;
        Prime31.FacebookManager.dialogFailedEvent += FacebookDialogFailedEvent;
        Prime31.FacebookManager.facebookComposerCompletedEvent += FacebookComposerCompletedEvent;
        Prime31.FacebookManager.shareDialogFailedEvent += FacebookDialogFailedEvent;
        Prime31.FacebookManager.shareDialogSucceededEvent += FacebookShareDialogSucceededEvent;

        // Twitter login and tweet results. Each of these handlers also resets
        // ResultBoard.isSharable.
        Prime31.TwitterManager.loginSucceededEvent += TwitterLoginSucceededEvent;
        Prime31.TwitterManager.loginFailedEvent += TwitterLoginFailedEvent;
        Prime31.TwitterManager.tweetSheetCompletedEvent += TwitterTweetSheetCompletedEvent;
    }

    /// <summary>
    /// Silent sign-in shows no UI. On success GooglePlayAuthenticated runs; on failure only a debug
    /// line is written.
    /// </summary>
    public void SocialLogin()
    {
        if (!IsSocialLoggedIn)
        {
            Prime31.PlayGameServices.attemptSilentAuthentication();
        }
    }

    /// <summary>
    /// Any ScoreType value other than the four listed falls through and opens nothing.
    /// </summary>
    public void SocialShowLeaderboard(ScoreType scoreType)
    {
        switch (scoreType)
        {
            case ScoreType.Normal:
                Prime31.PlayGameServices.showLeaderboard(leaderboardMainID);
                break;
            case ScoreType.NoTurn:
                Prime31.PlayGameServices.showLeaderboard(leaderboardNoTurnID);
                break;
            case ScoreType.NoFire:
                Prime31.PlayGameServices.showLeaderboard(leaderboardNoFireID);
                break;
            case ScoreType.Total:
                Prime31.PlayGameServices.showLeaderboard(leaderboardTotalID);
                break;
        }
    }

    /// <summary>
    /// Tomb and supply values go through the generic score path, so they are submitted only while
    /// signed in.
    /// </summary>
    public void SocialReportTomb(int tomb)
    {
        SocialReportScore(tomb, leaderboardTombsID);
    }

    public void SocialReportSupply(int supply)
    {
        SocialReportScore(supply, leaderboardSupplyID);
    }

    /// <summary>
    /// When signed out, the score is neither kept nor retried. The call only starts a silent
    /// sign-in, so this value is lost unless it is reported again later.
    /// </summary>
    public void SocialReportScore(int scoreToReport, string leaderboardID)
    {
        if (IsSocialLoggedIn)
        {
            Prime31.PlayGameServices.submitScore(leaderboardID, scoreToReport, string.Empty);
        }
        else
        {
            SocialLogin();
        }
    }

    public void SocialIssueChallenge(int score, ScoreType scoreType)
    {
        if (IsSocialLoggedIn)
        {

        }
        else
        {
            SocialLogin();
        }
    }

    public void SocialReviewRequest()
    {

    }


    /// <summary>
    /// Loads the main, no-turn, no-fire and tomb leaderboards one at a time, yielding each frame
    /// until the current flag is set before requesting the next board. The order is required for
    /// two reasons. The tomb step merges into the three lists built by the earlier steps. The
    /// empty-result path in the load handler also assumes that the first unset flag names the board
    /// that just answered. If a request never gets an answer, the coroutine keeps waiting on that
    /// flag.
    /// </summary>
    private IEnumerator ProcessTombs()
    {
        Prime31.PlayGameServices.loadScoresForLeaderboard(leaderboardMainID, Prime31.GPGLeaderboardTimeScope.AllTime, true, false);

        while (!isScoreHighLoaded)
        {
            yield return null;
        }
        Prime31.PlayGameServices.loadScoresForLeaderboard(leaderboardNoTurnID, Prime31.GPGLeaderboardTimeScope.AllTime, true, false);

        while (!isScoreSteerLoaded)
        {
            yield return null;
        }
        Prime31.PlayGameServices.loadScoresForLeaderboard(leaderboardNoFireID, Prime31.GPGLeaderboardTimeScope.AllTime, true, false);

        while (!isScoreFireLoaded)
        {
            yield return null;
        }
        Prime31.PlayGameServices.loadScoresForLeaderboard(leaderboardTombsID, Prime31.GPGLeaderboardTimeScope.AllTime, true, false);

        while (!isTombsLoaded)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Runs on a successful sign-in. The player ID is copied before ProcessTombs starts because the
    /// load handler compares each score's playerId against it. The screens that exist are then told
    /// about the login, and the tomb load begins.
    /// </summary>
    private void GooglePlayAuthenticated(string param)
    {
        playerName = Prime31.PlayGameServices.getLocalPlayerInfo().name;
        playerID = Prime31.PlayGameServices.getLocalPlayerInfo().playerId;
        //update the start screen!
        if (StartScreen.Instance != null)
        {
            StartScreen.Instance.SocialLoggedIn();
        }
        if (SocialButtons.Instance != null)
        {
            SocialButtons.Instance.JustLoggedIn();
        }
        if (ShareButtons.Instance != null)
        {
            ShareButtons.Instance.JustLoggedIn();
        }

        StartCoroutine(ProcessTombs());
    }
    /// <summary>
    /// Sign-in failures only write to the debug text.
    /// </summary>
    private void GooglePlayAuthenticationFailed(string error)
    {
        DebugText("authenticationFailedEvent: " + error, true);
    }
    private void GooglePlayLicenseCheckFailed()
    {
        DebugText("licenseCheckFailedEvent", true);
    }
    /// <summary>
    /// Overwrites the name and ID with the loaded player info. The error string is not checked.
    /// </summary>
    private void GooglePlayPlayerCompletedEvent(Prime31.GPGPlayerInfo playerInfo, string error)
    {
        DebugText("GooglePlayPlayerCompletedEvent", false);

        playerName = playerInfo.name;
        playerID = playerInfo.playerId;
    }
    /// <summary>
    /// The event does not say which request a page of scores answers, so the page is routed by the
    /// leaderboard ID on its first entry. For each of the three score boards, this rebuilds that
    /// mode's friend list. When the local player's server score beats the stored best, it raises
    /// the local best and the visible scoreboard. An empty page carries no ID, so it is treated as
    /// the answer to the first board ProcessTombs is still waiting on.
    /// </summary>
    private void GooglePlayLoadScoresSucceededEvent(List<Prime31.GPGScore> scores)
    {
        if (scores.Count > 0)
        {
            switch (scores[0].leaderboardId)
            {
                case "LEADERBOARD_MAIN_ID":
                    tombsHighScore = new List<FriendTomb>();

                    for (int i = 0; i < scores.Count; i++)
                    {
                        // The fourth FriendTomb argument is the tomb value. It starts at 0 here
                        // and is filled in later from the tomb board. The long score value is cast
                        // to int.
                        tombsHighScore.Add(new FriendTomb(scores[i].playerId, scores[i].displayName, (int)scores[i].value, 0));

                        if (scores[i].playerId == playerID)
                        {
                            // Example: stored scoreHigh is 1200 and the server holds 1500 for this
                            // playerID, so scoreHigh becomes 1500 and ScoreBoard shows it. A
                            // server value of 900 leaves 1200 in place, so this path never lowers
                            // a local best.
                            if (scores[i].value > scoreHigh)
                            {
                                scoreHigh = (int)scores[i].value;
                                if (ScoreBoard.Instance != null)
                                {
                                    ScoreBoard.Instance.SetNumber(ScoreType.Normal, scoreHigh);
                                }
                            }
                        }
                    }
                    //high tombs
                    isScoreHighLoaded = true;
                    break;
                case "LEADERBOARD_NO_TURN_ID":
                    tombsNoSteer = new List<FriendTomb>();

                    for (int i = 0; i < scores.Count; i++)
                    {
                        tombsNoSteer.Add(new FriendTomb(scores[i].playerId, scores[i].displayName, (int)scores[i].value, 0));

                        if (scores[i].playerId == playerID)
                        {
                            if (scores[i].value > scoreNoTurn)
                            {
                                scoreNoTurn = (int)scores[i].value;
                                if (ScoreBoard.Instance != null)
                                {
                                    ScoreBoard.Instance.SetNumber(ScoreType.NoTurn, scoreNoTurn);
                                }
                            }
                        }
                    }
                    //no steer
                    isScoreSteerLoaded = true;
                    break;
                case "LEADERBOARD_NO_FIRE_ID":
                    tombsNoFire = new List<FriendTomb>();

                    for (int i = 0; i < scores.Count; i++)
                    {
                        tombsNoFire.Add(new FriendTomb(scores[i].playerId, scores[i].displayName, (int)scores[i].value, 0));

                        if (scores[i].playerId == playerID)
                        {
                            if (scores[i].value > scoreNoFire)
                            {
                                scoreNoFire = (int)scores[i].value;//player is included in leader board, uppdate scoreboard player score
                                if (ScoreBoard.Instance != null)
                                {
                                    ScoreBoard.Instance.SetNumber(ScoreType.NoFire, scoreNoFire);
                                }
                            }
                        }
                    }
                    //no fire
                    isScoreFireLoaded = true;
                    break;
                // This step needs the three lists from the earlier steps, and ProcessTombs
                // guarantees them through its order. For each list entry whose player has a tomb
                // score, a copy carrying that tomb value is inserted at index 0. The old entry,
                // now shifted to i + 1, is removed, so every matched entry moves to the front.
                case "LEADERBOARD_TOMBS_ID":
                    //cycle through the tombs lists, rearrange, and let the game know we're done
                    for (int i = 0; i < tombsHighScore.Count; i++)
                    {
                        foreach (Prime31.GPGScore nextScore in scores)
                        {
                            if (tombsHighScore[i].ID == nextScore.playerId)
                            {
                                // Example: the list is [A, B, C] and A and C have tombs. At i = 0,
                                // A' is inserted and the old A removed, giving [A', B, C]. At i =
                                // 2, C' is inserted and the old C removed, giving [C', A', B].
                                // Matched players end up first in reverse of their earlier order,
                                // and unmatched players keep their relative order.
                                tombsHighScore.Insert(0, new FriendTomb(tombsHighScore[i].ID, tombsHighScore[i].name, tombsHighScore[i].score, (int)nextScore.value));
                                tombsHighScore.RemoveAt(i + 1);
                                // Stops scanning tomb scores for this entry. The insert and the
                                // remove cancel out for every entry after i, so the next index
                                // still reaches the entry that followed the original one.
                                break;
                            }
                        }
                    }
                    for (int i = 0; i < tombsNoFire.Count; i++)
                    {
                        foreach (Prime31.GPGScore nextScore in scores)
                        {
                            if (tombsNoFire[i].ID == nextScore.playerId)
                            {
                                tombsNoFire.Insert(0, new FriendTomb(tombsNoFire[i].ID, tombsNoFire[i].name, tombsNoFire[i].score, (int)nextScore.value));
                                tombsNoFire.RemoveAt(i + 1);
                                break;
                            }
                        }
                    }
                    for (int i = 0; i < tombsNoSteer.Count; i++)
                    {
                        foreach (Prime31.GPGScore nextScore in scores)
                        {
                            if (tombsNoSteer[i].ID == nextScore.playerId)
                            {
                                tombsNoSteer.Insert(0, new FriendTomb(tombsNoSteer[i].ID, tombsNoSteer[i].name, tombsNoSteer[i].score, (int)nextScore.value));
                                tombsNoSteer.RemoveAt(i + 1);
                                break;
                            }
                        }
                    }
                    //tombs
                    isTombsUpdated = true;
                    isTombsLoaded = true;
                    break;
            }
        }
        else
        {
            // Example: the main board returns no scores while isScoreHighLoaded is still false.
            // tombsHighScore becomes an empty list, the flag is set, and ProcessTombs moves on to
            // the no-turn request.
            if (!isScoreHighLoaded)
            {
                DebugText("no high force skip", true);
                tombsHighScore = new List<FriendTomb>();
                isScoreHighLoaded = true;
            }
            else if (!isScoreSteerLoaded)
            {
                DebugText("no steer force skip", true);
                tombsNoSteer = new List<FriendTomb>();
                isScoreSteerLoaded = true;
            }
            else if (!isScoreFireLoaded)
            {
                DebugText("no fire force skip", true);
                tombsNoFire = new List<FriendTomb>();
                isScoreFireLoaded = true;
            }
            else if (!isTombsLoaded)
            {
                DebugText("no tombs force skip", true);
                // An empty tomb board leaves the three lists unmerged but still signals that the
                // tombs are done.
                isTombsUpdated = true;
                isTombsLoaded = true;
            }
        }
    }

    /// <summary>
    /// Writes the error, then locks the debug text so later messages cannot overwrite it. The flag
    /// that ProcessTombs waits on is not set here.
    /// </summary>
    private void loadScoresFailedEvent(string leaderboardId, string error)
    {
        DebugText("loadScoresFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error, false);
        isDebugLocked = true;
    }

    private void loadScoresSucceededEvent(List<Prime31.GPGScore> scores)
    {
        DebugText("loadScoresSucceededEvent", true);
    }

    private void loadCurrentPlayerLeaderboardScoreSucceededEvent(Prime31.GPGScore score)
    {
        DebugText("loadCurrentPlayerLeaderboardScoreSucceededEvent", true);
    }
    /// <summary>
    /// Uses the same lock as loadScoresFailedEvent, which keeps this error visible.
    /// </summary>
    private void loadCurrentPlayerLeaderboardScoreFailedEvent(string leaderboardId, string error)
    {
        DebugText("loadCurrentPlayerLeaderboardScoreFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error, false);
        isDebugLocked = true;
    }
    #endregion
    #region Twitter
    /// <summary>
    /// Reflects the Twitter session. TwitterPost uses it to choose between posting and showing the
    /// login dialog.
    /// </summary>
    public bool IsTwitterLoggedIn
    {
        get
        {
            return Prime31.TwitterCombo.isLoggedIn();
        }
    }


    /// <summary>
    /// Shows the login dialog only when signed out, and sets ResultBoard.isSharable back to true
    /// right away instead of waiting for a login result.
    /// </summary>
    public void TwitterLogin()
    {
        if (!IsTwitterLoggedIn)
        {
            Prime31.TwitterCombo.showLoginDialog();
            if (ResultBoard.Instance != null)
            {
                ResultBoard.Instance.isSharable = true;
            }
        }
    }

    public void TwitterLogout()
    {
        if (IsTwitterLoggedIn)
        {
            Prime31.TwitterCombo.logout();
        }
    }
    /// <summary>
    /// Builds the status text from the score and the current mode, and attaches the death
    /// screenshot when that file exists under persistentDataPath. After posting, it calls
    /// TwitterTweetSheetCompletedEvent(true) itself, so the share bonus is granted during this
    /// call. A signed-out player gets the login dialog and nothing is posted. GameScreen.Instance
    /// must exist, because its scoreType is read without a check.
    /// </summary>
    private void TwitterPost(int postScore)
    {
        if (IsTwitterLoggedIn)
        {
            //set specific screenshot message
            string filePath = Application.persistentDataPath + "/" + screenshotDeathFileName;
            // Example: a 250-point NoFire round gives "Just Scored 250 Points without firing in",
            // followed by the game mention and link. In Normal mode the phrase is empty, so
            // "Points" and "in" are joined by a single space.
            string skillString = string.Empty;
            switch (GameScreen.Instance.scoreType)
            {
                case ScoreType.NoFire:
                    skillString = "without firing ";
                    break;
                case ScoreType.NoTurn:
                    skillString = "without turning ";
                    break;
            }

            // Without a screenshot the text is posted alone. The early return keeps the image
            // overload below from posting a second time.
            if (!File.Exists(filePath))
            {
                Prime31.TwitterCombo.postStatusUpdate("Just Scored " + postScore + " Points " + skillString + "in @ExampleGameAccount! http://game.example/download");
                TwitterTweetSheetCompletedEvent(true);
                return;
            }

            Prime31.TwitterCombo.postStatusUpdate("Just Scored " +postScore+ " Points "+skillString+ "in @ExampleGameAccount! http://game.example/download", filePath);
            TwitterTweetSheetCompletedEvent(true);
        }
        else
        {
            TwitterLogin();
        }
    }

    /// <summary>
    /// Refreshes the buttons that show login state and makes the result board sharable again.
    /// </summary>
    private void TwitterLoginSucceededEvent(string userName)
    {
        if (SocialButtons.Instance != null)
        {
            SocialButtons.Instance.JustLoggedIn();
        }
        if (ShareButtons.Instance != null)
        {
            ShareButtons.Instance.JustLoggedIn();
        }
        if (ResultBoard.Instance != null)
        {
            ResultBoard.Instance.isSharable = true;
        }
    }

    /// <summary>
    /// Even on failure, isSharable is reset as on every other Twitter outcome, and StartScreen is
    /// switched to its logged-out state.
    /// </summary>
    private void TwitterLoginFailedEvent(string error)
    {
        if (StartScreen.Instance != null)
        {
            StartScreen.Instance.TwitterLoggedOut();
        }
        if (ResultBoard.Instance != null)
        {
            ResultBoard.Instance.isSharable = true;
        }
    }

    /// <summary>
    /// Grants the share bonus once per cooldown. The first success while isTweeted is false adds
    /// 100 supply through ResultBoard, starts the 15-round countdown, refreshes the share buttons
    /// and saves. Later successes during the countdown grant nothing. If no ResultBoard exists, the
    /// flag and countdown are still set but no supply is added.
    /// </summary>
    private void TwitterTweetSheetCompletedEvent(bool didSucceed)
    {
        if (didSucceed)
        {
            if (!isTweeted)
            {
                gamesTillTweetBonus = 15;
                isTweeted = true;
                if (ResultBoard.Instance != null)
                {
                    ResultBoard.Instance.AddSupply(100);
                }
                if (ShareButtons.Instance != null)
                {
                    ShareButtons.Instance.CheckBonuses();
                }
                // SaveData stores isTweeted and gamesTillTweetBonus, so the cooldown survives a
                // restart.
                SaveData();
            }
        }
        else
        {

        }
        if (ResultBoard.Instance != null)
        {
            ResultBoard.Instance.isSharable = true;
        }
    }
    #endregion
    #region Facebook
    /// <summary>
    /// True while the Facebook session is valid. FacebookPost uses it to choose between posting and
    /// logging in.
    /// </summary>
    public bool IsFacebookLoggedIn
    {
        get
        {
            return Prime31.FacebookCombo.isSessionValid();
        }
    }

    /// <summary>
    /// Asks only for the basic read permission. Publishing rights are requested separately by
    /// FacebookGetPublishPermission.
    /// </summary>
    public void FacebookLogin()
    {
        string[] readPermissions = new string[] { "public_profile" };
        Prime31.FacebookCombo.loginWithReadPermissions(readPermissions);
    }

    public void FacebookLogout()
    {
        if (IsFacebookLoggedIn)
        {
            Prime31.FacebookCombo.logout();
        }
    }

    /// <summary>
    /// Only the failure branch acts: it tells StartScreen that the player is logged out.
    /// </summary>
    private void FacebookCheckSessionValidityOnServer(bool isSuccess)
    {
        if (isSuccess)
        {

        }
        else
        { //someone should tell the player he's logged out
            if (StartScreen.Instance != null)
            {
                StartScreen.Instance.FacebookLoggedOut();
            }
        }
    }
    /// <summary>
    /// Opens the share dialog with a link plus a name and a description that hold the same text,
    /// built the same way as the tweet. Nothing is granted here; the bonus waits for
    /// FacebookShareDialogSucceededEvent. A signed-out player is sent to login instead.
    /// GameScreen.Instance must exist.
    /// </summary>
    private void FacebookPost(int postScore)
    {
        if (IsFacebookLoggedIn)
        {
            string skillString = string.Empty;
            switch (GameScreen.Instance.scoreType)
            {
                case ScoreType.NoFire:
                    skillString = "without firing ";
                    break;
                case ScoreType.NoTurn:
                    skillString = "without turning ";
                    break;
            }

            var parameters = new Dictionary<string, object>
            {
                { "link", "http://game.example/download" },
                { "name", "I Just Scored " +postScore+ " Points "+skillString+ "in Treads!" },
                { "description", "I Just Scored " +postScore+ " Points "+skillString+ "in Treads!" }
            };

            Prime31.FacebookCombo.showFacebookShareDialog(parameters);
        }
        else
        {
            FacebookLogin();
        }
    }

    /// <summary>
    /// Returns early when publish_actions is already granted, and otherwise asks for it. The
    /// reauthorization handlers then update isFacebookPublishPermission and refresh the buttons.
    /// </summary>
    private void FacebookGetPublishPermission()
    {
        if (Prime31.FacebookCombo.getSessionPermissions().Contains("publish_actions"))
        {
            isFacebookPublishPermission = true;
            return;
        }

        // we can request anytime since the user is already logged in at this point
        string[] writePermissions = new string[] { "publish_actions" };
        Prime31.FacebookCombo.reauthorizeWithPublishPermissions(writePermissions, Prime31.FacebookSessionDefaultAudience.Everyone);
    }

    /// <summary>
    /// Records whether the new session already holds publish rights, then refreshes every screen
    /// that shows login state.
    /// </summary>
    private void FacebookLoginSucceededEvent()
    {
        isFacebookPublishPermission = Prime31.FacebookCombo.getSessionPermissions().Contains("publish_actions");
        //Now update the start screen!
        if (SocialButtons.Instance != null)
        {
            SocialButtons.Instance.JustLoggedIn();
        }
        if (ShareButtons.Instance != null)
        {
            ShareButtons.Instance.JustLoggedIn();
        }
        if (ResultBoard.Instance != null)
        {
            ResultBoard.Instance.isSharable = true;
        }
    }

    /// <summary>
    /// Does the same refresh as a fresh login, since a reauthorization can change which permissions
    /// are granted.
    /// </summary>
    private void FacebookReauthorizationSucceedEvent()
    {
        isFacebookPublishPermission = Prime31.FacebookCombo.getSessionPermissions().Contains("publish_actions");
        //Now update the start screen!
        if (SocialButtons.Instance != null)
        {
            SocialButtons.Instance.JustLoggedIn();
        }
        if (ShareButtons.Instance != null)
        {
            ShareButtons.Instance.JustLoggedIn();
        }
        if (ResultBoard.Instance != null)
        {
            ResultBoard.Instance.isSharable = true;
        }
    }

    /// <summary>
    /// A failed permission request can leave the player logged in, so the buttons call
    /// RefreshActive to re-read the real state. StartScreen still receives the logged-out call.
    /// </summary>
    private void FacebookReauthorizationFailedEvent(Prime31.P31Error error)
    {
        if (isDebugMode)
        {
        }

        //in case they failed publish permissions, but are logged in, update the profile button
        if (SocialButtons.Instance != null)
        {
            SocialButtons.Instance.RefreshActive();
        }
        if (ShareButtons.Instance != null)
        {
            ShareButtons.Instance.RefreshActive();
        }
        if (ResultBoard.Instance != null)
        {
            ResultBoard.Instance.isSharable = true;
        }

        if (StartScreen.Instance != null)
        {
            StartScreen.Instance.FacebookLoggedOut();
        }
    }

    /// <summary>
    /// Refreshes the buttons from the actual session state and puts StartScreen in its logged-out
    /// state.
    /// </summary>
    private void FacebookLoginFailedEvent(Prime31.P31Error error)
    {
        //in case they failed login, update the profile button
        if (SocialButtons.Instance != null)
        {
            SocialButtons.Instance.RefreshActive();
        }
        if (ShareButtons.Instance != null)
        {
            ShareButtons.Instance.RefreshActive();
        }
        if (StartScreen.Instance != null)
        {
            StartScreen.Instance.FacebookLoggedOut();
        }
        if (ResultBoard.Instance != null)
        {
            ResultBoard.Instance.isSharable = true;
        }
    }

    private void FacebookDialogFailedEvent(Prime31.P31Error error)
    {
        if (ResultBoard.Instance != null)
        {
            ResultBoard.Instance.isSharable = true;
        }
    }

    private void FacebookComposerCompletedEvent(bool didSucceed)
    {
        if (ResultBoard.Instance != null)
        {
            ResultBoard.Instance.isSharable = true;
        }
    }

    private void FacebookShareDialogFailedEvent(Prime31.P31Error error)
    {
        if (ResultBoard.Instance != null)
        {
            ResultBoard.Instance.isSharable = true;
        }
    }

    /// <summary>
    /// Only a completionGesture of "post" grants the bonus. A missing key or any other gesture
    /// value only resets isSharable. The first post during a cooldown adds 100 supply through
    /// ResultBoard, starts the 15-round countdown, refreshes the share buttons and saves.
    /// </summary>
    private void FacebookShareDialogSucceededEvent(Dictionary<string, object> dict)
    {
        Prime31.Utils.logObject(dict);

        object result;
        if (dict.TryGetValue("completionGesture", out result))
        {
            // The cast expects a string value and would throw for any other type.
            string gesture = (string)result;
            if (gesture == "post")
            {
                if (!isFacebookShared)
                {
                    gamesTillFacebookBonus = 15;
                    isFacebookShared = true;
                    if (ResultBoard.Instance != null)
                    {
                        ResultBoard.Instance.AddSupply(100);
                    }
                    if (ShareButtons.Instance != null)
                    {
                        ShareButtons.Instance.CheckBonuses();
                    }
                    SaveData();
                }
            }
            else
            {

            }
        }
        if (ResultBoard.Instance != null)
        {
            ResultBoard.Instance.isSharable = true;
        }
    }

    /// <summary>
    /// Logs the error when one is present, and otherwise dumps the result object.
    /// </summary>
    private void completionHandler(string error, object result)
    {
        if (error != null)
        {
            Debug.LogError(error);
        }
        else
        {
            Prime31.Utils.logObject(result);
        }
    }


    #endregion

    /// <summary>
    /// Controls which network is posted to.
    /// </summary>
    /// <param name="postScore"></param>
    /// <param name="isTwitter"></param>
    public void SocialPost(int postScore, bool isTwitter)
    {
        // Posts to Twitter when the flag is true and to Facebook otherwise. Either branch falls
        // back to its own login when signed out.
        if (isTwitter)
        {
            TwitterPost(postScore);
        }
        else
        {
            FacebookPost(postScore);
        }
    }

    #region Google Market

    /// <summary>
    /// Runs once billing is available. It marks billing as supported and queries ownership of every
    /// product ID the purchase handler knows, so owned unlocks are restored and leftover
    /// consumables are consumed.
    /// </summary>
    void GoogleBillingSupportedEvent()
    {
        isBillingSupported = true;

        // now that we're set up, let's fetch the inventory to get the latest status for the user
        string[] skus = new string[] {
			"remove_ads", "supply_doubler", "supply_tier1", "supply_tier3", "supply_tier5", "supply_tier10", "android.test.purchased"
		};
        // This list must match the cases in both inventory and purchase handlers, because a
        // product left out here is never restored from the store.
        GoogleIAB.queryInventory(skus);
    }

    void GoogleBillingNotSupportedEvent(string error)
    {
        // the billing service is NOT supported so lets keep track of that and not attempt to call purchase.
        isBillingSupported = false;
    }

    /// <summary>
    /// Restores ownership from the store. remove_ads turns isAds off and supply_doubler turns
    /// isSupplyDoubler on, but the inventory file is not saved here. Owned consumables are consumed
    /// here without adding supply, so supply is credited only in GooglePurchaseSucceededEvent.
    /// </summary>
    void GoogleQueryInventorySuccessEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        for (int i = 0; i < purchases.Count; i++)
        {
            switch (purchases[i].productId)
            {
                case "remove_ads":
                    if (PlayerUnlocks.Instance.isAds)
                    {
                        PlayerUnlocks.Instance.isAds = false;
                    }
                    break;
                case "supply_doubler":
                    if (!PlayerUnlocks.Instance.isSupplyDoubler)
                    {
                        PlayerUnlocks.Instance.isSupplyDoubler = true;
                    }
                    break;
                //consumables
                case "supply_tier1":
                    GoogleIAB.consumeProduct("supply_tier1");
                    break;
                case "supply_tier3":
                    GoogleIAB.consumeProduct("supply_tier3");
                    break;
                case "supply_tier5":
                    GoogleIAB.consumeProduct("supply_tier5");
                    break;
                case "supply_tier10":
                    GoogleIAB.consumeProduct("supply_tier10");
                    break;
                case "android.test.purchased":
                    GoogleIAB.consumeProduct("android.test.purchased");
                    break;
            }
        }
    }

    void GoogleQueryInventoryFailedEvent(string error)
    {
    }

    /// <summary>
    /// Non-consumables unlock at once, release the store and save the inventory. Consumables add
    /// supply with saving on and then consume the product; the store is released when the consume
    /// result arrives. The supply amounts are 500, 1800, 4000 and 12000 for the four tiers, and 100
    /// for the test product.
    /// </summary>
    void GooglePurchaseSucceededEvent(GooglePurchase purchase)
    {
        switch (purchase.productId)
        {
            case "remove_ads":
                PlayerUnlocks.Instance.Unlock("no ads");
                MarketPurchaseDisconnect();
                SaveInventory();
                break;
            case "supply_doubler":
                PlayerUnlocks.Instance.Unlock("supply doubler");
                MarketPurchaseDisconnect();
                SaveInventory();
                break;
            //consumables
            case "supply_tier1":
                // SupplyChange with isSave true writes the inventory and reports the new total to
                // the supply leaderboard before the consume call is made.
                SupplyChange(500, true);
                GoogleIAB.consumeProduct("supply_tier1");
                break;
            case "supply_tier3":
                SupplyChange(1800, true);
                GoogleIAB.consumeProduct("supply_tier3");
                break;
            case "supply_tier5":
                SupplyChange(4000, true);
                GoogleIAB.consumeProduct("supply_tier5");
                break;
            case "supply_tier10":
                SupplyChange(12000, true);
                GoogleIAB.consumeProduct("supply_tier10");
                break;
            case "android.test.purchased":
                SupplyChange(100, true);
                GoogleIAB.consumeProduct("android.test.purchased");
                break;
        }
    }

    /// <summary>
    /// A purchase failure releases the store at once so the paused game state comes back.
    /// </summary>
    void GooglePurchaseFailedEvent(string error, int response)
    {
        MarketPurchaseDisconnect();
    }

    /// <summary>
    /// A consume success or failure ends a consumable purchase and releases the store.
    /// </summary>
    void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        MarketPurchaseDisconnect();
    }

    void consumePurchaseFailedEvent(string error)
    {
        MarketPurchaseDisconnect();
    }

    /// <summary>
    /// Starts the ten-second timeout and pauses play by parking the current game state in
    /// marketStoredGameState and switching to None. It then tells the shop screen that it is
    /// connecting. A state that is already None is not stored, so nothing is restored later.
    /// </summary>
    public void MarketPurchaseStarted()
    {
        isMarketChecking = true;
        //countdown
        StartCoroutine(onMarketPurchaseCountdown());
        //store state
        if (PlayerControls.Instance.GetGameState != PlayerControls.GameState.None)
        {
            marketStoredGameState = PlayerControls.Instance.GetGameState;
            PlayerControls.Instance.SetGameState(PlayerControls.GameState.None);
        }
        //let store know 
        if (ShopScreen.Instance != null)
        {
            ShopScreen.Instance.StoreConnect();
        }
    }

    /// <summary>
    /// Ends the pending transaction. The stored state comes back only if the game state is still
    /// None, meaning nothing else changed it in the meantime. The stored value is cleared either
    /// way, so a later timeout restores nothing.
    /// </summary>
    public void MarketPurchaseDisconnect()
    {
        isMarketChecking = false;
        //return game status to what it was
        if (marketStoredGameState != PlayerControls.GameState.None
            && PlayerControls.Instance.GetGameState == PlayerControls.GameState.None)
        {
            PlayerControls.Instance.SetGameState(marketStoredGameState);
        }
        marketStoredGameState = PlayerControls.GameState.None;

        if (ShopScreen.Instance != null)
        {
            ShopScreen.Instance.StoreDisconnect();
        }
    }

    /// <summary>
    /// Polls once per frame for up to ten seconds of scaled frame time. It stops early when
    /// MarketPurchaseDisconnect clears isMarketChecking; by then marketStoredGameState is None, so
    /// the restore below is skipped. On timeout it restores the stored state and disconnects the
    /// shop screen itself.
    /// </summary>
    private IEnumerator onMarketPurchaseCountdown()
    {
        float t = 0f;
        while (t < 10f && isMarketChecking)
        {
            // Example: at 60 frames per second, t reaches 10 after about 600 frames. The flag is
            // cleared on that frame and the loop exits at the next check.
            t += Time.deltaTime;
            if (t >= 10f)
            {
                isMarketChecking = false;
            }
            yield return null;
        }

        //return game status to what it was
        if (marketStoredGameState != PlayerControls.GameState.None
            && PlayerControls.Instance.GetGameState == PlayerControls.GameState.None)
        {
            PlayerControls.Instance.SetGameState(marketStoredGameState);
            if (ShopScreen.Instance != null)
            {
                ShopScreen.Instance.StoreDisconnect();
            }
        }
        marketStoredGameState = PlayerControls.GameState.None;
        yield break;
    }
    #endregion

    #region Data Save/Load/Manipulation

    /// <summary>
    /// Erases PlayerPrefs, then deletes the save files
    /// </summary>
    private void DeleteData()
    {
        //wipe playerpref
        PlayerPrefs.DeleteAll();
        //wipe old save data
        File.Delete(Application.persistentDataPath + "/treadsInfo.dat");
        // File.Delete does not throw when a file is absent, so any subset of these files can be
        // missing. missions.dat and the inventory file are not touched here.
        File.Delete(Application.persistentDataPath + "/treadsMission.dat");
        File.Delete(Application.persistentDataPath + "/treadsSettings.dat");
        //wipe newest schema
        File.Delete(Application.persistentDataPath + "/treadsDataFile.dat");
    }

    /// <summary>
    /// Saves the data to the save file.
    /// </summary>
    public void SaveData()
    {
        //Save info
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create truncates any existing file, so each save replaces the whole record set.
        FileStream saveFile = File.Create(Application.persistentDataPath + "/treadsDataFile.dat");

        // Each value is stored as a string name/value pair. LoadData matches on these exact names,
        // so renaming a key leaves the old saved entry unread.
        SaveContainer data = new SaveContainer();
        data.saveData = new List<SaveFile>();

        data.saveData.Add(new SaveFile("version", version));
        data.saveData.Add(new SaveFile("gamesPlayed", gamesPlayed.ToString()));

        data.saveData.Add(new SaveFile("isGameTutorialNeeded", isGameTutorialNeeded.ToString()));
        data.saveData.Add(new SaveFile("volumeSFX", volumeSFX.ToString()));
        data.saveData.Add(new SaveFile("volumeMusic", volumeMusic.ToString()));

        data.saveData.Add(new SaveFile("scoreHigh", scoreHigh.ToString()));
        data.saveData.Add(new SaveFile("scoreNoTurn", scoreNoTurn.ToString()));
        data.saveData.Add(new SaveFile("scoreNoFire", scoreNoFire.ToString()));

        //special bonuses
        data.saveData.Add(new SaveFile("isTweeted", isTweeted.ToString()));
        data.saveData.Add(new SaveFile("isFacebookShared", isFacebookShared.ToString()));
        data.saveData.Add(new SaveFile("isChallenged", isChallenged.ToString()));
        data.saveData.Add(new SaveFile("gamesTillTweetBonus", gamesTillTweetBonus.ToString()));
        data.saveData.Add(new SaveFile("gamesTillFacebookBonus", gamesTillFacebookBonus.ToString()));
        data.saveData.Add(new SaveFile("gamesTillChallengeBonus", gamesTillChallengeBonus.ToString()));

        //enemies killed!
        data.saveData.Add(new SaveFile("killedSoldiers", killedSoldiers.ToString()));
        data.saveData.Add(new SaveFile("killedRocketSoldiers", killedRocketSoldiers.ToString()));
        data.saveData.Add(new SaveFile("killedMines", killedMines.ToString()));
        data.saveData.Add(new SaveFile("killedBikes", killedBikes.ToString()));
        data.saveData.Add(new SaveFile("killedBikeRiders", killedBikeRiders.ToString()));
        data.saveData.Add(new SaveFile("killedTanks", killedTanks.ToString()));
        data.saveData.Add(new SaveFile("killedWeaponSoldierRockets", killedWeaponSoldierRockets.ToString()));
        data.saveData.Add(new SaveFile("killedWeaponGrenades", killedWeaponGrenades.ToString()));
        data.saveData.Add(new SaveFile("killedWeaponTankRockets", killedWeaponTankRockets.ToString()));

        bf.Serialize(saveFile, data);
        saveFile.Close();
    }

    /// <summary>
    /// Migrates old data first, then reads. A legacy treadsInfo.dat contributes only its version
    /// and gamesPlayed; it is then deleted and SaveData writes the current format, which the next
    /// block reads straight back. Entries in the current file are applied by name, unknown names
    /// are skipped and missing ones keep their field defaults. With no data file at all, default
    /// volumes are applied and a first save is made. The inventory is loaded last in every path.
    /// </summary>
    public void LoadData()
    {
        bool isResaveNeeded = false;
        if (File.Exists(Application.persistentDataPath + "/treadsInfo.dat"))
        {
            isResaveNeeded = true;
            //delete if data broken
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/treadsInfo.dat", FileMode.Open);
            SaveData data = null;
            bool isLoadGood = false;
            // A corrupt legacy file is still deleted and replaced in the finally block, so the
            // migration runs at most once.
            try
            {
                data = (SaveData)bf.Deserialize(file);
                isLoadGood = true;
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                isResaveNeeded = true;
            }
            finally
            {
                file.Close();
                // Example: a legacy file with Version "2" and GamesPlayed 40 sets versionPrev to
                // "2" and gamesPlayed to 40. The SaveData that follows writes those out along with
                // version "3".
                if (isLoadGood)
                {
                    if (data.Version != version)
                    {
                        isResaveNeeded = true;
                        versionPrev = data.Version;
                    }
                    gamesPlayed = data.GamesPlayed;
                }
                else
                {
                    isResaveNeeded = true;
                }
                File.Delete(Application.persistentDataPath + "/treadsInfo.dat");
                SaveData();
            }
        }
        if (File.Exists(Application.persistentDataPath + "/treadsDataFile.dat"))
        {
            //delete if data broken
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/treadsDataFile.dat", FileMode.Open);
            SaveContainer data = null;
            try
            {
                // A corrupt current file becomes an empty record list, so every field keeps its
                // default instead of failing the load. The file is not rewritten here.
                data = (SaveContainer)bf.Deserialize(file);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                data = new SaveContainer();
                data.saveData = new List<SaveFile>();
            }
            finally
            {
                file.Close();
            }

            foreach (SaveFile nextSave in data.saveData)
            {
                switch (nextSave.Name)
                {
                    case "version":
                        if (nextSave.Value != version)
                        {
                            isResaveNeeded = true;
                            versionPrev = nextSave.Value;
                        }
                        break;
                    case "gamesPlayed":
                        // int.Parse and bool.Parse throw on malformed text, which would stop the
                        // rest of the load.
                        gamesPlayed = int.Parse(nextSave.Value);
                        break;

                    case "isGameTutorialNeeded":
                        isGameTutorialNeeded = bool.Parse(nextSave.Value);
                        break;
                    case "volumeSFX":
                        // Goes through the setter so the mixer is updated as well as the field.
                        SetVolumeSFX(float.Parse(nextSave.Value));
                        break;
                    case "volumeMusic":
                        SetVolumeMusic(float.Parse(nextSave.Value));
                        break;

                    case "scoreHigh":
                        scoreHigh = int.Parse(nextSave.Value);
                        break;
                    case "scoreNoTurn":
                        scoreNoTurn = int.Parse(nextSave.Value);
                        break;
                    case "scoreNoFire":
                        scoreNoFire = int.Parse(nextSave.Value);
                        break;

                    case "isTweeted":
                        isTweeted = bool.Parse(nextSave.Value);
                        break;
                    case "isFacebookShared":
                        isFacebookShared = bool.Parse(nextSave.Value);
                        break;
                    case "isChallenged":
                        isChallenged = bool.Parse(nextSave.Value);
                        break;
                    case "gamesTillTweetBonus":
                        gamesTillTweetBonus = int.Parse(nextSave.Value);
                        break;
                    case "gamesTillFacebookBonus":
                        gamesTillFacebookBonus = int.Parse(nextSave.Value);
                        break;
                    case "gamesTillChallengeBonus":
                        gamesTillChallengeBonus = int.Parse(nextSave.Value);
                        break;

                    case "killedSoldiers":
                        killedSoldiers = int.Parse(nextSave.Value);
                        break;
                    case "killedRocketSoldiers":
                        killedRocketSoldiers = int.Parse(nextSave.Value);
                        break;
                    case "killedMines":
                        killedMines = int.Parse(nextSave.Value);
                        break;
                    case "killedBikes":
                        killedBikes = int.Parse(nextSave.Value);
                        break;
                    case "killedBikeRiders":
                        killedBikeRiders = int.Parse(nextSave.Value);
                        break;
                    case "killedTanks":
                        killedTanks = int.Parse(nextSave.Value);
                        break;
                    case "killedWeaponSoldierRockets":
                        killedWeaponSoldierRockets = int.Parse(nextSave.Value);
                        break;
                    case "killedWeaponGrenades":
                        killedWeaponGrenades = int.Parse(nextSave.Value);
                        break;
                    case "killedWeaponTankRockets":
                        killedWeaponTankRockets = int.Parse(nextSave.Value);
                        break;
                }
            }
        }
        else
        { //this should run the first time you play
            // First run: setting the volumes pushes them to the mixer, and the save creates the
            // data file so the next launch takes the read path.
            SetVolumeSFX(.5f);
            SetVolumeMusic(.5f);
            SaveData();
            isResaveNeeded = true;
        }

        LoadInventory();
    }

    /// <summary>
    /// Writes supply, unlock flags, upgrade levels and tomb choices as name/value strings to the
    /// inventory file. PlayerUnlocks.Instance must exist. It is called after non-consumable
    /// purchases, after each saved supply change, and when LoadInventory finds no file.
    /// </summary>
    public void SaveInventory()
    {
        Debug.Log("SaveInventory()");

        BinaryFormatter bf = new BinaryFormatter();
        FileStream saveFile = File.Create(Application.persistentDataPath + fileNameInventory);

        SaveContainer data = new SaveContainer();
        data.saveData = new List<SaveFile>();

        data.saveData.Add(new SaveFile("supply", currentSupply.ToString()));

        // The "no_ads" entry holds isAds, so a saved true means ads are still shown.
        data.saveData.Add(new SaveFile("no_ads", PlayerUnlocks.Instance.isAds.ToString()));
        data.saveData.Add(new SaveFile("supply_doubler", PlayerUnlocks.Instance.isSupplyDoubler.ToString()));
        data.saveData.Add(new SaveFile("supply_magnet", PlayerUnlocks.Instance.supplyMagnet.ToString()));

        //add upgrades
        data.saveData.Add(new SaveFile("missile", PlayerUnlocks.Instance.tankMissile.ToString()));
        data.saveData.Add(new SaveFile("steering", PlayerUnlocks.Instance.tankSteering.ToString()));
        data.saveData.Add(new SaveFile("turret", PlayerUnlocks.Instance.tankTurret.ToString()));
        data.saveData.Add(new SaveFile("reload", PlayerUnlocks.Instance.tankReload.ToString()));
        data.saveData.Add(new SaveFile("boost", PlayerUnlocks.Instance.tankBoost.ToString()));

        //add tombs
        data.saveData.Add(new SaveFile("tomb_equipped", PlayerUnlocks.Instance.tombCurrent.ToString()));
        data.saveData.Add(new SaveFile("tomb_helmet", PlayerUnlocks.Instance.ToString()));
        data.saveData.Add(new SaveFile("tomb_cross", PlayerUnlocks.Instance.isPurchasedTombCross.ToString()));
        data.saveData.Add(new SaveFile("tomb_stone", PlayerUnlocks.Instance.isPurchasedTombStone.ToString()));
        data.saveData.Add(new SaveFile("tomb_angel", PlayerUnlocks.Instance.isPurchasedTombAngel.ToString()));
        data.saveData.Add(new SaveFile("tomb_monolith", PlayerUnlocks.Instance.isPurchasedTombMonolith.ToString()));

        bf.Serialize(saveFile, data);
        saveFile.Close();
    }
    /// <summary>
    /// Load the player's inventory. Note there is an upgrade check in this.
    /// </summary>
    private void LoadInventory()
    {
        // Entries are written straight into PlayerUnlocks fields, and UpdateUnlocks applies them
        // once at the end. A missing file is created from the current values, which are the
        // defaults on a first run.
        if (File.Exists(Application.persistentDataPath + fileNameInventory))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + fileNameInventory, FileMode.Open);
            SaveContainer data = null;
            try
            {
                data = (SaveContainer)bf.Deserialize(file);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                // A corrupt inventory degrades to no entries, leaving PlayerUnlocks and
                // currentSupply as they were.
                data = new SaveContainer();
                data.saveData = new List<SaveFile>();
            }
            finally
            {
                file.Close();
            }
            foreach (SaveFile nextSave in data.saveData)
            {
                switch (nextSave.Name)
                {
                    case "supply":
                        currentSupply = int.Parse(nextSave.Value);
                        // Adding 0 without saving refreshes the supply shown on StartScreen and
                        // ShopScreen, without rewriting the file or reporting to the leaderboard.
                        SupplyChange(0, false);
                        break;

                    case "no_ads":
                        PlayerUnlocks.Instance.isAds = bool.Parse(nextSave.Value);
                        break;
                    case "supply_doubler":
                        PlayerUnlocks.Instance.isSupplyDoubler = bool.Parse(nextSave.Value);
                        break;
                    case "supply_magnet":
                        PlayerUnlocks.Instance.supplyMagnet = int.Parse(nextSave.Value);
                        break;
                    //upgrades
                    case "missile":
                        PlayerUnlocks.Instance.tankMissile = int.Parse(nextSave.Value);
                        break;
                    case "steering":
                        PlayerUnlocks.Instance.tankSteering = int.Parse(nextSave.Value);
                        break;
                    case "turret":
                        PlayerUnlocks.Instance.tankTurret = int.Parse(nextSave.Value);
                        break;
                    case "reload":
                        PlayerUnlocks.Instance.tankReload = int.Parse(nextSave.Value);
                        break;
                    case "boost":
                        PlayerUnlocks.Instance.tankBoost = int.Parse(nextSave.Value);
                        break;
                    //tombs
                    case "tomb_equipped":
                        PlayerUnlocks.Instance.tombCurrent = int.Parse(nextSave.Value);
                        break;
                    case "tomb_cross":
                        PlayerUnlocks.Instance.isPurchasedTombCross = bool.Parse(nextSave.Value);
                        break;
                    case "tomb_stone":
                        PlayerUnlocks.Instance.isPurchasedTombStone = bool.Parse(nextSave.Value);
                        break;
                    case "tomb_angel":
                        PlayerUnlocks.Instance.isPurchasedTombAngel = bool.Parse(nextSave.Value);
                        break;
                    case "tomb_monolith":
                        PlayerUnlocks.Instance.isPurchasedTombMonolith = bool.Parse(nextSave.Value);
                        break;
                }
            }
            if (PlayerUnlocks.Instance != null)
            {
                PlayerUnlocks.Instance.UpdateUnlocks();
            }
        }
        else
        {
            SaveInventory();
        }
    }

    /// <summary>
    /// Adds a signed amount and clamps the total at zero, so 300 with -500 becomes 0 rather than
    /// -200. With isSave set, the inventory is written and the new total goes to the supply
    /// leaderboard, or a sign-in starts when signed out. The open start and shop screens are
    /// refreshed in every case.
    /// </summary>
    public void SupplyChange(int amountToChange, bool isSave)
    {
        currentSupply += amountToChange;
        if (currentSupply < 0)
        {
            currentSupply = 0;
        }
        if (isSave)
        {
            SaveInventory();
            SocialReportSupply(currentSupply);
        }
        if (StartScreen.Instance != null)
        {
            StartScreen.Instance.onSupplyChange();
        }
        if (ShopScreen.Instance != null)
        {
            ShopScreen.Instance.onSupplyChange();
        }
    }

    /// <summary>
    /// Stores the completed mission IDs and the three active missions in missions.dat. The HashSet
    /// is copied into a list because SaveMissions holds its completed IDs as a list.
    /// </summary>
    public void SaveMissions(HashSet<int> completed, Mission mission1, Mission mission2, Mission mission3)
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream saveFile = File.Create(Application.persistentDataPath + "/missions.dat");

        SaveMissions data = new SaveMissions();
        //to serialize hashset, convert to list
        List<int> dataList = new List<int>();
        dataList.Add(0);//add a zero for gifting checking
        // A null set is treated as empty, so the list holds only the leading 0.
        if (completed != null)
        {
            foreach (int i in completed)
            {
                dataList.Add(i);
            }
        }
        data.completed = dataList;

        data.mission1 = mission1;
        data.mission2 = mission2;
        data.mission3 = mission3;


        bf.Serialize(saveFile, data);
        saveFile.Close();
    }
    /// <summary>
    /// Hands the saved missions to MissionBoard.Instance, which must exist. The leading 0 written
    /// by SaveMissions is passed on unchanged. A corrupt file gives an empty completed list and
    /// null missions, and no file gives the same, so MissionBoard receives null missions in both
    /// cases.
    /// </summary>
    public void LoadMissions()
    {
        if (File.Exists(Application.persistentDataPath + "/missions.dat"))
        {
            //fetch the missions from file
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/missions.dat", FileMode.Open);
            SaveMissions data = null;
            try
            {
                data = (SaveMissions)bf.Deserialize(file);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                data = new SaveMissions();
                data.completed = new List<int>();
            }
            finally
            {
                file.Close();
            }

            MissionBoard.Instance.LoadMissionsFromSave(data.completed, data.mission1, data.mission2, data.mission3);
        }
        else
        {
            MissionBoard.Instance.LoadMissionsFromSave(new List<int>(), null, null, null);
        }
    }

    /// <summary>
    /// Save score and any other details!
    /// </summary>
    /// <param name="scoreType"></param>
    public void RoundEnd(int scoreThisRound, ScoreType scoreType)
    {
        // Counts the round, then has GameScreen log its kills. SaveData runs at the end, so both
        // go into the same save.
        gamesPlayed++;
        GameScreen.Instance.LogEnemiesKilled();
        // Each active share bonus loses one round. Example: a tweet sets gamesTillTweetBonus to
        // 15; the fifteenth RoundEnd after that brings it to 0 and clears isTweeted, so a new
        // bonus can be earned.
        if (isTweeted)
        {
            gamesTillTweetBonus--;
            if (gamesTillTweetBonus <= 0)
            {
                isTweeted = false;
            }
        }
        if (isFacebookShared)
        {
            gamesTillFacebookBonus--;
            if (gamesTillFacebookBonus <= 0)
            {
                isFacebookShared = false;
            }
        }
        if (isChallenged)
        {
            gamesTillChallengeBonus--;
            if (gamesTillChallengeBonus <= 0)
            {
                isChallenged = false;
            }
        }
        // Every round score is submitted to its mode's leaderboard while signed in, not only new
        // bests, while the local best only ever moves up. Total and any other type update nothing
        // here.
        bool isNewHigh = false;
        switch (scoreType)
        {
            case ScoreType.Normal:
                if (scoreThisRound > scoreHigh)
                {
                    scoreHigh = scoreThisRound;
                    isNewHigh = true;
                }
                if (IsSocialLoggedIn)
                {
                    SocialReportScore(scoreThisRound, leaderboardMainID);
                }
                break;
            case ScoreType.NoTurn:
                if (scoreThisRound > scoreNoTurn)
                {
                    scoreNoTurn = scoreThisRound;
                    isNewHigh = true;
                }
                if (IsSocialLoggedIn)
                {
                    SocialReportScore(scoreThisRound, leaderboardNoTurnID);
                }
                break;
            case ScoreType.NoFire:
                if (scoreThisRound > scoreNoFire)
                {
                    scoreNoFire = scoreThisRound;
                    isNewHigh = true;
                }
                if (IsSocialLoggedIn)
                {
                    SocialReportScore(scoreThisRound, leaderboardNoFireID);
                }
                break;
        }
        // Only a new local best moves the player's tomb in the background.
        if (isNewHigh)
        { //update tombs
            if (BGManager.Instance != null)
            {
                BGManager.Instance.UpdatePlayerTomb(scoreThisRound, scoreType);
            }
        }
        SaveData();
    }

    public void RestorePurchases()
    {
    }
    #endregion

    #region Settings

    /// <summary>
    /// Maps the 0 to 1 slider linearly onto -40 to 0 dB for the exposed mixer parameter
    /// "VolumeSFX". For example, 0.5 gives -20 dB and 1 gives 0 dB. Mathf.Lerp clamps its factor,
    /// so values above 1 still give 0 dB. Zero or below jumps to -80 dB rather than -40. The field
    /// keeps the raw value.
    /// </summary>
    public void SetVolumeSFX(float volume)
    {
        volumeSFX = volume;
        float calcVol = Mathf.Lerp(-40, 0, volumeSFX);
        if (volumeSFX <= 0)
        {
            calcVol = -80;
        }
        masterMixer.SetFloat("VolumeSFX", calcVol);
    }

    public float GetVolumeSFX
    {
        get
        {
            return volumeSFX;
        }
    }

    /// <summary>
    /// Uses the same mapping as SetVolumeSFX on the "VolumeMusic" parameter. LoadData restores the
    /// saved slider value through here.
    /// </summary>
    public void SetVolumeMusic(float volume)
    {
        volumeMusic = volume;
        float calcVol = Mathf.Lerp(-40, 0, volumeMusic);
        if (volumeMusic <= 0)
        {
            calcVol = -80;
        }
        masterMixer.SetFloat("VolumeMusic", calcVol);
    }
    public float GetVolumeMusic
    {
        get
        {
            return volumeMusic;
        }
    }

    /// <summary>
    /// Adds one to the matching lifetime counter for each list entry, so repeated types each count.
    /// Types without a case are ignored. The counters reach disk only on the next SaveData.
    /// </summary>
    public void SetEnemyKills(List<EnemyType> enemiesKilled)
    {
        for (int i = 0; i < enemiesKilled.Count; i++)
        {
            switch (enemiesKilled[i])
            {
                case EnemyType.Soldier:
                    killedSoldiers++;
                    break;
                case EnemyType.RocketSoldier:
                    killedRocketSoldiers++;
                    break;
                case EnemyType.Mine:
                    killedMines++;
                    break;
                case EnemyType.EnemyBike:
                    killedBikes++;
                    break;
                case EnemyType.BikeRider:
                    killedBikeRiders++;
                    break;
                case EnemyType.TanTank:
                    killedTanks++;
                    break;
                //weapons
                case EnemyType.SoldierRocket:
                    killedWeaponSoldierRockets++;
                    break;
                case EnemyType.Grenade:
                    killedWeaponGrenades++;
                    break;
                case EnemyType.TankRocket:
                    killedWeaponTankRockets++;
                    break;
            }
        }
    }


    /// <summary>
    /// Returns the stored best for the three playable modes, and 0 for any other type such as
    /// Total.
    /// </summary>
    public int GetHighScore(ScoreType scoreType)
    {
        switch (scoreType)
        {
            case ScoreType.Normal:
                return scoreHigh;
            case ScoreType.NoTurn:
                return scoreNoTurn;
            case ScoreType.NoFire:
                return scoreNoFire;
        }
        return 0;
    }

    /// <summary>
    /// These getters return the live lists, which are null until their leaderboard step completes.
    /// A caller that changes a list changes the stored one.
    /// </summary>
    public List<FriendTomb> GetTombsHighScore()
    {
        return tombsHighScore;
    }
    public List<FriendTomb> GetTombsNoSteer()
    {
        return tombsNoSteer;
    }
    public List<FriendTomb> GetTombsNoFire()
    {
        return tombsNoFire;
    }

    #region Sound
    /// <summary>
    /// This will play a sound through the master
    /// </summary>
    /// <param name="clipToPlay"></param>
    public void PlaySound(AudioClip clipToPlay, bool variableVolume, bool variablePitch)
    {
        // Volume is the SFX slider value, scaled to 80 to 100 percent when variableVolume is set.
        // With volumeSFX at 0.5, the result falls between 0.4 and 0.5.
        float volume = volumeSFX;
        if (variableVolume)
        {
            volume = Random.Range(0.8f, 1f) * volumeSFX;
        }
        // The pitch is set on every call because it stays on the shared AudioSource. Without the
        // reset to 1, a random pitch would carry over into the next fixed-pitch sound.
        if (variablePitch)
        {
            audioSource.pitch = Random.Range(.75f, 1f);
        }
        else
        {
            audioSource.pitch = 1f;
        }
        audioSource.PlayOneShot(clipToPlay, volume);
    }
    #endregion
    #endregion
    #region Error Checking
    //so console is debug mode?
    public void DebugText(string text, bool isAdd)
    {
        // Writes only when isDebugMode is on and the text is not locked. isAdd appends the text on
        // a new line; otherwise the text replaces what is there. Nothing here clears
        // isDebugLocked, so once a failure handler sets it, that error stays on screen.
        if (!isDebugMode)
        {
            return;
        }
        if (!isDebugLocked)
        {
            if (isAdd)
            {
                debugText.text = debugText.text + "\n" + text;
            }
            else
            {
                debugText.text = text;
            }
        }
    }
    #endregion
}
