/*
 * Lets the player choose who fills one guild position, passed in as the "position" parameter. Init
 * draws that position at the top, builds a list of positions that already have members and a list
 * of members who hold no position, then opens on the latter. Tab buttons here only swap visibility
 * and lay the tables out again; the lists are rebuilt only by Init and the two pickers. The two
 * PushFromItem methods open appointment or reappointment confirmation popups.
 * AppointmentButtonPush sends the appointment and, after a confirmation dialog, goes back to the
 * previous page with the position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PositionSelectPage : GuildBasePage
{
    // ==============================
    // Unity member variables.

    // UIScrollView
    [SerializeField] // inspector用
    private UIScrollView scrollView;

    // 確定済みの度数に応じて並び替え可能なソート順
    [SerializeField] // inspector用
    private UITable AppointmentTable;

    // 未確定の度数に応じて並び替え可能なソート順
    [SerializeField] // inspector用
    private UITable NoAppointmentTable;

    //テーブル
    [SerializeField] // inspector用
    private UITable table;

    // ポジションのプレハブ
    [SerializeField] // inspector用
    private GameObject ListItemPositionPrefab;

    // ユーザのプレハブ
    [SerializeField] // inspector用
    private GameObject ListItemUserCtrlPrefab;

    // ポジションのユーザコントローラプレハブ
    [SerializeField] // inspector用
    private GameObject ListItemPositionUserCtrlPrefab;

    // 確定タブ
    [SerializeField] // inspector用
    private GameObject AppointmentButton;

    // 未確定タブ
    [SerializeField] // inspector用
    private GameObject NoAppointmentButton;

    [SerializeField]
    private GameObject noAppointmentLayout;

    [SerializeField]
    private GameObject noNoAppointmentLayout;

    //PickerForAppointment
    [SerializeField] // inspector用
    private UILabel PickerForAppointLabel;

    //PickerForN　oAppointment
    [SerializeField] // inspector用
    private UILabel PickerForNoAppointLabel;

    [SerializeField]
    GameObject appointmentPullDown;

    [SerializeField]
    GameObject noAppointmentPullDown;

    // 確定タブ(丸)
    [SerializeField] // inspector用
    private UISprite AppointmentSelected;

    // 未確定タブ(丸)
    [SerializeField] // inspector用
    private UISprite NoAppointmentSelected;

    // ==============================
    // private member variables

    private GuildPosition selectedPosition;

    #region 初期化

    /// <summary>
    /// 初期化処理。最初に呼ばれる。複数回呼ばれることがある。
    /// </summary>
    /// <returns></returns>
    public override IEnumerator Init(Hashtable param = null)
    {
        //パラメータを取得
        this.selectedPosition = (GuildPosition)param["position"];

        //初期データに反映
        this.InitSelectedPosition();
        // The appointed list starts with the first defined position order, while the member list
        // starts with the AtkDfnSumDesc order.
        this.InitAppointment(PositionSearchOrder.Models.FirstOrDefault());
        this.InitNotAppointment(GuildUserSortOrder.ORDER.AtkDfnSumDesc);
        // Opens on the member tab and rewinds the scroll view only after both lists are built.
        this.ChangeTabNoAppointment();
        scrollView.ResetPosition();
        yield return StartCoroutine(base.Init(param));
    }
    #endregion

    //--------------------
    /// <summary>
    /// 並び替え 確定タブ
    /// </summary>
    public void ChangeTabAppointment()
    {
        // 非表示
        AppointmentTable.gameObject.SetActive(true);
        NoAppointmentTable.gameObject.SetActive(false);

        AppointmentSelected.enabled = true;
        NoAppointmentSelected.enabled = false;

        // All three tables are laid out again because only visibility changed, not the rows.
        AppointmentTable.Reposition();
        NoAppointmentTable.Reposition();
        table.Reposition();
    }

    /// <summary>
    /// 並び替え 未確定タブ
    /// </summary>
    public void ChangeTabNoAppointment()
    {
        // 非表示
        AppointmentTable.gameObject.SetActive(false);
        NoAppointmentTable.gameObject.SetActive(true);

        AppointmentSelected.enabled = false;
        NoAppointmentSelected.enabled = true;

        AppointmentTable.Reposition();
        NoAppointmentTable.Reposition();
        table.Reposition();
    }

    /// <summary>
    /// 選択した階級の表示
    /// </summary>
    private void InitSelectedPosition()
    {
        // Unlike PositionPage, any earlier row is destroyed and a fresh one is added for the
        // current selectedPosition.
        Transform oldItem = this.table.gameObject.transform.Find("02_myPosition");
        if (oldItem != null)
        {
            NGUITools.Destroy(oldItem.gameObject);
        }
        GameObject goitem = NGUITools.AddChild(this.table.gameObject, ListItemPositionPrefab);
        goitem.name = "02_myPosition";
        goitem.GetComponent<ListItemPositionCtrl>().Init(selectedPosition, false);
    }

    /// <summary>
    /// 確定済みの並び替え
    /// </summary>
    /// <param name="sortOrder"></param>
    private void InitAppointment(PositionSearchOrder sortOrder)
    {
        int i;
        int max;
        // 既に表示されているものを一旦削除する
        max = AppointmentTable.gameObject.transform.childCount - 1;
        // Backward walk that destroys only "21_position_" rows. Unlike PositionPage there is no
        // last-order check, so every call rebuilds the list.
        for (i = max; i >= 0; i--)
        {
            string goName = AppointmentTable.gameObject.transform.GetChild(i).gameObject.name;
            if (goName.IndexOf("21_position_") > -1)
            {
                NGUITools.Destroy(AppointmentTable.gameObject.transform.GetChild(i).gameObject);
            }
        }
        // Positions that have a member. Rows use the appoint view state rather than PositionPage's
        // remove state.
        List<GuildPosition> guildPositions = User.Me.Guild.GetSortedGuildPositions(sortOrder).Where(a => a.GuildUser != null).ToList();
        if (guildPositions.Count > 0)
        {
            int index = 0;
            foreach (GuildPosition pos in guildPositions)
            {
                index++;
                GameObject go = NGUITools.AddChild(AppointmentTable.gameObject, ListItemPositionUserCtrlPrefab);
                //　インデックス部はは000
                go.name = "21_position_" + string.Format("{0:000}", index);
                go.GetComponent<ListItemPositionUserCtrl>().Init(pos, pos.GuildUser, ListItemPositionUserCtrl.VIEW_STATE.appoint);
            }
        }
        bool noAppointment = guildPositions.Count == 0;
        noAppointmentLayout.SetActive(noAppointment);
        appointmentPullDown.SetActive(!noAppointment);

        AppointmentTable.Reposition();
        table.Reposition();

        PickerForAppointLabel.text = sortOrder.Label;
    }

    /// <summary>
    /// 未確定の並び替え
    /// </summary>
    /// <param name="sortOrder"></param>
    private void InitNotAppointment(GuildUserSortOrder.ORDER sortOrder)
    {
        int i;
        int max;
        // 既に表示されているものを一旦削除する
        max = NoAppointmentTable.gameObject.transform.childCount - 1;
        for (i = max; i >= 0; i--)
        {
            string goName = NoAppointmentTable.gameObject.transform.GetChild(i).gameObject.name;
            // Member rows are named "user_" plus a padded index, e.g. "user_003", so this match
            // clears them without touching other children.
            if (goName.IndexOf("user_") > -1)
            {
                NGUITools.Destroy(NoAppointmentTable.gameObject.transform.GetChild(i).gameObject);
            }
        }
        // Takes members of the player's joined guild whose GuildPosition is null, then orders them
        // with SortGuildUsers for the given order.
        List<GuildUser> guildUsers = GuildUserSortOrder.SortGuildUsers(User.Me.JoinedGuild().GuildUsers.Where(a => a.GuildPosition == null).ToList(), sortOrder);
        if (guildUsers.Count > 0)
        {
            int index = 0;
            foreach (GuildUser gu in guildUsers)
            {
                index++;
                GameObject go = NGUITools.AddChild(NoAppointmentTable.gameObject, ListItemUserCtrlPrefab);
                //　インデックス部はは000
                go.name = "user_" + string.Format("{0:000}", index);
                go.GetComponent<ListItemUserCtrl>().Init(gu, ListItemUserCtrl.VIEW_STATE.appoint);
            }
        }
        // An empty member list shows the empty layout and hides the sort pull-down.
        bool noAppointment = guildUsers.Count == 0;
        noNoAppointmentLayout.SetActive(noAppointment);
        noAppointmentPullDown.SetActive(!noAppointment);

        NoAppointmentTable.Reposition();
        table.Reposition();

        // The label is looked up by the enum's integer value, so SortOrders must list its entries
        // in enum order. For example, a value of 2 reads the third entry's label.
        PickerForNoAppointLabel.text = GuildUserSortOrder.SortOrders[(int)sortOrder].label;
    }

    //------------------------------------------
    // Picker(一覧表示)
    //------------------------------------------
    public void OnClickPickerForAppoint()
    {
        List<PositionSearchOrder> itemList = PositionSearchOrder.Models.ToList().SortBy(x => x.Id);
        Picker picker = new Picker();
        picker.show(itemList.Select(x => x.Label).ToArray(), (idx) =>
        {
            InitAppointment(itemList[(int)idx]);
        });
    }

    public void OnClickPickerForNoAppoint()
    {
        // Shown in the stored SortOrders order, not sorted by Id as the position picker is. The
        // picked index yields that entry's order value.
        List<GuildUserSortOrder.SortOrder> itemList = GuildUserSortOrder.SortOrders;
        Picker picker = new Picker();
        picker.show(itemList.Select(a => a.label).ToArray(), (idx) =>
        {
            InitNotAppointment(itemList[(int)idx].order);
        });
    }

    //--------------------
    /// <summary>
    /// 任命を促すパネルを表示
    /// </summary>
    /// <param name="gu"></param>
    public void ListAppointmentPushFromItem(GuildUser gu)
    {
        Hashtable param = new Hashtable();
        // The popup gets the target position and the member under the keys "position" and
        // "guildUser".
        param.Add("position", this.selectedPosition);
        param.Add("guildUser", gu);
        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Position/AppointmentConfirmPopup", param);
    }

    //--------------------
    /// <summary>
    /// 再度任命を促すパネルを表示
    /// </summary>
    /// <param name="pos"></param>
    public void ListReAppointmentPushFromItem(GuildUser gu, GuildPosition pos)
    {
        Hashtable param = new Hashtable();
        // Adds the member's current position under "beforePosition", alongside the target
        // position.
        param.Add("beforePosition", pos);
        param.Add("position", this.selectedPosition);
        param.Add("guildUser", gu);
        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Position/ReAppointmentConfirmPopup", param);
    }


    //--------------------
    /// <summary>
    /// 任命ボタンのタップ処理
    /// </summary>
    /// <param name="gu"></param>
    public void AppointmentButtonPush(GuildUser gu)
    {
        // Sends the member's user id with the target position's Id. The first callback handles
        // success; the second sends the player to the guild page on failure.
        MyGuildsApi.AttachPosition(gu.UserId, this.selectedPosition.Id
            , (data) =>
            {
                // After success a dialog is shown, and the page navigates only once the dialog is
                // closed.
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("任命しました。",
                    () =>
                    {
                        this.afterAttachPosition();
                    });
                return null;
            },
            (data, exp) =>
            {
                //画面遷移
                WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GuildPage", PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force, true, true);
                return null;
            });
    }
    //--------------------
    /// <summary>
    /// 任命成功後処理
    /// </summary>
    private void afterAttachPosition()
    {
        Hashtable param = new Hashtable();
        param.Add("position", this.selectedPosition);
        // Goes back with a forced refresh, handing the filled position back under "position".
        WhSingletonMonoBehaviour<PageManager>.Instance.Back(PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force);
    }

    //--------------------
    /// <summary>
    /// ギルド配置図のアイコンを押下
    /// </summary>
    public void OnClickPositionPage()
    {
        // Returns to the previous page with no parameters, unlike the return after an appointment.
        WhSingletonMonoBehaviour<PageManager>.Instance.Back(PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force);
    }

    //--------------------
    /// <summary>
    /// 設定ギルドショップ押下時
    /// </summary>
    public void OnClickGuildShop()
    {
        Hashtable param = new Hashtable();
        // Opens the same guild shop web page as PositionPage does.
        param.Add("UrlString", WhConst.WEB_PAGE_URL_GUILD_SHOP);
        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/WebViewPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force);
    }
}
