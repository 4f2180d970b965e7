/// <summary>
/// Re appointment confirm popup.
/// </summary>
using System.Collections;
using UnityEngine;

public class ReAppointmentConfirmPopup : BasePopup 
{
	[SerializeField]
	private GameObject ListItemPositionUserCtrlPrefab;
	[SerializeField]
	private GameObject ListItemPositionPrefab;
    [SerializeField]
    private UILabel ConfirmLabel;
    [SerializeField]
    private GameObject UserAfter;
    [SerializeField]
    private GameObject UserBefore;
    private GuildPosition _BeforePos;
    private GuildPosition _AfterPos;

    private GuildUser guildUser;
    private bool initialized = false;

    /// <summary>
    /// 初期化.
    /// </summary>
    public override void Init(Hashtable param = null)
    {
		// This guard makes any repeated Init call a no-op, so the preview rows are built only
		// once.
		if (initialized)
        {
            return;
        }
		initialized = true;

        // The guildUser and position entries are dereferenced below, so both must be present. The
        // beforePosition entry is only handed on to the user row.
        this.guildUser = (param["guildUser"] as GuildUser);
        var position = param["position"] as GuildPosition;
        var beforePosition = param["beforePosition"] as GuildPosition;

        ConfirmLabel.text = string.Format("{0}を{1}に任命しますか？",guildUser.Label,position.Position.Label);
        // The left row shows the user in their current seat through the user-row prefab; the right
        // row shows only the target seat.
        var position1 = NGUITools.AddChild(this.UserBefore, this.ListItemPositionUserCtrlPrefab);
        position1.name = "11ListItemPositionSelect";
        // Puts every descendant of the new row on the popup's own layer, so no prefab child keeps
        // a different layer.
        this.ChangeLayer(position1.transform, this.gameObject.layer);
        position1.GetComponent<ListItemPositionUserCtrl>().Init(beforePosition, guildUser, ListItemPositionUserCtrl.VIEW_STATE.popup);

        var position2 = NGUITools.AddChild(this.UserAfter, this.ListItemPositionPrefab);
        position2.name = "13ListItemPositionSelect";
        this.ChangeLayer(position2.transform, this.gameObject.layer);
        position2.GetComponent<ListItemPositionCtrl>().Init(position, false);
        base.Init();
    }

    /// <summary>
    /// Recursively sets the layer of all descendants of tf, depth first; tf itself is left
    /// unchanged.
    /// </summary>
    private void ChangeLayer(Transform tf, int layer)
    {
        foreach (Transform c in tf)
        {
            if (c.gameObject.layer != layer)
            {
                c.gameObject.layer = layer;
            }
            if (c.childCount > 0)
            {
                this.ChangeLayer(c, layer);
            }
        }
    }

    /// <summary>
    /// ボタン　キャンセル処理.
    /// </summary>
    public void OnClickCancel()
    {
        PopupManager.Instance.DestroyPopup(this.gameObject);
    }

    /// <summary>
    /// ボタン　確定処理.
    /// </summary>
    public void OnClickDecide()
    {
        // Hands the user to the first active PositionSelectPage found in the scene. The popup is
        // then destroyed whatever that call does.
        var Page = GameObject.FindObjectOfType<PositionSelectPage>().GetComponent<PositionSelectPage>() as PositionSelectPage;
        Page.AppointmentButtonPush(guildUser);
        PopupManager.Instance.DestroyPopup(this.gameObject);
    }
}
