/*
 * Tests the gacha flow that starts from the footer button. The web view URL "gacha?gacha_id=1"
 * starts a draw and the gachas/lots reply is requested. Touches then reveal the unit and end on
 * GachaPage, with the last web view at gachas/result. GachaVariantTest swaps in a lots reply
 * carrying a dart, scratch, wonder, stamp or lottery section, and each variant test checks that
 * effect's state before touching through to the result page. Other tests cover a skipped draw and
 * an error reply.
 */
using System.Linq;
using UnityEngine;

public class GachaTests : PlayerTest
{
	/// <summary>
	/// Reads the url of the last web view FindObjectsOfType lists, which the tests expect to have
	/// moved on to the result URL.
	/// </summary>
	static string WebUrl() { return Object.FindObjectsOfType<UniWebView>().Last().url; }

	[Fact]
	public void FooterGachaDrawRevealsUnitThenResultPage()
	{
		LogIn();
		Run("tap CommonFooterCtrl OnClickGacha");
		Assert.NotNull(Object.FindObjectOfType<GachaWebViewCtrl>());
		Run("web gacha?gacha_id=1", "wait 100", "touch", "wait 400");
		Assert.True(Requested("gachas/lots"));
		Assert.Contains("\"ウィンドオーブ\"", GamePlayer.Show());
		Run("touch", "wait 100");
		Assert.NotNull(Object.FindObjectOfType<GachaPage>());
		Assert.EndsWith("gachas/result", WebUrl());
	}

	[Fact]
	public void SkippedDrawGoesStraightToResultPage()
	{
		LogIn();
		Run("tap CommonFooterCtrl OnClickGacha", "web gacha?gacha_id=1&skipped=true");
		Assert.Null(Object.FindObjectOfType<GachaEffectPage>());
		Assert.EndsWith("gachas/result", WebUrl());
	}
}

// gachas/lots の答えに演出の鍵を足した変種: 通常の演出のあと種別ごとの演出を経て結果ページへ
public abstract class GachaVariantTest : PlayerTest
{
	/// <summary>
	/// The reply's url uses the {base_url} placeholder and holds one lot of unit 4; key and json
	/// are spliced in as one more top-level field, so "stamp_gacha" with {...} ends the reply with
	/// ,"stamp_gacha":{...}}. json must be a whole JSON value for the reply to parse.
	/// </summary>
	protected GachaVariantTest(string key, string json) : base(("gachas/lots.json", "{\"url\":\"{base_url}gachas/result\",\"lots\":[{\"unit_id\":4,\"amount\":1}],\"" + key + "\":" + json + "}")) { }

	// 通常の演出でユニットを見せるところまで
	protected static void DrawAndReveal()
	{
		LogIn();
		Run("tap CommonFooterCtrl OnClickGacha", "web gacha?gacha_id=1", "wait 100", "touch", "wait 400");
		Assert.Contains("\"ウィンドオーブ\"", GamePlayer.Show());
	}

	protected static void AssertResultPage()
	{
		Assert.NotNull(Object.FindObjectOfType<GachaPage>());
		Assert.EndsWith("gachas/result", Object.FindObjectsOfType<UniWebView>().Last().url);
	}
}

public class GachaDartTests : GachaVariantTest
{
	public GachaDartTests() : base("dart_gacha", "{\"max_step\":4,\"hit_effect_id\":7,\"stock_effect_ids\":[5,6,8],\"board_effects\":[{\"rarity\":1,\"effect_id\":7,\"sort_order\":1}]}") { }

	[Fact]
	public void DartLastStepShowsStepUiThenResultPage()
	{
		DrawAndReveal();
		Assert.NotNull(Object.FindObjectOfType<DartsGetStockCtrl>());
		Run("touch", "wait 100");
		AssertResultPage();
	}
}

// 最後の手前の段: 12 枠の盤を回し、盤に触れて当たりの景品を受け取る
public class GachaDartStepTests : GachaVariantTest
{
	/// <summary>
	/// Builds 12 board effects with effect_id and sort_order i and rarity i % 3 + 1, so i = 1, 2, 3
	/// give rarities 2, 3, 1 and the pattern repeats.
	/// </summary>
	public GachaDartStepTests() : base("dart_gacha", "{\"max_step\":4,\"hit_effect_id\":7,\"stock_effect_ids\":[5],\"board_effects\":[" + string.Join(",", Enumerable.Range(1, 12).Select(i => "{\"rarity\":" + (i % 3 + 1) + ",\"effect_id\":" + i + ",\"sort_order\":" + i + "}")) + "]}") { }

	[Fact]
	public void DartBoardTouchHitsPrizeThenResultPage()
	{
		DrawAndReveal();
		// A touch at screen 0,0 must not throw an arrow; only the touch on m_Board does, after
		// which the arrow clone is in the scene.
		Run("touch", "wait 400", "touch 0 0", "wait 100");
		Assert.DoesNotContain("DartsArrow(Clone)", GamePlayer.Show());
		Run("touch m_Board", "wait 600");
		Assert.Contains("DartsArrow(Clone)", GamePlayer.Show());
		Run("touch", "wait 100");
		AssertResultPage();
	}
}

public class GachaScratchTests : GachaVariantTest
{
	public GachaScratchTests() : base("scratch_gacha", "{\"has_point\":100,\"total_point\":320,\"next_fever_need_point\":500,\"sheet\":{\"rank\":2,\"get_points\":[50],\"get_point_ranks\":[2]}}") { }

	[Fact]
	public void ScratchTouchOnMaskAddsPointsThenResultPage()
	{
		DrawAndReveal();
		// touch 0 0 hits no mask, so the manager should still be waiting for a scratch.
		Run("touch", "wait 300", "touch 0 0", "wait 100");
		var scratch = Object.FindObjectOfType<ScratchGachaManager>();
		Assert.Equal(ScratchGachaManager.ScratchGachaState.scratchtap_state, scratch.State);
		string show = GamePlayer.Show();
		// Before scratching, the labels show has_point 100 and 180 still needed for fever (500 -
		// 320); m_Mask2 then adds the sheet's 50, giving 150 and 130.
		Assert.Contains("m_CurrentPointLabel \"100\"", show);
		Assert.Contains("m_RemainFeverPtLabel \"180\"", show);
		Run("touch m_Mask2", "wait 300");
		show = GamePlayer.Show();
		Assert.Contains("m_CurrentPointLabel \"150\"", show);
		Assert.Contains("m_RemainFeverPtLabel \"130\"", show);
		Run("touch", "wait 100");
		AssertResultPage();
	}
}

// フィーバー中は 1 枚おまけ: 同じマスクは二度削れず、別のマスクで 2 つ目の点
public class GachaScratchFeverTests : GachaVariantTest
{
	public GachaScratchFeverTests() : base("scratch_gacha", "{\"has_point\":100,\"total_point\":320,\"next_fever_need_point\":500,\"in_current_fever\":true,\"sheet\":{\"rank\":1,\"get_points\":[50,30],\"get_point_ranks\":[2,3]}}") { }

	[Fact]
	public void FeverGivesOneMoreScratchOnAnotherMask()
	{
		DrawAndReveal();
		Run("touch", "wait 300", "touch m_Mask1", "wait 300", "touch m_Mask1", "wait 300");
		var scratch = Object.FindObjectOfType<ScratchGachaManager>();
		// The repeated touch on m_Mask1 must not scratch again, so the state is unchanged; m_Mask3
		// then takes the second point, 100 + 50 + 30 = 180.
		Assert.Equal(ScratchGachaManager.ScratchGachaState.scratchtap_state, scratch.State);
		Run("touch m_Mask3", "wait 300");
		Assert.Equal(ScratchGachaManager.ScratchGachaState.wait_state, scratch.State);
		Assert.Contains("m_CurrentPointLabel \"180\"", GamePlayer.Show());
		Run("touch", "wait 100");
		AssertResultPage();
	}
}

public class GachaWonderTests : GachaVariantTest
{
	public GachaWonderTests() : base("wonder_gacha", "{\"hit_items\":[{\"card_id\":4,\"rarity\":1}],\"box\":[{\"card_id\":4,\"rarity\":1,\"limit_count\":1,\"remain_count\":1},{\"item_id\":11,\"rarity\":4,\"limit_count\":50,\"remain_count\":30}]}") { }

	[Fact]
	public void WonderDrumCountsDownHitsThenResultPage()
	{
		DrawAndReveal();
		Run("touch", "wait 300", "tap WonderGachaLotteryMachine StartSEGaraGara", "tap WonderGachaLotteryMachine StopedRoll", "wait 300");
		string show = GamePlayer.Show();
		// The box holds one card 4 and 30 of item 11, 31 in all; once the hit card 4 is taken, 30
		// remain in all and 0 of the special kind.
		Assert.Contains("m_LabelRemainAll \"30\"", show);
		Assert.Contains("m_LabelRemainSpecial \"0\"", show);
		Run("touch", "wait 100");
		AssertResultPage();
	}
}

public class GachaStampTests : GachaVariantTest
{
	public GachaStampTests() : base("stamp_gacha", "{\"current_step\":3,\"rewards\":[{\"rank\":1,\"step\":3,\"item_id\":11,\"amount\":1}]}") { }

	[Fact]
	public void StampCardOpensBoxThenResultPage()
	{
		DrawAndReveal();
		Run("touch", "wait 300");
		var boxes = Object.FindObjectOfType<Stamp3DRoot>().Boxes;
		Assert.False(boxes[1].activeSelf);
		Assert.True(boxes[2].activeSelf);
		Run("touch", "wait 100");
		AssertResultPage();
	}
}

public class GachaLotteryTests : GachaVariantTest
{
	public GachaLotteryTests() : base("lottery_gacha", "{\"hit_items\":[{\"card_id\":4,\"rarity\":2}]}") { }

	[Fact]
	public void LotterySlimeSlashOpensBoxThenResultPage()
	{
		DrawAndReveal();
		Run("touch", "wait 300", "touch", "wait 300");
		Assert.Contains("SlimeGachaUIItemGet02(Clone)", GamePlayer.Show());
		Run("touch", "wait 300", "touch", "wait 100");
		AssertResultPage();
	}
}

public class GachaErrorTests : PlayerTest
{
	/// <summary>
	/// The lots reply holds only an _errors list; its message should fill the alert label while the
	/// draw stays on GachaPage with no effect page.
	/// </summary>
	public GachaErrorTests() : base(("gachas/lots.json", "{\"_errors\":[\"ジェムが足りません\"]}")) { }

	[Fact]
	public void ErrorReplyShowsAlertAndNoReveal()
	{
		LogIn();
		Run("tap CommonFooterCtrl OnClickGacha", "web gacha?gacha_id=1", "wait 100");
		Assert.Equal("ジェムが足りません", Panel("60_AlertPanel").contentLabel.text);
		Assert.Null(Object.FindObjectOfType<GachaEffectPage>());
		Assert.NotNull(Object.FindObjectOfType<GachaPage>());
	}
}
