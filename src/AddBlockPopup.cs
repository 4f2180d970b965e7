/*
 * Confirmation popup for blocking the user handed to Init, which must run first because every
 * button reads the stored user. The block button waits on the block request, hides the popup,
 * shows a blocked notice when the response carries a message, calls the refresh callback only when
 * the response has no error, and destroys the popup in every case.
 */
using UnityEngine;
using System.Collections;

public class AddBlockPopup : BasePopup
{
	public void OnClickAddBlock()
	{
		StartCoroutine(AddBlock());
	}

	private IEnumerator AddBlock()
	{
		Coroutine<Data> req = UsersApi.BlockUser(user.Id);
		yield return req.Wait;

		gameObject.SetActive(false);

		if (ApiCommon.HasMessage(req.Value))
		{
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(string.Format("{0}をブロックリストに入れました", user.Label));
		}

		// 成功時はリストリフレッシュ
		if (!ApiCommon.HasError(req.Value))
		{
			if (refreshAction != null)
			{
				refreshAction(user);
			}
		}

		// エラーでも内部で消せるように
		PopupManager.Instance.DestroyPopup(gameObject);
	}

	public void OnClickShowBlockList()
	{
		PopupManager.Instance.DestroyAllPopup();
		// The friend list page is opened with an empty parameter table, after all popups have been
		// closed.
		var param = new System.Collections.Hashtable()
		{
		};
        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/FavListPage", PageManager.ANIME.SlideLeft, param);
	}

	public void OnClickCanel()
	{
		PopupManager.Instance.DestroyPopup(this.gameObject);
	}

	public UILabel nameLabel;

	private System.Action<User> refreshAction;
	private User user;

	public override void Init(System.Collections.Hashtable param = null)
	{
		if (param != null)
		{
			user = (User)param["user"];
            refreshAction = param.GetValueOrDefault<System.Action<User>>("refreshAction");
		}

		// テキストを更新
		this.nameLabel.text = user.Label;
	}
}
