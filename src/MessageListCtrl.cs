/*
 * Shows a profile's messages by rebuilding NGUI rows from an in-memory list, then sizing the
 * background, the widget and the footer by each row's height. Init must run first, because it
 * saves the default heights and footer Y that every redraw starts from. More pages come from
 * UsersApi and are merged by Id. Deletion asks for confirmation and calls the API before removing
 * the row and its cached height. After each remote change the list is redrawn and the owner's
 * callback runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class MessageListCtrl : MonoBehaviour {

    /// <summary>
    /// Together with MESSAGE_PAGE_NUM this caps loading at 5 times 3, or 15 messages; DispFooter
    /// hides the more button once the list reaches that count.
    /// </summary>
    const int MAX_COMMENT_PAGE_NUM = 3;

    const int MESSAGE_PAGE_NUM = 5;

    public UITable MessageTable;

    public UISprite MessageTableBgSprite;

    public GameObject MessagePrefav;

    public UIWidget MessageListCtrlWidget;

    public UIWidget NoMessagesWidget;

    [Header("Footer")]
    public GameObject FooterPanel;

    public UIButton MoreShowButton;

    //表示ユーザー
    User _showUser;

    //表示者
    User _viewUser;

    //表示中のメッセージ
    List<UserMessage> _viewMessageList = new List<UserMessage>();

    //表示中のメッセージ毎のコントロールの縦サイズ
    Dictionary<int, int> _viewingMessageControlHeightSet = new Dictionary<int, int>();

    int _viewingMaxPage = 0;

    //コールバック
    Action _listUpdatedActionCallback;

    //リスト高さ
    int TableHeight
    {
        get { return _viewingMessageControlHeightSet.SumSafe(x => x.Value); }
    }

    //次のページ
    int NextPage
    {
        // The next page is derived from how many messages are held: 7 messages give 7 / 5 + 1 = 2,
        // and 10 give 3.
        get { return (_viewMessageList.Count / MESSAGE_PAGE_NUM) + 1; }
    }

    //自分のページを表示中か？
    public bool IsOwnView
    {
        get
        {
            return _showUser.Id == _viewUser.Id;
        }
    }

    float _defaultFooterPanelY = 0;

    int _defaultMessageTableBGHeight;

    int _defaultMessageCtrlHeight;

    public void Init(User showUser, User viewUser, List<UserMessage> messages, Action listUpdatedActionCallback)
    {
        //表示対象のプロフィールユーザー設定
        _showUser = showUser;

        //表示者のユーザー設定
        _viewUser = viewUser;

        //メッセージを格納
        _viewMessageList.AddRange(messages);
        
        //更新イベント通知用
        _listUpdatedActionCallback = listUpdatedActionCallback;

        //コントロールサイズ保持
        _defaultMessageCtrlHeight = MessageListCtrlWidget.height;

        //フッターのY座標格納
        _defaultFooterPanelY = FooterPanel.transform.localPosition.y;

        //メッセージテーブルのBGの高さ保持
        _defaultMessageTableBGHeight = MessageTableBgSprite.height;

        //表示更新
        DispControl();
    }

    /// <summary>
    /// The API reply arrives in the callback, so the list, the redraw and the owner's callback are
    /// all updated asynchronously.
    /// </summary>
    void UpdateList(int page)
    {
        UsersApi.UserMessages(
            page, _showUser.Id,
            delegate(Data data)
            {
                List<UserMessage> items = data["user_messages"].As<Pager<UserMessage>>().List;

                // An empty page only shows a dialog and returns, so neither the display nor the
                // owner's callback is touched.
                if (items.Count == 0)
                {
                    WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("あいさつ履歴はありません。", null);
                    return null;
                }
                
                // Only Ids not already shown are added, and the result is re-sorted newest Id
                // first; shown {9, 8} plus page {8, 7} gives mergeIds {7} and the list {9, 8, 7}.
                var mergeIds = items.Select(x => x.Id).Except(_viewMessageList.Select(x => x.Id)).ToArray();
                _viewMessageList = _viewMessageList.Concat(items.Where(x => mergeIds.Contains(x.Id)))
                                        .OrderByDescending(x => x.Id)
                                        .ToList();
                DispControl();
                _listUpdatedActionCallback();
                return null;
            });
    }

    public void UpdateListDisp(int page = 1)
    {
        UpdateList(page);
    }


    //表示更新
    void DispControl()
    {
        //リスト再セット
        DispList();
        //フッター表示制御
        DispFooter();
    }

    //リスト表示
    void DispList()
    {
        //子要素全削除
        foreach(var transform in MessageTable.gameObject.transform.GetChildren())
        {
            //NoMessagesWidget以外を削除。
            if(transform.name != NoMessagesWidget.name)
            {
                // NoMessagesWidget lives under the table too, so it is matched by name and kept
                // while every other row is destroyed.
                NGUITools.Destroy(transform.gameObject);
            }
        }

        //各コメント縦幅は初期値戻す
        MessageTableBgSprite.height = _defaultMessageTableBGHeight;
        // Restoring the saved heights first keeps the per-row additions below from piling up
        // across redraws.
        MessageListCtrlWidget.height = _defaultMessageCtrlHeight;

        //コメント毎高さキャッシュをクリア
        _viewingMessageControlHeightSet.Clear();

        foreach (var item in _viewMessageList)
        {
            //メッセージ項目作成
            var message = NGUITools.AddChild(MessageTable.gameObject, MessagePrefav);
            // Subtracting from long.MaxValue makes larger Ids give smaller zero-padded numbers, so
            // names ascend as Ids descend; Id 1 gives 9223372036854775806 padded to 24 digits.
            // RemoveMessage rebuilds the same name to find the row.
            message.name = string.Format("01_Comment_{0:000000000000000000000000}", (long.MaxValue - item.Id));

            //削除ボタン表示
            var isShowDelete = _showUser.Id == _viewUser.Id || item.FromUserId == _viewUser.Id;

            //BGの表示サイズの高さを随時変えいきます。
            var ctrl = message.GetComponent<MessageListItemCtrl>();
            ctrl.Init(item, isShowDelete, OnMessageDelete);
            var height = ctrl.GetHeight();
            
            MessageTableBgSprite.height += height;
            MessageListCtrlWidget.height += height;

            _viewingMessageControlHeightSet[item.Id] = height;
        }

        //メッセージない
        var isNotExistMessage = _viewMessageList.Count == 0;
        //メッセージなし表示
        NoMessagesWidget.gameObject.SetActive(isNotExistMessage);
        if (isNotExistMessage)
        {
            // When the list is empty, the background grows by the NoMessagesWidget height instead
            // of by row heights.
            MessageTableBgSprite.height = MessageTableBgSprite.height + NoMessagesWidget.height;
        }

        //再配列
        TableReposition();
    }

    //フッター表示制御
    void DispFooter()
    {
        //15件以上は更に読み込ませない
        if (_viewMessageList.Count >= (MESSAGE_PAGE_NUM * MAX_COMMENT_PAGE_NUM))
        {
            MoreShowButton.gameObject.SetActive(false);
        }
        else
        {
            MoreShowButton.gameObject.SetActive(true);

            //リストが空ならNoMessagesの高さを使う
            var tableHeight = _viewMessageList.Count != 0 ? TableHeight : NoMessagesWidget.height;
                
            //フッターの表示位置をリスト表示幅分下げておく。
            FooterPanel.transform.SetLocalY(_defaultFooterPanelY - tableHeight);
        }
    }

    //テーブル再設定
    void TableReposition()
    {
        MessageTable.Reposition();
    }

    //メッセージ削除
    void RemoveMessage(UserMessage message)
    {
        var item = MessageTable.transform.FindChild(string.Format("01_Comment_{0:000000000000000000000000}", (long.MaxValue - message.Id)));
        //メッセージ項目削除
        if(item != null)
        {
            //非アクティブにしてから破棄
            item.gameObject.SetActive(false);
        
            //お掃除
            NGUITools.Destroy(item.gameObject);
        }

        // The height must already be cached by DispList; the dictionary indexer throws if the Id
        // is missing.
        var beforeCtrlHeight = _viewingMessageControlHeightSet[message.Id];
        MessageTableBgSprite.height -= beforeCtrlHeight;
        MessageListCtrlWidget.height -= beforeCtrlHeight;

        // 表示しているメッセージ達とコントロールの縦幅を更新
        _viewMessageList.Remove(message);
        _viewingMessageControlHeightSet.Remove(message.Id);
    }


    public void OnMessageDelete(UserMessage message)
    {
        // Nothing is sent until the user confirms; passing null for the other action means
        // cancelling does nothing.
        WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(
            "このメッセージを削除しますか？",
            delegate
            {
                // The delete request carries the viewer's Id, not the profile owner's.
                var userId = _viewUser.Id;
                var messageIds = new List<int>(); messageIds.Add(message.Id);
                UsersApi.DestroyMessages(
                    userId, messageIds,
                    delegate(Data data)
                    {
                        // A server message is shown, but the row is removed whether or not one is
                        // present.
                        if(ApiCommon.HasMessage(data)) {
                            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(ApiCommon.Messages(data)[0], null);
                        }

                        RemoveMessage(message);

                        // Rebuilds every remaining row from the updated list, which also resets
                        // the heights adjusted in RemoveMessage.
                        DispControl();
                        _listUpdatedActionCallback();
                        return null;

                    });
                return;
            }, 
           null);  
    }

    public void OnShowMore()
    {
        // A tap on a disabled button is ignored, so no request is sent.
        if (MoreShowButton.state == UIButtonColor.State.Disabled) return;
        UpdateList(NextPage);
    }
}
