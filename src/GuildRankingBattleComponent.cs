/*
 * Shows the guild ranking battle info button only outside battle, checking at Init and on each
 * AlwaysUpdate, and opens its web page in the home scene's WebViewPage when pressed.
 */
using UnityEngine;
using System.Collections;

public class GuildRankingBattleComponent : HomeQuestComponentBase {
	[SerializeField]
	private GameObject _GuildRankingBattleInfoButton;

	public override void Init()
	{
		AlwaysUpdate();
	}

	public override void AlwaysUpdate()
	{
		if(User.Me.InBattle) {
			_GuildRankingBattleInfoButton.SetActive(false);
		} else {
			_GuildRankingBattleInfoButton.SetActive(true);
		}
	}

	public void OnGuildRankingBattleInfoButton()
	{
		var om = new Hashtable();
		om.Add("UrlString", WhConst.WEB_PAGE_URL_GUILD_RANKING_BATTLE_INDEX);
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/WebViewPage", om, PageManager.REFRESH_TYPE.ForcePage);
	}
}
