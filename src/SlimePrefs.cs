/*
 * Keeps the player's slime state in PlayerPrefs: birth reservations, slime ids split across four
 * partitions, and a count of Ap-group slimes. Each piece is loaded into a static cache on first
 * access. Every value written through the Set helpers gets two companion keys: "_encryption_check"
 * holds an MD5 digest of the key, type, a private key, one keys entry and the value, and
 * "_used_key" records which entry was used. The Get helpers recompute that digest and return a
 * default on mismatch. Changes stay in memory until Save writes them and flushes PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;

public class SlimePrefs {
    private SlimePrefs() {}

    private static readonly String RESERVE_NAMESPACE = "slimeReserve";
    private static readonly String[] PARTITION_SLIME_ID_NAMESPACES = new []{ "slimeIds0", "slimeIds1", "slimeIds2", "slimeIds3" };
    private static readonly String AP_SLIME_NAMESPACE = "apSlimeCount";
    private static readonly String USER_ADD_EXP_NAMESPACE = "userAddExp";

    private static String PRIVATE_KEY_BASE = "PRIVATE_KEY_BASE_PLACEHOLDER";
	protected static string[] keys = new string[]{"KEY_PLACEHOLDER_0","KEY_PLACEHOLDER_1","KEY_PLACEHOLDER_2","KEY_PLACEHOLDER_3","KEY_PLACEHOLDER_4","KEY_PLACEHOLDER_5"};
	/// <summary>
	/// The three caches below stay null until their property first loads them; after that, changes
	/// go to memory only.
	/// </summary>
	private static int? apSlimeCount = null;
	private static List<Int64> reserves = null;
	private static List<List<int>> partitionSlimeIds = null;
	private static string _privateKeyNotSyncExp = null;

    public static int ApSlimeCount {
        get {
            // A missing value, or one whose digest fails the check, loads as 0.
            if (apSlimeCount is int) {
            } else {
                apSlimeCount = GetInt(SlimePrefs.AP_SLIME_NAMESPACE);
            }
            return (int)apSlimeCount;
        }
        set {
            apSlimeCount = value;
        }
    }

    /// <summary>
    /// Holds timestamps in ticks in ascending order, so the first entry is the earliest
    /// reservation.
    /// </summary>
    public static List<Int64> Reserves {
        get {
            if (reserves == null) {
                reserves = SlimePrefs.GetListLong(RESERVE_NAMESPACE);
            }
            return reserves;
        }
    }

    /// <summary>
    /// Holds one list per entry of PARTITION_SLIME_ID_NAMESPACES, in the same order, so valid
    /// partition indices are 0 to 3.
    /// </summary>
    public static List<List<int>> PartitionSlimeIds {
        get {
            if (partitionSlimeIds == null) {
                partitionSlimeIds = new List<List<int>>();
				for (int i = 0; i < PARTITION_SLIME_ID_NAMESPACES.Length; i ++) {
                    partitionSlimeIds.Add(SlimePrefs.GetListInt(PARTITION_SLIME_ID_NAMESPACES[i]));
                }                
            }
            return partitionSlimeIds;
        }
    }

    public static void AddReserve(float seconds) {
        Reserves.Add(WhCommon.TicksAddSeconds(seconds));
        // Sorting after each add keeps the earliest reservation at index 0, which RemoveReserve
        // and IsBornTime rely on.
        Reserves.Sort();
    }

    public static void RemoveReserve() {
        if(Reserves.Count == 0) return;
        Reserves.RemoveAt(0);
    }

    public static void RemoveAllReserve() {
        if(Reserves.Count == 0) return;
        Reserves.Clear();
    }

    public static bool IsBornTime() {
        // True once the current time passes the earliest reservation; with no reservations it is
        // false.
        return Reserves.Count > 0 ? Times.Now.Ticks > Reserves.First() : false;
    }

    // スライムの追加
    public static void AddSlime(Slime slime, int partitionId) {
        // A partitionId outside 0–3 throws from the list indexer, and the same id may be added
        // more than once.
        PartitionSlimeIds[partitionId].Add(slime.Id);

        if(slime.SlimeGroupId == (int)SLIME_ID.Ap) {
            ApSlimeCount ++;
        }
    }

    // スライムの削除
    public static void RemoveSlime(Slime slime, int partitionId) {
        // List.Remove drops only the first matching id.
        PartitionSlimeIds[partitionId].Remove(slime.Id);

        if(slime.SlimeGroupId == (int)SLIME_ID.Ap) {
            ApSlimeCount --;
        }
    }

    /// <summary>
    /// Fixed to four partitions, matching the length of PARTITION_SLIME_ID_NAMESPACES.
    /// </summary>
    public static int AllCount() {
		return
			PartitionSlimeIds[0].Count +
			PartitionSlimeIds[1].Count +
			PartitionSlimeIds[2].Count +
			PartitionSlimeIds[3].Count;
    }

    public static void Save() {
        // privateKey reads User.Me.Exp, so without a user nothing is written.
        if(User.Me == null) return;

        SetListLong(SlimePrefs.RESERVE_NAMESPACE, Reserves);

        for (int i = 0; i < PartitionSlimeIds.Count; i ++) {
            SetListInt(SlimePrefs.PARTITION_SLIME_ID_NAMESPACES[i], PartitionSlimeIds[i]);
        }

        SetInt(SlimePrefs.AP_SLIME_NAMESPACE, ApSlimeCount);
        // Stores Setting.Home.SavedExp through ES2; LoadExpForPrivateKey later subtracts it from
        // Exp to build the second accepted key.
        SaveExpForPrivateKey();

        PlayerPrefs.Save();
    }

    
	// ユーザーの経験値
	private static string privateKey {
		get {
            return PRIVATE_KEY_BASE + User.Me.Exp;
        }
    }
    private static string privateKeyNotSyncExp {
        get {
            // Built once and then cached: with Exp 120 and a stored 20 it becomes the base
            // followed by "100". Later changes to either value do not alter it.
            return _privateKeyNotSyncExp ?? (_privateKeyNotSyncExp = PRIVATE_KEY_BASE + (User.Me.Exp - LoadExpForPrivateKey()));
		}
	}
    private static void SaveExpForPrivateKey() {
        ES2.Save (Setting.Home.SavedExp, USER_ADD_EXP_NAMESPACE);
    }
	/// <summary>
	/// Returns 0 when nothing is stored; if loading throws, the stored entry is deleted and 0 is
	/// returned.
	/// </summary>
	private static int LoadExpForPrivateKey() {
		int ret = 0;
        if(ES2.Exists(USER_ADD_EXP_NAMESPACE)) {
            try {
                ret = ES2.Load<int>(USER_ADD_EXP_NAMESPACE);
            } catch(Exception) {
                ES2.Delete(USER_ADD_EXP_NAMESPACE);
            }
        }

        return ret;
    }

	/// <summary>
	/// Hashes the UTF-8 bytes and writes each of the 16 digest bytes as two lowercase hex digits
	/// (10 becomes "0a"), giving 32 characters.
	/// </summary>
	protected static string Md5(string strToEncrypt) {
		System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);	
		
		// MD5ハッシュ値を取得
		System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);
		
		// バイト型配列を16進数文字列に変換
		string hashString = "";
		for (int i = 0; i < hashBytes.Length; i++) {
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		
		return hashString.PadLeft(32, '0');
	}

	protected static void SaveEncryption(string key, string type, string value) {
		// Random.value can be exactly 1, which gives Floor(1 × 6) = 6, so Min clamps the index to
		// the last entry, 5.
		int pick_key = Mathf.Min((int)(Mathf.Floor(UnityEngine.Random.value*keys.Length)), keys.Length - 1);
		string key_value = keys[pick_key];
		string encrypted = Md5(key + "_" + type + "_" + privateKey + "_" + key_value + "_" + value);
		PlayerPrefs.SetString (key + "_encryption_check", encrypted);
		PlayerPrefs.SetInt (key + "_used_key", pick_key);
	}

	/// <summary>
	/// Accepts a digest built with either the current-Exp key or the cached Exp-minus-saved key. A
	/// key with no stored digest always fails.
	/// </summary>
	protected static bool CheckEncryption(string key, string type, string value) {
		if (!PlayerPrefs.HasKey (key + "_encryption_check")) return false;

		int pick_key = PlayerPrefs.GetInt (key + "_used_key");
		string key_value = keys[pick_key];
		string encrypted = Md5(key + "_" + type + "_" + privateKey + "_" + key_value + "_" + value);
		string encrypted1 = Md5(key + "_" + type + "_" + privateKeyNotSyncExp + "_" + key_value + "_" + value);
		string check_value = PlayerPrefs.GetString (key + "_encryption_check");

		return check_value == encrypted || check_value == encrypted1;
	}

    protected static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        SaveEncryption(key, "int", value.ToString());
    }

    protected static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
		// The digest covers Floor(value × 1000), so 1.2345 is signed as 1234, and GetFloat
		// recomputes the same from the stored float.
		SaveEncryption(key, "float", Mathf.Floor(value*1000).ToString());
    }

    protected static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        SaveEncryption(key, "string", value);
    }

    protected static void SetListInt(string key, List<int> value) {
        // An empty list deletes the key and its companions instead of storing "". GetListInt then
        // fails the check and returns an empty list rather than parsing an empty token.
        if(value.Count > 0) {
            // For example, [3, 7, 7] is stored as "3,7,7".
            string prefsValue = String.Join(",", value.Select(a=>a.ToString()).ToArray());
            PlayerPrefs.SetString(key, prefsValue);
            SaveEncryption(key, "string", prefsValue);
        } else {
            DeleteKey(key);
        }
    }

    protected static void SetListLong(string key, List<long> value) {
        if(value.Count > 0) {
            string prefsValue = String.Join(",", value.Select(a=>a.ToString()).ToArray());
            PlayerPrefs.SetString(key, prefsValue);
            SaveEncryption(key, "string", prefsValue);
        } else {
            DeleteKey(key);
        }
    }

	protected static int GetInt(string key) {
		return GetInt(key, 0);
	}
	protected static float GetFloat(string key) {
		return GetFloat(key, 0);
	}
	protected static string GetString(string key) {
		return GetString(key, string.Empty);
	}

    protected static int GetInt(string key, int defaultValue)
    {
        // PlayerPrefs returns 0 for a missing key, but the missing digest then fails the check and
        // defaultValue is returned.
        int prefsValue = PlayerPrefs.GetInt(key);
		if (!CheckEncryption(key, "int", prefsValue.ToString())) return defaultValue;

        return prefsValue;
    }

	protected static float GetFloat(string key, float defaultValue)
	{
		float prefsValue = PlayerPrefs.GetFloat(key);
		if (!CheckEncryption(key, "float", Mathf.Floor(prefsValue*1000).ToString())) return defaultValue;

		return prefsValue;
	}

	protected static string GetString(string key, string defaultValue)
	{
		string prefsValue = PlayerPrefs.GetString(key);
		if (!CheckEncryption(key, "string", prefsValue)) return defaultValue;

		return prefsValue;
	}
	
	protected static List<int> GetListInt(string key) {
		string prefsValue = PlayerPrefs.GetString(key);
        if (!CheckEncryption(key, "string", prefsValue)) return new List<int>();

		// Tokens are parsed only after the digest matches, so they are the comma-joined numbers
		// that SetListInt wrote.
		var splitStr = prefsValue.Split(',');
		return splitStr.Select(a => int.Parse(a)).ToList();
	}

    protected static List<long> GetListLong(string key) {
        string prefsValue = PlayerPrefs.GetString(key);
        if (!CheckEncryption(key, "string", prefsValue)) return new List<long>();

        var splitStr = prefsValue.Split(',');
        return splitStr.Select(a => long.Parse(a)).ToList();
    }

    protected static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    /// <summary>
    /// Removes the value together with both companion keys so no stale digest survives.
    /// </summary>
    protected static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
        PlayerPrefs.DeleteKey(key + "_encryption_check");
        PlayerPrefs.DeleteKey(key + "_used_key");
    }
}
