/*
 * Guild recruiting screen with two tabs: a filtered, paged user search and a lookup by player ID.
 * Init resets the filters, wires up the tab buttons and runs the first search. SearchUser appends
 * result rows to SearchTabTable and clears old rows only when page is 1. The filter popup returns
 * its values through ReturnSettingPopup, and the More button raises page to fetch the next batch.
 * Every result row gets scout and profile callbacks bound to its own user.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UserSearchPage : GuildBasePage {
	private enum TAB_STATE { Search, PlayerID };
	
	/// <summary>
	/// Five rows per request and a ten-page limit mean More can show at most 50 results for one set
	/// of filters.
	/// </summary>
	private const int MAX_PAGE = 10;
	private const int ITEM_COUNT_IN_PAGE = 5;
	
	private TAB_STATE tabState = TAB_STATE.Search;
	
	
	
	[SerializeField] private UIButton SearchButton;
	[SerializeField] private UIButton PlayerIdButton;
	
	[SerializeField] private GameObject SearchView;
	[SerializeField] private GameObject PlayerIdView;
	
	[SerializeField] private UITable	UserSearchTable;
	
	[SerializeField] private UITable SearchTabTable;
	[SerializeField] private UITable PlayerIdTabTable;
	
	[SerializeField] private GameObject noResultLabel;
	
	[SerializeField] private GameObject	MoreButton;
	
	
	
	[SerializeField] private UILabel MyPlayerIdLabel;
	
	[SerializeField] private UILabel SearchUserIdLable;
	
	[SerializeField] private GameObject PlayerIdSearchResult;
	
	[SerializeField] private GameObject	UserSearchItemCtrlPrefab;
	
    // 検索条件設定で検索しているか
    private bool alreadySearched = false;
    // 現在のページ数
    private int page = 1;
    // 必要メンバー数で絞る設定
    private int? needed_users_count_id = null;
    // ムードで絞る設定
    private int? mood_id = null;
    // 必要レベルで絞る設定
    private int? needed_level_id = null;
    // 表示順
    private int user_search_order_id = 1;
    // もっと見る表示の有無（ギルド勧誘タブのもっと見る）
    private bool isShowMoreButton = false; 
    // 検索結果の通し番号
    private int i;
	
	public override IEnumerator Init( Hashtable param = null ) {
		page = 1;
		needed_users_count_id = null;
		mood_id = null;
		needed_level_id = null;
		user_search_order_id = 1;
		
		SearchButton.onClick = TabEvent( TAB_STATE.Search );
		PlayerIdButton.onClick = TabEvent( TAB_STATE.PlayerID );
		
		MyPlayerIdLabel.text = User.Me.InviteCode;
		
		PlayerIdSearchResult.SetActive( false );
		
		TabChange( TAB_STATE.Search );
		
		// The first search is requested before base.Init is awaited; its rows arrive later through
		// the API callback.
		SearchUser();

		yield return StartCoroutine( base.Init(param) );
	}
	
	private void SearchUser(){
		GuildsApi.SearchUsers(page, needed_users_count_id, mood_id, needed_level_id, user_search_order_id, (Data data) => {
			Pager<UserSearch> userSearches = data["user_searches"].As<Pager<UserSearch>>();
			
			// 最初の読み込みだったら初期化
			if (page == 1) {
				// Walks the table's children from the last index down and destroys only those
				// whose name contains "23UserSearchItem_". Any other children of the table stay in
				// place.
				int count = SearchTabTable.gameObject.transform.childCount - 1;
				for (int i = count; i >= 0; i--) {
					string objName = SearchTabTable.gameObject.transform.GetChild(i).gameObject.name;
					if (objName.IndexOf("23UserSearchItem_") > -1)
						NGUITools.Destroy(SearchTabTable.gameObject.transform.GetChild(i).gameObject);
				}
			} 
			
			// 検索結果表示
			foreach (var userSearch in userSearches.List) {
				// The counter is a field, so numbering continues across pages. For example, rows
				// 1–5 are followed by 6–10 after More, with names such as "23UserSearchItem_0006".
				this.i++;
				// Copied into a local so each scout lambda keeps its own search entry.
				var _userSearch = userSearch;
				User user = userSearch.User;
				GuildUser guildUser = user.GuildUser;
				GameObject child = NGUITools.AddChild( SearchTabTable.gameObject, UserSearchItemCtrlPrefab );
				child.GetComponent<UserSearchItemCtrl>().Init( userSearch, user, guildUser, UserSearchItemCtrl.DISPLAY_TYPE.SearchResult, () => {
					UserScout( _userSearch, user, guildUser );
				}, () => {
					UserProfile( user );
				});
				child.name = string.Format( "23UserSearchItem_{0:0000}", this.i );
				
			}
			
            // 検索結果があるかどうか
			noResultLabel.SetActive(page == 1 && userSearches.List.Count == 0);
			
			// For example, a page the server reports as CurrentPage 9 and not the last page shows
			// More. Once CurrentPage is 10 the button is hidden, even if more results exist.
			isShowMoreButton = !userSearches.IsLastPage && userSearches.CurrentPage < MAX_PAGE;
			UpdateMoreButton();

            SearchTabTable.Reposition();
			UserSearchTable.Reposition();

			return null;
		}, ITEM_COUNT_IN_PAGE);
		}
	
	// プレイヤの勧誘ボタン
	public void UserScout(UserSearch userSearch, User user, GuildUser guildUser){
		// The checks run in order: same guild first, then a full guild (no remaining slots). The
		// confirm popup opens only when both pass.
		if (guildUser.GuildId == User.Me.JoinedGuild().Id) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("すでに同じギルドに所属しています。", null);
			return;
		} else if(User.Me.Guild.RemainMembersConnt == 0){
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("ギルドの定員に達しているため、\n勧誘できませんでした。", null);
			return;
		}
		
		Hashtable param = new Hashtable();
		param.Add( "userSearch", userSearch );
		param.Add( "user", user );
		param.Add( "guildUser", guildUser );
		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/GuildSearch/ConfirmScoutPopup", param);
	}
	
	
	private void UserProfile(User user){
			
			Hashtable hash = new Hashtable();
			hash.Add("user_id", user.Id);
			WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/ProfilePage", hash, PageManager.REFRESH_TYPE.Force, false, true);
	}
	
	public void MoreSearchButtonPush(){
		// The new page number is above 1, so SearchUser appends rows instead of clearing them.
		page++;
		SearchUser();
	}
	
	
	// IDで検索
	public void OnClickPlayerIdSearchButton(){
		// The ID is taken from the label's text as it stands, without trimming.
		string findUserId = SearchUserIdLable.text;
		UsersApi.Find(findUserId, (Data data) => {
			// The previous ID result is destroyed first, so from here on the player-ID table holds
			// at most one row.
			if(userSearchItemCtrl != null)
				NGUITools.Destroy( userSearchItemCtrl.gameObject );
			
			OtherUser user = data["user"].As<OtherUser>();
			UserSearch userSearch = user.UserSearch;
			GuildUser guildUser = user.GuildUser;
			GameObject child = NGUITools.AddChild( PlayerIdTabTable.gameObject, UserSearchItemCtrlPrefab );
			userSearchItemCtrl  = child.GetComponent<UserSearchItemCtrl>();
			userSearchItemCtrl.Init( userSearch, user, guildUser, UserSearchItemCtrl.DISPLAY_TYPE.SearchResult, () => {
				UserScout( userSearch, user, guildUser );
			}, () => {
				UserProfile( user );
			});
			
			child.name = string.Format( "25UserSearchItem_{0}", 1 );
			PlayerIdSearchResult.SetActive( true );
			// With the player-ID tab active, this keeps More hidden, since the button is shown
			// only on the Search tab.
			UpdateMoreButton();
			
			TableReposition();
			return null;
		}, null);
	}
	UserSearchItemCtrl userSearchItemCtrl;
	
	
	
	public void OnClickSearchSettingButton(){
		Hashtable args = null;
		// Until the filter popup has returned once, it opens with null args and so receives no
		// current values.
		if (alreadySearched) {
			args = new Hashtable();
			args["needed_users_count_id"] = needed_users_count_id;
			args["mood_id"] = mood_id;
			args["needed_level_id"] = needed_level_id;
			args["user_search_order_id"] = user_search_order_id;
		}
		
		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/GuildSearch/UserSearchPopup", args);
		
	}
	
	public void ReturnSettingPopup(int page, int? needed_users_count_id, int? mood_id, int? needed_level_id, int user_search_order_id){
		alreadySearched = true;
		// The page number comes from the popup; if it is 1, SearchUser clears the old rows.
		this.page = page;
		this.needed_users_count_id = needed_users_count_id;
		this.mood_id = mood_id;
		this.needed_level_id = needed_level_id;
		this.user_search_order_id = user_search_order_id;
		
		SearchUser();
	}
	
	private List<EventDelegate> TabEvent( TAB_STATE state ) {
		List<EventDelegate> eventDelegates = new List<EventDelegate>();
		// The lambda captures state, so each tab button switches to its own tab. Assigning the
		// list to onClick replaces any delegates set earlier.
		eventDelegates.Add( new EventDelegate( () => {
			TabChange( state );
		} ) );
		
		return eventDelegates;
	}
	
	
	private void TabChange( TAB_STATE state ) {
		tabState = state;
		UpdateMoreButton();
		
		SearchView.gameObject.SetActive( tabState == TAB_STATE.Search );
		PlayerIdView.gameObject.SetActive( tabState == TAB_STATE.PlayerID );
		
		// Each tab button has a child named "Selected" that serves as its highlight.
		SearchButton.gameObject.transform.FindChild("Selected").gameObject.SetActive( tabState == TAB_STATE.Search );
		PlayerIdButton.gameObject.transform.FindChild("Selected").gameObject.SetActive( tabState == TAB_STATE.PlayerID );
		
		
		
		switch( tabState ) {
		case TAB_STATE.Search:
			break;
		case TAB_STATE.PlayerID:
			break;
		}
		
		TableReposition();
	}
	
	
	private void TableReposition() {
		// UserSearchTable is repositioned both before and after PlayerIdTabTable, so its layout is
		// computed again after the ID table has been arranged.
		UserSearchTable.Reposition();
		
		PlayerIdTabTable.Reposition();
		
		UserSearchTable.Reposition();
	}
	
	
	/// <summary>
	/// ボタンの表示非表示
	/// </summary>
	private void UpdateMoreButton() {
		MoreButton.SetActive(isShowMoreButton && tabState == TAB_STATE.Search);
	}
}
