using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Top page with a guild-search tab and a member-search tab, showing request and scout counts and
/// the player's own listings.
/// </summary>
public class GuildSearchTopPage : GuildBasePage
{

	/// <summary>
	/// The numeric value is passed as an int through the page Hashtable and cast back in
	/// GuildSearchPage.Init, so member order matters.
	/// </summary>
	public enum EXECUTE_MODE
	{
		//ギルド検索
		search,

		//おすすめギルド
		recommend,

		//スカウト
		scouted,

		// 不明
		unkwon,
	}

	private EXECUTE_MODE executeMode;

	// 初期化
	public override IEnumerator Init(System.Collections.Hashtable param = null)
	{
		GuildPosition guildPosition = User.Me.GuildUser.GuildPosition;
		bool hasAuthority = User.Me.GuildUser.HasGuildMasterRole;
		// JoinedGuild() is dereferenced directly here, so this page expects the player to be in a
		// guild.
		bool isAutoApproval = User.Me.JoinedGuild().AutoApproval;

		bool tabMemberSearchFlag = false;
		if(param != null && param["tab_member_search"] != null) {
			tabMemberSearchFlag = (bool)param["tab_member_search"];
		}


		// 申請をするボタン
		reqruitButton.SetActive(hasAuthority);
		reqruitButtonOff.SetActive(!hasAuthority);

		// 応募|加入申請を確認するボタン
		if (hasAuthority && User.Me.GuildUser.Guild.RequestsCount > 0)
		{
			waitingSubmitButton.SetActive(true);
			waitingSubmitButtonOff.SetActive(false);
			waitingSubmitButtonBadgeText.text = User.Me.GuildUser.Guild.RequestsCount.ToString();
		}
		else if (hasAuthority && User.Me.GuildUser.Guild.RequestsCount <= 0)
		{
			waitingSubmitButton.SetActive(false);
			waitingSubmitButtonOff.SetActive(true);
		}
		else
		{
			waitingSubmitButton.SetActive(false);
			waitingSubmitButtonOff.SetActive(false);
		}

		// スカウト確認ボタン
		if (User.Me.GuildUserScoutsCount > 0)
		{
			scountedsButton.SetActive(true);
			scountedsButtonOff.SetActive(false);
			scountedsButtonBadgeText.text =  User.Me.GuildUserScoutsCount.ToString();
		}
		else
		{
			scountedsButton.SetActive(false);
			scountedsButtonOff.SetActive(true);
		}

		// メンバー検索に一度登録したか
		if (User.Me.UserSearch != null && !User.Me.UserSearch.Hide)
		{
			registerMyselfMenu.SetActive(false);
			zZ_RegisterMyselfMenu.SetActive(false);
			registeredMenu.SetActive(true);
			zZ_registeredMenu.SetActive(true);

			// Adds the player's own search card only when a visible listing exists.
			SearchMe();
		}
		else
		{
			registerMyselfMenu.SetActive(true);
			zZ_RegisterMyselfMenu.SetActive(true);
			registeredMenu.SetActive(false);
			zZ_registeredMenu.SetActive(false);
		}

		// ギルド武勇伝登録済みか
		if (User.Me.JoinedGuild().GuildSearch != null && !User.Me.JoinedGuild().GuildSearch.Hide)
		{
			// 武勇伝登録済み
			beforeRecruitment.SetActive(false);
			zZ_beforeRecruitment.SetActive(false);
			afterRecruitment.SetActive(true);
			zZ_afterRecruitment.SetActive(true);

			// Non-authority members see their guild card with its member buttons hidden.
			SearchMyGuild(hasAuthority);
		}
		else
		{
			beforeRecruitment.SetActive(true);
			zZ_beforeRecruitment.SetActive(true);
			afterRecruitment.SetActive(false);
			zZ_afterRecruitment.SetActive(false);
		}

		// Handlers are reassigned on each Init instead of added, so repeated Inits do not stack
		// tab callbacks.
		guildSearchButton.onClick = TabEvent(TAB_STATE.GuildSearch);
		memberSearchButton.onClick = TabEvent(TAB_STATE.MemberSearch);
		// Callers pass tab_member_search to reopen this page on the member tab.
		if(tabMemberSearchFlag) {
			TabChange(TAB_STATE.MemberSearch);
		} else {
			TabChange(TAB_STATE.GuildSearch);
		}
		guildSearchTable.Reposition();
		userSearchTable.Reposition();
		yield return StartCoroutine(base.Init(param));
	}

	private enum TAB_STATE
	{
		GuildSearch,
		MemberSearch
	}

	private TAB_STATE tabState;

	[SerializeField] private UITable guildSearchTable;
	[SerializeField] private UITable userSearchTable;
	[SerializeField] private UITable registeredTable; // 登録済みの武勇伝・自分紹介のTable
	[SerializeField] private UITable afterRecruitTable; // ギルド武勇伝登録後テーブル

	[SerializeField] private GameObject guildSearchView;
	[SerializeField] private GameObject memberSearchView;
	[SerializeField] private UIButton guildSearchButton;
	[SerializeField] private UIButton memberSearchButton;

	[SerializeField] private GameObject registerMyselfMenu;
	[SerializeField] private GameObject zZ_RegisterMyselfMenu;

	[SerializeField] private GameObject registeredMenu;
	[SerializeField] private GameObject zZ_registeredMenu;

	[SerializeField] private GameObject beforeRecruitment;
	[SerializeField] private GameObject zZ_beforeRecruitment;

	[SerializeField] private GameObject afterRecruitment;
	[SerializeField] private GameObject zZ_afterRecruitment;

	[SerializeField] private GameObject scountedsButton;
	[SerializeField] private GameObject scountedsButtonOff;
	[SerializeField] private GameObject scountedsButtonBadge;
	[SerializeField] private UILabel scountedsButtonBadgeText;


	[SerializeField] private GameObject waitingSubmitButton;
	[SerializeField] private GameObject waitingSubmitButtonOff;
	[SerializeField] private GameObject waitingSubmitButtonBadge;
	[SerializeField] private UILabel waitingSubmitButtonBadgeText;

	[SerializeField] private GameObject reqruitButton;
	[SerializeField] private GameObject reqruitButtonOff;

	[SerializeField] private GameObject InfoUserSearchItemCtrlPrefab;
	[SerializeField] private GameObject InfoGuildsearchItem;

	private InfoUserSearchItemCtrl infoUserSearchItemCtrl; 
	private InfoGuildSearchItem infoGuildSearchItemCtrl; 

	#region UIアクション
	//--検索タブのイベント--

	private List<EventDelegate> TabEvent(TAB_STATE state)
	{
		List<EventDelegate> result = new List<EventDelegate>();
		result.Add(new EventDelegate(()=>{
			TabChange(state);
		}
		));
		return result;
	}

	private void TabChange(TAB_STATE state)
	{

		tabState = state;

		guildSearchView.gameObject.SetActive(tabState == TAB_STATE.GuildSearch);
		memberSearchView.gameObject.SetActive(tabState == TAB_STATE.MemberSearch);
		// Each tab button needs a child named "Selected"; FindChild returns null otherwise and
		// this line throws.
		guildSearchButton.gameObject.transform.FindChild("Selected").gameObject.SetActive(tabState == TAB_STATE.GuildSearch);
		memberSearchButton.gameObject.transform.FindChild("Selected").gameObject.SetActive(tabState == TAB_STATE.MemberSearch);

		switch(tabState)
		{
			case TAB_STATE.GuildSearch:
				break;
			
			case TAB_STATE.MemberSearch:
				break;
		}
	}

	//-- おすすめ --
	public void OnClickRecommend()
	{
		Hashtable param = new Hashtable();
		param.Add("executeMode", EXECUTE_MODE.recommend);
		WhSingletonMonoBehaviour<PageManager>.Instance.Go ("Prefab/Page/GuildSearchPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force, false, true);
	}

	//-- 武勇伝登録ポップアップへのリンク --
	public void OnClickRegisterSearch()
	{
		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup ("Prefab/GuildSearch/RegistUserSearchPopup", null, null);
	}

	//-- ギルド検索ページへのリンク --
	public void OnClickGuildSearch()
	{
		Hashtable param = new Hashtable();
		param.Add("executeMode", GuildSearchTopPage.EXECUTE_MODE.search);
		WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GuildSearchPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force, false, true);
	}

	// 申請ボタンイベント
	public void OnClickRecruit()
	{
		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Guild/RecruitPopup", null, null);
	}

	//ユーザー検索へ
	public void OnClickUserSearch()
	{
		WhSingletonMonoBehaviour<PageManager>.Instance.Go ("Prefab/Page/UserSearchPage", PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force, false, true);
	}

	// 承認ボタンイベント
	public void OnClickRequesteds()
	{
		// Requests page 0 just to read TotalCount before deciding whether to open the requests
		// page or show a dialog.
		MyGuildsApi.Requests (0, (Data data)=>{	
			Pager<GuildUserRequest> pager = data["requests"].As<Pager<GuildUserRequest>>();
			if(pager.TotalCount > 0){
				Hashtable param = new Hashtable();
				param.Add("pager", pager);
				WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/RequestsPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force, false, true);
			}else{
				WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("承認待ちプレイヤーがいません。", null);
			}
			return null;
		});
	}

	// スカウトボタンイベント
	public void OnClickScouteds()
	{
		// Fetches page 0 only to check for any scouts; the scouted page then loads its own page 1.
		GuildsApi.Scouted(0, (Data data)=>{	
			Pager<Guild> pager = data["guilds"].As<Pager<Guild>>();
			if(pager.TotalCount > 0){
				Hashtable param = new Hashtable();
				param.Add("executeMode", GuildSearchTopPage.EXECUTE_MODE.scouted);
				WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GuildSearchPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force, false, true);
			}else{
				WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("現在、勧誘はありません。", null);
			}
			return null;
		});
	}

	#endregion		

	//自分の検索アイテムの表示
	public void SearchMe () {

		// Destroys the previous card so repeated calls keep a single entry in registeredTable.
		if (infoUserSearchItemCtrl != null) {
			NGUITools.Destroy (infoUserSearchItemCtrl.gameObject);
		}
		GameObject obj = NGUITools.AddChild(registeredTable.gameObject, InfoUserSearchItemCtrlPrefab);
		infoUserSearchItemCtrl = obj.GetComponent<InfoUserSearchItemCtrl>();
		infoUserSearchItemCtrl.Init(User.Me.UserSearch, User.Me, User.Me.GuildUser, InfoUserSearchItemCtrl.DISPLAY_TYPE.SearchResult, ()=>{
			DelegateRegistMySelf ();}
			, ()=>{OnClickRegisterSearch ();});
		obj.name = "25UserSearchItem_1";
		registeredTable.Reposition ();
		// Fixed x offsets line up the registered and guild tables with the layout.
		registeredTable.transform.SetLocalX(14);
		guildSearchTable.transform.SetLocalX(15);
	}

	//自分のギルドの検索アイテムの表示
	public void SearchMyGuild (bool _hasAuthority) {
		// Like SearchMe, the earlier card is destroyed first so repeated calls keep a single row.
		if (infoGuildSearchItemCtrl != null) {
			NGUITools.Destroy (infoGuildSearchItemCtrl.gameObject);
		}
		GameObject obj = NGUITools.AddChild(afterRecruitTable.gameObject, InfoGuildsearchItem);
		infoGuildSearchItemCtrl = obj.GetComponent<InfoGuildSearchItem>();
		infoGuildSearchItemCtrl.Init(User.Me.JoinedGuild (), executeMode, true, false);
		obj.name = "21GuildSearchItem_1";
		afterRecruitTable.transform.SetLocalY(-261);
		if (!_hasAuthority) {
			infoGuildSearchItemCtrl.hideButtonMember ();
		}
		afterRecruitTable.Reposition ();
	}
		

	/// ユーザー検索への登録解除
	public void DelegateRegistMySelf()
	{
		StartCoroutine (deleteRegistMySelf ());
	}

	private IEnumerator deleteRegistMySelf()
	{
		Coroutine<Data> coroutine = MyApi.DeleteRegistMySelf();
		yield return coroutine.Wait;
		// On an API error the page stays as it is; only success reloads the top page to show the
		// unregistered state.
		if (ApiCommon.HasError (coroutine.Value)) {
			yield break;
		}
		WhSingletonMonoBehaviour<PageManager>.Instance.Go ("Prefab/Page/GuildSearchTopPage", PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force, false, true);
	}
}
