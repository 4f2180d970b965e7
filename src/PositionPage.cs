/*
 * Lists a guild's rank positions in two tabs: positions that have a member appointed, and
 * positions still vacant, each with its own sort-order picker. BeforeInit reloads game data first
 * and switches to the guild page in the home scene on failure. Init shows the player's own
 * position row, picks the tab from an optional "tab" parameter and builds that tab's rows. Each
 * list is rebuilt only when its sort order differs from the last one used for it. A second
 * AfterInit call on the same instance reopens this page with a forced refresh, carrying the
 * current tab over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;

public class PositionPage : GuildBasePage
{
    // ==============================
    // Unity member variables.

    // 確定済みの度数に応じて並び替え可能なソート順
    [SerializeField] // inspector用
    private UITable AppointmentTable;

    // 未確定の度数に応じて並び替え可能なソート順
    [SerializeField] // inspector用
    private UITable NoAppointmentTable;

    // UIScrollView
    [SerializeField] // inspector用
    private UIScrollView scrollView;

    //PickerForAppointment
    [SerializeField] // inspector用
    private UILabel PickerForAppointLabel;

    //PickerForN　oAppointment
    [SerializeField] // inspector用
    private UILabel PickerForNoAppointLabel;

    //テーブル
    [SerializeField] // inspector用
    private UITable table;

    // ポジションのプレハブ
    [SerializeField] // inspector用
    private GameObject ListItemPositionPrefab;

    // ポジションのユーザコントローラプレハブ
    [SerializeField] // inspector用
    private GameObject ListItemPositionUserCtrlPrefab;

    // 確定タブ
    [SerializeField] // inspector用
    public GameObject AppointmentButton;

    // 未確定タブ
    [SerializeField] // inspector用
    public GameObject NoAppointmentButton;

    // 確定タブ(丸)
    [SerializeField] // inspector用
    public UISprite AppointmentSelected;

    // 未確定タブ(丸)
    [SerializeField] // inspector用
    public UISprite NoAppointmentSelected;

    [SerializeField]
    GameObject appointmentPullDown;

    [SerializeField]
    GameObject noAppointmentPullDown;

    [SerializeField]
    GameObject noAppointmentLayout;

    [SerializeField]
    GameObject noNoAppointmentLayout;

    // ==============================
    // private member variables
    enum TAB
    {
        Appointment,
        NotAppointment
    }
    /// <summary>
    /// Tab currently shown. It is set at the end of each tab switch and written back as the "tab"
    /// parameter when AfterInit reopens the page.
    /// </summary>
    private TAB tab;
    private UIAtlas positionAtlas;
    Guild _joinedGuild;
    /// <summary>
    /// False until the first AfterInit completes. From then on, AfterInit reopens the page.
    /// </summary>
    bool initialized;

    /// <summary>
    /// Last order each list was built with. It is compared on entry, so picking the same order
    /// twice, or switching back to a tab, leaves the existing rows in place.
    /// </summary>
    private PositionSearchOrder lastAppointSortOrder;
    private PositionSearchOrder lastNotAppointSortOrder;
    //
    // private member functions
    //

    //------------------------------------------
    /// <summary>
    /// ページ初期化前処理
    /// </summary>
    public override IEnumerator BeforeInit(Hashtable param)
    {
        //最新のデータを取得する
        Coroutine<Data> coroutine = WhSingletonMonoBehaviour<DataManager>.Instance.RequestReloadData();
        yield return coroutine.Wait;
        if (ApiCommon.HasError(coroutine.Value))
        {
            // On reload failure, waits on the switch to the home scene's guild page before
            // reporting failure.
            yield return WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/GuildPage", null, PageManager.REFRESH_TYPE.Force, true, true);
            yield return false;             //初期化失敗
            yield break;
        }
        yield return true;          //初期化成功
    }

    /// <summary>
    /// 初期化処理。最初に呼ばれる。複数回呼ばれることがある。
    /// </summary>
    /// <returns></returns>
    public override IEnumerator Init(Hashtable param = null)
    {
        _joinedGuild = User.Me.JoinedGuild();
        // Adds or reuses the player's own rank row with the name "02_myPosition", which the clear loops
        // never remove because they match only "21_position_".
        InitMySelf();

        tab = TAB.Appointment;

        if (param != null && param.Contains("tab"))
        {
            // The stored value is unboxed to TAB, matching what AfterInit writes under the same
            // key.
            tab = (TAB)param["tab"];
        }

        if (tab == TAB.Appointment)
        {
            this.ChangeTabAppointment();
        }
        else
        {
            this.ChangeTabNoAppointment();
        }

        yield return StartCoroutine(base.Init(param));
    }

    /// <summary>
    /// 後初期化処理。
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public override IEnumerator AfterInit(Hashtable param)
    {
        yield return StartCoroutine(base.AfterInit(param));

        // On the first pass only the flag is set. On a later pass the page navigates to itself
        // with the current tab, e.g. staying on the vacant list if NotAppointment was showing.
        if (this.initialized)
        {
            Hashtable _param = new Hashtable();
            _param["tab"] = this.tab;
            WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/PositionPage", PageManager.ANIME.Black, _param, PageManager.REFRESH_TYPE.Force);
        }
        initialized = true;
    }


    /// <summary>
    /// 確定タブにチェンジ
    /// </summary>
    public void ChangeTabAppointment()
    {
        // 非表示
        AppointmentTable.gameObject.SetActive(true);
        NoAppointmentTable.gameObject.SetActive(false);

        AppointmentSelected.enabled = true;
        NoAppointmentSelected.enabled = false;

        // Rebuilds with the first defined order. If that order was the last one used, the existing
        // rows are kept.
        InitAppointment(PositionSearchOrder.Models.FirstOrDefault());
        // Lays out the outer table and rewinds the scroll view once the newly shown list is in
        // place.
        this.table.Reposition();
        scrollView.ResetPosition();

        this.tab = TAB.Appointment;
    }

    /// <summary>
    /// 未確定タブにチェンジ
    /// </summary>
    public void ChangeTabNoAppointment()
    {
        // 非表示
        AppointmentTable.gameObject.SetActive(false);
        NoAppointmentTable.gameObject.SetActive(true);

        AppointmentSelected.enabled = false;
        NoAppointmentSelected.enabled = true;

        InitNotAppointment(PositionSearchOrder.Models.FirstOrDefault());
        this.table.Reposition();
        scrollView.ResetPosition();

        this.tab = TAB.NotAppointment;
    }

    /// <summary>
    /// 自分の階級の表示
    /// </summary>
    private void InitMySelf()
    {
        Transform mine = this.table.transform.Find("02_myPosition");
        GameObject goitem = mine != null ? mine.gameObject : NGUITools.AddChild(this.table.gameObject, ListItemPositionPrefab);
        goitem.name = "02_myPosition";
        goitem.GetComponent<ListItemPositionCtrl>().Init(User.Me.GuildUser.GuildPosition, false);
    }

    /// <summary>
    /// 確定済みの並び替え
    /// </summary>
    /// <param name="sortOrder"></param>
    private void InitAppointment(PositionSearchOrder sortOrder)
    {
        // Equality is checked before anything is destroyed, so a repeated order leaves both the
        // rows and the picker label untouched.
        if (this.lastAppointSortOrder == sortOrder)
        {
            return;
        }
        this.lastAppointSortOrder = sortOrder;
        int i;
        int max;
        // 既に表示されているものを一旦削除する
        max = AppointmentTable.gameObject.transform.childCount - 1;
        // Walks children from last to first and destroys only rows whose name contains
        // "21_position_", so other children of the table survive a rebuild.
        for (i = max; i >= 0; i--)
        {
            string goName = AppointmentTable.gameObject.transform.GetChild(i).gameObject.name;
            if (goName.IndexOf("21_position_") > -1)
            {
                NGUITools.Destroy(AppointmentTable.gameObject.transform.GetChild(i).gameObject);
            }
        }
        // Keeps only positions that currently have a member, in the order GetSortedGuildPositions
        // returns for the chosen sort.
        List<GuildPosition> guildPositions = User.Me.Guild.GetSortedGuildPositions(sortOrder).Where(a => a.GuildUser != null).ToList();
        int index = 0;
        foreach (GuildPosition pos in guildPositions)
        {
            index++;
            GameObject go = NGUITools.AddChild(AppointmentTable.gameObject, ListItemPositionUserCtrlPrefab);
            //　インデックス部はは000
            go.name = "21_position_" + string.Format("{0:000}", index);
            // Each appointed row carries both the position and its member, in the remove view
            // state.
            go.GetComponent<ListItemPositionUserCtrl>().Init(pos, pos.GuildUser, ListItemPositionUserCtrl.VIEW_STATE.remove);
        }

        // With no appointed positions, the empty-state layout replaces the sort pull-down.
        // Otherwise the pull-down shows and the empty layout hides.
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
    private void InitNotAppointment(PositionSearchOrder sortOrder)
    {
        if (this.lastNotAppointSortOrder == sortOrder)
        {
            return;
        }
        this.lastNotAppointSortOrder = sortOrder;
        int i;
        int max;
        // 既に表示されているものを一旦削除する
        max = NoAppointmentTable.gameObject.transform.childCount - 1;
        for (i = max; i >= 0; i--)
        {
            string goName = NoAppointmentTable.gameObject.transform.GetChild(i).gameObject.name;
            if (goName.IndexOf("21_position_") > -1)
            {
                NGUITools.Destroy(NoAppointmentTable.gameObject.transform.GetChild(i).gameObject);
            }
        }
        // Inverse of the InitAppointment filter: positions with no member, drawn with the plain
        // position row rather than the member row.
        List<GuildPosition> guildPositions = User.Me.Guild.GetSortedGuildPositions(sortOrder).Where(a => a.GuildUser == null).ToList();
        int index = 0;
        foreach (GuildPosition pos in guildPositions)
        {
            index++;
            GameObject go = NGUITools.AddChild(NoAppointmentTable.gameObject, ListItemPositionPrefab);
            //　インデックス部はは000
            go.name = "21_position_" + string.Format("{0:000}", index);
            go.GetComponent<ListItemPositionCtrl>().Init(pos, true);
        }

        bool noAppointment = guildPositions.Count == 0;
        noNoAppointmentLayout.SetActive(noAppointment);
        noAppointmentPullDown.SetActive(!noAppointment);

        NoAppointmentTable.Reposition();
        table.Reposition();

        PickerForNoAppointLabel.text = sortOrder.Label;
    }

    //------------------------------------------
    // Picker(一覧表示)
    //------------------------------------------
    public void OnClickPickerForAppoint()
    {
        // Options are listed in Id order, and the picked index maps back into that same list, so
        // the shown label and the applied order match.
        List<PositionSearchOrder> itemList = PositionSearchOrder.Models.ToList().SortBy(x => x.Id);
        Picker picker = new Picker();
        picker.show(itemList.Select(x => x.Label).ToArray(), (idx) =>
        {
            // The index is cast to int before indexing. Choosing the order already in use does
            // nothing, because of the check in InitAppointment.
            InitAppointment(itemList[(int)idx]);
        });
    }

    public void OnClickPickerForNoAppoint()
    {
        List<PositionSearchOrder> itemList = PositionSearchOrder.Models.ToList().SortBy(x => x.Id);
        Picker picker = new Picker();
        picker.show(itemList.Select(x => x.Label).ToArray(), (idx) =>
        {
            // Same mapping as the appointed picker, applied to the vacant list.
            InitNotAppointment(itemList[(int)idx]);
        });
    }

    //========================================================
    // Button push event.
    //--------------------------------------------------------

    //--------------------
    /// <summary>
    /// 設定ギルドショップ押下時
    /// </summary>
    public void OnClickGuildShop()
    {
        Hashtable param = new Hashtable();
        // Opens the guild shop in WebViewPage, passing the address constant under "UrlString".
        param.Add("UrlString", WhConst.WEB_PAGE_URL_GUILD_SHOP);
        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/WebViewPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force);
    }

}
