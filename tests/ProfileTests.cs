using System.Linq;
using UnityEngine;

public class ProfileTests : PlayerTest
{
	static Alert ShownAlert() { return Object.FindObjectsOfType<Alert>().LastOrDefault(a => a.gameObject.activeInHierarchy); }

	[Fact]
	public void J03_TransferCodeFromWebPageStoresServerKey()
	{
		Run("tap TitlePage OnClickTransfer");
		Assert.True(Requested("transfer/index"));
		Run("web uniwebview://transfer?code=ABC123");
		Assert.Contains(Requests(), l => l.Contains(" /init/transfer code=ABC123"));
		Assert.True(Requested("init/transferred"));
		Assert.Equal(SampleUserKey, Setting.User.UserKey);
		ShownAlert().close_closeBtn.SendMessage("OnClick");
		GamePlayer.Settle();
		Assert.Equal("Title", Application.loadedLevelName);
	}
}
