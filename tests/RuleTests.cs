// The rules the game rests on: the reply checks of the network layer, model loading, bundle asset names, coroutines, history, the slime tamper check.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;

public class TamperedReplyTests : PlayerTest
{
	/// <summary>
	/// A user_slimes_checksum that does not match the slimes is inserted into the raw text, at the
	/// top level ahead of _reloads.
	/// </summary>
	public TamperedReplyTests() : base(("init/reload.json", File.ReadAllText(Path.Combine(StandInServer.DefaultDataDir, "init/reload.json"))
		.Replace("{\"_reloads\"", "{\"user_slimes_checksum\":\"00000\",\"_reloads\""))) { }

	[Fact]
	public void WrongSlimeChecksumIsRefusedAndNothingLoads()
	{
		LogIn();
		Assert.True(Requested("init/reload"));
		// The refused reply stops login before home/init is requested, and no model version is
		// recorded.
		Assert.False(Requested("home/init"));
		Assert.Empty(ModelLoader.LoadedVersions);
		Assert.Null(UnityEngine.Object.FindObjectOfType<HomeQuestPage>());
	}
}

public class ErrorReplyTests : PlayerTest
{
	/// <summary>
	/// home/init answers with nothing but an _errors list.
	/// </summary>
	public ErrorReplyTests() : base(("home/init.json", "{\"_errors\":[\"ただいまメンテナンス中です\"]}")) { }

	[Fact]
	public void ServerErrorIsShownAndHomeDoesNotOpen()
	{
		LogIn();
		Assert.True(Requested("home/init"));
		Assert.Contains("ただいまメンテナンス中です", GamePlayer.Show());
		Assert.Null(UnityEngine.Object.FindObjectOfType<HomeQuestPage>());
	}
}

public class RuleTests : PlayerTest
{
	[Fact]
	public void ModelTablesLoadFromRowsWithColumnNames()
	{
		var reloads = new Dictionary<string, object> { { "moods", new List<object> {
			new List<object> { "id", "label" }, new List<object> { 7L, "元気" } } } };
		var changed = ModelLoader.LoadFrom(new ObjectWrapper(new Dictionary<string, object> {
			{ "_reloads", reloads }, { "_versions", new Dictionary<string, object> { { "m", 3L } } } }));
		Assert.Contains("moods", changed);
		Assert.Equal("元気", Mood.Find(7).Label);
		// Versions are stored as strings, so 3L reads back as "3".
		Assert.Equal("3", ModelLoader.LoadedVersions["m"]);
	}

	static IEnumerator Yields(bool fail)
	{
		yield return null;
		if (fail) throw new InvalidOperationException("boom");
		yield return 42;
		yield return 43;
	}

	[Fact]
	public void CoroutineValueIsTheFirstYieldedValueOrTheException()
	{
		var page = UnityEngine.Object.FindObjectOfType<TitlePage>();
		// The null yield is skipped, and 43 is never read, because only the first value counts.
		var ok = page.StartCoroutine<int>(Yields(false));
		var bad = page.StartCoroutine<int>(Yields(true));
		// Three engine steps are enough for both coroutines to reach their value or throw.
		EngineLoop.Step(3);
		Assert.Equal(42, ok.Value);
		Assert.Throws<InvalidOperationException>(() => bad.Value);
	}

	[Fact]
	public void BundleAssetNameIsBetweenThePrefixAndTheTypeSuffix()
	{
		var loader = new AssetsLoader { m_AssetBundle = new AssetBundle() };
		// The asset name is the enum name without its asset_ prefix and its _Texture or
		// _GameObject suffix.
		Assert.Equal("Jack_splinter_blue", loader.LoadTextureImmidiatlyFromAssetBundle(AssetBundlePath_Halloween.ResourceType.asset_Jack_splinter_blue_Texture).name);
		Assert.Equal("EnSlime01", loader.LoadGameObjectImmidiatlyFromAssetBundle(AssetBundlePath_Halloween.ResourceType.asset_EnSlime01_GameObject).name);
	}

	[Fact]
	public void BackReturnsToThePreviousPage()
	{
		LogIn();
		Run("tap CommonFooterCtrl OnClickPowerup", "tap PowerupTopPage OnClickDictionaryCard");
		Assert.Equal("Prefab/Page/DictionaryCardPage", PageManager.CurrentPageName);
		PageManager.Instance.Back();
		GamePlayer.Settle();
		Assert.Equal("Prefab/Page/PowerupTopPage", PageManager.CurrentPageName);
		Assert.False(PageManager.Instance.CanGoBack());
	}

	[Fact]
	public void TamperedSlimeCountReadsAsZero()
	{
		LogIn();
		SlimePrefs.ApSlimeCount = 4;
		SlimePrefs.Save();
		var cache = typeof(SlimePrefs).GetField("apSlimeCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		// Clearing the private static cache makes the next read go back to PlayerPrefs.
		cache.SetValue(null, null);
		Assert.Equal(4, SlimePrefs.ApSlimeCount);
		// Writing 99 straight under the key, without the check Save stores, makes the count read
		// as 0.
		PlayerPrefs.SetInt("apSlimeCount", 99);
		cache.SetValue(null, null);
		Assert.Equal(0, SlimePrefs.ApSlimeCount);
	}
}

public class NoPowderTests : PlayerTest
{
	// No powder in stock, and today's free powder already used.
	public NoPowderTests() : base(("home/init.json", With("home/init.json", d =>
	{
		Set(d, "users", "free_powder_used_at", "{now}");
		// Skip(1) passes over the column-name row. Rows whose column 3 is the potion type get 0 in
		// column 1.
		foreach (var row in d["_reloads"]["user_items"].AsArray().Skip(1))
			if ((int)row[3] == (int)Item.Types.Potion) row[1] = 0;
	}))) { }

	[Fact]
	public void PowderWithNoneInStockOffersOnlyTheShop()
	{
		LogIn();
		Run("tap HomeQuestPage OnClickPowder");
		string shown = GamePlayer.Show();
		Assert.Contains("buyButton", shown);
		Assert.DoesNotContain("useButton", shown);
	}
}
