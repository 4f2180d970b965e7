/*
 * Shows the player's blocked users as a sortable list with unblock actions. BeforeInit fetches the
 * block list from the server and passes it through param under "myBlocks". Init copies that list
 * into _blockedUsers and into the base class's users list. DispItems sorts users by the chosen
 * order, then rebuilds the rows through OnGetUsers, which creates each row via CreateChild.
 * Unblocking goes through a confirmation popup and then RemoveBlock, which rebuilds users from
 * _blockedUsers and refreshes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UniLinq;

public class BlockListPage : BaseUserListPage {

    public UILabel FriendOrderLable;
    /// <summary>
    /// Initial sort order; it also selects the header text shown in FriendOrderLable.
    /// </summary>
    private BlockOrderType _blockOrderType = BlockOrderType.BlockAtAsc;

    /// <summary>
    /// Master copy that carries BlockedAt; users holds the same objects typed as User, so
    /// block-time sorts must read from here.
    /// </summary>
    private List<BlockUser> _blockedUsers = new List<BlockUser> ();

    public BlockListPage() {
    }

    public enum BlockOrderType {
        LoginAtDesc,
        LoginAtAsc,
        BlockAtDesc,
        BlockAtAsc
    }
    
    private static Dictionary<BlockOrderType, string> ORDER_DISP_SET = new Dictionary<BlockOrderType, string> {
        {BlockOrderType.LoginAtDesc, "最終ログイン新しい順"},
        {BlockOrderType.LoginAtAsc, "最終ログイン古い順"},
        {BlockOrderType.BlockAtDesc, "ブロックが新しい順"},
        {BlockOrderType.BlockAtAsc, "ブロックが古い順"},
    };

    private class BlockUser: User {
        public DateTime BlockedAt { get; set; }
    }


    public override IEnumerator BeforeInit(Hashtable param)
    {
        var myBlocksRes = UsersApi.MyBlocks();
        yield return myBlocksRes.Wait;
        var data = myBlocksRes.Value;
        if (ApiCommon.HasError(data)) {
            // Yields false so the caller can tell the fetch failed; param then lacks "myBlocks"
            // and Init falls back to an empty list.
            yield return false;
            yield break;
        }
        var ret = data["my_blocks"].As<List<BlockUser>>();
        param ["myBlocks"] = ret;
        yield return true;
    }

    public override IEnumerator Init(Hashtable param)
    {
        _blockedUsers = param.GetValueOrDefault("myBlocks", new List<BlockUser>());
        this.users = (from x in _blockedUsers
                         select (User)x).ToList();
        return base.Init(param);
    }

    public override void Refresh()
    {
        UpdateBlockUserNum();
        DispItems();
    }
    
    public void UpdateBlockUserNum()
    {
        userSumLabel.text = users.Count.ToString();
        userSumMaxLabel.text = "/" + GlobalSetting.instance.MaxFav.ToString();
        // The empty-state label shows only when no blocked users remain.
        noUserLabel.gameObject.SetActive (users.Count == 0);
        noUserLabel.text = "ブロックしていません。";
    }


    private void DispItems() {
        switch (_blockOrderType) {
        case BlockOrderType.LoginAtDesc:
            // The login-time orders reorder the current users list in place of rebuilding it from
            // _blockedUsers; ties break by Id.
            users = users.OrderByDescending(x => x.LoginAt).ThenBy(x => x.Id).ToList();
            break;
        case BlockOrderType.LoginAtAsc:
            users = users.OrderBy(x => x.LoginAt).ThenBy(x => x.Id).ToList();
            break;
        case BlockOrderType.BlockAtDesc:
            // Smallest elapsed time comes first, so the newest block is first: a user blocked 60 s
            // ago sorts before one blocked 3600 s ago.
            users = _blockedUsers.OrderBy(x => (Times.Now - x.BlockedAt).TotalSeconds).ThenBy(x => x.Id).Cast<User>().ToList();
            break;
        case BlockOrderType.BlockAtAsc:
            users = _blockedUsers.OrderByDescending(x => (Times.Now - x.BlockedAt).TotalSeconds).ThenBy(x => x.Id).Cast<User>().ToList();
            break;
        default:
            break;
        }
        FriendOrderLable.text = ORDER_DISP_SET [_blockOrderType];
        OnGetUsers();
        TableReposition();
    }

    private void TableReposition() {
        userTable.Reposition();
    }



    protected override GameObject CreateChild(User user)
    {
        var obj = NGUITools.AddChild(userTable.gameObject, userListItemPrefab);
        obj.GetComponent<BlockListItemCtrl>().Init(user, OnRemoveBlock);

        return obj;
    }

    public void OnRemoveBlock(User user)
    {
        FavActions.ShowRemoveBlockPopup(user, RemoveBlock);
    }

    public void RemoveBlock(User user)
    {
        // The cast holds because every entry in users came from _blockedUsers; Refresh then
        // reapplies the current sort order.
        _blockedUsers.Remove((BlockUser)user);
        users = (from x in _blockedUsers
                     select (User)x).ToList();
        Refresh();
    }


    public void OnHelpBlockList()
    {
    }


    public void OnSort() {
        string[] ary = ORDER_DISP_SET.Values.Cast<string>().ToArray();
        Picker picker = new Picker ();
        picker.show (ary, delegate(long idx) {
            // The picker index is cast straight to BlockOrderType, so label position i must match
            // enum value i (LoginAtDesc = 0 through BlockAtAsc = 3).
            _blockOrderType = (BlockOrderType)idx;
            DispItems();
        });
    }
}
