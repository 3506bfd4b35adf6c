// Jobs 22-26: the store, and the rules of buying upgrades.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test opens the store with ToStore(n), where n is the supply the checks start from. Taps at
/// 240, 400 and 560 on y 128 choose sections, 80 128 goes back, and 320 628 buys or equips the item
/// in view.
/// </summary>
public class StoreTests : Play {
	/// <summary>
	/// Text of the description panel, which follows the item in view.
	/// </summary>
	string Desc => Dump("DescriptionText");

	[Fact]
	public void Job22_BrowseSectionsScrollTheListAndReadDescriptions() {
		ToStore(0);
		Assert.Contains("BannerStore", Dump("ShopScreen"));
		// The supplies section, whose first item is the 500-supply pack.
		Do("tap 240 128\nwait 2.5");
		var d = Dump("ShopScreen");
		Assert.Contains("BannerSupplies", d);
		Assert.Contains("ItemName (0.00, 1.30) [text=\"pack of supplies\"]", d);
		Assert.Contains("Booster pack with 500 supplies!", Desc);
		Scroll(1);
		Assert.Contains("ItemName (0.00, 1.30) [text=\"box of supplies\"]", Dump("ShopScreen"));
		Assert.Contains("A huge box overflowing with 1800 supplies!", Desc);
		Do("tap 400 128\nwait 2.5");
		Assert.Contains("BannerUpgrade", Dump("ShopScreen"));
		Assert.Contains("Remove all ads from the game!", Desc);
		Do("tap 560 128\nwait 2.5");
		Assert.Contains("BannerTombs", Dump("ShopScreen"));
		Assert.Contains("Friends gain 50 percent", Desc);
	}

	[Fact]
	public void Job23_BuyAnUpgradeRaisesItsLevelSpendsSupplyAndTheTankUsesIt() {
		ToStore(1000);
		Do("tap 400 128\nwait 2.5");
		Scroll(2);
		Assert.Contains("Attract Supplies to yourself!", Desc);
		// The first magnet level costs 100: supply falls from 1000 to 900 and the label moves on
		// to level 2.
		Do("tap 320 628\nwait 1.5");
		Assert.Equal(1, PlayerUnlocks.Instance.supplyMagnet);
		Assert.Equal(900, GameController.Instance.currentSupply);
		Assert.Contains("[text=\"supply magnet 2\"]", Dump("ItemUpgrade"));
		// The hundreds digit of the counter shows 9 for the new total of 900.
		Assert.Contains("Supply100 (0.15, -3.10) [sprite=9]", Dump("ShopSupplyCounter"));
		Do("tap 80 128\nwait 4");
		// Level 1 gives a pull radius of 1.2, against 1.6 at level 2 in RoundTests.
		Assert.Equal(1.2f, PlayerTank.Instance.GetComponentInChildren<SupplyMagnet>().GetComponent<CircleCollider2D>().radius);
		Start();
		Do("wait 0.1");
		Assert.Equal(1, PlayerUnlocks.Instance.supplyMagnet);
		Assert.Equal(900, GameController.Instance.currentSupply);
	}

	[Fact]
	public void Rule_UpgradesStopAtLevelFourAndNeedEnoughSupply() {
		ToStore(5700);
		Do("tap 400 128\nwait 2.5");
		Scroll(2);
		// Four purchases from 5700 leave 100, so levels 1 to 4 cost 5600 together.
		for (int i = 0; i < 4; i++) Do("tap 320 628\nwait 2.1");
		Assert.Equal(4, PlayerUnlocks.Instance.supplyMagnet);
		Assert.Equal(100, GameController.Instance.currentSupply);
		Assert.Contains("[text=\"supply magnet MAX\"]", Dump("ItemUpgrade"));
		Assert.Contains("fully upgraded!", Desc);
		// A tap at MAX plays the fail sound and changes neither the level nor the supply.
		Do("tap 320 628");
		Assert.Contains("audio=monitorFail", Dump("ItemUpgrade"));
		Assert.Equal(4, PlayerUnlocks.Instance.supplyMagnet);
		Assert.Equal(100, GameController.Instance.currentSupply);
		Do("wait 2.1");
		Scroll(3);
		Assert.Contains("Increase the speed your turret can rotate!", Desc);
		// With 100 left, the first turret level is refused, so it must cost more than 100.
		Do("tap 320 628");
		Assert.Contains("audio=monitorFail", Dump("ItemUpgrade"));
		Assert.Equal(0, PlayerUnlocks.Instance.tankTurret);
		Assert.Equal(100, GameController.Instance.currentSupply);
	}

	[Fact]
	public void Job24_BuyATombThenEquipItAndTheRoundsTombChanges() {
		ToStore(500);
		Do("tap 560 128\nwait 2.5");
		Scroll(1);
		Assert.Contains("Friends gain 35 percent", Desc);
		// The first tap buys the cross tomb for 300 (500 down to 200) but does not equip it.
		Do("tap 320 628\nwait 2.1");
		Assert.True(PlayerUnlocks.Instance.isPurchasedTombCross);
		Assert.Equal(0, PlayerUnlocks.Instance.tombCurrent);
		Assert.Equal(200, GameController.Instance.currentSupply);
		// A second tap on the same tomb equips it at no cost, making tombCurrent 1.
		Do("tap 320 628\nwait 2.1");
		Assert.Equal(1, PlayerUnlocks.Instance.tombCurrent);
		Assert.Equal(200, GameController.Instance.currentSupply);
		Do("tap 80 128\nwait 4");
		Assert.Contains("sprite=tombWooden", Dump("PlayerTomb"));
	}

	[Fact]
	public void Job25_MoneyItemsGoToBillingWhichAnswersUnpaid() {
		ToStore(50);
		// A money item blinks the connect light and leaves the store open with the supply
		// unchanged.
		Do("tap 240 128\nwait 2.5\ntap 320 628");
		Assert.EndsWith("anim{connect,off}]", Dump("ConnectLight").Trim());
		Assert.Equal(PlayerControls.GameState.ShopScreen, PlayerControls.Instance.GetGameState);
		Do("wait 2.1");
		Scroll(3);
		Assert.Contains("12000 supplies", Desc);
		// Tries the 12000 pack, then the no-ads item at the top of the upgrades. The doubler
		// follows after the scroll, and none of the three is granted.
		Do("tap 320 628\nwait 2.1\ntap 400 128\nwait 2.5\ntap 320 628\nwait 2.1");
		Scroll(1);
		Assert.Contains("Get two for every one Supply", Desc);
		Do("tap 320 628\nwait 2.1");
		Assert.Equal(50, GameController.Instance.currentSupply);
		Assert.True(PlayerUnlocks.Instance.isAds);
		Assert.False(PlayerUnlocks.Instance.isSupplyDoubler);
		Assert.Contains("TextCash", Dump("ItemUpgrade"));
		Do("tap 560 128\nwait 2.5");
		Assert.Contains("BannerTombs", Dump("ShopScreen"));
	}

	[Fact]
	public void Job26_BackReturnsToTheGame() {
		ToStore(0);
		Do("tap 80 128\nwait 4");
		// The store's singleton is gone once the game screen is back.
		Assert.True(ShopScreen.Instance == null);
		Assert.Contains("Garage", Dump("GameScreen"));
		Assert.Equal(PlayerControls.GameState.GameScreen, PlayerControls.Instance.GetGameState);
		// Back to the repair offer: see DeathTests, the repair branches.
	}
}
