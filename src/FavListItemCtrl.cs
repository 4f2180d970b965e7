/*
 * Friend-list row that stores remove, hello and register callbacks from Init and calls them with
 * the row's user from its buttons. A "searchResult" key in the params, whatever its value, shows
 * the search-result button panel instead of the list panel.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class FavListItemCtrl : BaseUserListItemCtrl
{
	public void Init(User user, System.Action<User> OnRemove, System.Action<User> OnHello, System.Action<User> OnRegister, System.Collections.Hashtable param = null)
	{
		RemoveAction = OnRemove;
		HelloAction = OnHello;
		RegisterAction = OnRegister;

        StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(user.LeaderCard, CARD_PING_TYPE.Face256, IconTexture));

		// BaseUserListItemCtrl
		this.Init(user, param);

		// 検索時には別の表示をする
		bool isSearchResult = (param != null && param.ContainsKey("searchResult"));
		ListActionPanel.SetActive(isSearchResult == false);
		SearchResultActionPanal.SetActive(isSearchResult);
	}

	public void OnRemoveFav()
	{
		RemoveAction(user);
	}

	public void OnRegisterFav()
	{
		// Registering someone who is already a friend is stopped here before the callback, with
		// the same message FavActions uses.
		if (User.Me.UserFavs.Any(x => x.FavUserId == user.Id))
		{
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("すでにフレンド登録されています。");
            return;
		}

		RegisterAction(user);
	}

	public void OnHello()
	{
		HelloAction(user);
	}

	private System.Action<User> RemoveAction;
	private System.Action<User> HelloAction;
	private System.Action<User> RegisterAction;

	public UITexture IconTexture;
	public GameObject SearchResultActionPanal;
	public GameObject ListActionPanel;
}
