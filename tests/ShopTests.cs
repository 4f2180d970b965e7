/*
 * Drives a gem purchase through the shop UI and a simulated Google store, then checks the requests
 * sent and the alert or dialog text shown. ChooseGem runs first and stops at the store's purchase
 * call, and Buy then completes that purchase as the store would. ShopVerifiedTests differs only by
 * answering purchases/verify with an empty object, which the game takes as success.
 */
using System.Linq;
using GameServer;
using UnityEngine;

public class ShopTests : PlayerTest
{
	// From home: menu → shop → gem link → age check → first gem → the confirm dialog's decide button
	internal static void ChooseGem()
	{
		LogIn();
		Run("tap CommonHeaderCtrl OnClickMenu", "tap HomeMenuPopup OnClickShop", "web popup_purchase", "tap PurchaseAgreementPopupCtrl OnOver20", "tap PurchaseItemCtrl OnPurchaseSubmit");
		EventDelegate.Execute(Panel("30_DialogPanel").decideCancel_decideBtn.onClick);
	}

	internal static void Buy()
	{
		// The signature sig1 is what reaches the server as transaction_id in the verify request.
		GoogleIAB.TestCompletePurchase(new GooglePurchase { orderId = "o1", productId = "jewel_10", purchaseState = GooglePurchase.GooglePurchaseState.Purchased, signature = "sig1", originalJson = "{\"orderId\":\"o1\"}" });
		GamePlayer.Settle();
	}

	[Fact]
	public void GemPurchaseUnpaidShowsFailureAndCreditsNothing()
	{
		ChooseGem();
		// Without Buy the store never completes, so settling leaves the purchase unpaid.
		GamePlayer.Settle();
		Assert.True(Requested("shops/index"));
		Assert.True(Requested("my/set_adult"));
		Assert.Contains("purchaseProduct jewel_10", GoogleIAB.Calls);
		Assert.False(Requested("purchases/verify"));
		Assert.StartsWith("購入処理に失敗しました。", Panel("60_AlertPanel").contentLabel.text);
	}

	// The server refuses the receipt: it stays stored, and the next start verifies it again and is refused again.
	[Fact]
	public void ReceiptRefusedByServerIsKeptAndRefusedAtTheNextStart()
	{
		ChooseGem();
		Buy();
		Assert.Contains(Requests(), l => l.Contains(" /purchases/verify ") && l.Contains("transaction_id=sig1"));
		Assert.StartsWith("購入処理に失敗しました。\n次回起動時にリトライ", Panel("60_AlertPanel").contentLabel.text);

		// Restarting on the default data keeps the stored receipt, so the login verifies it again.
		Restart(StandInServer.DefaultDataDir);
		LogIn();
		Assert.Contains(Requests(), l => l.Contains(" /purchases/verify ") && l.Contains("transaction_id=sig1"));
		Assert.StartsWith("購入処理のリトライに失敗しました。", Panel("60_AlertPanel").contentLabel.text);
	}
}

public class ShopVerifiedTests : PlayerTest
{
	public ShopVerifiedTests() : base(("purchases/verify.json", "{}")) { }

	[Fact]
	public void BoughtItemIsVerifiedWithItsReceipt()
	{
		ShopTests.ChooseGem();
		ShopTests.Buy();
		Assert.Contains(Requests(), l => l.Contains(" /purchases/verify ") && l.Contains("transaction_id=sig1"));
		Assert.Equal("購入処理に成功しました。", Panel("30_DialogPanel").contentLabel.text);
	}
}
