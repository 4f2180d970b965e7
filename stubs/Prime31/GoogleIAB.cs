// Stand-in for Prime31 Google In-App Billing (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo): no store here, so nothing is paid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased, Canceled, Refunded }

	public string orderId { get; set; }
	public string productId { get; set; }
	public GooglePurchaseState purchaseState { get; set; }
	public string signature { get; set; }
	public string originalJson { get; set; }
}

public class GoogleSkuInfo
{
	public string price { get; set; }
	public string productId { get; set; }
}

public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void Reset() { billingSupportedEvent = null; billingNotSupportedEvent = null; queryInventorySucceededEvent = null; queryInventoryFailedEvent = null; purchaseCompleteAwaitingVerificationEvent = null; purchaseSucceededEvent = null; purchaseFailedEvent = null; consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null; }
	internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void QueryInventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
	internal static void PurchaseFailed(string error, int code) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, code); }
	internal static void ConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
	internal static void ConsumeSucceeded(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }

	internal static void QueryInventorySucceeded(List<GooglePurchase> purchases)
	{
		// The SKU list is always empty here, so no prices reach the game; Prime31 returns details
		// of the queried products.
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, new List<GoogleSkuInfo>());
	}

	internal static void PurchaseSucceeded(GooglePurchase p)
	{
		if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(p.originalJson, p.signature);
		if (purchaseSucceededEvent != null) purchaseSucceededEvent(p);
	}
}

public class GoogleIABEventListener : MonoBehaviour
{
}

public class GoogleIAB
{
	const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
	const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;

	static bool bound;
	// Only purchases that a test completed with TestCompletePurchase, until consumed.
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
	public static readonly List<string> Calls = new List<string>();

	// A new run: no store state or listeners of the last one
	internal static void Reset() { bound = false; owned.Clear(); Calls.Clear(); GoogleIABManager.Reset(); }

	/// <summary>
	/// Only recorded in Calls here; Prime31 turns the plugin's logging on or off.
	/// </summary>
	public static void enableLogging(bool shouldEnable) { Calls.Add("enableLogging " + shouldEnable); }

	public static void setAutoVerifySignatures(bool shouldVerify) { Calls.Add("setAutoVerifySignatures " + shouldVerify); }

	// Billing is bound, so purchases can be asked for; they fail because nobody pays here.
	public static void init(string publicKey)
	{
		Calls.Add("init");
		bound = true;
		// Always reported as supported here; nothing in this stub raises billingNotSupportedEvent.
		StubFrame.Later(() => GoogleIABManager.BillingSupported());
	}

	public static void unbindService() { Calls.Add("unbindService"); bound = false; }

	public static void queryInventory(string[] skus)
	{
		Calls.Add("queryInventory " + string.Join(",", skus ?? new string[0]));
		StubFrame.Later(() => {
			if (!bound) GoogleIABManager.QueryInventoryFailed("billing service not bound");
			else GoogleIABManager.QueryInventorySucceeded(owned.ToList());
		});
	}

	public static void purchaseProduct(string sku)
	{
		Calls.Add("purchaseProduct " + sku);
		StubFrame.Later(() => GoogleIABManager.PurchaseFailed("not paid: no store on this device (User canceled)", BILLING_RESPONSE_RESULT_USER_CANCELED));
	}

	public static void consumeProduct(string sku)
	{
		Calls.Add("consumeProduct " + sku);
		StubFrame.Later(() => {
			var p = owned.FirstOrDefault(x => x.productId == sku);
			if (p == null) { GoogleIABManager.ConsumeFailed("item not owned: " + sku + " (response " + BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED + ")"); return; }
			owned.Remove(p);
			GoogleIABManager.ConsumeSucceeded(p);
		});
	}

	public static void consumeProducts(string[] skus)
	{
		foreach (var sku in skus) consumeProduct(sku);
	}

	// TEST HOOK ONLY: a test's own call reports a bought item (a Purchased one stays owned until consumed). Nothing in the game calls it.
	public static void TestCompletePurchase(GooglePurchase purchase)
	{
		if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased) owned.Add(purchase);
		GoogleIABManager.PurchaseSucceeded(purchase);
	}
}
