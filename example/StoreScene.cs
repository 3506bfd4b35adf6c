// The "Store" scene: the ShopScreen root (monitors, item area, banners, shutter, description,
// supply counter) and the shop item prefab.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class StoreScene {
	/// <summary>
	/// Every collider made in this scene is given this layer value: the item area, the four section
	/// monitors and the shop item prefab.
	/// </summary>
	const int ShopLayer = 18;

	/// <summary>
	/// Host registers this under the name "Store". It fills the ShopScreen fields in one pass, so
	/// any field left out here stays unset on the component.
	/// </summary>
	public static void Build() {
		var root = Obj("ShopScreen");
		var s = root.AddComponent<ShopScreen>();
		s.audioMonitorOn = Audio(root, "monitorOn", 0.5f);
		s.audioBannerSlam = Audio(root, "bannerSlam", 0.5f);
		s.audioShutterClose = Audio(root, "shutterClose", 0.5f);
		s.audioShutterOpen = Audio(root, "shutterOpen", 0.5f);
		s.audioMonitorSelect = Audio(root, "monitorSelect", 0.5f);
		s.audioDescription = Audio(root, "description", 0.5f);
		var r = root.transform;

		// Banner puts each banner at 0, 3.9, so all four lie stacked on the same spot.
		s.BannerStore = Banner("BannerStore", r);
		s.BannerSupplies = Banner("BannerSupplies", r);
		s.BannerUpgrade = Banner("BannerUpgrade", r);
		s.BannerTombs = Banner("BannerTombs", r);

		// The four monitors form one row at y -4.4, spaced 1.6 apart and centred on 0, with Back
		// at the far left.
		s.MonitorBack = Monitor("MonitorBack", r, -2.4f);
		s.MonitorSupplies = Monitor("MonitorSupplies", r, -0.8f);
		s.MonitorUpgrade = Monitor("MonitorUpgrade", r, 0.8f);
		s.MonitorTombs = Monitor("MonitorTombs", r, 2.4f);

		var connect = Obj("ConnectLight", r, 2.6f, -3.2f);
		Spr(connect, "connectLight");
		s.animConnect = Anim(connect);
		var piston = Obj("Pistons", r, 0, 3.2f);
		Spr(piston, "pistons");
		s.animatorPiston = Anim(piston);

		// The shutter sits at y 0.74, over the item area whose centre is at 0.7.
		s.Shutter = Obj("Shutter", r, 0, 0.74f);
		Spr(s.Shutter, "shutter");

		// The window the items scroll in; the selected item sits at y 0.6.
		s.ItemSelectionArea = Obj("ItemArea", r, 0, 0.7f);
		Box(s.ItemSelectionArea, 5.6f, 4.6f, ShopLayer);
		// These three item holders are placed at the root's origin and get no components here.
		s.ItemSupplies = Obj("ItemSupplies", r);
		s.ItemUpgrade = Obj("ItemUpgrade", r);
		s.ItemTombs = Obj("ItemTombs", r);

		s.Description = Canvas("Description", r);
		// At a scale of 0.1, this 5000 by 800 rect spans 500 by 80 of the canvas's units.
		var text = Ui("DescriptionText", s.Description.transform, 0.5f, 0.5f, 0, -230, 5000, 800);
		text.AddComponent<Text>();
		text.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		// The cast needs Ui to have given the object a RectTransform, and it throws if not.
		s.textRectTransform = (RectTransform)text.transform;

		var sup = Obj("ShopSupplyCounter", r, 0, -3.1f);
		var c = sup.AddComponent<ShopSupplyCounter>();
		Digits(c, "Supply", 6, sup.transform);
		s.ShopSupplyCounterObject = sup;

		// The prefab is built again each time the scene is built, and ShopScreen makes its items
		// from it.
		s.shopItem = ShopItemPrefab();
	}

	static GameObject Banner(string name, Transform parent) {
		var go = Obj(name, parent, 0, 3.9f);
		Spr(go, name);
		return go;
	}

	// A section monitor: Animator and a layer-18 collider, off until the monitors switch on.
	static GameObject Monitor(string name, Transform parent, float x) {
		var go = Obj(name, parent, x, -4.4f);
		Spr(go, name);
		Anim(go);
		// The returned collider is switched off directly, so taps miss a monitor until something
		// enables it.
		Box(go, 1.4f, 1.4f, ShopLayer).enabled = false;
		return go;
	}

	// One shop monitor: a layer-18 collider, name, five-slot cost counter, four upgrade lights,
	// the state texts and its audio.
	static GameObject ShopItemPrefab() {
		var go = Obj("ShopItem");
		// Every monitor collider is 5 by 2.2, and all of them share the scene's shop layer.
		Box(go, 5f, 2.2f, ShopLayer);
		var it = go.AddComponent<ShopItem>();
		it.audioUpgradeOn = Audio(go, "upgradeOn", 0.5f);
		it.audioMonitorSelect = Audio(go, "monitorSelect", 0.5f);
		it.audioMonitorFail = Audio(go, "monitorFail", 0.5f);
		var t = go.transform;

		it.MonitorBG = Spr(Obj("MonitorBG", t), "monitorBG");
		it.ScanlineRenderer = Spr(Obj("Scanlines", t), "scanlines");
		it.MonitorGlow = Spr(Obj("MonitorGlow", t), "monitorGlow");

		it.ItemNameObject = Obj("ItemName", t, 0, 0.7f);
		Text3(it.ItemNameObject);

		var cost = Obj("ItemCostCounter", t, 0.9f, -0.5f);
		Digits(cost.AddComponent<ItemCostCounter>(), "Slot", 5, cost.transform, false);
		it.ItemCounter = cost;

		// The four lights run from x -2.1 to -0.9 in steps of 0.4, all at y -0.5. That is the same
		// height as the cost counter, which sits at x 0.9.
		it.Upgrade1 = UpgradeLight("Upgrade1", t, -2.1f, out it.upgrade1Glow);
		it.Upgrade2 = UpgradeLight("Upgrade2", t, -1.7f, out it.upgrade2Glow);
		it.Upgrade3 = UpgradeLight("Upgrade3", t, -1.3f, out it.upgrade3Glow);
		it.Upgrade4 = UpgradeLight("Upgrade4", t, -0.9f, out it.upgrade4Glow);

		// StateText places all five texts at the same spot, -0.2, -0.5, so they overlap.
		it.TextBuy = StateText("TextBuy", t);
		it.TextSold = StateText("TextSold", t);
		it.TextEquip = StateText("TextEquip", t);
		it.TextCash = StateText("TextCash", t);
		it.TextSupply = StateText("TextSupply", t);
		return Prefab(go);
	}

	static GameObject UpgradeLight(string name, Transform parent, float x, out Renderer glow) {
		var go = Obj(name, parent, x, -0.5f);
		Spr(go, "upgradeLight");
		Anim(go);
		// The glow is a child at the light's own origin, and its Renderer is returned through the
		// out parameter.
		glow = Spr(Obj("Glow", go.transform), "upgradeGlow");
		return go;
	}

	static GameObject StateText(string name, Transform parent) {
		var go = Obj(name, parent, -0.2f, -0.5f);
		Spr(go, name);
		return go;
	}
}
