/*
 * Confirmation popup for passing the guild master role to a member. It builds that member's list
 * row and a question that names them. Init runs once per instance, and repeat calls return early.
 */
using UnityEngine;
using System.Collections;
public class ChangeGuildMasterPopup : BasePopup {

	private GuildUser gu;
	[SerializeField] private UILabel ConfirmLabel;
	[SerializeField] private GameObject listItemMemberCtrlPrefab;
	[SerializeField] private GameObject userRoot;
	private bool initialized;

	public override void Init (Hashtable param = null)
	{
		if (initialized) {
			return;
		}
		initialized = true;
		// The member comes only from the "GuildUser" key. If it is missing, gu stays unset when
		// DispView runs.
		if(param != null && param["GuildUser"] != null) {
			gu = param["GuildUser"] as GuildUser;
		}
		DispView ();
		base.Init (null);
	}

	private void DispView(){
		var memberCtrl = NGUITools.AddChild(userRoot, listItemMemberCtrlPrefab);
		var ctrl = memberCtrl.GetComponent<ListItemMemberCtrl> ();
		ctrl.Init (gu,User.Me.IsJoinLocked(),ListItemMemberCtrl.DISPLAY_TYPE.MasterChangePopup);
		ConfirmLabel.text = string.Format("{0}にマスターを引き継ぎますか？",gu.Label);
	}

	public void OnClickCancelButton()
	{
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup (this.gameObject);
	}


}
