// Stand-in for the Metaps SDK (offer wall and analytics): calls are recorded; the SDK is not available on this device.
using System.Collections.Generic;
using UnityEngine;

public class MetapsPluginAndroid : MonoBehaviour
{
	public static readonly List<string> Calls = new List<string>();

	public static int SdkModeProduction() { return 0; }

	public static int SdkModeTest() { return 1; }

	public static void Initialize(string appId, bool flag, int sdkMode) { Calls.Add("Initialize " + appId + " " + flag + " " + sdkMode); }

	// Never finishes: not available on this device.
	public static bool IsInitializationFinished() { return false; }

	/// <summary>
	/// Only records and logs the call, where the Metaps SDK would open its offer wall screen.
	/// </summary>
	public static void LaunchOfferWall(string userId, string scenario)
	{
		Calls.Add("LaunchOfferWall " + userId + " " + scenario);
		Debug.Log("Metaps offer wall: not available on this device");
	}
}

public class MetapsAnalyticsScript : MonoBehaviour
{
	public static readonly List<string> Calls = new List<string>();

	public static void TrackEvent(string category, string name) { Calls.Add("TrackEvent " + category + " " + name); }

	public static void TrackEvent(string category, string name, int value) { Calls.Add("TrackEvent " + category + " " + name + " " + value); }

	public static void TrackPurchase(string productId, float price, string currency) { Calls.Add("TrackPurchase " + productId + " " + price + " " + currency); }

	public static void TrackSpend(string category, string name, int value) { Calls.Add("TrackSpend " + category + " " + name + " " + value); }
}
