/*
 * Drives one shop monitor that shows a grave marker, a supply-priced upgrade with up to four
 * levels, a real-money market item, or a restore-purchases button. A controller configures it once
 * through SetTomb, SetItem or SetRestoreItems. These fill the name, description and price from
 * hard-coded tables and PlayerUnlocks state, then pick a display state through Sold, Sale or
 * Equipped. Buy acts on whichever kind was configured: it spends supply through GameController,
 * records unlocks in PlayerUnlocks, or starts a GoogleIAB purchase. Refresh re-derives the display
 * after supply or ownership changes, and Update flickers the glow alphas every frame. Awake must
 * run before any setter, because the setters use the components it caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ShopItem : MonoBehaviour {

	/// <summary>
	/// Only assigned, by SetRestoreItems, in this class.
	/// </summary>
	public string itemID;
	public string itemName;
	public string itemDescription;
	public int itemCost;
	/// <summary>
	/// Price text handed to ItemCostCounter.SetMarketPrice for market items; it is displayed, never
	/// parsed here.
	/// </summary>
	public string itemMoneyCost;
	public bool isUpgradable;
	public bool isMarketItem;
	public bool isCurrencyPack;
	/// <summary>
	/// Buy gates supply purchases and tomb equips on this flag. It is cached by the last Sale, Sold
	/// or Equipped call rather than read from the live supply.
	/// </summary>
	public bool isAffordable;
	public bool isTomb;
	/// <summary>
	/// Set from PlayerUnlocks in SetTomb and SetItem; for market items it makes SetItem and Refresh
	/// show the Sold state.
	/// </summary>
	public bool isOwned;
	public bool isRestoreItems;
	/// <summary>
	/// Latches after the first restore press, so GameController.RestorePurchases is called at most
	/// once per instance.
	/// </summary>
	private bool isRestored;

	public GameObject ItemNameObject;
	private TextMesh textMeshName;

	public GameObject ItemCounter;
	private ItemCostCounter itemCounter;

	/// <summary>
	/// Number of indicator lamps (0 to 4) this item activates; 0 for market and restore items, so
	/// no lamp is touched.
	/// </summary>
	private int upgradeLevels;
	/// <summary>
	/// Written by SetInidicator through ref; Update flickers only the glows whose flag is true.
	/// </summary>
	private bool isUpgrade1;
	private bool isUpgrade2;
	private bool isUpgrade3;
	private bool isUpgrade4;

	public GameObject Upgrade1;
	public Renderer upgrade1Glow;
	public GameObject Upgrade2;
	public Renderer upgrade2Glow;
	public GameObject Upgrade3;
	public Renderer upgrade3Glow;
	public GameObject Upgrade4;
	public Renderer upgrade4Glow;
	private Animator animUpgrade1;
	private Animator animUpgrade2;
	private Animator animUpgrade3;
	private Animator animUpgrade4;

	/// <summary>
	/// Root of the display name, extended with " 2", " 3", " 4" or " MAX", and passed to
	/// PlayerUnlocks.Unlock as the upgrade key.
	/// </summary>
	private string nameBase;

	/// <summary>
	/// Selects the grave marker case (0 to 4) in SetTomb, Buy and Refresh; Equipped compares it
	/// with PlayerUnlocks.tombCurrent.
	/// </summary>
	public int tombID;
	/// <summary>
	/// Number of levels already bought (0 to 4), read from PlayerUnlocks in SetItem and incremented
	/// by Buy.
	/// </summary>
	private int itemCurrentLvl;
	private string itemDescriptionLvl1;
	private string itemDescriptionLvl2;
	private string itemDescriptionLvl3;
	/// <summary>
	/// Costs of the second, third and fourth level; itemCost starts as the first level's cost set
	/// in SetItem.
	/// </summary>
	private int itemCostLvl1;
	private int itemCostLvl2;
	private int itemCostLvl3;

	public Renderer ScanlineRenderer;
	public Renderer MonitorBG;
	public Renderer MonitorGlow;

	public GameObject TextBuy;
	public GameObject TextSold;
	public GameObject TextEquip;
	public GameObject TextCash;
	public GameObject TextSupply;

	public AudioSource audioUpgradeOn;
	public AudioSource audioMonitorSelect;
	public AudioSource audioMonitorFail;

	// Use this for initialization
	void Awake () {
		// Components are cached once here; every later method depends on these references.
		textMeshName = ItemNameObject.GetComponent<TextMesh>();
		itemCounter = ItemCounter.GetComponent<ItemCostCounter>();
		animUpgrade1 = Upgrade1.GetComponent<Animator>();
		animUpgrade2 = Upgrade2.GetComponent<Animator>();
		animUpgrade3 = Upgrade3.GetComponent<Animator>();
		animUpgrade4 = Upgrade4.GetComponent<Animator>();
		// Lamps stay hidden until SetItem activates as many as upgradeLevels.
		Upgrade1.SetActive(false);
		Upgrade2.SetActive(false);
		Upgrade3.SetActive(false);
		Upgrade4.SetActive(false);
	}

	void Update() {
		// Each frame picks a fresh alpha between 0.5 and 1 and keeps the RGB, so the red or green
		// chosen by Sale, Sold or Equipped survives the flicker. Renderer.material returns a
		// per-renderer instance, so other monitors are not affected.
		ScanlineRenderer.material.color = new Color(1f, 1f, 1f, Random.Range(0.5f, 1f));
		MonitorGlow.material.color = new Color(MonitorGlow.material.color.r, MonitorGlow.material.color.g, MonitorGlow.material.color.b, Random.Range(0.5f, 1f));
		// Unlit lamps keep the alpha 0 set by SetInidicator because they are skipped here.
		if (isUpgrade1) {
			upgrade1Glow.material.color = new Color(upgrade1Glow.material.color.r, upgrade1Glow.material.color.g, upgrade1Glow.material.color.b, Random.Range(0.5f, 1f));
		}
		if (isUpgrade2) {
			upgrade2Glow.material.color = new Color(upgrade2Glow.material.color.r, upgrade2Glow.material.color.g, upgrade2Glow.material.color.b, Random.Range(0.5f, 1f));
		}
		if (isUpgrade3) {
			upgrade3Glow.material.color = new Color(upgrade3Glow.material.color.r, upgrade3Glow.material.color.g, upgrade3Glow.material.color.b, Random.Range(0.5f, 1f));
		}
		if (isUpgrade4) {
			upgrade4Glow.material.color = new Color(upgrade4Glow.material.color.r, upgrade4Glow.material.color.g, upgrade4Glow.material.color.b, Random.Range(0.5f, 1f));
		}
	}

	/// <summary>
	/// Only tombType 0 to 4 is handled; any other value keeps the previous name and cost. Marker 0
	/// costs nothing and is always owned.
	/// </summary>
	public void SetTomb(int tombType) {
		isTomb = true;
		isMarketItem = false;
		tombID = tombType;
		switch (tombType) {
			case 0:
				itemName = "Helmet & Stick";
				itemDescription = "Hey, at least people can find you. Friends gain 50 percent of your score upon destruction!";
				itemCost = 0;
				isAffordable = true;
				isOwned = true;
				break;
			case 1:
				itemName = "Wooden Cross";
				itemDescription = "You've put a little effort into your place on the leaderboards. Friends gain 35 percent of your score upon destruction!";
				itemCost = 300;
				if (PlayerUnlocks.Instance.isPurchasedTombCross == true) {
					isOwned = true;
				}
				break;
			case 2:
				itemName = "Headstone";
				itemDescription = "Now you're getting a serious about protecting your score! Friends gain 25 percent of your score upon destruction!";
				itemCost = 1000;
				if (PlayerUnlocks.Instance.isPurchasedTombStone == true) {
					isOwned = true;
				}
				break;
			case 3:
				itemName = "Angel";
				itemDescription = "Don't blink! Friends who don't will gain only 15 percent of your score upon destruction!";
				itemCost = 2000;
				if (PlayerUnlocks.Instance.isPurchasedTombAngel == true) {
					isOwned = true;
				}
				break;
			case 4:
				itemName = "Monolith";
				itemDescription = "Let it be known that your enemies will recieve nothing but 1 percent of your score upon destruction!";
				itemCost = 4000;
				if (PlayerUnlocks.Instance.isPurchasedTombMonolith == true) {
					isOwned = true;
				}
				break;
		}
		// Owned markers show cost 0 and go to Equipped. Unowned ones go to Sale, which checks
		// supply. Example: marker 2 unowned with 800 supply gives 1000 > 800, so the monitor turns
		// red and isAffordable is false.
		if (isOwned) {
			itemCost = 0;
			Equipped();
		}
		else {
			Sale();
		}
		textMeshName.text = itemName;
		itemCounter.SetSupplyCounter(itemCost);
	}

	/// <summary>
	/// Both kind flags are cleared first so that Sale, Buy and Refresh take the branch for the item
	/// chosen below.
	/// </summary>
	public void SetItem(string item) {
		isTomb = false;
		isMarketItem = false;
		switch (item) {
			case "no_ads":
				itemName = "no ads";
				nameBase = "no ads";
				isMarketItem = true;
				upgradeLevels = 0;
				itemDescription = "Remove all ads from the game!";
				// Ownership here follows PlayerUnlocks.isAds being false; an owned item shows the
				// price "0.00".
				if (PlayerUnlocks.Instance.isAds == false) {
					itemMoneyCost = "0.00";
					isOwned = true;
				}
				else {
					itemMoneyCost = "1.99";
				}
				break;
			case "supply_doubler":
				itemName = "supply doubler";
				nameBase = "supply doubler";
				isMarketItem = true;
				upgradeLevels = 0;
				itemDescription = "Get two for every one Supply you pick up or earn through missions!";
				if (PlayerUnlocks.Instance.isSupplyDoubler == true) {
					itemMoneyCost = "0.00";
					isOwned = true;
				}
				else {
					itemMoneyCost = "1.99";
				}
				break;
			case "supply_magnet":
				itemName = "supply magnet";
				nameBase = "supply magnet";
				// Each supply upgrade has four levels. itemCost holds the price of the first
				// level; later prices come from the Lvl tables via SetCurrentUpgrade.
				upgradeLevels = 4;
				itemDescription = "Attract Supplies to yourself!";
				itemDescriptionLvl1 = "Increase the range of your Supply Magnet!";
				itemDescriptionLvl2 = "Pull in Supplies from even further away!";
				itemDescriptionLvl3 = "No Supplies are out of your range!";
				itemCost = 100;
				itemCostLvl1 = 500;
				itemCostLvl2 = 1500;
				itemCostLvl3 = 3500;
				itemCurrentLvl = PlayerUnlocks.Instance.supplyMagnet;
				break;
			case "missile":
				itemName = "missile";
				nameBase = "missile";
				upgradeLevels = 4;
				itemDescription = "Increase your missile's speed!";
				itemDescriptionLvl1 = "Increase your missile's blast range!";
				itemDescriptionLvl2 = "Your missiles will fly at top speed towards your targets!";
				itemDescriptionLvl3 = "Your missiles will explode with maximum force and range!";
				itemCost = 100;
				itemCostLvl1 = 1000;
				itemCostLvl2 = 2500;
				itemCostLvl3 = 5000;
				itemCurrentLvl = PlayerUnlocks.Instance.tankMissile;
				break;
			case "steering":
				itemName = "steering";
				nameBase = "steering";
				upgradeLevels = 4;
				itemDescription = "Increase the speed your tank turns at!";
				itemDescriptionLvl1 = "Turn even faster!";
				itemDescriptionLvl2 = "Incredible cornering!";
				itemDescriptionLvl3 = "Unlock your maximum turning potential!";
				itemCost = 100;
				itemCostLvl1 = 500;
				itemCostLvl2 = 1500;
				itemCostLvl3 = 3500;
				itemCurrentLvl = PlayerUnlocks.Instance.tankSteering;
				break;
			case "turret":
				itemName = "turret";
				nameBase = "turret";
				upgradeLevels = 4;
				itemDescription = "Increase the speed your turret can rotate!";
				itemDescriptionLvl1 = "Spin your turret at an even faster speed!";
				itemDescriptionLvl2 = "Aim faster than ever!";
				itemDescriptionLvl3 = "Nothing will be able to escape your aim!";
				itemCost = 200;
				itemCostLvl1 = 800;
				itemCostLvl2 = 2000;
				itemCostLvl3 = 4000;
				itemCurrentLvl = PlayerUnlocks.Instance.tankTurret;
				break;
			case "reload":
				itemName = "reload";
				nameBase = "reload";
				upgradeLevels = 4;
				itemDescription = "Reload your weapon faster!";
				itemDescriptionLvl1 = "Fire a round off every second!";
				itemDescriptionLvl2 = "Reload even faster than before!";
				itemDescriptionLvl3 = "Fire away, Fire away!";
				itemCost = 100;
				itemCostLvl1 = 600;
				itemCostLvl2 = 1800;
				itemCostLvl3 = 3800;
				itemCurrentLvl = PlayerUnlocks.Instance.tankReload;
				break;
			case "boost":
				itemName = "boost";
				nameBase = "boost";
				upgradeLevels = 4;
				itemDescription = "Increase your boost recharge and efficiency!";
				itemDescriptionLvl1 = "Double your boosting ability!";
				itemDescriptionLvl2 = "Boost faster, longer, and more frequently!";
				itemDescriptionLvl3 = "Unlock your maximum boosting ability!";
				itemCost = 100;
				itemCostLvl1 = 500;
				itemCostLvl2 = 1000;
				itemCostLvl3 = 2000;
				itemCurrentLvl = PlayerUnlocks.Instance.tankBoost;
				break;
			// The consumable packs set no ownership flag, so a fresh instance shows them for sale.
			case "supplies_pack":
				itemName = "pack of supplies";
				isMarketItem = true;
				upgradeLevels = 0;
				itemDescription = "Booster pack with 500 supplies!";
				itemMoneyCost = "0.99";
				break;
			case "supplies_box":
				itemName = "box of supplies";
				isMarketItem = true;
				upgradeLevels = 0;
				itemDescription = "A huge box overflowing with 1800 supplies!";
				itemMoneyCost = "2.99";
				break;
			case "supplies_crate":
				itemName = "crate of supplies";
				isMarketItem = true;
				upgradeLevels = 0;
				itemDescription = "A hefty crate packed full with 4000 supplies!";
				itemMoneyCost = "4.99";
				break;
			case "supplies_pallet":
				itemName = "pallet of supplies";
				isMarketItem = true;
				upgradeLevels = 0;
				itemDescription = "An entire pallet piled high with 12000 supplies!";
				itemMoneyCost = "9.99";
				break;
			// SetRestoreItems sets the name, counter and colors. isMarketItem stays false, so the
			// supply branch below runs; SetCurrentUpgrade returns early for restore items, and
			// with upgradeLevels 0 no lamp is activated or changed.
			case "restore_purchases":
				SetRestoreItems();
				upgradeLevels = 0;
				break;
		}

		textMeshName.text = itemName;
		// Market items show a cash price: Sold (red) when owned, otherwise Sale (green with the
		// cash label).
		if (isMarketItem) {
			itemCounter.SetMarketPrice(itemMoneyCost);
			if (isOwned == true) {
				isAffordable = false;
				Sold();
			}
			else {
				isAffordable = true;
				Sale();
			}
		}
		else {
			// Supply items activate one lamp per level. SetCurrentUpgrade(false) then applies the
			// name, cost and colors for the current level without animating the counter, and
			// UpgradeIndicators lights the bought lamps.
			itemCounter.SetSupplyCounter(itemCost);
			switch (upgradeLevels) {
				case 1:
					Upgrade1.SetActive(true);
					break;
				case 2:
					Upgrade1.SetActive(true);
					Upgrade2.SetActive(true);
					break;
				case 3:
					Upgrade1.SetActive(true);
					Upgrade2.SetActive(true);
					Upgrade3.SetActive(true);
					break;
				case 4:
					Upgrade1.SetActive(true);
					Upgrade2.SetActive(true);
					Upgrade3.SetActive(true);
					Upgrade4.SetActive(true);
					break;
			}
			SetCurrentUpgrade(false);
			UpgradeIndicators();
		}
	}

	/// <summary>
	/// Colors are set directly rather than through Sale. isMarketItem is left untouched, so Buy's
	/// restore branch is what handles presses.
	/// </summary>
	public void SetRestoreItems() {
		isRestoreItems = true;
		itemID = "RestoreItems";
		itemName = "Restore Purchases";
		textMeshName.text = itemName;
		itemCost = 0;
		itemCounter.SetSupplyCounter(0);
		itemDescription = "Restore previously purchased items.";
		MonitorBG.material.color = new Color(0.035f, 0.56f, 0.035f, 1f);
		MonitorGlow.material.color = Color.green;
	}

	/// <summary>
	/// Level n (already bought) shows the next upgrade as number n+1. Example: steering at level 2
	/// becomes "steering 3" with the Lvl2 description and cost 1500, and Sale then compares 1500
	/// with supply. At level 0 the name and cost from SetItem are kept. Level 4 shows MAX, cost 0
	/// and Sold. Values outside 0 to 4 change nothing but the counter.
	/// </summary>
	void SetCurrentUpgrade(bool isPurchaseChange) {
		if (isRestoreItems == true) {
			return;
		}
		switch (itemCurrentLvl) {
			case 0:
				Sale();
				break;
			case 1:
				StartCoroutine(ChangeDisplayName(nameBase + " 2"));
				itemDescription = itemDescriptionLvl1;
				itemCost = itemCostLvl1;
				Sale();
				break;
			case 2:
				StartCoroutine(ChangeDisplayName(nameBase + " 3"));
				itemDescription = itemDescriptionLvl2;
				itemCost = itemCostLvl2;
				Sale();
				break;
			case 3:
				StartCoroutine(ChangeDisplayName(nameBase + " 4"));
				itemDescription = itemDescriptionLvl3;
				itemCost = itemCostLvl3;
				Sale();
				break;
			case 4:
				StartCoroutine(ChangeDisplayName(nameBase + " MAX"));
				itemDescription = "fully upgraded!";
				isAffordable = false;
				itemCost = 0;
				Sold();
				break;
		}
		// After a purchase the counter animates to the new price through SupplyChange; otherwise
		// it is set immediately.
		if (isPurchaseChange == true) {
			itemCounter.SupplyChange(itemCost);
		}
		else {
			itemCounter.SetSupplyCounter(itemCost);
		}
	}

	/// <summary>
	/// For lamps 1 to upgradeLevels, lamp k is lit exactly when k is at most itemCurrentLvl.
	/// Example: level 2 with four lamps lights lamps 1 and 2 and turns off 3 and 4. Lamps beyond
	/// upgradeLevels are never touched, and a level outside 0 to 4 changes nothing.
	/// </summary>
	void UpgradeIndicators() {
		switch (itemCurrentLvl) {
			case 0:
				switch (upgradeLevels) {
					case 1:
						SetInidicator(false, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						break;
					case 2:
						SetInidicator(false, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						SetInidicator(false, animUpgrade2, upgrade2Glow, ref isUpgrade2);
						break;
					case 3:
						SetInidicator(false, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						SetInidicator(false, animUpgrade2, upgrade2Glow, ref isUpgrade2);
						SetInidicator(false, animUpgrade3, upgrade3Glow, ref isUpgrade3);
						break;
					case 4:
						SetInidicator(false, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						SetInidicator(false, animUpgrade2, upgrade2Glow, ref isUpgrade2);
						SetInidicator(false, animUpgrade3, upgrade3Glow, ref isUpgrade3);
						SetInidicator(false, animUpgrade4, upgrade4Glow, ref isUpgrade4);
						break;
				}
				break;
			case 1:
				switch (upgradeLevels) {
					case 1:
						SetInidicator(true, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						break;
					case 2:
						SetInidicator(true, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						SetInidicator(false, animUpgrade2, upgrade2Glow, ref isUpgrade2);
						break;
					case 3:
						SetInidicator(true, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						SetInidicator(false, animUpgrade2, upgrade2Glow, ref isUpgrade2);
						SetInidicator(false, animUpgrade3, upgrade3Glow, ref isUpgrade3);
						break;
					case 4:
						SetInidicator(true, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						SetInidicator(false, animUpgrade2, upgrade2Glow, ref isUpgrade2);
						SetInidicator(false, animUpgrade3, upgrade3Glow, ref isUpgrade3);
						SetInidicator(false, animUpgrade4, upgrade4Glow, ref isUpgrade4);
						break;
				}
				break;
			case 2:
				switch (upgradeLevels) {
					case 1:
						SetInidicator(true, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						break;
					case 2:
						SetInidicator(true, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						SetInidicator(true, animUpgrade2, upgrade2Glow, ref isUpgrade2);
						break;
					case 3:
						SetInidicator(true, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						SetInidicator(true, animUpgrade2, upgrade2Glow, ref isUpgrade2);
						SetInidicator(false, animUpgrade3, upgrade3Glow, ref isUpgrade3);
						break;
					case 4:
						SetInidicator(true, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						SetInidicator(true, animUpgrade2, upgrade2Glow, ref isUpgrade2);
						SetInidicator(false, animUpgrade3, upgrade3Glow, ref isUpgrade3);
						SetInidicator(false, animUpgrade4, upgrade4Glow, ref isUpgrade4);
						break;
				}
				break;
			case 3:
				switch (upgradeLevels) {
					case 1:
						SetInidicator(true, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						break;
					case 2:
						SetInidicator(true, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						SetInidicator(true, animUpgrade2, upgrade2Glow, ref isUpgrade2);
						break;
					case 3:
						SetInidicator(true, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						SetInidicator(true, animUpgrade2, upgrade2Glow, ref isUpgrade2);
						SetInidicator(true, animUpgrade3, upgrade3Glow, ref isUpgrade3);
						break;
					case 4:
						SetInidicator(true, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						SetInidicator(true, animUpgrade2, upgrade2Glow, ref isUpgrade2);
						SetInidicator(true, animUpgrade3, upgrade3Glow, ref isUpgrade3);
						SetInidicator(false, animUpgrade4, upgrade4Glow, ref isUpgrade4);
						break;
				}
				break;
			case 4:
				switch (upgradeLevels) {
					case 1:
						SetInidicator(true, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						break;
					case 2:
						SetInidicator(true, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						SetInidicator(true, animUpgrade2, upgrade2Glow, ref isUpgrade2);
						break;
					case 3:
						SetInidicator(true, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						SetInidicator(true, animUpgrade2, upgrade2Glow, ref isUpgrade2);
						SetInidicator(true, animUpgrade3, upgrade3Glow, ref isUpgrade3);
						break;
					case 4:
						SetInidicator(true, animUpgrade1, upgrade1Glow, ref isUpgrade1);
						SetInidicator(true, animUpgrade2, upgrade2Glow, ref isUpgrade2);
						SetInidicator(true, animUpgrade3, upgrade3Glow, ref isUpgrade3);
						SetInidicator(true, animUpgrade4, upgrade4Glow, ref isUpgrade4);
						break;
				}
				break;
		}
	}

	/// <summary>
	/// Fires the animator trigger "Activate" or "Off" and sets the white glow to full or zero
	/// alpha. The ref argument writes the caller's isUpgrade field that Update checks.
	/// </summary>
	void SetInidicator(bool isUpgraded, Animator anim, Renderer glow, ref bool isUpgradeToSet) {
		if (isUpgraded) {
			anim.SetTrigger("Activate");
			glow.material.color = new Color(1f, 1f, 1f, 1f);
			isUpgradeToSet = true;
		}
		else {
			anim.SetTrigger("Off");
			glow.material.color = new Color(1f, 1f, 1f, 0f);
			isUpgradeToSet = false;
		}
	}

	IEnumerator ChangeDisplayName(string changeTo) {
		// Returns at once if the text already matches, so repeated Refresh calls do not replay the
		// flip.
		if (textMeshName.text == changeTo) {
			yield break;
		}
		// Uses real time, so the flip runs even when Time.timeScale is 0. Mathf.SmoothStep clamps
		// t, so yScale reaches 0 after 0.05 s and the loop ends.
		float startTime = Time.realtimeSinceStartup;
		float yScale = 1f;
		float flipSpeed = 0.05f;
		while (yScale > 0f) {
			float t = (Time.realtimeSinceStartup - startTime)/flipSpeed;
			yScale = Mathf.SmoothStep(1f, 0f, t);
			if (yScale <= 0f) {
				yScale = 0f;
			}
			ItemNameObject.transform.localScale = new Vector3(1f, yScale, 1f);
			yield return null;
		}
		// The text is swapped while the name is collapsed to zero height, then it expands back
		// over another 0.05 s.
		textMeshName.text = changeTo;
		startTime = Time.realtimeSinceStartup;
		yScale = 0f;
		while (yScale < 1f) {
			float t = (Time.realtimeSinceStartup - startTime)/flipSpeed;
			yScale = Mathf.SmoothStep(0f, 1f, t);
			if (yScale >= 1f) {
				yScale = 1f;
			}
			ItemNameObject.transform.localScale = new Vector3(1f, yScale, 1f);
			yield return null;
		}
		// Pins the scale to exactly 1 after the expand loop.
		ItemNameObject.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	/// <summary>
	/// Red monitor with only the sold label; Buy's supply path then plays the fail sound.
	/// </summary>
	void Sold() {
		isAffordable = false;
		TextSold.SetActive(true);
		TextBuy.SetActive(false);
		TextEquip.SetActive(false);
		TextSupply.SetActive(false);
		TextCash.SetActive(false);
		MonitorBG.material.color = Color.red;
		MonitorGlow.material.color = Color.red;
	}

	/// <summary>
	/// Market items always show green with the cash label. Supply items show the supply label,
	/// green when itemCost is at most currentSupply (cost 500 with supply 500 is affordable) and
	/// red otherwise.
	/// </summary>
	void Sale() {
		if (isMarketItem) {
			isAffordable = true;
			TextSold.SetActive(false);
			TextBuy.SetActive(false);
			TextEquip.SetActive(false);
			TextSupply.SetActive(false);
			TextCash.SetActive(true);
			MonitorBG.material.color = new Color(0.035f, 0.56f, 0.035f, 1f);
			MonitorGlow.material.color = Color.green;
		}
		else {
			if (itemCost <= GameController.Instance.currentSupply) {
				isAffordable = true;
				TextSold.SetActive(false);
				TextBuy.SetActive(false);
				TextEquip.SetActive(false);
				TextSupply.SetActive(true);
				TextCash.SetActive(false);
				MonitorBG.material.color = new Color(0.035f, 0.56f, 0.035f, 1f);
				MonitorGlow.material.color = Color.green;
			}
			else {
				isAffordable = false;
				TextSold.SetActive(false);
				TextBuy.SetActive(false);
				TextEquip.SetActive(false);
				TextSupply.SetActive(true);
				TextCash.SetActive(false);
				MonitorBG.material.color = Color.red;
				MonitorGlow.material.color = Color.red;
			}
		}
	}

	/// <summary>
	/// Both branches show the equip label and keep isAffordable true. Only the marker matching
	/// tombCurrent is green; an owned but unselected marker is red yet can still be pressed to
	/// equip it.
	/// </summary>
	void Equipped() {
		if (PlayerUnlocks.Instance.tombCurrent == tombID) {
			isAffordable = true;
			TextSold.SetActive(false);
			TextBuy.SetActive(false);
			TextEquip.SetActive(true);
			TextSupply.SetActive(false);
			TextCash.SetActive(false);
			MonitorBG.material.color = new Color(0.035f, 0.56f, 0.035f, 1f);
			MonitorGlow.material.color = Color.green;
		}
		else {
			isAffordable = true;
			TextSold.SetActive(false);
			TextBuy.SetActive(false);
			TextEquip.SetActive(true);
			TextSupply.SetActive(false);
			TextCash.SetActive(false);
			MonitorBG.material.color = Color.red;
			MonitorGlow.material.color = Color.red;
		}
	}

	public void Buy() {
		// The first restore press triggers GameController.RestorePurchases, turns the monitor red
		// and returns before UpdateUnlocks.
		if (isRestoreItems == true && !isRestored) {
			GameController.Instance.RestorePurchases();
			isRestored = true;
			MonitorBG.material.color = Color.red;
			MonitorGlow.material.color = Color.red;
			audioMonitorSelect.Play();
			return;
		}
		if (isMarketItem == true) {
			audioMonitorSelect.Play();
			GameController.Instance.MarketPurchaseStarted();
			// Matches on the display name set by SetItem, not on the SetItem key, to pick the
			// store product ID; a name with no case here starts no purchase.
			switch (itemName) {
				case "no ads":
					GoogleIAB.purchaseProduct("remove_ads");
					break;
				case "supply doubler":
					GoogleIAB.purchaseProduct("supply_doubler");
					break;
				case "pack of supplies":
					GoogleIAB.purchaseProduct("supply_tier1");
					break;
				case "box of supplies":
					GoogleIAB.purchaseProduct("supply_tier3");
					break;
				case "crate of supplies":
					GoogleIAB.purchaseProduct("supply_tier5");
					break;
				case "pallet of supplies":
					GoogleIAB.purchaseProduct("supply_tier10");
					break;
			}
		}
		else {
			if (isAffordable == true) {
				audioMonitorSelect.Play();
				// An owned marker is equipped. An unowned one is bought instead of equipped, and
				// its counter animates down to 0.
				if (isTomb == true) {
					bool isPurchase;
					isPurchase = false;
					switch (tombID) {
						case 0:
							PlayerUnlocks.Instance.TombEquipped(tombID);
							break;
						case 1:
							if (PlayerUnlocks.Instance.isPurchasedTombCross == true) {
								PlayerUnlocks.Instance.TombEquipped(tombID);
							}
							else {
								isPurchase = true;
							}
							break;
						case 2:
							if (PlayerUnlocks.Instance.isPurchasedTombStone == true) {
								PlayerUnlocks.Instance.TombEquipped(tombID);
							}
							else {
								isPurchase = true;
							}
							break;
						case 3:
							if (PlayerUnlocks.Instance.isPurchasedTombAngel == true) {
								PlayerUnlocks.Instance.TombEquipped(tombID);
							}
							else {
								isPurchase = true;
							}
							break;
						case 4:
							if (PlayerUnlocks.Instance.isPurchasedTombMonolith == true) {
								PlayerUnlocks.Instance.TombEquipped(tombID);
							}
							else {
								isPurchase = true;
							}
							break;
					}
					if (isPurchase) {
						GameController.Instance.SupplyChange(-itemCost, false);
						PlayerUnlocks.Instance.TombPurchased(tombID);
						itemCost = 0;
						itemCounter.SupplyChange(itemCost);
					}
				}
				else {
					// The level is incremented before SetCurrentUpgrade so that the next level's
					// name and price are shown. Example: missile at level 0 spends 100 and becomes
					// "missile 2" priced 1000.
					PlayerUnlocks.Instance.Unlock(nameBase);
					GameController.Instance.SupplyChange(-itemCost, true);
					itemCurrentLvl++;
					// The lamps and sound follow one second later, after the counter and name have
					// already changed.
					StartCoroutine(TurnOnUpgradeMonitor());
					SetCurrentUpgrade(true);
				}
			}
			else {
				audioMonitorFail.Play();
			}
		}
		// Runs after every path except the early restore return.
		PlayerUnlocks.Instance.UpdateUnlocks();
	}

	/// <summary>
	/// Restore items are ignored. Unowned market items are left as they are, because only ownership
	/// changes their display.
	/// </summary>
	public void Refresh(bool isBannerChange) {
		if (isRestoreItems == true) {
			return;
		}
		if (isMarketItem == true) {
			if (isOwned == true) {
				isAffordable = false;
				Sold();
			}
		}
		else {
			// Owned markers go to Equipped, so the green highlight follows the current selection;
			// unowned ones are rechecked against supply by Sale.
			if (isTomb) {
				switch (tombID) {
					case 0:
						isAffordable = true;
						Equipped();
						break;
					case 1:
						if (PlayerUnlocks.Instance.isPurchasedTombCross == true) {
							isAffordable = true;
							Equipped();
						}
						else {
							Sale();
						}
						break;
					case 2:
						if (PlayerUnlocks.Instance.isPurchasedTombStone == true) {
							isAffordable = true;
							Equipped();
						}
						else {
							Sale();
						}
						break;
					case 3:
						if (PlayerUnlocks.Instance.isPurchasedTombAngel == true) {
							isAffordable = true;
							Equipped();
						}
						else {
							Sale();
						}
						break;
					case 4:
						if (PlayerUnlocks.Instance.isPurchasedTombMonolith == true) {
							isAffordable = true;
							Equipped();
						}
						else {
							Sale();
						}
						break;
				}
			}
			else {
				// Price and colors are recomputed on every call, but lamps are reset and their
				// animator triggers fired only when isBannerChange is true.
				SetCurrentUpgrade(false);
				if (isBannerChange == true) {
					UpgradeIndicators();
				}
			}
		}
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, unlike the real-time name flip.
	/// </summary>
	IEnumerator TurnOnUpgradeMonitor() {
		yield return new WaitForSeconds(1f);
		UpgradeIndicators();
		audioUpgradeOn.Play();
	}
}
