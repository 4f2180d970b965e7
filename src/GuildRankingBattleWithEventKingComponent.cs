/*
 * Shows the info button for the ranking battle with event king only outside battle, checking at
 * Init and on each AlwaysUpdate, and opens its web page in the home scene's WebViewPage when
 * pressed.
 */
using UnityEngine;
using System.Collections;

public class GuildRankingBattleWithEventKingComponent : HomeQuestComponentBase {
	[SerializeField]
	private GameObject _GuildRankingBattleWithEventKingInfoButton;

	public override void Init()
	{
		AlwaysUpdate();
	}

	public override void AlwaysUpdate()
	{
		if(User.Me.InBattle) {
			_GuildRankingBattleWithEventKingInfoButton.SetActive(false);
		} else {
			_GuildRankingBattleWithEventKingInfoButton.SetActive(true);
		}
	}

	public void OnGuildRankingBattleWithEventKingInfoButton()
	{
		// The address goes under the UrlString key, the parameter the WebViewPage is opened with.
		var om = new Hashtable();
		om.Add("UrlString", WhConst.WEB_PAGE_URL_GUILD_RANKING_BATTLE_WITH_EVENT_KING);
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/WebViewPage", om, PageManager.REFRESH_TYPE.ForcePage);
	}
}
