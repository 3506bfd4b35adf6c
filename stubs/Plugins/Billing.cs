// Stand-in for the outside billing service (in-app purchases): a plain stand-in, nothing is contacted and nothing is paid.
// It answers unpaid: no purchases are owned, every purchase fails, nothing is ever granted.
// Test-only: GoogleIAB.TestGrantNextPurchase() makes the next purchaseProduct succeed; only code calling it
// reaches it (no setting, argument or file of the program does).
using System;
using System.Collections.Generic;

#pragma warning disable CS0067 // events the scripts subscribe to that no call here raises

public class GooglePurchase { public string productId; }
public class GoogleSkuInfo { }

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent, queryInventoryFailedEvent, consumePurchaseFailedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent, consumePurchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;

	internal static void Supported() => billingSupportedEvent?.Invoke();
	internal static void Inventory(List<GooglePurchase> p, List<GoogleSkuInfo> s) => queryInventorySucceededEvent?.Invoke(p, s);
	internal static void Purchased(GooglePurchase p) => purchaseSucceededEvent?.Invoke(p);
	internal static void PurchaseFailed(string error, int response) => purchaseFailedEvent?.Invoke(error, response);
	internal static void Consumed(GooglePurchase p) => consumePurchaseSucceededEvent?.Invoke(p);
	internal static void ConsumeFailed(string error) => consumePurchaseFailedEvent?.Invoke(error);
}

public static class GoogleIAB
{
	static bool grantNext;
	static readonly List<string> owned = new List<string>();

	// Test-only: the next purchaseProduct succeeds without payment.
	public static void TestGrantNextPurchase() => grantNext = true;

	public static void init(string publicKey) => GoogleIABManager.Supported();

	public static void queryInventory(string[] skus) =>
		GoogleIABManager.Inventory(owned.ConvertAll(s => new GooglePurchase { productId = s }), new List<GoogleSkuInfo>());

	// A failed purchase carries response 3 (billing unavailable).
	public static void purchaseProduct(string sku)
	{
		if (!grantNext) { GoogleIABManager.PurchaseFailed("unpaid: purchases are not available", 3); return; }
		grantNext = false;
		owned.Add(sku);
		GoogleIABManager.Purchased(new GooglePurchase { productId = sku });
	}

	public static void consumeProduct(string sku)
	{
		if (owned.Remove(sku)) GoogleIABManager.Consumed(new GooglePurchase { productId = sku });
		else GoogleIABManager.ConsumeFailed("not owned: " + sku);
	}
}
