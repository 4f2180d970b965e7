/*
 * Shows one user as a scout confirmation and wires that row's scout and cancel actions to this
 * popup. Confirming sends a scout request and closes the popup. The request's callback then shows
 * a dialog whose button sends a greeting to that user. Cancelling only closes the popup.
 */
using System.Collections;
using UnityEngine;

public class ConfirmScoutPopup : BasePopup {
	
	[SerializeField] UnityEngine.GameObject userSearchItemCtrlPrefab;
	[SerializeField] UnityEngine.GameObject userRoot;
	[SerializeField] UILabel Comment;

	User _user;

	public override void Init(Hashtable param = null) {
		base.Init();

		var obj = NGUITools.AddChild(userRoot, userSearchItemCtrlPrefab);
		// param must carry the keys userSearch, user and guildUser. user must not be null, because
		// its Label is read below and the scout handler uses it.
		var userSearch = (UserSearch)param["userSearch"];
		var user = (User)param["user"];
		var guildUser = (GuildUser)param["guildUser"];

		_user = user;
		obj.GetComponent<UserSearchItemCtrl>().Init(userSearch, user, guildUser, UserSearchItemCtrl.DISPLAY_TYPE.ConfirmScout, OnClickScoutButton, OnClickCancelButton);
		Comment.text = string.Format("{0}を勧誘しますか？", _user.Label);	
	}

	private void OnClickScoutButton()
	{
		MyGuildsApi.Scout(_user.Id, (Data data) => {
			var obj = Instantiate(ResourceUtil.LoadPrefab("Prefab/Button/GuildHelloButton")) as GameObject;
			var button = obj.gameObject.GetComponent<UIButton>();
			 
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowCustomBtnDialog(string.Format("{0}を勧誘しました。\n[FFA290]※承認され次第、加入が成立します。[-]", _user.Label) , button, true, () => {
            	FavActions.Hello(_user.Id, _user.Label);
            });

			return null;
		});

		// The popup closes right after the request is issued, not inside its callback.
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(this.gameObject);
	}

	private void OnClickCancelButton()
	{
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(this.gameObject);
	}


}
