/*
 * Shows the guild battle king info button only outside battle, checking at Init and on each
 * AlwaysUpdate, and opens its web page in the home scene's WebViewPage when pressed.
 */
using UnityEngine;
using System.Collections;

public class GuildBattleEventKingComponent : HomeQuestComponentBase {
	[SerializeField]
	private GameObject _GuildBattleKingInfoButton;

	public override void Init()
	{
		AlwaysUpdate();
	}

	public override void AlwaysUpdate()
	{
		if(User.Me.InBattle) {
			_GuildBattleKingInfoButton.SetActive(false);
		} else {
			_GuildBattleKingInfoButton.SetActive(true);
		}
	}

	public void OnGuildBattleKingInfoButton()
	{
		var om = new Hashtable();
		om.Add("UrlString", WhConst.WEB_PAGE_URL_GUILD_BATTLE_EVENT_KING_INDEX);
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/WebViewPage", om, PageManager.REFRESH_TYPE.ForcePage);
	}
}
