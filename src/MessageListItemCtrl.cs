/*
 * One row of the message list. Init fills the labels, starts loading the sender's leader card
 * image, and sizes the row for its text and for whether a delete button shows; MessageListCtrl
 * reads GetHeight after Init to lay out the table. A delete tap is forwarded to the callback given
 * at Init, and a row tap opens the sender's profile unless the sender is the current user.
 */
using UnityEngine;
using System;

public class MessageListItemCtrl : MonoBehaviour {

    public UILabel NameLabel;

    public UILabel TimeLabel;

    public UILabel MessageLabel;

    public UISprite MessageBGSprite;

    public UITexture UserIconTexture;

    public UIWidget HeightWidget;

    public GameObject ButtonsPanel;

    public UIWidget DeleteButtonWidget;

    Action<UserMessage> _onDeleteMeeeageAction;

    UserMessage _message;

    public bool IsShowDeleteButton { get; protected set; }

    public void Init(UserMessage message, bool showDelete, Action<UserMessage> onDeleteMessageAction)
    {
        //中身のメッセージ
        _message = message;
        IsShowDeleteButton = showDelete;
        _onDeleteMeeeageAction = onDeleteMessageAction;

        //メッセージを送ってきたユーザー
        var fromUser = message.FromUser;
        NameLabel.text = fromUser.Label;

        TimeLabel.text = message.AtTime.ToShortGameTimeString(message.IsTodayMessage);

        MessageLabel.text = message.Text;

        //リーダーカード画像
        if (fromUser.LeaderCard == null) Debug.LogWarning(string.Format("リーダーカード情報が取得できない。leader_card_id=[{0}]", fromUser.LeaderCardId));
        else StartCoroutine(ImageDownloadManager.Instance.LoadTexture(fromUser.LeaderCard, CARD_PING_TYPE.FaceUp, UserIconTexture));

        //書いてある文章の増加分だけ縦幅を大きくする。
        var addHeight = WhCommon.CalcAddTextHeight(MessageLabel, MessageLabel.text, 1);

        //削除ボタンが表示されるのか調べてある
        if(!IsShowDeleteButton)
        {
            // Without a delete button the row shrinks by the button height plus a 10 unit gap, so
            // GetHeight reports the smaller size.
            HeightWidget.height -= (DeleteButtonWidget.height + 10);
        } else
        {
            //文章の増加分だけボタンを下げる
            ButtonsPanel.transform.SetLocalY(ButtonsPanel.transform.localPosition.y - addHeight);
        }
        ButtonsPanel.SetActive(IsShowDeleteButton);
            
        //文章によって背景の大きさも変える。
        MessageBGSprite.height += addHeight;
        HeightWidget.height += addHeight;
    }


    public void OnMessageDelete()
    {
        if (_onDeleteMeeeageAction != null)
        {
            _onDeleteMeeeageAction(_message);
        }
    }

    //プロフィール見られるユーザーのページに遷移
    public void OnMoveProfle()
    {
        var isMe = _message.FromUserId == User.Me.Id;
        //もし自分だったらプロフィール見に行かなくっていいんだよ。
        if (isMe) return;

        var data = new System.Collections.Hashtable();
        data["user_id"] = _message.FromUser.Id;
        // The sender's Id goes to the profile page under "user_id", and the page is force
        // refreshed.
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/ProfilePage",
            data, PageManager.REFRESH_TYPE.Force, false, true);
    }

    //コントロール縦幅
    public int GetHeight()
    {
        // Valid only after Init, since Init changes this height for the text length and the
        // button.
        return HeightWidget.height;
    }
}
