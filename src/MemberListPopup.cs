/*
 * Shows a popup that lists the members of the player's guild and of the opposing guild in a guild
 * battle. InitMemberListPopup must run first: it creates one item per member from the prefab,
 * fills the fields that do not change (name, thumbnail, front or back position, self frame, yell
 * controls) and indexes the items by guild user id. ShowMemberListPopupWithConnect then fetches
 * member data, and showMemberListPopup fills the fields that change (AP, total parameter, joined
 * state, cheer buttons), reorders the items by name and shows the root. A successful cheer runs
 * showMemberListPopup again with the cheer response. During a GuildBattleEventKing term the enemy
 * list is not built and a different API is called.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class MemberListPopup : BasePopup
{
	/// <summary>
	/// GuildBattle shows the ally and enemy toggles and pushes AP and remaining cheers to
	/// GuildDataManager; GuildBattlePrepare centers the guild name, enlarges the ally list and
	/// hides the enemy toggle.
	/// </summary>
	public enum MEMBER_LIST_TYPE {
		// ギルドバトル発動中／参加前
		GuildBattle,
		GuildBattlePrepare,
	}
	
	public GameObject MemberListPopupRoot;
	public GameObject MemberListHeaderGaugeRoot;
	public GameObject AllyMemberListInfoLabel;
	public GameObject AllyGuildNameLabelRoot;
	public UILabel AllyGuildNameLabel;
	public GameObject EnemyGuildNameLabelRoot;
	public UILabel EnemyGuildNameLabel;
	public GameObject ShowAllyMemberListButton;
	public GameObject ShowEnemyMemberListButton;
	public GameObject MemberListItemPrefab;
	public GameObject AllyListRoot;
	public GameObject AllyListTable;
	public UIPanel AllyListPanel;
	public UIWidget AllyListWidget;
	public BoxCollider AllyListCollider;
	public GameObject EnemyListRoot;
	public GameObject EnemyListTable;
	public GameObject GrayOut;

	private GuildBattle guildBattle;
	private MEMBER_LIST_TYPE memberListType;
	/// <summary>
	/// Ally and enemy items share this map, so an id that appears in both lists keeps only the item
	/// added last, which is the enemy one.
	/// </summary>
	private Dictionary<int, GameObject> GuildUserId2MemberListItem = new Dictionary<int, GameObject>();

	/// <summary>
	/// Optional gauge object that each refresh moves under the header root.
	/// </summary>
	private GameObject gauges;
	private Action onClose;

	/// <summary>
	/// メンバーリストを初期化.
	/// </summary>
	public void InitMemberListPopup(GuildBattle guildBattle, MEMBER_LIST_TYPE memberListType, GameObject gauges = null, Action onClose = null)
	{
		this.guildBattle = guildBattle;
		this.memberListType = memberListType;
		this.gauges = gauges;
		this.onClose = onClose;

		if (memberListType == MEMBER_LIST_TYPE.GuildBattlePrepare) {
			this.CenterGuildName();
		}
		AllyGuildNameLabel.text = User.Me.JoinedGuild().Label;
		foreach (var guildUser in guildBattle.MatchedGuildUsers) {
			var item = NGUITools.AddChild(AllyListTable, MemberListItemPrefab);
			this.initMemberListItem(item, guildUser);
			this.GuildUserId2MemberListItem[guildUser.Id] = item;
		}
		// During a GuildBattleEventKing term no enemy items are created, so only the ally list
		// exists.
		if (!GuildBattleEventKing.InTerm()) {
			EnemyGuildNameLabel.text = guildBattle.Enemy.AsMatch().Guild.Label;
			foreach (var guildUser in guildBattle.Enemy.AsMatch().MatchedGuildUsers) {
				var item = NGUITools.AddChild(EnemyListTable, MemberListItemPrefab);
				this.initMemberListItem(item, guildUser, isEnemy:true);
				this.GuildUserId2MemberListItem[guildUser.Id] = item;
			}
		}

		if (memberListType == MEMBER_LIST_TYPE.GuildBattlePrepare) {
			// The collider, widget and panel grow by 60, while the list root and table shift by
			// half of that (30) and the info label by the full 60.
			const int size = 60;
			AllyListRoot.transform.SetLocalY(AllyListRoot.transform.localPosition.y + size / 2);
			AllyListCollider.size = new Vector3(AllyListCollider.size.x, AllyListCollider.size.y + size);
			AllyListWidget.height += size;
			AllyListPanel.SetRect(0, 0, AllyListPanel.width, AllyListPanel.height + size);
			AllyListTable.transform.SetLocalY(AllyListTable.transform.localPosition.y + size / 2);
			AllyListTable.GetComponent<UITable>().Reposition();
			AllyMemberListInfoLabel.transform.SetLocalY(AllyMemberListInfoLabel.transform.localPosition.y + size);
		}
	}

	//
	// ギルド名を真ん中に寄せて表示
	//
	public void CenterGuildName() {
		this.AllyGuildNameLabelRoot.transform.SetLocalX(0);
	}

	private void initMemberListItem(GameObject item, GuildUser guildUser, bool isEnemy = false)
	{
		item.transform.Find("Status/NameLabel").GetComponent<UILabel>().text = guildUser.Label;

		var charaThumbnail = item.transform.Find("Status/CharaThumbnail").gameObject;
		StartCoroutine(ImageDownloadManager.Instance.LoadTexture(
			guildUser.LeaderCard,
			CARD_PING_TYPE.FaceUp,
			charaThumbnail.GetComponent<UITexture>()));

		var heroPosition = false;
		if (isEnemy) {
			// An enemy's position comes from the enemy match and an ally's from this battle;
			// exactly one of the Front and Back markers is shown.
			heroPosition = guildBattle.Enemy.AsMatch().IsFront(guildUser);
		}
		else {
			heroPosition = guildBattle.IsFront(guildUser);
		}
		item.transform.Find("Status/Position/Front").gameObject.SetActive(heroPosition);
		item.transform.Find("Status/Position/Back").gameObject.SetActive(!heroPosition);

		// Only the player's own ally row gets SelfFrame; every enemy row uses the normal frame.
		if (!isEnemy && guildUser.Id == User.Me.GuildUser.Id) {
			item.transform.Find("Frame").gameObject.SetActive(false);
			item.transform.Find("SelfFrame").gameObject.SetActive(true);
		}
		else {
			item.transform.Find("Frame").gameObject.SetActive(true);
			item.transform.Find("SelfFrame").gameObject.SetActive(false);
		}

		if (isEnemy) {
			item.transform.Find("Status/Yell").gameObject.SetActive(false);
		}
		else if (guildUser.Id == User.Me.GuildUser.Id) {
			item.transform.Find("Status/Yell/YellButton").gameObject.SetActive(false);
			item.transform.Find("Status/Yell/YellButtonAlready").gameObject.SetActive(false);
			item.transform.Find("Status/Yell/YouMark").gameObject.SetActive(true);
		}
		else {
			item.transform.Find("Status/Yell/YellButton").gameObject.SetActive(true);
			item.transform.Find("Status/Yell/YellButtonAlready").gameObject.SetActive(true);
			item.transform.Find("Status/Yell/YouMark").gameObject.SetActive(false);
			// The lambda captures this row's guildUser, so each button cheers that member's UserId
			// rather than its guild user id.
			item.transform.Find("Status/Yell/YellButton").GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() => cheer(guildUser.UserId)));
		}
		
		if (isEnemy) {
			item.transform.Find("Status/AP").gameObject.SetActive(false);
		}
	}

	private void cheer(int userId)
	{
		StartCoroutine(cheerImpl(userId));
	}

	private IEnumerator cheerImpl(int userId)
	{
		var coroutine = GuildBattlesApi.Cheer(userId);
		yield return coroutine.Wait;
		// The list is refreshed only when the response has no "_errors" value; otherwise the popup
		// is left as it was.
		if (coroutine.Value ["_errors"] == null) {
			this.showMemberListPopup(coroutine.Value);
		}
	}

	private void showMemberListPopup(Data data)
	{
		if (gauges != null) {
			gauges.transform.parent = MemberListHeaderGaugeRoot.transform;
			gauges.transform.localPosition = Vector3.zero;
		}

		// A missing "remain_cheers" key counts as 0, which shows NoRemainYellButton on every
		// member not yet cheered.
		var remainCheer = !data.Keys.Contains("remain_cheers")? 0 : data["remain_cheers"].ToInt();
		// Only a live battle writes AP and remaining cheers back to the shared manager.
		if (memberListType == MEMBER_LIST_TYPE.GuildBattle) {
			GuildDataManager.Instance.ActionPoint = User.Me.Ap;
			GuildDataManager.Instance.RemainCheers = remainCheer;
		}

		var userStatus = ReOrderGuildMemberListItems(data["users"]["ally"].As<List<GuildMemberListItem>>());
		int i = 0;
		foreach (var u in userStatus) {
			var item = GuildUserId2MemberListItem[u.GuildUserId];
			// A 24-digit zero-padded index makes name order match the reordered list, e.g. the
			// fourth row is named "000000000000000000000003".
			item.name = string.Format("{0:000000000000000000000000}", i++);
			item.transform.Find("Status/AP/Current").GetComponent<UILabel>().text = u.Ap.ToString();
			item.transform.Find("Status/AP/Max").GetComponent<UILabel>().text = u.MaxAp.ToString();
			// The gauge fill is the AP fraction, e.g. 30 of 120 gives 0.25.
			item.transform.Find("Status/AP/GaugeAP/Gauge").GetComponent<UIProgressBar>().value = (float)u.Ap / (float)u.MaxAp;
			item.transform.Find("Status/TotalParameter/Value").GetComponent<UILabel>().text = string.Format("[{0}]{1}", "fffaae", u.TotalAtkDfn);
			item.transform.Find("Status/Joined/Joined").gameObject.SetActive(u.Joined);
			item.transform.Find("Status/Joined/NotJoined").gameObject.SetActive(!u.Joined);
			if (u.GuildUserId != User.Me.GuildUser.Id) {
				// Already cheered takes priority over having no cheers left, so a cheered member
				// shows YellButtonAlready even when the remaining count is 0.
				if (u.Cheered) {
					item.transform.Find("Status/Yell/YellButton").gameObject.SetActive(false);
					item.transform.Find("Status/Yell/YellButtonAlready").gameObject.SetActive(true);
					item.transform.Find("Status/Yell/NoRemainYellButton").gameObject.SetActive(false);
				}
				else if (remainCheer == 0) {
					item.transform.Find("Status/Yell/YellButton").gameObject.SetActive(false);
					item.transform.Find("Status/Yell/YellButtonAlready").gameObject.SetActive(false);
					item.transform.Find("Status/Yell/NoRemainYellButton").gameObject.SetActive(true);
				}
				else if (!u.Cheered) {
					item.transform.Find("Status/Yell/YellButton").gameObject.SetActive(true);
					item.transform.Find("Status/Yell/YellButtonAlready").gameObject.SetActive(false);
					item.transform.Find("Status/Yell/NoRemainYellButton").gameObject.SetActive(false);
				}
			}
		}
		// Enemy rows only update the total parameter and joined state, since their AP and yell
		// parts were hidden at init.
		var enemyStatus = ReOrderGuildMemberListItems(data["users"]["enemy"].As<List<GuildMemberListItem>>());
		int j = 0;
		foreach (var u in enemyStatus) {
			var item = GuildUserId2MemberListItem[u.GuildUserId];
			item.name = string.Format("{0:000000000000000000000000}", j++);
			item.transform.Find("Status/TotalParameter/Value").GetComponent<UILabel>().text = string.Format("[{0}]{1}", "fffaae", u.TotalAtkDfn);
			item.transform.Find("Status/Joined/Joined").gameObject.SetActive(u.Joined);
			item.transform.Find("Status/Joined/NotJoined").gameObject.SetActive(!u.Joined);
		}

		this.MemberListPopupRoot.SetActive(true);
	}

	///<summary>
	///自ギルドメンバリストを表示.
	///</summary>
	public void TurnToAllyMemberList()
	{
		this.AllyGuildNameLabelRoot.SetActive(true);
		this.EnemyGuildNameLabelRoot.SetActive(false);
		this.AllyListRoot.SetActive(true);
		this.EnemyListRoot.SetActive(false);
		this.AllyMemberListInfoLabel.SetActive(true);
		this.ShowAllyMemberListButton.SetActive(false);
		// The enemy toggle stays hidden during a GuildBattleEventKing term and otherwise appears
		// only in GuildBattle mode.
		if (GuildBattleEventKing.InTerm()) {
			ShowEnemyMemberListButton.SetActive(false);
		}
		else {
			ShowEnemyMemberListButton.SetActive(memberListType == MEMBER_LIST_TYPE.GuildBattle);
		}

		// Repositions the table after the ally root becomes active so the renamed items are laid
		// out again.
		this.AllyListTable.GetComponent<UITable>().Reposition();
	}

	///<summary>
	///対戦ギルドメンバリストを表示.
	///</summary>
	public void TurnToEnemyMemberList()
	{
		this.AllyGuildNameLabelRoot.SetActive(false);
		this.EnemyGuildNameLabelRoot.SetActive(true);
		this.AllyListRoot.SetActive(false);
		this.EnemyListRoot.SetActive(true);
		this.AllyMemberListInfoLabel.SetActive(false);
		this.ShowAllyMemberListButton.SetActive(memberListType == MEMBER_LIST_TYPE.GuildBattle);
		this.ShowEnemyMemberListButton.SetActive(false);

		this.EnemyListTable.GetComponent<UITable>().Reposition();
	}

	/// <summary>
	/// メンバーリストをAPIを叩いて更新して表示.
	/// </summary>
	public IEnumerator ShowMemberListPopupWithConnect(bool isEnemy)
	{
		Coroutine<Data> coroutine = null;
		// The Ally endpoint is used during a GuildBattleEventKing term; in both cases
		// showMemberListPopup reads the "users" → "ally" and "users" → "enemy" keys.
		if (GuildBattleEventKing.InTerm()) {
			coroutine = GuildBattlesApi.Ally();
		}
		else {
			coroutine = GuildBattlesApi.Users();
		}
		yield return coroutine.Wait;

		// On an API error the coroutine stops before anything is shown or switched.
		if (ApiCommon.HasError(coroutine.Value)) {
			yield break;
		}

		this.showMemberListPopup(coroutine.Value);

		if (isEnemy) {
			this.TurnToEnemyMemberList();
		} else {
			this.TurnToAllyMemberList();
		}
	}

	/// <summary>
	/// Items with Index below 5 come first in their source order; the rest follow sorted by
	/// TotalAtkDfn, highest first (e.g. 1200 before 900), and ties keep their source order because
	/// the sort is stable.
	/// </summary>
	private List<GuildMemberListItem> ReOrderGuildMemberListItems(IEnumerable<GuildMemberListItem> source)
	{
		var ret = new List<GuildMemberListItem>();
		var buff = new List<GuildMemberListItem>();
		foreach (var item in source) {
			if (item.Index < 5) {
				ret.Add(item);
			}
			else {
				buff.Add(item);
			}
		}
		ret.AddRange(buff.OrderByDescending(x => x.TotalAtkDfn));
		return ret;
	}

	/// <summary>
	/// When an onClose callback was given it replaces the base close instead of running in addition
	/// to it.
	/// </summary>
	public override void OnClickClose()
	{
		if (this.onClose != null) {
			this.onClose();
		} else {
			base.OnClickClose();
		}
	}
}
