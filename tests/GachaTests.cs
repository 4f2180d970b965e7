using System.Linq;
using UnityEngine;

public class GachaTests : PlayerTest
{
	static string WebUrl() { return Object.FindObjectsOfType<UniWebView>().Last().url; }

	[Fact]
	public void J07_FooterGachaDrawRevealsUnitThenResultPage()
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
