using UnityEngine;

/// <summary>
/// What the player owns: ads on or off, the supply doubler, upgrade levels and tombs. GameController
/// loads and saves these values with the inventory.
/// </summary>
public class PlayerUnlocks : MonoBehaviour {

	public static PlayerUnlocks Instance;

	public delegate void onTombEquipped();
	private onTombEquipped tombEquipped;

	public bool isAds = true;
	public bool isSupplyDoubler;

	// Upgrade levels, 0 to maxLevel.
	public int supplyMagnet;
	public int tankMissile;
	public int tankSteering;
	public int tankTurret;
	public int tankReload;
	public int tankBoost;
	private const int maxLevel = 4;

	// 0 helmet, 1 cross, 2 stone, 3 angel, 4 monolith. The helmet is always owned.
	public int tombCurrent;
	public bool isPurchasedTombCross;
	public bool isPurchasedTombStone;
	public bool isPurchasedTombAngel;
	public bool isPurchasedTombMonolith;

	void Awake() {
		if (Instance == null) {
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}
		else if (Instance != this) {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Takes the names the shop and the billing use. An upgrade rises one level at a time and
	/// stops at maxLevel. The callers save the inventory afterwards.
	/// </summary>
	public void Unlock(string unlockName) {
		switch (unlockName) {
			case "no ads": isAds = false; break;
			case "supply doubler": isSupplyDoubler = true; break;
			case "supply magnet": supplyMagnet = Mathf.Min(supplyMagnet + 1, maxLevel); break;
			case "missile": tankMissile = Mathf.Min(tankMissile + 1, maxLevel); break;
			case "steering": tankSteering = Mathf.Min(tankSteering + 1, maxLevel); break;
			case "turret": tankTurret = Mathf.Min(tankTurret + 1, maxLevel); break;
			case "reload": tankReload = Mathf.Min(tankReload + 1, maxLevel); break;
			case "boost": tankBoost = Mathf.Min(tankBoost + 1, maxLevel); break;
		}
	}

	/// <summary>
	/// Marks a tomb as owned and saves. Equipping it takes a later tap.
	/// </summary>
	public void TombPurchased(int tombID) {
		switch (tombID) {
			case 1: isPurchasedTombCross = true; break;
			case 2: isPurchasedTombStone = true; break;
			case 3: isPurchasedTombAngel = true; break;
			case 4: isPurchasedTombMonolith = true; break;
		}
		GameController.Instance.SaveInventory();
	}

	public void TombEquipped(int tombID) {
		tombCurrent = tombID;
		TellTombEquipped();
		GameController.Instance.SaveInventory();
	}

	public void AddTombEquipped(onTombEquipped listener) {
		tombEquipped += listener;
	}

	private void TellTombEquipped() {
		if (tombEquipped == null)
			return;
		foreach (onTombEquipped listener in tombEquipped.GetInvocationList()) {
			// A listener whose object was destroyed (a game scene left behind) is skipped.
			if (listener.Target is Object target && target == null)
				continue;
			listener();
		}
	}

	/// <summary>
	/// Called after loading, after every shop tap and on leaving the shop: the tomb listeners and
	/// the open shop's items show the current unlocks.
	/// </summary>
	public void UpdateUnlocks() {
		TellTombEquipped();
		if (ShopScreen.Instance != null)
			ShopScreen.Instance.ItemsRefresh(false);
	}
}
