/*
 * Runs the shop screen as a singleton MonoBehaviour that survives scene loads. On load it builds
 * three scrollable item lists from the shopItem prefab, powers on four monitors in turn, and then
 * waits for pointer input. ControlStart, ControlContinue and ControlEnd turn pointer events into
 * drags, flings or taps. A tap on a monitor runs SelectMode, which sequences the shutter, banner
 * and item swaps while isInTransition blocks further monitor taps. Update applies fling momentum;
 * otherwise MoveItemToCenter eases the nearest item into the centre slot, and SetShopItemCurrent
 * tracks that item and animates its description through ChangeText. A tap on the centred item
 * calls Buy, gated by a two-second cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopScreen : MonoBehaviour
{
    //-----------------------------------
    //--- Variables
    //-----------------------------------
    public static ShopScreen Instance;

		//--- Objects
    public GameObject ShopSupplyCounterObject;
    private ShopSupplyCounter shopSupplyCounter;
    public GameObject Description;
    private Text descriptionText;
    public RectTransform textRectTransform;

    /// <summary>
    /// Cleared when ChangeBanner starts and set when its drop finishes or no drop is needed;
    /// SelectMode polls it to know when to raise the shutter.
    /// </summary>
    private bool isBannerDown;
    public GameObject BannerStore;
    public GameObject BannerSupplies;
    public GameObject BannerUpgrade;
    public GameObject BannerTombs;
    /// <summary>
    /// Banner now hanging on screen; it starts as BannerStore, and ChangeBanner deactivates it only
    /// after the replacement has landed.
    /// </summary>
    private GameObject bannerCurrent;
 
    public GameObject MonitorBack;
    public GameObject MonitorSupplies;
    public GameObject MonitorUpgrade;
    public GameObject MonitorTombs;
    private Animator animMonitorBack;
    private Animator animMonitorSupplies;
    private Animator animMonitorUpgrade;
    private Animator animMonitorTombs;

    public Animator animConnect;

    /// <summary>
    /// Held so ControlEnd can compare hit colliders by reference to tell which monitor was tapped;
    /// MonitorsOn enables them once the power-on sequence ends.
    /// </summary>
    private BoxCollider2D colBack;
    private BoxCollider2D colSupplies;
    private BoxCollider2D colUpgrade;
    private BoxCollider2D colTombs;

    public AudioSource audioMonitorOn;
    public AudioSource audioBannerSlam;
    public AudioSource audioShutterClose;
    public AudioSource audioShutterOpen;
    public AudioSource audioMonitorSelect;
    public AudioSource audioDescription;

    public GameObject Shutter;
    /// <summary>
    /// Flips only when a shutter animation reaches its end, so SelectMode and ExitShop can poll it
    /// to wait for the shutter to finish moving.
    /// </summary>
    private bool isShutterUp;
    /// <summary>
    /// True from the start of MonitorsOn or SelectMode until its sequence ends; while it is set,
    /// ControlEnd ignores monitor taps.
    /// </summary>
    private bool isInTransition;
    /// <summary>
    /// Purchase cooldown: set when Buy is called, and Update counts purchaseCountdown down from
    /// purchaseCountdownReset (2 seconds) before clearing it, so repeated taps within that window
    /// buy nothing.
    /// </summary>
    private bool isInPurchase;
    private float purchaseCountdown = 2.0f;
    private float purchaseCountdownReset = 2.0f;

    public GameObject ItemSelectionArea;
    public GameObject ItemSupplies;
    public GameObject ItemUpgrade;
    public GameObject ItemTombs;

    //--- Refreshing
    private bool isRefreshing;

    //--- Monitor Selection
    public bool isMonitorsOn;
    /// <summary>
    /// Set only by ShopFromRepair and handed to GameScreen when the shop exits.
    /// </summary>
    private bool isShopFromRepair;

    //--- Item Manipulation
    public float swipeSpeedReduction = 20.0f;
    /// <summary>
    /// Thresholds used by ControlEnd to decide whether a release is a fling: total y travel in
    /// world units, elapsed real seconds, and the largest single per-event y delta.
    /// </summary>
    public float swipeMinDistance = 0.2f;
    public float swipeMinTime = 0.05f;
    public float swipeMinSpeed = 0.1f;
    /// <summary>
    /// Converts the per-event delta estimate into a speed in units per second; for example, an
    /// estimate of 0.12 gives a fling speed of 6, which loses 20 per second to friction inside the
    /// bounds.
    /// </summary>
    public float swipeMultiplier = 50.0f;
    /// <summary>
    /// Extra friction per unit past a list end; 1 unit beyond the limit makes the friction
    /// multiplier 1 + 1 * 0.2 = 1.2.
    /// </summary>
    public float swipeExceedBoundaryMultiplier = 0.2f;
    /// <summary>
    /// Rolling window of the last five per-event y deltas, filled by ControlContinue and cleared by
    /// ControlStart.
    /// </summary>
    private List<float> swipeSpeedList;
    private float swipePosStart;
    private float swipePosCurrent;
    public float swipeSpeedEstimate;
    private bool isCouldBeSwipe;
    private bool isSwiping;
    private bool isSwipeMoveStarted;
    private float swipeTimeStart;
    public float swipeSpeedCurrent;
    /// <summary>
    /// Start time and start y of the current ease toward the centre slot; MoveItemToCenter records
    /// them once per ease, guarded by isItemCenteringStarted.
    /// </summary>
    private float itemCenterStartTime;
    private bool isItemCenteringStarted;
    private float itemCenterStartPos;
    /// <summary>
    /// Local y where the selected item rests; item a sits at itemCenterPos - itemSpacing * a plus
    /// the list offset, so an offset of 2.4 * a centres item a.
    /// </summary>
    private float itemCenterPos = 0.6f;
    private float itemSpacing = 2.4f;
    private float itemCenterTime = 0.25f;

    public Animator animatorPiston;

    //--- Items
    private enum ShopState
    {
        /// <summary>
        /// Initial state with no list shown; SetShopItemCurrent returns early for it, so nothing
        /// can be selected before a monitor is chosen.
        /// </summary>
        start = 0,
        upgrade = 1,
        supplies = 2,
        tombs = 3
    }
    /// <summary>
    /// Changes only at the end of SelectMode, after the shutter is back up, so scrolling and
    /// selection keep using the old list during a transition.
    /// </summary>
    private ShopState shopStateCurrent;
    public GameObject shopItem;
    private bool isShopItemSet;
    public int indexShopItem;
    public GameObject shopItemCurrentSelection;
    private List<GameObject> supplyList;
    private List<GameObject> upgradeList;
    private List<GameObject> tombList;
    /// <summary>
    /// Scroll offsets added to every item's base y. 0 centres the first item, and the matching
    /// PosMax centres the last one; fling friction grows past either end.
    /// </summary>
    public float tombListPos;
    public float supplyListPos;
    public float upgradeListPos;
    /// <summary>
    /// Equals itemSpacing * (count - 1): 7.2 for the four supplies, 9.6 for the five tombs, and
    /// 12.0 to 16.8 for upgrades, depending on which optional entries were added.
    /// </summary>
    public float tombListPosMax;
    public float supplyListPosMax;
    public float upgradeListPosMax;

    /// <summary>
    /// Makes LoadedShopScreen run its setup once, even though Start and possibly other callers
    /// invoke it.
    /// </summary>
    private bool isLoaded;
    

    //-----------------------------------
    //--- Run Time
    //-----------------------------------
    private void Awake()
    {
        // The first instance keeps itself across scene loads; any later copy destroys itself, so
        // Instance keeps pointing at the first one.
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        LoadedShopScreen();
    }

    /// <summary>
    /// Setup order matters: the components and item lists must exist before MonitorsOn enables
    /// input, and the three item containers stay hidden until a monitor is picked.
    /// </summary>
    public void LoadedShopScreen()
    {
        if (isLoaded)
            return;
        else
            isLoaded = true;

        // Start state plus BannerStore as the current banner means the first selection always
        // drops a new banner.
        shopStateCurrent = ShopState.start;
        isMonitorsOn = false;
        bannerCurrent = BannerStore;

        BannerUpgrade.SetActive(false);
        BannerTombs.SetActive(false);
        BannerSupplies.SetActive(false);

        descriptionText = Description.GetComponentInChildren<Text>();
        descriptionText.text = string.Empty;

        animMonitorBack = MonitorBack.GetComponent<Animator>();
        animMonitorSupplies = MonitorSupplies.GetComponent<Animator>();
        animMonitorUpgrade = MonitorUpgrade.GetComponent<Animator>();
        animMonitorTombs = MonitorTombs.GetComponent<Animator>();

        colBack = MonitorBack.GetComponent<BoxCollider2D>();
        colSupplies = MonitorSupplies.GetComponent<BoxCollider2D>();
        colUpgrade = MonitorUpgrade.GetComponent<BoxCollider2D>();
        colTombs = MonitorTombs.GetComponent<BoxCollider2D>();

        // Shutter starts closed at y 0.74; ShutterUp and ShutterDown animate between 0.74 and
        // 5.36.
        Shutter.transform.position = new Vector3(0.0f, 0.74f, 0.0f);
        isShutterUp = false;
        swipeSpeedList = new List<float>();

        shopSupplyCounter = ShopSupplyCounterObject.GetComponent<ShopSupplyCounter>();

        LoadItems();
        ItemSupplies.SetActive(false);
        ItemUpgrade.SetActive(false);
        ItemTombs.SetActive(false);

        StartCoroutine(MonitorsOn());

        MusicPlayer.Instance.StartShopMusic();

        // A speed of 0 freezes the piston animation; the shutter coroutines set it to 5 only while
        // the shutter moves.
        animatorPiston.speed = 0.0f;
    }

    //-----------------------------------
    //--- Load Item
    //-----------------------------------
    private void LoadItems()
    {
        LoadSupplies();
        LoadUpgrades();
        LoadTombs();
    }

    private void LoadSupplies()
    {
        supplyList = new List<GameObject>();
        LoadItemToList(supplyList, "supplies_pack");
        LoadItemToList(supplyList, "supplies_box");
        LoadItemToList(supplyList, "supplies_crate");
        LoadItemToList(supplyList, "supplies_pallet");
        for (int a = 0; a < supplyList.Count; a++)
        {
            supplyList[a].transform.SetParent(ItemSupplies.transform);
            // Lays items downward from the centre slot: with spacing 2.4, items 0 to 3 get y 0.6,
            // -1.8, -4.2 and -6.6. The loop overwrites the max each pass, so only the last item's
            // distance remains.
            supplyList[a].transform.localPosition = new Vector3(0.0f, itemCenterPos - (itemSpacing * a), 0.0f);
            supplyListPosMax = -supplyList[a].transform.localPosition.y;
        }
        // Adding itemCenterPos back makes its max 7.2, the offset that centers the last item.
        supplyListPosMax += itemCenterPos;
    }

    private void LoadUpgrades()
    {
        upgradeList = new List<GameObject>();
        // The upgrade list length depends on the flags in PlayerUnlocks at load time, so the
        // scroll limit is computed from the actual count rather than fixed.
        if(PlayerUnlocks.Instance.isAds)
            LoadItemToList(upgradeList, "no_ads");
        if (!PlayerUnlocks.Instance.isSupplyDoubler)
            LoadItemToList(upgradeList, "supply_doubler");
        LoadItemToList(upgradeList, "supply_magnet");
        LoadItemToList(upgradeList, "missile");
        LoadItemToList(upgradeList, "steering");
        LoadItemToList(upgradeList, "turret");
        LoadItemToList(upgradeList, "reload");
        LoadItemToList(upgradeList, "boost");
        for (int a = 0; a < upgradeList.Count; a++)
        {
            upgradeList[a].transform.SetParent(ItemUpgrade.transform);
            upgradeList[a].transform.localPosition = new Vector3(0.0f, itemCenterPos - (itemSpacing * a), 0.0f);
            upgradeListPosMax = -upgradeList[a].transform.localPosition.y;
        }
        upgradeListPosMax += itemCenterPos;
    }

    private void LoadTombs()
    {
        tombList = new List<GameObject>();
        // Five tomb items, indexed 0 to 4, built directly through SetTomb instead of
        // LoadItemToList; they are laid out with the same spacing formula.
        for (int a = 0; a < 5; a++)
        {
            GameObject item = Instantiate(shopItem);
            item.GetComponent<ShopItem>().SetTomb(a);
            tombList.Add(item);
        }
        for (int a = 0; a < tombList.Count; a++)
        {
            tombList[a].transform.SetParent(ItemTombs.transform);
            tombList[a].transform.localPosition = new Vector3(0.0f, itemCenterPos - (itemSpacing * a), 0.0f);
            tombListPosMax = -tombList[a].transform.localPosition.y;
        }
        tombListPosMax += itemCenterPos;
    }

    private void LoadItemToList(List<GameObject> targetList, string itemID)
    {
        // Each entry is a new prefab instance configured by item ID; callers then parent and
        // position it.
        GameObject item = Instantiate(shopItem);
        item.GetComponent<ShopItem>().SetItem(itemID);
        targetList.Add(item);
    }

    //-----------------------------------
    //--- Text Routine
    //-----------------------------------
    private IEnumerator ChangeText(string textToSet, int index)
    {
        //--- Check if text is different
        if (textBeingChangedTo == textToSet)
        {
            // The same text is already being shown, so this undoes the caller's increment; because
            // a coroutine runs synchronously up to its first yield, the running animation sees its
            // own index again and is not cancelled.
            textIndex--;
            yield break;
        }
        else
            textBeingChangedTo = textToSet;

        int currentTextIndex = index;

        bool isTextClosing = true;
        float startTime = Time.realtimeSinceStartup;
        float xScaleAtStart = textRectTransform.localScale.x;
        float xScale = textRectTransform.localScale.x;
        float transitionTime = 0.075f;

        // update audio
        if (currentTextIndex != textIndex)
            yield break;
        // The description sound plays only for non-empty text, so clearing the panel is silent.
        if (textToSet != string.Empty)
        {
            audioDescription.volume = 0.5f;
            audioDescription.Play();
        }

        // First half: squeezes the x scale from 0.1 to 0 over 0.075 real seconds. Each frame
        // checks textIndex, so a newer ChangeText stops this one mid-animation.
        while (isTextClosing)
        {
            float t = (Time.realtimeSinceStartup - startTime) / transitionTime;
            xScale = Mathf.SmoothStep(0.1f, 0.0f, t);
            if (t >= 1.0f)
            {
                xScale = 0.0f;
                isTextClosing = false;
            }
            if (currentTextIndex != textIndex)
                yield break;
            textRectTransform.localScale = new Vector3(xScale, 0.1f, 0.1f);

            yield return null;
        }

        if (currentTextIndex != textIndex)
            yield break;
        // The text is swapped while the panel is collapsed to zero width, so the change is not
        // visible.
        descriptionText.text = textToSet;

        startTime = Time.realtimeSinceStartup;
        while (!isTextClosing)
        {
            float t = (Time.realtimeSinceStartup - startTime) / transitionTime;
            // Second half: reuses isTextClosing as the loop flag and grows the x scale back from 0
            // to 0.1.
            xScale = Mathf.SmoothStep(0.0f, 0.1f, t);
            if (t >= 1.0f)
            {
                xScale = 0.1f;
                isTextClosing = true;
            }
            if (currentTextIndex != textIndex)
                yield break;
            textRectTransform.localScale = new Vector3(xScale, 0.1f, 0.1f);

            yield return null;
        }
    }

    //-----------------------------------
    //--- Update Routine
    //-----------------------------------
    private int textIndex;
    private string textBeingChangedTo;
    /// <summary>
    /// Runs the purchase cooldown every frame, then either decays fling momentum and scrolls the
    /// active list, or eases the nearest item to the centre when no fling is active.
    /// </summary>
    void Update()
    {
        if (isInPurchase)
        {
            purchaseCountdown -= Time.deltaTime;
            if(purchaseCountdown <= 0)
            {
                isInPurchase = false;
                purchaseCountdown = purchaseCountdownReset;
            }
        }
        if (isSwiping)
        {
            // A fling cancels any centring in progress, so MoveItemToCenter restarts with a fresh
            // start time and position once the fling stops.
            isShopItemSet = false;
            isItemCenteringStarted = false;
            float frictionMultiplier = 1;
            // Positive speed scrolls the offset toward PosMax, so only overshoot past PosMax adds
            // friction; negative speed is checked against 0 in the branch below.
            if(swipeSpeedCurrent > 0)
            {
                switch (shopStateCurrent)
                {
                    case ShopState.supplies:
                        // For example, supplies at 8.2 against a max of 7.2 gives (7.2 - 8.2) *
                        // -0.2 = +0.2, so the speed drops 1.2 times faster.
                        if (supplyListPos > supplyListPosMax)
                            frictionMultiplier += (supplyListPosMax - supplyListPos) * -swipeExceedBoundaryMultiplier;
                        break;
                    case ShopState.upgrade:
                        if (upgradeListPos > upgradeListPosMax)
                            frictionMultiplier += (upgradeListPosMax - upgradeListPos) * -swipeExceedBoundaryMultiplier;
                        break;
                    case ShopState.tombs:
                        if (tombListPos > tombListPosMax)
                            frictionMultiplier += (tombListPosMax - tombListPos) * -swipeExceedBoundaryMultiplier;
                        break;
                }
                // Friction uses unscaled time, while the movement below uses Time.deltaTime. Speed
                // is clamped at zero so it cannot reverse direction.
                swipeSpeedCurrent -= swipeSpeedReduction * Time.unscaledDeltaTime * frictionMultiplier;
                if(swipeSpeedCurrent <= 0)
                {
                    swipeSpeedCurrent = 0;
                }
            }
            else if (swipeSpeedCurrent < 0)
            {
                switch (shopStateCurrent)
                {
                    case ShopState.supplies:
                        // For negative speed the offset itself is the overshoot: an offset of -0.5
                        // adds 0.1 to the multiplier.
                        if (supplyListPos < 0)
                            frictionMultiplier += supplyListPos * -swipeExceedBoundaryMultiplier;
                        break;
                    case ShopState.upgrade:
                        if (upgradeListPos < 0)
                            frictionMultiplier += upgradeListPos * -swipeExceedBoundaryMultiplier;
                        break;
                    case ShopState.tombs:
                        if (tombListPos < 0)
                            frictionMultiplier += tombListPos * -swipeExceedBoundaryMultiplier;
                        break;
                }
                swipeSpeedCurrent += swipeSpeedReduction * Time.unscaledDeltaTime * frictionMultiplier;
                if (swipeSpeedCurrent >= 0)
                {
                    swipeSpeedCurrent = 0;
                }
            }
            // Zero speed ends the fling; the next frame falls through to MoveItemToCenter.
            if (swipeSpeedCurrent != 0)
            {
                switch (shopStateCurrent)
                {
                    case ShopState.supplies:
                        // Each frame's step is speed times deltaTime, passed as a relative move;
                        // MoveList also re-picks the nearest item, so the description updates
                        // during the fling.
                        MoveList(ref supplyListPos, supplyList, swipeSpeedCurrent * Time.deltaTime);
                        break;
                    case ShopState.upgrade:
                        MoveList(ref upgradeListPos, upgradeList, swipeSpeedCurrent * Time.deltaTime);
                        break;
                    case ShopState.tombs:
                        MoveList(ref tombListPos, tombList, swipeSpeedCurrent * Time.deltaTime);
                        break;
                }
            }
            else
            {
                isSwiping = false;
            }
        }
        else
        {
            // No fling is active, so the list eases toward the nearest item, or stays still once
            // isShopItemSet is true.
            MoveItemToCenter();
        }
    }

    //-----------------------------------
    //--- Console Interactions
    //-----------------------------------
    private IEnumerator SelectMode(ShopState changeTo)
    {
        // Selecting the mode already shown does nothing: no sound, no blink and no transition.
        if (shopStateCurrent == changeTo)
            yield break;

        audioMonitorSelect.Play();

        //--- Blink selection light
        textIndex++;
        // Increments textIndex and clears the description, which also cancels any description
        // animation still running.
        StartCoroutine(ChangeText(string.Empty, textIndex));
        // Set before the shutter starts so ControlEnd ignores other monitor taps until the whole
        // sequence ends.
        isInTransition = true;
        switch (changeTo)
        {
            case ShopState.supplies:
                animMonitorSupplies.SetTrigger("Blink");
                break;

            case ShopState.upgrade:
                animMonitorUpgrade.SetTrigger("Blink");
                break;

            case ShopState.tombs:
                animMonitorTombs.SetTrigger("Blink");
                break;
        }

        //--- Shutter: Down
        StartCoroutine(ShutterDown());
        // ShutterDown ends at once if the shutter is already closed, as on the first selection, so
        // this loop then does not wait.
        while (isShutterUp)
            yield return null;

        //--- Change Items
        ChangeItems(changeTo);

        // ChangeItems swaps the visible item container while the shutter hides it; the pauses
        // below space the banner drop and shutter rise.
        yield return new WaitForSeconds(0.45f);

        //--- Banner: Down
        StartCoroutine(ChangeBanner(changeTo));
        // ChangeBanner sets isBannerDown immediately when the banner is unchanged, so this wait is
        // skipped in that case.
        while (!isBannerDown)
            yield return null;

        yield return new WaitForSeconds(0.4f);

        //--- Wait for items to refresh
        if (isRefreshing)
            yield return null;

        //--- Shutter: Up
        StartCoroutine(ShutterUp());
        // The state is committed only after the shutter is fully open, so the new list becomes the
        // scroll target at that moment.
        while (!isShutterUp)
            yield return null;

        //--- Update Monitor
        shopStateCurrent = changeTo;
        // Turns the selected monitor back on after its blink; start has no case, so no trigger is
        // set for it.
        switch (shopStateCurrent)
        {
            case ShopState.supplies:
                animMonitorSupplies.SetTrigger("On");
                break;

            case ShopState.upgrade:
                animMonitorUpgrade.SetTrigger("On");
                break;

            case ShopState.tombs:
                animMonitorTombs.SetTrigger("On");
                break;
        }

        //--- Set current shop item
        SetShopItemCurrent();
        // SetShopItemCurrent picks the item at the centre slot and shows its description; input on
        // monitors is accepted again from here.
        isInTransition = false;
    }

    /// <summary>
    /// Drops any pending drag or fling and clears the selection, so a tap during the transition
    /// cannot buy from the list being hidden.
    /// </summary>
    private void ChangeItems(ShopState changeTo)
    {
        isCouldBeSwipe = false;
        isSwiping = false;
        swipeSpeedCurrent = 0;
        shopItemCurrentSelection = null;
        switch (changeTo)
        {
            case ShopState.supplies:
                ItemSupplies.SetActive(true);
                ItemUpgrade.SetActive(false);
                ItemTombs.SetActive(false);
                // The true argument marks this as a banner change, so ItemsRefresh skips
                // SetShopItemCurrent; shopStateCurrent still names the old list here, and
                // SelectMode selects later.
                ItemsRefresh(changeTo, true);
                break;

            case ShopState.upgrade:
                ItemSupplies.SetActive(false);
                ItemUpgrade.SetActive(true);
                ItemTombs.SetActive(false);
                ItemsRefresh(changeTo, true);
                break;

            case ShopState.tombs:
                ItemSupplies.SetActive(false);
                ItemUpgrade.SetActive(false);
                ItemTombs.SetActive(true);
                ItemsRefresh(changeTo, true);
                break;
        }
    }

    /// <summary>
    /// Public entry that refreshes whichever list is active now.
    /// </summary>
    public void ItemsRefresh(bool isBannerChange)
    {
        ItemsRefresh(shopStateCurrent, isBannerChange);
    }

    /// <summary>
    /// Clears the selection first; a non-banner refresh reselects straight away, so the centred
    /// item and its description are updated.
    /// </summary>
    private void ItemsRefresh(ShopState itemsToRefresh, bool isBannerChange)
    {
        shopItemCurrentSelection = null;
        switch (itemsToRefresh)
        {
            case ShopState.supplies:
                StartCoroutine(RefreshList(supplyList, isBannerChange));
                break;

            case ShopState.tombs:
                StartCoroutine(RefreshList(tombList, isBannerChange));
                break;

            case ShopState.upgrade:
                StartCoroutine(RefreshList(upgradeList, isBannerChange));
                break;
        }

        // RefreshList may also call SetShopItemCurrent; when it does, the second call's ChangeText
        // sees the same text and cancels itself.
        if (!isBannerChange)
            SetShopItemCurrent();
    }

    /// <summary>
    /// isRefreshing makes overlapping refreshes a no-op and makes ControlStart, ControlContinue and
    /// ControlEnd ignore input while it is set. The loop holds no yield, so the refresh finishes
    /// inside StartCoroutine.
    /// </summary>
    private IEnumerator RefreshList(List<GameObject> listToRefresh, bool isBannerChange)
    {
        if (isRefreshing)
            yield break;
        else
            isRefreshing = true;

        // Passes the banner flag through to each item's Refresh.
        for(int a = 0; a < listToRefresh.Count; a++)
        {
            listToRefresh[a].GetComponent<ShopItem>().Refresh(isBannerChange);
        }

        if (!isBannerChange)
            SetShopItemCurrent();
        isRefreshing = false;
    }

    /// <summary>
    /// Startup sequence: fade in, then power the monitors on in order at 0.25 second intervals
    /// after a 0.75 second pause.
    /// </summary>
    private IEnumerator MonitorsOn()
    {
        isInTransition = true;
        SceneFadeInOut.Instance.FadeToClear(0.5f);
        yield return new WaitForSeconds(0.75f);
        audioMonitorOn.Play();
        animMonitorBack.SetTrigger("On");
        yield return new WaitForSeconds(0.25f);
        audioMonitorOn.Play();
        animMonitorSupplies.SetTrigger("On");
        yield return new WaitForSeconds(0.25f);
        audioMonitorOn.Play();
        animMonitorUpgrade.SetTrigger("On");
        yield return new WaitForSeconds(0.25f);
        audioMonitorOn.Play();
        animMonitorTombs.SetTrigger("On");

        // Monitor taps can only hit these colliders from here on, and isInTransition is cleared
        // just after.
        colBack.enabled = true;
        colSupplies.enabled = true;
        colUpgrade.enabled = true;
        colTombs.enabled = true;

        isInTransition = false;

        isMonitorsOn = true;
        // Switching the game state to ShopScreen is the last step, after monitors and colliders
        // are ready.
        PlayerControls.Instance.SetGameState(PlayerControls.GameState.ShopScreen);
    }

    /// <summary>
    /// Raises the shutter from 0.74 to 5.36 with SmoothStep over 0.35 real seconds and shakes the
    /// camera on arrival; isShutterUp flips only on the final frame.
    /// </summary>
    private IEnumerator ShutterUp()
    {
        if (isShutterUp)
            yield break;

        float startTime = Time.realtimeSinceStartup;
        float yPos = 0.74f;
        float shutterOpenSpeed = 0.35f;
        audioShutterOpen.PlayDelayed(0.32f);

        animatorPiston.speed = 5.0f;
        while (!isShutterUp)
        {
            float t = (Time.realtimeSinceStartup - startTime) / shutterOpenSpeed;
            // The sound is delayed 0.32 seconds to line up with the animation; the t >= 1 branch
            // pins the exact end position whatever the frame timing.
            yPos = Mathf.SmoothStep(0.74f, 5.36f, t);
            if (t >= 1)
            {
                yPos = 5.36f;
                isShutterUp = true;
                CameraManager.Instance.CameraShake(2.0f, 0.3f);
            }
            Shutter.transform.position = new Vector3(0.0f, yPos, 0.0f);
            yield return null;
        }
        // Stops the piston once the shutter has settled.
        animatorPiston.speed = 0.0f;
    }

    /// <summary>
    /// Mirror of ShutterUp: closes over 0.25 real seconds with a stronger shake and no effect if
    /// the shutter is already down.
    /// </summary>
    private IEnumerator ShutterDown()
    {
        if (!isShutterUp)
            yield break;

        float startTime = Time.realtimeSinceStartup;
        float yPos = 5.36f;
        float shutterCloseSpeed = 0.25f;
        audioShutterClose.PlayDelayed(0.22f);

        animatorPiston.speed = 5.0f;
        while (isShutterUp)
        {
            float t = (Time.realtimeSinceStartup - startTime) / shutterCloseSpeed;
            // Uses a linear Lerp, so the shutter moves at constant speed when closing, while
            // opening eases in and out.
            yPos = Mathf.Lerp(5.36f, 0.74f, t);
            if (t >= 1)
            {
                yPos = 0.74f;
                isShutterUp = false;
                CameraManager.Instance.CameraShake(2.5f, 0.3f);
            }
            Shutter.transform.position = new Vector3(0.0f, yPos, 0.0f);
            yield return null;
        }
        animatorPiston.speed = 0.0f;
    }

    /// <summary>
    /// Drops the banner for the target state from y 5.32 to 3.9 over 0.15 real seconds, then hides
    /// the old banner. The start state has no banner and exits without setting isBannerDown.
    /// </summary>
    private IEnumerator ChangeBanner(ShopState changeTo)
    {
        isBannerDown = false;
        GameObject bannerToTurnOn;
        switch (changeTo)
        {
            case ShopState.supplies:
                bannerToTurnOn = BannerSupplies;
                break;

            case ShopState.upgrade:
                bannerToTurnOn = BannerUpgrade;
                break;

            case ShopState.tombs:
                bannerToTurnOn = BannerTombs;
                break;

            default:
                yield break;
        }
        // The banner already showing is the target, so nothing moves and the flag releases
        // SelectMode's wait.
        if (bannerCurrent == bannerToTurnOn)
        {
            isBannerDown = true;
            yield break;
        }

        //--- Setup
        bannerCurrent.GetComponent<Renderer>().sortingOrder = 7;
        // Sorting order 8 above the old banner's 7 makes the new banner fall in front of the old
        // one, which stays visible until the drop lands.
        bannerToTurnOn.transform.position = new Vector3(0.0f, 5.32f, 0.0f);
        bannerToTurnOn.SetActive(true);
        bannerToTurnOn.GetComponent<Renderer>().sortingOrder = 8;
        float startTime = Time.realtimeSinceStartup;
        float yPos = 5.32f;
        float bannerDownSpeed = 0.15f;
        audioBannerSlam.PlayDelayed(0.1f);

        //--- Bring Banner Down
        while (!isBannerDown)
        {
            float t = (Time.realtimeSinceStartup - startTime) / bannerDownSpeed;
            yPos = Mathf.SmoothStep(5.32f, 3.9f, t);
            if (t >= 1.0f)
            {
                yPos = 3.9f;
                isBannerDown = true;
                CameraManager.Instance.CameraShake(1.0f, 0.25f);
            }
            bannerToTurnOn.transform.position = new Vector3(0.0f, yPos, 0.0f);
            yield return null;
        }

        //--- Turn off banner
        bannerCurrent.SetActive(false);
        // Only now does the new banner become current, so a later change compares against it.
        bannerCurrent = bannerToTurnOn;
    }

    //-----------------------------------
    //--- Util Functions
    //-----------------------------------
    public void onSupplyChange()
    {
        // Updates the supply counter display, then refreshes the active list without a banner
        // change, which reselects and re-describes the centred item.
        shopSupplyCounter.SupplyChange(GameController.Instance.currentSupply);
        ItemsRefresh(false);
    }

    /// <summary>
    /// Adds the relative move to the list's offset, then lays every item at its base slot plus that
    /// offset, so positions never drift from the layout. Because SetShopItemCurrent runs on every
    /// move, the selection follows the scroll.
    /// </summary>
    private void MoveList(ref float posList, List<GameObject> list, float direction)
    {
        posList += direction;
        for (int a = 0; a < list.Count; a++)
        {
            // For example, offset 2.4 moves item 1 from -1.8 to 0.6, the centre slot.
            list[a].transform.localPosition = new Vector3(0.0f, (itemCenterPos - (itemSpacing * a)) + posList, 0.0f);
        }
        SetShopItemCurrent();
    }

    /// <summary>
    /// Finds the item whose y is closest to the centre slot and makes it the selection;
    /// indexShopItem stays -1 in the start state or for an empty list.
    /// </summary>
    private void SetShopItemCurrent()
    {
        indexShopItem = -1;
        List<GameObject> currentShopList;
        switch (shopStateCurrent)
        {
            case ShopState.supplies:
                currentShopList = supplyList;
                break;
            case ShopState.tombs:
                currentShopList = tombList;
                break;
            case ShopState.upgrade:
                currentShopList = upgradeList;
                break;
            default:
                return;
        }

        // Initial value larger than any real distance, so the first item always wins the first
        // comparison; with a strict less-than, a tie keeps the lower index.
        float smallestDistance = 9999999.0f;
        for(int a = 0; a < currentShopList.Count; a++)
        {
            float testingDistance = Mathf.Abs(currentShopList[a].transform.localPosition.y - itemCenterPos);
            if(testingDistance < smallestDistance)
            {
                smallestDistance = testingDistance;
                indexShopItem = a;
            }
        }

        if(indexShopItem >= 0)
        {
            shopItemCurrentSelection = currentShopList[indexShopItem];
            // Runs on every scroll frame; ChangeText drops the call when the description is
            // unchanged, so the text only animates when the nearest item changes.
            textIndex++;
            StartCoroutine(ChangeText(currentShopList[indexShopItem].GetComponent<ShopItem>().itemDescription, textIndex));
        }
    }

    /// <summary>
    /// Eases the selected item to the centre slot over itemCenterTime (0.25 s) with a linear Lerp
    /// from where the ease began. Each frame it moves the whole list by the difference between the
    /// target y and the item's current y.
    /// </summary>
    private void MoveItemToCenter()
    {
        // Runs only when a valid item exists and centring is not finished; swipes, taps on the
        // list and ControlEnd clear isShopItemSet to start a new ease.
        if (!isShopItemSet && indexShopItem >= 0)
        {
            float currentItemEdit = 0;
            float moveListBy = 0;

            switch (shopStateCurrent)
            {
                case ShopState.supplies:
                    currentItemEdit = supplyList[indexShopItem].transform.localPosition.y;
                    break;
                case ShopState.upgrade:
                    currentItemEdit = upgradeList[indexShopItem].transform.localPosition.y;
                    break;
                case ShopState.tombs:
                    currentItemEdit = tombList[indexShopItem].transform.localPosition.y;
                    break;
            }

            // The start is captured once per ease, so Lerp interpolates from a fixed origin
            // instead of compounding frame by frame.
            if (!isItemCenteringStarted)
            {
                itemCenterStartTime = Time.realtimeSinceStartup;
                itemCenterStartPos = currentItemEdit;
                isItemCenteringStarted = true;
            }

            // Within 0.01 of the centre counts as done; moveListBy stays 0, so the MoveList call
            // below still reselects without moving anything.
            if (Mathf.Abs(currentItemEdit - itemCenterPos) < 0.01f)
                isShopItemSet = true;
            else
            {
                // For example, an item starting at 1.4 is at 1.0 after 0.125 s; if it currently
                // sits at 1.05, the list moves by -0.05.
                float t = (Time.realtimeSinceStartup - itemCenterStartTime) / itemCenterTime;
                float newPos = Mathf.Lerp(itemCenterStartPos, itemCenterPos, t);
                if (t >= 1.0f)
                    newPos = itemCenterPos;

                // The move is relative to the item's current y, so it also absorbs any shift the
                // list made since the last frame.
                moveListBy = newPos - currentItemEdit;
            }

            switch (shopStateCurrent)
            {
                case ShopState.supplies:
                    MoveList(ref supplyListPos, supplyList, moveListBy);
                    break;
                case ShopState.upgrade:
                    MoveList(ref upgradeListPos, upgradeList, moveListBy);
                    break;
                case ShopState.tombs:
                    MoveList(ref tombListPos, tombList, moveListBy);
                    break;
            }
        }
    }

    /// <summary>
    /// The game state is changed first, so shop input stops before the exit animation starts.
    /// </summary>
    public void ReturnToGame()
    {
        PlayerControls.Instance.SetGameState(PlayerControls.GameState.None);
        StartCoroutine(ExitShop());
    }

    IEnumerator ExitShop()
    {
        // Exit sequence: blink the back monitor, close the shutter and fade the music out over 1.5
        // s, then fade to black, update unlocks, hand back to GameScreen and destroy this object.
        audioMonitorSelect.Play();

        //--- Blink selection light
        StartCoroutine(ChangeText(string.Empty, textIndex));
        // Passes the current textIndex without incrementing it, so the running description
        // animation is not cancelled by this call.
        animMonitorBack.SetTrigger("Blink");

        //--- Shutter: Down
        StartCoroutine(ShutterDown());

        MusicPlayer.Instance.StopMusic(1.5f);

        // Waits for the shutter to close before the screen fade starts.
        while (isShutterUp)
            yield return null;

        SceneFadeInOut.Instance.FadeToBlack(0.0f, 0.50f, 1.0f);
        yield return new WaitForSeconds(1.0f);
        // PlayerUnlocks is updated before GameScreen takes over; after Destroy, Unity's overloaded
        // equality makes Instance compare equal to null, so a later ShopScreen's Awake can claim
        // the singleton.
        PlayerUnlocks.Instance.UpdateUnlocks();
        GameScreen.Instance.EnteringGameScreenFromStore(isShopFromRepair);
        Destroy(gameObject);
        yield break;
    }

    /// <summary>
    /// Opens the shop straight into the supplies list and remembers the repair entry for ExitShop.
    /// SelectMode still runs its normal transition.
    /// </summary>
    public void ShopFromRepair()
    {
        isShopFromRepair = true;
        StartCoroutine(SelectMode(ShopState.supplies));
    }

    private void PurchaseAttempt()
    {
    }

    private void PurchaseMoneyItem()
    {
    }

    private void PurchaseInsufficientSupply()
    {
    }

    /// <summary>
    /// Resetting the opposite trigger first keeps a queued trigger from firing after this one.
    /// </summary>
    public void StoreConnect()
    {
        animConnect.ResetTrigger("off");
        animConnect.SetTrigger("connect");
    }

    public void StoreDisconnect()
    {
        animConnect.ResetTrigger("connect");
        animConnect.SetTrigger("off");
    }

    /// <summary>
    /// Begins a possible swipe when the pointer lands on the item selection area; only pointer ID 0
    /// is handled, and nothing is accepted during a refresh.
    /// </summary>
    public void ControlStart(Vector3 pos, int ID)
    {
        if (ID != 0 || isRefreshing)
            return;

        // A zero-direction RaycastAll acts as a point test at pos against colliders on layer 18
        // only.
        int layerMask = 1 << 18;
        RaycastHit2D[] hitColliders = Physics2D.RaycastAll(pos, Vector2.zero, 100.0f, layerMask);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].collider == ItemSelectionArea.GetComponent<Collider2D>())
            {
                isSwiping = false;
                isSwipeMoveStarted = false;
                swipeSpeedCurrent = 0;
                isCouldBeSwipe = true;
                swipeSpeedList.Clear();
                // Records where and when the touch began; ControlEnd measures travel and duration
                // against these values.
                swipePosStart = pos.y;
                swipePosCurrent = pos.y;
                swipeTimeStart = Time.realtimeSinceStartup;
            }
        }
    }

    /// <summary>
    /// While a possible swipe is active, records per-event y deltas and, once travel passes
    /// swipeMinDistance, drags the active list one-to-one with the pointer.
    /// </summary>
    public void ControlContinue(Vector3 pos, int ID)
    {
        if (ID != 0 || isRefreshing)
            return;

        if (isCouldBeSwipe)
        {
            // Keeps the last five per-event deltas; the estimate below is the one with the largest
            // magnitude, sign kept. For deltas 0.05, -0.02 and 0.12 it is 0.12.
            swipeSpeedList.Add(pos.y - swipePosCurrent);
            if (swipeSpeedList.Count > 5)
                swipeSpeedList.RemoveAt(0);

            swipeSpeedEstimate = 0;
            for (int a = 0; a < swipeSpeedList.Count; a++)
            {
                if (Mathf.Abs(swipeSpeedList[a]) > Mathf.Abs(swipeSpeedEstimate))
                    swipeSpeedEstimate = swipeSpeedList[a];
            }

            // The list follows the finger only after the drag has passed swipeMinDistance; smaller
            // jitter leaves the list still, so a tap does not scroll it.
            if (isSwipeMoveStarted)
            {
                //--- Perform preview move
                switch(shopStateCurrent)
                {
                    case ShopState.supplies:
                        MoveList(ref supplyListPos, supplyList, pos.y - swipePosCurrent);
                        break;
                    case ShopState.upgrade:
                        MoveList(ref upgradeListPos, upgradeList, pos.y - swipePosCurrent);
                        break;
                    case ShopState.tombs:
                        MoveList(ref tombListPos, tombList, pos.y - swipePosCurrent);
                        break;
                }
            }
            else
            {
                if (Mathf.Abs(swipePosStart - pos.y) > swipeMinDistance)
                    isSwipeMoveStarted = true;
            }

            // Updated every event, so the next delta and the next drag step are relative to this
            // position.
            swipePosCurrent = pos.y;
        }
        else
        {
            int layerMask = 1 << 18;
            RaycastHit2D[] hitColliders = Physics2D.RaycastAll(pos, Vector2.zero, 100.0f, layerMask);
            for (int i = 0; i < hitColliders.Length; i++)
            {
            }
        }
    }

    /// <summary>
    /// Classifies the release as a fling, a plain drag or a tap; only a tap, or a short touch that
    /// never started moving, reaches the raycast that picks monitors or buys the centred item.
    /// </summary>
    public void ControlEnd(Vector3 pos, int ID)
    {
        if (ID != 0 || isRefreshing)
            return;

        if (isCouldBeSwipe)
        {
            // Fails the fling test if any check falls short: travel under 0.2, time under 0.05 s,
            // or a peak delta under 0.1. The list then stops and eases back to centre.
            if(Mathf.Abs(swipePosStart - pos.y) < swipeMinDistance || (Time.realtimeSinceStartup - swipeTimeStart) < swipeMinTime || Mathf.Abs(swipeSpeedEstimate) < swipeMinSpeed)
            {
                isCouldBeSwipe = false;
                isSwiping = false;
                swipeSpeedCurrent = 0;
                swipeSpeedEstimate = 0;
                isShopItemSet = false;
                isItemCenteringStarted = false;
                // A drag that moved the list but did not fling ends here, so releasing after a
                // drag never counts as a tap.
                if (isSwipeMoveStarted)
                    return;
            }
            else
            {
                // Starts momentum scrolling in Update at peak delta times swipeMultiplier, and
                // skips tap handling.
                isSwiping = true;
                swipeSpeedCurrent = swipeSpeedEstimate * swipeMultiplier;
                swipeSpeedEstimate = 0;
                isCouldBeSwipe = false;
                return;
            }
        }

        // Point test at the release position against layer 18; the first monitor hit that is not
        // in transition handles the tap and returns.
        int layerMask = 1 << 18;
        RaycastHit2D[] hitColliders = Physics2D.RaycastAll(pos, Vector2.zero, 100.0f, layerMask);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            // Monitor taps during isInTransition are ignored and the loop keeps checking the other
            // hits.
            if (hitColliders[i].collider == colBack)
            {
                if (!isInTransition)
                {
                    ReturnToGame();
                    return;
                }
            }
            else if (hitColliders[i].collider == colSupplies)
            {
                if (!isInTransition)
                {
                    StartCoroutine(SelectMode(ShopState.supplies));
                    return;
                }
            }
            else if (hitColliders[i].collider == colUpgrade)
            {
                if (!isInTransition)
                {
                    StartCoroutine(SelectMode(ShopState.upgrade));
                    return;
                }
            }
            else if (hitColliders[i].collider == colTombs)
            {
                if (!isInTransition)
                {
                    StartCoroutine(SelectMode(ShopState.tombs));
                    return;
                }
            }
            else if (shopItemCurrentSelection != null)
            {
                // Only the centred item can be bought: the hit is compared against the collider of
                // shopItemCurrentSelection, which ChangeItems and ItemsRefresh clear.
                if (hitColliders[i].collider == shopItemCurrentSelection.GetComponent<Collider2D>())
                {
                    // The cooldown blocks a second Buy for 2 seconds, and purchaseCountdown is
                    // reset to its full value before each purchase.
                    if(!isInPurchase)
                    {
                        isInPurchase = true;
                        purchaseCountdown = purchaseCountdownReset;
                        shopItemCurrentSelection.GetComponent<ShopItem>().Buy();
                    }
                }
            }
        }
    }
}
