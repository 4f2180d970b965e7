/// <summary>
/// RemoveConfirmPopupコンポーネント
/// </summary>
using System.Collections;
using UnityEngine;

public class RemoveConfirmPopup : BasePopup 
{
	public GameObject ListItemPositionUserCtrlPrefab;
    public GameObject User;
	public UILabel ConfirmLabel;

    /// <summary>
    /// These are kept from Init so that OnClickDecide can send the user id and seat id.
    /// </summary>
    private GuildUser gu;
    private GuildPosition pos;
    private bool initialized = false;

    /// <summary>
    /// 初期化.
    /// </summary>
    public override void Init(Hashtable param = null)
    {
		// Repeated Init calls return here, so only one preview row is ever added.
		if (initialized)
        {
            return;
        }
		initialized = true;

        GuildUser guildUser = param["guildUser"] as GuildUser;
        gu = guildUser;
        GuildPosition position = param["position"] as GuildPosition;
        pos = position;
        // Only the user's label appears in the prompt; the seat is shown by the row built below.
        ConfirmLabel.text = string.Format("{0}を解任しますか？", guildUser.Label);
        var position1 = NGUITools.AddChild(this.User, this.ListItemPositionUserCtrlPrefab);
        position1.name = "11ListItemPositionSelect";
        this.ChangeLayer(position1.transform, this.gameObject.layer);
        position1.GetComponent<ListItemPositionUserCtrl>().Init(pos, guildUser, ListItemPositionUserCtrl.VIEW_STATE.popup);
        base.Init();
    }
    /// <summary>
    /// Recursively puts every descendant of tf on the given layer, leaving tf itself as it is.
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
    /// キャンセルボタン処理.
    /// </summary>
    public void OnClickCancel()
    {
        PopupManager.Instance.DestroyPopup(this.gameObject);

    }

    /// <summary>
    /// 確定ボタン　処理.
    /// </summary>
    public void OnClickDecide()
    {
        // Sends the detach request. The first lambda handles a reply and the second a failed
        // request, and both return null.
        MyGuildsApi.DetachPosition(gu.UserId, pos.Id,
        //通信処理
        (Data) =>
        {
			// A reply with messages shows the first one, and pressing OK goes back to the position
			// page with a forced refresh. A reply without messages does nothing here.
			if(ApiCommon.HasMessage(Data))
			{
				WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(ApiCommon.Messages(Data)[0],
                () =>// OKを押した時の処理
					{
                        //ギルト席一覧に戻る
					    WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/PositionPage", PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force, false, true);
                        
					});//ダイアログ表示
			}
            return null;
        }
        ,
        //通信失敗
        (Data, e) =>
        {
            // On failure the user is sent back to the guild page with a forced refresh instead.
            WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GuildPage", PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force, true, true);
            return null;
        }
		);

		// Destroys the popup as soon as the request is issued, without waiting for either
		// callback.
		PopupManager.Instance.DestroyPopup(this.gameObject);
    }
}
