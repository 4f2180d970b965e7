// Stand-in for the community script PlayerPrefsX (ArrayPrefs2 style, with Get/SetLong), over UnityEngine.PlayerPrefs.
using System;
using System.Linq;
using UnityEngine;

public class PlayerPrefsX
{
	public static bool SetBool(string name, bool value) { PlayerPrefs.SetInt(name, value ? 1 : 0); return true; }

	public static bool GetBool(string name) { return PlayerPrefs.GetInt(name, 0) == 1; }

	public static bool GetBool(string name, bool defaultValue) { return PlayerPrefs.HasKey(name) ? GetBool(name) : defaultValue; }

	public static bool SetLong(string key, long value) { PlayerPrefs.SetString(key, value.ToString()); return true; }

	public static long GetLong(string key, long defaultValue)
	{
		long v;
		return PlayerPrefs.HasKey(key) && long.TryParse(PlayerPrefs.GetString(key), out v) ? v : defaultValue;
	}

	/// <summary>
	/// Stores comma-joined decimal text, unlike PlayerPrefsX, which keeps arrays as a Base64
	/// string, so saved arrays don't carry over.
	/// </summary>
	public static bool SetIntArray(string key, int[] intArray) { PlayerPrefs.SetString(key, string.Join(",", intArray)); return true; }

	public static int[] GetIntArray(string key)
	{
		if (!PlayerPrefs.HasKey(key)) return new int[0];
		var s = PlayerPrefs.GetString(key);
		return s.Length == 0 ? new int[0] : s.Split(',').Select(int.Parse).ToArray();
	}

	public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
	{
		return PlayerPrefs.HasKey(key) ? GetIntArray(key) : Enumerable.Repeat(defaultValue, defaultSize).ToArray();
	}
}
