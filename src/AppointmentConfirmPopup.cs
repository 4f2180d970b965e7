/*
 * Asks the player to confirm appointing a guild user to a position. Init reads the "guildUser" and
 * "position" entries from the parameter table, fills the question label and spawns a
 * ListItemPositionUserCtrl preview in popup mode. Decide hands the user to the PositionSelectPage
 * in the scene and closes; Cancel only closes.
 */
using System.Collections;
using UnityEngine;

public class AppointmentConfirmPopup : BasePopup {
	public GameObject ListItemPositionUserCtrlPrefab;
	public GameObject PositionUser;
	public UILabel ConfirmLabel;

	private GuildUser gu;
	private GuildPosition pos;

    private bool initialized = false;

    public override void Init(Hashtable param = null) {
        // The guard makes repeat Init calls do nothing, so the preview item is spawned only once.
        if (this.initialized) { return; }
        this.initialized = true;

		GuildUser gu = param["guildUser"] as GuildUser;
		this.gu = gu;
		GuildPosition pos = param["position"] as GuildPosition;
		this.pos =pos;
		
		ConfirmLabel.text = string.Format("{0}を{1}に任命しますか？"
			, gu.Label
			, this.pos.Position.Label);

		GameObject item = NGUITools.AddChild( PositionUser, ListItemPositionUserCtrlPrefab );
		item.name = "ItemPosition";
		item.GetComponent<ListItemPositionUserCtrl>().Init( pos, gu, ListItemPositionUserCtrl.VIEW_STATE.popup );
		// The spawned preview is moved onto this popup's layer. ChangeLayer visits the children of
		// the transform it is given and recurses through every depth below them.
		ChangeLayer(item.transform, gameObject.layer);

        base.Init();
    }
	
	private void ChangeLayer(Transform tf, int layer)
	{
		// レイヤーの変更
		foreach(Transform item in tf)
		{
			if(item.gameObject.layer != layer)
				item.gameObject.layer = layer;
			
			// 再帰
			if(item.childCount > 0)
				this.ChangeLayer(item, layer);
		}
	}
	
	
	public void OnClickCancel() {
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup( gameObject );
	}
	
	
	public void OnClickDecide() {
		PositionSelectPage page = FindObjectOfType<PositionSelectPage>().GetComponent<PositionSelectPage>();
		// The user is reported to the page before DestroyPopup runs, so the page acts while this
		// popup still exists.
		page.AppointmentButtonPush(gu);
		
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup( gameObject );
	}
}
