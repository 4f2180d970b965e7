/*
 * Confirmation popup for unblocking the user given to Init. It sends the unblock request and, on
 * success, hides itself and shows a notice; the optional refresh callback then runs after either
 * success or error.
 */
using UnityEngine;
using System.Collections;

public class RemoveBlockPopup : BasePopup
{
	public void OnClickRemoveBlock()
	{
		// Both the success and the error handler end in RefreshFavList, so the caller can react
		// after a failure too; this method itself never destroys the popup.
		UsersApi.UnblockUser(user.Id, (data) => {
			gameObject.SetActive(false);
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(string.Format("{0}をブロックリストから外しました", user.Label));

			RefreshFavList();
			return null;
		}, (data, e) => {
			RefreshFavList();
			return null;
		});
	}

	private void RefreshFavList()
	{
		// 成功時にはキューで実行されているので、エラーでもキュー実行されるまでポップアップを消せない
		// なのでエラーハンドリングは共通でしてる
		if (refreshAction != null)
		{
			refreshAction(user);
		}
	}

	public void OnClickCanel()
	{
		PopupManager.Instance.DestroyPopup(this.gameObject);
	}

	public UILabel nameLabel;
	private User user;
	private System.Action<User> refreshAction;

	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public override void Init(System.Collections.Hashtable param = null)
	{
		if (param != null)
		{
			user = (User)param["user"];

			// ない時があるので
			if (param.ContainsKey("refreshAction"))
			{
				refreshAction = (System.Action<User>)param["refreshAction"];
			}
		}

		nameLabel.text = user.Label;

		base.Init();
	}
}
