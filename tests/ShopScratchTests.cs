using System;
using UnityEngine;
using Xunit.Abstractions;

public class ShopScratchTests : PlayerTest
{
	readonly ITestOutputHelper o;
	public ShopScratchTests(ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void Scratch()
	{
		var err = new System.IO.StringWriter(); Console.SetError(err);
		LogIn();
		o.WriteLine(Run("tap CommonHeaderCtrl OnClickMenu", "tap HomeMenuPopup OnClickShop", "web popup_purchase"));
		o.WriteLine(Run("tap PurchaseAgreementPopupCtrl OnOver20"));
		o.WriteLine(Run("tap PurchaseItemCtrl OnPurchaseSubmit"));
		var d = GameObject.Find("UIDialog2DCamera").transform.Find("30_DialogPanel").GetComponent<Alert>();
		o.WriteLine(d.contentLabel.text);
		EventDelegate.Execute(d.decideCancel_decideBtn.onClick); GamePlayer.Settle();
		var a = GameObject.Find("UIDialog2DCamera").transform.Find("60_AlertPanel").GetComponent<Alert>();
		o.WriteLine(a.gameObject.activeSelf + " " + a.contentLabel.text);
		o.WriteLine(string.Join("\n", Requests()));
		o.WriteLine(string.Join("\n", GoogleIAB.Calls));
		o.WriteLine(err.ToString());
	}
}
