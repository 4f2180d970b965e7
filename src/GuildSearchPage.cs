using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// Lists guilds for one EXECUTE_MODE (search, recommend or scouted) with a "more" button that
/// appends further pages to the same table.
/// </summary>
public class GuildSearchPage : GuildBasePage
{

	/// <summary>
	/// The more button is hidden once the server reports CurrentPage at or past this value, so at
	/// most 10 pages of 5 items (50 guilds) can be shown.
	/// </summary>
	private static readonly int MAX_PAGE = 10;
	private static readonly int ITEM_COUNT_IN_PAGE = 5;

	private GuildSearchTopPage.EXECUTE_MODE executeMode;

	[SerializeField] private UITable GuildSearchTable;
	[SerializeField] private GameObject GuildsearchItem;
	[SerializeField] private UILabel title;
	[SerializeField] private GameObject SettingButtons;
	[SerializeField] private GameObject AttentionLabel;
	[SerializeField] private GameObject noResultLabel;
	[SerializeField] private UILabel noResultLabelChild;
	[SerializeField] private GameObject moreButton;

	private bool alreadySearched;

	private int page;
	private int grade_id;
	private int rookie;
	private int? needed_level_id;
	private int? first_mood_id;
	private int? second_mood_id;
	private int guild_search_order_id;
	private int auto_approval;
	private int _prevMyGuildId;
	private int itemIndex;

	// シーンをまたいでページ初期化を行うコルーチン				
	public override IEnumerator Init(System.Collections.Hashtable param = null)
	{

		// Without an executeMode entry the field keeps its default, which is the first enum
		// member, search.
		if (param != null && param["executeMode"] != null)
		{
			executeMode = (GuildSearchTopPage.EXECUTE_MODE)(int)param["executeMode"];
		}

		page = 1;
		grade_id = 0;
		rookie = 0;
		// The nullable filters start at 0, not null, so the first search sends explicit zero
		// values.
		needed_level_id = 0;
		first_mood_id = 0;
		second_mood_id = 0;
		guild_search_order_id = 1;
		auto_approval = 0;
		// Remembered so ApplyToGuild can tell a direct join from a pending request by comparing
		// guild ids after the join call.
		_prevMyGuildId = User.Me.GuildUser.GuildId;

		// The request is asynchronous; items are added when the response arrives, possibly after
		// base.Init has finished.
		SearchGuilds();
		yield return StartCoroutine(base.Init(param));

	}

	/// <summary>
	/// True means the next response replaces the table contents; addItem clears it so later "more"
	/// pages are appended instead.
	/// </summary>
	private bool isTableItemDestroy = true;
	public void SearchGuilds(){
		if(executeMode == GuildSearchTopPage.EXECUTE_MODE.search) {
			SettingButtons.gameObject.SetActive(true);
			title.text = "ギルド検索";
		} else if(executeMode == GuildSearchTopPage.EXECUTE_MODE.recommend) {
			SettingButtons.gameObject.SetActive(false);
			title.text = "おすすめギルド";
		} else if(executeMode == GuildSearchTopPage.EXECUTE_MODE.scouted) {
			SettingButtons.gameObject.SetActive(false);
			AttentionLabel.SetActive(false);
			title.text = "他ギルドからの勧誘";
		}

		//ギルド検索
		if(executeMode == GuildSearchTopPage.EXECUTE_MODE.search) {
			// Only the search mode sends the filter fields; recommend and scouted send just the
			// page number.
			GuildsApi.SearchGuilds(page, rookie, auto_approval, grade_id, needed_level_id, first_mood_id, second_mood_id, guild_search_order_id, (Data data) =>{	
				Pager<Guild> pager = data["guilds"].As<Pager<Guild>>();
				addItem(pager);
				return null;
			}, ITEM_COUNT_IN_PAGE);
		//おすすめギルド
		} else if(executeMode == GuildSearchTopPage.EXECUTE_MODE.recommend) {
			GuildsApi.RecommendedGuild(page, (Data data) =>{	
				Pager<Guild> pager = data["guilds"].As<Pager<Guild>>();
				addItem(pager);
				return null;
			}, null);
		} else if(executeMode == GuildSearchTopPage.EXECUTE_MODE.scouted) {
			GuildsApi.Scouted(page, (Data data) =>{	
				Pager<Guild> pager = data["guilds"].As<Pager<Guild>>();
				addItem(pager);
				return null;
			});
		}
	}

	/// <summary>
	/// Adds one server page of guilds to the table, first removing old rows when isTableItemDestroy
	/// is set.
	/// </summary>
	private void addItem(Pager<Guild> pager){
		//ページングか？
		if(isTableItemDestroy) {
			// Walks children backwards so destroying one does not shift the indices still to be
			// visited.
			int childLength = GuildSearchTable.gameObject.transform.childCount-1;
			for(int i=childLength;i>=0;i--) {
				string objName = GuildSearchTable.gameObject.transform.GetChild(i).gameObject.name;
				// Only rows created below carry this name prefix, so other children of the table
				// are left in place.
				if(objName.IndexOf("21GuildSearchItem_") > -1) {
					NGUITools.Destroy(GuildSearchTable.gameObject.transform.GetChild(i).gameObject);
				}
			}
		}
		foreach(Guild guild in pager.List)
		{
			// itemIndex keeps growing across pages and searches, so names stay unique and
			// zero-padded five-digit numbers keep them in creation order, e.g.
			// 21GuildSearchItem_00007 for the seventh row.
			itemIndex++;
			GameObject obj = NGUITools.AddChild(GuildSearchTable.gameObject, GuildsearchItem);
			obj.GetComponent<GuildSearchItem>().Init(guild, executeMode, this.ApplyToGuild, true, false);
			obj.name = string.Format("21GuildSearchItem_{0:00000}", itemIndex);
		}

		//moreButtonの有効・無効
		moreButton.SetActive(!pager.IsLastPage && pager.CurrentPage < MAX_PAGE);
		noResultLabelChild.text = "対象ギルドが見つかりませんでした。";
		// The empty-result label only appears for page 1; an empty later page leaves the earlier
		// rows showing.
		noResultLabel.SetActive(page == 1 && pager.List.Count == 0);
		GuildSearchTable.Reposition();
		isTableItemDestroy = false;
	}

	//-- 設定ボタン動作 --
	public void SearchSettingButton()
	{
		Hashtable hash = null;
		// Before the first popup search, no hashtable is passed and the popup opens with its own
		// defaults.
		if(alreadySearched)
		{
			hash = new Hashtable();
			hash["rookie"] = rookie;
			hash["needed_level_id"] = needed_level_id;
			hash["first_mood_id"] = first_mood_id;
			hash["second_mood_id"] = second_mood_id;
			hash["guild_search_order_id"] = guild_search_order_id;
			hash["auto_approval"] = auto_approval;
			hash["guild_rank"] = grade_id;
		}
		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup ("Prefab/Guild/GuildSearchPopup",
			hash, 
			null
		);
	}

	//-- 設定ポップアップから戻ってくるメソッド -- 
	public void ReturnSettingPopup(int page, int rookie, int? needed_level_id, int? first_mood_id, int? second_mood_id, int guild_search_order_id, int auto_approval,int guild_rank)
	{
		alreadySearched = true;
		this.page = page;
		this.grade_id = guild_rank;
		this.rookie = rookie;
		this.needed_level_id = needed_level_id;
		this.first_mood_id = first_mood_id;
		this.second_mood_id = second_mood_id;
		this.guild_search_order_id = guild_search_order_id;
		this.auto_approval = auto_approval;
		isTableItemDestroy = true;
		SearchGuilds();
	}

	//-- もっと見るボタン動作 --
	public void PushOtherRecommendButton () {
		Hashtable param = new Hashtable();
		param.Add("executeMode", GuildSearchTopPage.EXECUTE_MODE.recommend);
		WhSingletonMonoBehaviour<PageManager>.Instance.Go ("Prefab/Page/GuildSearchPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force, false, true);
	}
	
	//--ギルド検索TOPページに戻ってくる
	public void OnClickSearchGuildTopButton () {
		WhSingletonMonoBehaviour<PageManager>.Instance.Go ("Prefab/Page/GuildSearchTopPage", PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force, false, true);
	}

	//-- ギルドに申請 --
	public void ApplyToGuild(Guild guild)
	{
		var message = "{0}に加入申請しますか？";
		if(guild.AutoApproval){
			message = "{0}に加入しますか？";
		}
		string uMessage = string.Format(message, guild.Label);
		WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(
			uMessage,
			()=>{
				//ギルド加入申請する
				GuildsApi.Join (guild.Id, null, (Data data)=>{
					// Compared against the id captured in Init; a change means the join completed
					// rather than waiting for approval.
					bool joined = _prevMyGuildId != User.Me.GuildUser.GuildId;
					// No dialog is shown when the response carries no message.
					if(ApiCommon.HasMessage(data)) {
						if(joined) {
							WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(ApiCommon.Messages(data)[0], () => {
								WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GuildPage", PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force, true, true);
							});
						} else {
							//ギルドマスターへのあいさつ
							GameObject helloButtonObj = Instantiate(ResourceUtil.LoadPrefab("Prefab/Button/GuildHelloButton")) as GameObject;
							UIButton helloButton = helloButtonObj.gameObject.GetComponent<UIButton>();
							User leaderUser = data["leader_user"].As<User>();
							WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowCustomBtnDialog(string.Format("{0}\nギルドマスターにあいさつしますか？", ApiCommon.Messages(data)[0]), helloButton, true, () => {
								FavActions.Hello(leaderUser.Id, leaderUser.Label, null, null);
							});
						}
					}
					return null;
				});
			},
			()=>{
			}
		);
	}

	//-- 勧誘を断る --
	public void ScoutDeny(int guild_id)
	{
		//勧誘を拒否する
		GuildsApi.DenyScout (guild_id, (Data data)=>{
			if(ApiCommon.HasMessage(data)) {
				WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(ApiCommon.Messages(data)[0], () => {
					Hashtable param = new Hashtable();
					param.Add("executeMode", GuildSearchTopPage.EXECUTE_MODE.scouted);
					WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GuildSearchPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force, false, true);
				});
			}
			return null;
		});
	}

	public void OnClickMoreButton()
	{
		// The table is not cleared here, so the next page is appended below the current rows.
		page ++;
		SearchGuilds();
	}

	//ポップアップを使ってる人が管理者かどうか
	private bool isAuther() {
		bool isPower = false;
		//ギルドエース
		if(User.Me.GuildUser.Ace == true) {
			isPower = true;
		//ギルドエース以外
		} else {
			if(User.Me.GuildUser.GuildPosition != null) {
				//エース・副エースは認証可
				if(User.Me.GuildUser.GuildPosition.PositionId == 1 || User.Me.GuildUser.GuildPosition.PositionId == 2) {
					isPower = true;
				}
			}
		}
		return isPower;
	}
}
