// The "Store" scene: the ShopScreen root (monitors, item area, banners, shutter, description,
// supply counter) and the shop item prefab.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class StoreScene {
	const int ShopLayer = 18;

	public static void Build() {
		var root = Obj("ShopScreen");
		var a = new AudioSource[6];
		string[] clips = { "monitorOn", "bannerSlam", "shutterClose", "shutterOpen", "monitorSelect", "description" };
		for (int i = 0; i < 6; i++) a[i] = Audio(root, clips[i], 0.5f);
		var s = root.AddComponent<ShopScreen>();
		s.audioMonitorOn = a[0];
		s.audioBannerSlam = a[1];
		s.audioShutterClose = a[2];
		s.audioShutterOpen = a[3];
		s.audioMonitorSelect = a[4];
		s.audioDescription = a[5];
		var r = root.transform;

		s.BannerStore = Banner("BannerStore", r);
		s.BannerSupplies = Banner("BannerSupplies", r);
		s.BannerUpgrade = Banner("BannerUpgrade", r);
		s.BannerTombs = Banner("BannerTombs", r);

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

		s.Shutter = Obj("Shutter", r, 0, 0.74f);
		Spr(s.Shutter, "shutter");

		// The window the items scroll in; the selected item sits at y 0.6.
		s.ItemSelectionArea = Obj("ItemArea", r, 0, 0.7f);
		Box(s.ItemSelectionArea, 5.6f, 4.6f, ShopLayer);
		s.ItemSupplies = Obj("ItemSupplies", r);
		s.ItemUpgrade = Obj("ItemUpgrade", r);
		s.ItemTombs = Obj("ItemTombs", r);

		s.Description = Canvas("Description", r);
		var text = Ui("DescriptionText", s.Description.transform, 0.5f, 0.5f, 0, -230, 5000, 800);
		text.AddComponent<Text>();
		text.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		s.textRectTransform = (RectTransform)text.transform;

		var sup = Obj("ShopSupplyCounter", r, 0, -3.1f);
		var c = sup.AddComponent<ShopSupplyCounter>();
		c.Supply100000 = Flip("Supply100000", sup.transform, -0.75f, 0).gameObject;
		c.Supply10000 = Flip("Supply10000", sup.transform, -0.45f, 0).gameObject;
		c.Supply1000 = Flip("Supply1000", sup.transform, -0.15f, 0).gameObject;
		c.Supply100 = Flip("Supply100", sup.transform, 0.15f, 0).gameObject;
		c.Supply10 = Flip("Supply10", sup.transform, 0.45f, 0).gameObject;
		c.Supply1 = Flip("Supply1", sup.transform, 0.75f, 0).gameObject;
		s.ShopSupplyCounterObject = sup;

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
		Box(go, 1.4f, 1.4f, ShopLayer).enabled = false;
		return go;
	}

	// One shop monitor: a layer-18 collider, name, five-slot cost counter, four upgrade lights,
	// the state texts and its audio.
	static GameObject ShopItemPrefab() {
		var go = Obj("ShopItem");
		Box(go, 5f, 2.2f, ShopLayer);
		var up = Audio(go, "upgradeOn", 0.5f);
		var sel = Audio(go, "monitorSelect", 0.5f);
		var fail = Audio(go, "monitorFail", 0.5f);
		var it = go.AddComponent<ShopItem>();
		it.audioUpgradeOn = up;
		it.audioMonitorSelect = sel;
		it.audioMonitorFail = fail;
		var t = go.transform;

		it.MonitorBG = Spr(Obj("MonitorBG", t), "monitorBG");
		it.ScanlineRenderer = Spr(Obj("Scanlines", t), "scanlines");
		it.MonitorGlow = Spr(Obj("MonitorGlow", t), "monitorGlow");

		it.ItemNameObject = Obj("ItemName", t, 0, 0.7f);
		Text3(it.ItemNameObject);

		var cost = Obj("ItemCostCounter", t, 0.9f, -0.5f);
		var cc = cost.AddComponent<ItemCostCounter>();
		cc.Slot5 = Flip("Slot5", cost.transform, -0.6f, 0).gameObject;
		cc.Slot4 = Flip("Slot4", cost.transform, -0.3f, 0).gameObject;
		cc.Slot3 = Flip("Slot3", cost.transform, 0, 0).gameObject;
		cc.Slot2 = Flip("Slot2", cost.transform, 0.3f, 0).gameObject;
		cc.Slot1 = Flip("Slot1", cost.transform, 0.6f, 0).gameObject;
		it.ItemCounter = cost;

		it.Upgrade1 = UpgradeLight("Upgrade1", t, -2.1f, out it.upgrade1Glow);
		it.Upgrade2 = UpgradeLight("Upgrade2", t, -1.7f, out it.upgrade2Glow);
		it.Upgrade3 = UpgradeLight("Upgrade3", t, -1.3f, out it.upgrade3Glow);
		it.Upgrade4 = UpgradeLight("Upgrade4", t, -0.9f, out it.upgrade4Glow);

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
		glow = Spr(Obj("Glow", go.transform), "upgradeGlow");
		return go;
	}

	static GameObject StateText(string name, Transform parent) {
		var go = Obj(name, parent, -0.2f, -0.5f);
		Spr(go, name);
		return go;
	}
}
