/*
 * Controls a quest-home component that hides the special-rule battle info button while the user is
 * in battle and shows it otherwise. Pressing that button opens the web view page at the guild
 * battle event URL.
 */
using System.Collections;
using UnityEngine;


public class SpecialRuleBattleComponent : HomeQuestComponentBase {

	[SerializeField]
	GameObject _SpecialRuleBattleInfoButton;


	public override void Init() {
		// Init applies the same visibility rule immediately instead of waiting for the first
		// update.
		this.AlwaysUpdate();
	}


	public override void AlwaysUpdate()
	{
		if (User.Me.InBattle) {
			_SpecialRuleBattleInfoButton.SetActive(false);
		}
		else {
			_SpecialRuleBattleInfoButton.SetActive(true);
		}
	}


	public void OnSpecialRuleBattleInfoButton()
	{
		var	param = new Hashtable();

		param.Add("UrlString", WhConst.WEB_PAGE_URL_GUILD_BATTLE_EVENT_INDEX);

		// Goes to the web view page in the "01_Home" scene with ForcePage refresh, passing the URL
		// in param.
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
			"01_Home", "Prefab/Page/WebViewPage", param, PageManager.REFRESH_TYPE.ForcePage, false, true);
	}
}
