/*
 * Drives a list page of favourited users with two tabs: a friend list and a search by invite code.
 * BeforeInit fetches the favourites and Init stores them both in _friendUsers and in the base
 * class users list. Refresh then shows the active tab's panel and fills it. On the friend list
 * path, the users are sorted by the chosen order, the items are rebuilt through OnGetUsers and
 * CreateChild, and the tables are repositioned. Registering a favourite clears _friendUsers so the
 * next friend-list view fetches fresh data, while removing one edits both lists in place.
 */
using System;
using UniLinq;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class FavListPage : BaseUserListPage
{
	public enum FriendOrderType
	{
		LoginAtDesc,
		LoginAtAsc,
		AtkDfnSumDesc,
		AtkDfnSumAsc,
		FavedAtDesc, // フレンド新しい順
		FavedAtAsc, // フレンド古い順
	}

	/// <summary>
	/// Adds the time the user was favourited, which only the FavedAt sort orders read.
	/// </summary>
	private class FriendUser : User
	{
		public DateTime FavedAt { get; set; }
	}

	private enum TabType
	{
		FriendList,
		IdSearch,
	}

	// 表示文字列セット
	private static Dictionary<FriendOrderType, string> FRIEND_ORDER_DISP_SET
		= new Dictionary<FriendOrderType, string>
		{
			{ FriendOrderType.LoginAtDesc, "最終ログイン新しい順" },
			{ FriendOrderType.LoginAtAsc, "最終ログイン古い順" },
			{ FriendOrderType.AtkDfnSumDesc, "総戦力高い順" },
			{ FriendOrderType.AtkDfnSumAsc, "総戦力低い順" },
			{ FriendOrderType.FavedAtDesc, "フレンド新しい順" },
			{ FriendOrderType.FavedAtAsc, "フレンド古い順" },
		};

	// List
	[Header("List")]
	public GameObject helloAllButton;
	public UILabel FriendOrderLable;
	public UIButton FriendListTabButton;
	public GameObject FriendListPanel;
	public UITable PageTable;

	// Search
	[Header("Search")]
	public GameObject SearchIdResultPanel;
	public GameObject SearchIdPanel;
	public GameObject SearchIdTitle;
	public UITable SearchIdTable;
	public UILabel MyCodeLabel;
	public UILabel InputSearchIdLabel;
	public UIInput InputSearchId;
	public UIButton IdSearchTabButton;
	public string TitleLabel;

	private FriendOrderType		_userSearchOrderType;
	private Dictionary<TabType, GameObject>	TabTextureSet = new Dictionary<TabType, GameObject>();
	private TabType				_currentVireTabType;
	/// <summary>
	/// Holds the items created by the last ID search; they are destroyed and the list cleared
	/// before each new result is added.
	/// </summary>
	private List<GameObject>	_searchIdResultList = new List<GameObject>();
	/// <summary>
	/// Null means the list must be fetched again; UpdateFriendListView checks for this before
	/// drawing.
	/// </summary>
	private List<FriendUser>	_friendUsers = new List<FriendUser>();

	public override IEnumerator BeforeInit(Hashtable param)
	{
		var api = MyApi.Favs();
		yield return api.Wait;
		// On an API error the coroutine yields false and stops, so no friendUsers entry is stored.
		if (ApiCommon.HasError(api.Value)) { yield return false; yield break; }
		param["friendUsers"] = api.Value["fav_users"].As<List<FriendUser>>();
		yield return true;
	}

	public override IEnumerator Init(Hashtable param)
	{
		// お気に入りをセット
		_friendUsers = param.GetValueOrDefault("friendUsers", new List<FriendUser>());
		users = _friendUsers.Cast<User>().ToList();
		return base.Init(param);
	}
	
	public override void Refresh()
	{
		// Must run before the TabTextureSet lookups below, which index both keys directly.
		LoadTabButtonsInstance();

		FriendListPanel.SetActive(_currentVireTabType == TabType.FriendList);
		SearchIdPanel.gameObject.SetActive(_currentVireTabType == TabType.IdSearch);

		TabTextureSet[TabType.FriendList].SetActive(_currentVireTabType == TabType.FriendList);
		TabTextureSet[TabType.IdSearch].SetActive(_currentVireTabType == TabType.IdSearch);
		
		switch(_currentVireTabType)
		{
			case TabType.FriendList:
				UpdateFriendListView();
				break;
			case TabType.IdSearch:
				UpdateIdSearchView();
				break;
		}
	}

	private void LoadTabButtonsInstance()
	{
		// Filled once on the first Refresh; later calls reuse the cached Selected child objects.
		if (TabTextureSet.Count > 0) return;

		TabTextureSet[TabType.FriendList] = FriendListTabButton.transform.FindChild("Selected").gameObject;
		TabTextureSet[TabType.IdSearch] = IdSearchTabButton.transform.FindChild("Selected").gameObject;
	}

	/// <summary>
	/// FriendListのviewを表示
	/// </summary>
	private void UpdateFriendListView()
	{
		if (_friendUsers != null)
		{
			DispFriendList();
		}
		else
		{
			// Reached after OnFavFriend sets the list to null. It refetches the favourites, shows
			// the first server message if there is one, and rebuilds _friendUsers and users before
			// drawing.
			MyApi.Favs((data) =>
			{
				if (ApiCommon.HasMessage(data)) WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(ApiCommon.Messages(data)[0]);

				_friendUsers = data["fav_users"].As<List<FriendUser>>();
				users = _friendUsers.Cast<User>().ToList();
				DispFriendList();
				return null;
			});
		}
	}

	private void DispFriendList()
	{
		UpdateUserSum();
		helloAllButton.SetActive(_friendUsers.Count > 0);
		DispItems();
	}

	/// <summary>
	/// IdSearchのviewを表示
	/// </summary>
	private void UpdateIdSearchView()
	{
		SearchIdResultPanel.SetActive(false);
		SearchIdTitle.SetActive(false);

		MyCodeLabel.text = User.Me.InviteCode;
		InputSearchIdLabel.text = InputSearchId.value = string.Empty;

		TableReposition();
	}

	private void UpdateUserSum()
	{
		userSumLabel.text = users.Count.ToString();
		userSumMaxLabel.text = string.Format("/{0}", GlobalSetting.instance.MaxFav.ToString());

		// The empty-list notice is only updated while the friend list panel is active.
		if (FriendListPanel.activeSelf)
		{
			noUserLabel.text = "フレンドが登録されていません。";
			noUserLabel.gameObject.SetActive(users.Count == 0);
		}
	}

	// ソートして、Itemを表示
	private void DispItems()
	{
		switch (_userSearchOrderType)
		{
			// The login and strength orders sort the current users list and break ties by
			// ascending Id. For example, two users with equal LoginAt and Ids 7 and 3 always show
			// 3 first.
			case FriendOrderType.LoginAtDesc:
				users = users
					.OrderByDescending(x => x.LoginAt)
					.ThenBy(x => x.Id)
					.ToList();
				break;
			case FriendOrderType.LoginAtAsc:
				users = users
					.OrderBy(x => x.LoginAt)
					.ThenBy(x => x.Id)
					.ToList();
				break;
			case FriendOrderType.AtkDfnSumDesc:
				users = users
					.OrderByDescending(x => x.AtkDfnSum)
					.ThenBy(x => x.Id)
					.ToList();
				break;
			case FriendOrderType.AtkDfnSumAsc:
				users = users
					.OrderBy(x => x.AtkDfnSum)
					.ThenBy(x => x.Id)
					.ToList();
				break;
			// The favourite-date orders read from _friendUsers instead, since only FriendUser
			// carries FavedAt, and cast the result back to User.
			case FriendOrderType.FavedAtDesc:
				users = _friendUsers
					.OrderByDescending(x => x.FavedAt)
					.Cast<User>()
					.ToList();
				break;
			case FriendOrderType.FavedAtAsc:
				users = _friendUsers
					.OrderBy(x => x.FavedAt)
					.Cast<User>()
					.ToList();
				break;
		}

		FriendOrderLable.text = FRIEND_ORDER_DISP_SET[_userSearchOrderType];

		OnGetUsers();
		TableReposition();
	}

	/// <summary>
	/// タブを変更
	/// </summary>
	private void SwitchTab(TabType tabType)
	{
		// Selecting the tab that is already active does nothing, so the view is not rebuilt.
		if (_currentVireTabType == tabType) return;
		_currentVireTabType = tabType;
		Refresh();
	}

	// UITableのResetPositionのラッパー
	private void TableReposition()
	{
		SearchIdTable.Reposition();
		userTable.Reposition();
		PageTable.Reposition();
	}

	// FavListItemの生成
	override protected GameObject CreateChild(User user)
	{
		var childObj = NGUITools.AddChild(userTable.gameObject, userListItemPrefab);
		var favListItemCtrl = childObj.GetComponent<FavListItemCtrl>();
		favListItemCtrl.Init(user, OnRemoveFriend, OnHello, OnFavFriend);
		return childObj;
	}

	// FavListItemの生成
	protected GameObject CreateSearchIdResultChild(User user)
	{
		var childObj = NGUITools.AddChild(SearchIdResultPanel.gameObject, userListItemPrefab);
		var favListItemCtrl = childObj.GetComponent<FavListItemCtrl>();
		// The searchResult flag passed to Init marks this item as built for the search panel
		// rather than the friend list.
		var param = new Hashtable
		{
			{"searchResult", true},
		};
		favListItemCtrl.Init(user, OnRemoveFriend, OnHello, OnFavFriend, param);
		return childObj;
	}

	// フレンド削除
	public void OnRemoveFriend(User user)
	{
		FavActions.ShowRemoveFavPopup(user, () =>
		{
			// The callback removes the user from both _friendUsers and users, then redraws without
			// a fetch, because _friendUsers is still set.
			UpdateFavsData(new User[] { user }, (usr) =>
			{
				// friendListの実態を削除
				_friendUsers.Remove((FriendUser)usr);
				users.Remove(usr);

				UpdateFriendListView();
			});
		});
	}

	// 友達登録
	public void OnFavFriend(User user)
	{
		FavActions.ShowFavRegisterPopup(user, (user2) =>
		{
			// リストに残す & Favを登録してフレンド一覧に代入
			_currentVireTabType = TabType.FriendList;
			_userSearchOrderType = FriendOrderType.FavedAtDesc;
			users.Add(user2);

			// Setting the list to null makes the Refresh below take the fetch path in
			// UpdateFriendListView, which replaces users with server data.
			_friendUsers = null;
			Refresh();
		});
	}

	// おあそ
	public void OnHello(User user)
	{
		FavActions.Hello(user, (data, parsed) => DispItems());
	}

	// ハローオールボタン
	public void OnHelloAll()
	{
		FavActions.Hellos(users, (data, parded) => DispItems());
	}

	/// <summary>
	/// ?ボタン
	/// </summary>
	public void OnHelpFavList()
	{
	}


	/// <summary>
	/// ソートタブ
	/// </summary>
	public void OnFriendSort()
	{
		// The chosen index is cast straight to FriendOrderType, so index 4 becomes FavedAtDesc;
		// the picker position is read as the enum value.
		var names = FRIEND_ORDER_DISP_SET.Values.Cast<string>().ToArray();
		var picker = new Picker();
		picker.show(names, (idx) =>
		{
			_userSearchOrderType = (FriendOrderType)idx;
			DispItems();
		}, TitleLabel);
	}

	/// <summary>
	/// フレンド一覧
	/// </summary>
	public void OnTabFriendList()
	{
		SwitchTab(TabType.FriendList);
	}

	/// <summary>
	/// Id検索
	/// </summary>
	public void OnTabIdSearch()
	{
		SwitchTab(TabType.IdSearch);
	}

	// 検索
	public void OnSearchId()
	{
		var text = InputSearchIdLabel.text;
		
		SearchIdResultPanel.SetActive(false);
		SearchIdTitle.SetActive(false);
		UsersApi.Find(text, (data) =>
		{
			// A server message is handled as the end of the search: the first message is shown,
			// the tables are repositioned, and the result panel stays hidden.
			if (ApiCommon.HasMessage(data))
			{
				WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(ApiCommon.Messages(data)[0]);
				TableReposition();
				return null;
			}

			var user = data["user"].As<FriendUser>();

			// clear
			foreach (var gameObj in _searchIdResultList)
			{
				NGUITools.Destroy(gameObj.gameObject);
			}
			_searchIdResultList.Clear();

			SearchIdResultPanel.SetActive(true);
			SearchIdTitle.SetActive(true);
			_searchIdResultList.Add(CreateSearchIdResultChild(user));

			TableReposition();
			return null;
		});
	}

	/// <summary>
	/// Calls action once for each user in the sequence, since every user passes the Id check
	/// against itself; a null action means nothing happens.
	/// </summary>
	private void UpdateFavsData(IEnumerable<User> users, Action<User> action)
	{
		if (action == null) return;
		var targetUsers = users.Where(x => users.Any(u => u.Id == x.Id));
		targetUsers.ForEach(action);
	}
}
