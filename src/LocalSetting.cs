using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// ビルド毎の設定. 実行ファイルと同じ場所の LocalSetting.txt (key=value) から読む. 無い項目は既定値.
/// </summary>
public static class LocalSetting
{
	const string DEFAULT_URL = "http://127.0.0.1:18080/";
	static Dictionary<string, string> _values;

	static Dictionary<string, string> Values {
		get {
			if (_values == null) {
				_values = new Dictionary<string, string>();
				var path = Path.Combine(AppContext.BaseDirectory, "LocalSetting.txt");
				if (File.Exists(path)) {
					foreach (var line in File.ReadAllLines(path)) {
						var i = line.IndexOf('=');
						if (i > 0 && !line.TrimStart().StartsWith("#")) _values[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
					}
				}
			}
			return _values;
		}
	}

	static string Get(string key, string def)
	{
		string v;
		return Values.TryGetValue(key, out v) && v != "" ? v : def;
	}

	static bool Flag(string key) { return Get(key, "false").ToLower() == "true"; }
	static string BaseUrl() { return Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? Get("BaseUrl", DEFAULT_URL); }
	static string Url(string key) { return Get(key, BaseUrl()); }

	public static string GOOGLE_PUBLIC_KEY { get { return Get("GooglePublicKey", "YOUR_GOOGLE_PUBLIC_KEY"); } }
	public static bool IsToReleaseServer { get { return Flag("IsToReleaseServer"); } }

	public static bool GetCanForceStartTutorial() { return Flag("CanForceStartTutorial"); }
	public static bool GetCanSelectUserId() { return Flag("CanSelectUserId"); }
	// 課金の確認は常に端末で行う (設定では変えられない)
	public static bool GetForceDevicePurchase() { return true; }
	public static bool GetForceMaintenance() { return Flag("ForceMaintenance"); }
	public static bool GetIgnoreUpdateToStore() { return Flag("IgnoreUpdateToStore"); }
	public static bool GetIgnoreVersion() { return Flag("IgnoreVersion"); }
	public static bool GetIsBGMSEMute() { return Flag("IsBGMSEMute"); }
	public static bool GetIsBattleStart() { return Flag("IsBattleStart"); }
	public static bool GetIsShowBattleDebugButton() { return Flag("IsShowBattleDebugButton"); }
	public static bool GetLoadMasterOnStart() { return Flag("LoadMasterOnStart"); }
	public static bool GetNotExitAtBattleEnd() { return Flag("NotExitAtBattleEnd"); }
	public static bool GetShowDebugInfo() { return Flag("ShowDebugInfo"); }

	public static string GetDevelop1Url() { return Url("Develop1Url"); }
	public static string GetDevelop2Url() { return Url("Develop2Url"); }
	public static string GetLocalUrl() { return Url("LocalUrl"); }
	public static string GetStgUrl() { return Url("StgUrl"); }
	public static string GetShrUrl() { return Url("ShrUrl"); }
	public static string GetInputUrl() { return Url("InputUrl"); }
	public static string GetReleaseUrl() { return Url("ReleaseUrl"); }

	public static string GetDevelop1PubSubUrl() { return Url("Develop1PubSubUrl"); }
	public static string GetDevelop2PubSubUrl() { return Url("Develop2PubSubUrl"); }
	public static string GetLocalPubSubUrl() { return Url("LocalPubSubUrl"); }
	public static string GetStgPubSubUrl() { return Url("StgPubSubUrl"); }
	public static string GetShrPubSubUrl() { return Url("ShrPubSubUrl"); }
	public static string GetHomePubSubUrl() { return Url("HomePubSubUrl"); }
	public static string GetGachaPubSubUrl() { return Url("GachaPubSubUrl"); }
	public static string GetInputPubSubUrl() { return Url("InputPubSubUrl"); }
	public static string GetReleasePubSubUrl() { return Url("ReleasePubSubUrl"); }
}
