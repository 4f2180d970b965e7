/*
 * Shows one guild's page, for either the player's own guild or another one, as an NGUI page with
 * three tabs (guild info, talk, members) and a looping horizontal strip of member cells.
 * BeforeInit fetches the guild from the server and stores the response in the page Hashtable. Init
 * reads it back, and guildDataLoad parses it and calls DispPage, which builds the shared header,
 * the info panel and the selected tab. AfterInit loads the trophy background, picks the touch band
 * for the strip and only then shows the scroll views. Each frame, Update reads touch or mouse
 * input, setBasePosition moves the strip, and CellPosition places every cell and refreshes the
 * labels for the centred member.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class GuildPage : GuildBasePage
{
    /// <summary>
    /// Left wrap limit for basePositionX. The right limit is CELL_WIDTH * MemberMaxNum +
    /// LEFT_BORDER_X, so a capacity of 10 gives 141 * 10 - 420 = 990.
    /// </summary>
    const int LEFT_BORDER_X = -420;
    /// <summary>
    /// Also the spacing between cell indices in CellPosition and the period that setBasePosition
    /// snaps to.
    /// </summary>
    const int CELL_WIDTH = 141;   //!< セルの幅
    /// <summary>
    /// Largest step, in units per frame, that the snap correction in setBasePosition may move
    /// basePositionX.
    /// </summary>
    const int memberListMergin = 5;

    /// <summary>
    /// Chooses which tab DispPage opens. It is passed in under "tabState" to reopen the page on a
    /// given tab, as removeButtonPushed does with Member.
    /// </summary>
    public enum TAB_STATE {
        GuildInfo,
        Talk,
        Member,
    };

    [SerializeField] private GameObject ScrollPanel;
    [SerializeField] private UITable MainTable;

    [SerializeField] private GameObject MemberScroll;

    /// <summary>
    /// tab2 is active only for another guild and tab3 only for the player's own guild (see
    /// DispPage).
    /// </summary>
    [Header("【tab】")]
    [SerializeField] private GameObject tab2;
    [SerializeField] private GameObject tab3;

    [SerializeField] private GameObject guildInfoTab;
    [SerializeField] private GameObject talkTab;
    [SerializeField] private GameObject memberTab;

    [SerializeField] private UISprite guildInfoSelected;
    [SerializeField] private UISprite talkSelected;
    [SerializeField] private UISprite memberSelected;

    /// <summary>
    /// These extra sprites are toggled together with the guild-info and member selections in
    /// ChangeTab; the talk tab has no such counterpart.
    /// </summary>
    [SerializeField] private UISprite guildInfoSelected2Tub;
    [SerializeField] private UISprite memberSelected2Tub;

    [Header("【横スクロールメンバー】")]
    [SerializeField] private GameObject MemberLoopCtrl;
    [SerializeField] private UILabel GuildNameLabel;
    [SerializeField] private GameObject ZZ_OtherGuild;
    [SerializeField] private UILabel AtkdfnLabel;
    [SerializeField] private UILabel UserLabel;
    [SerializeField] private UILabel LevelLabel;

	/// <summary>
	/// Strip cells in build order: members sorted by AtkDfnSum descending, then empty slots up to
	/// capacity. The list index is the slot index that CellPosition uses.
	/// </summary>
	private List<GameObject> MemberLoopCtrlIns;
    [SerializeField] private GameObject OthorGuildName;
    [SerializeField] private GameObject MyGuildNameSpaceA;
    [SerializeField] private GameObject MyGuildNameSpaceZ;
    [SerializeField] private GameObject MyGuildNameSpaceZ2;

    [SerializeField] private Transform MemberScrollAnchor;

    /// <summary> メンバー数 </summary>
    private int MemberNum{ get; set; }
    /// <summary> 参加承認 </summary>
    public bool isAutoApproval{ get; set; }
    /// <summary>
    /// Filled by guildDataLoad from data["guild"]["captions"], one entry per caption id and text.
    /// </summary>
    private List<UserComment> UserComments;

    /// <summary> スクロール中心座標 </summary>
    private float basePositionX;
    /// <summary> 前フレームからの移動量 </summary>
    private float diffFromPreFrame;
    /// <summary>
    /// Horizontal distance from the touch start to the current point. Dragging only moves the strip
    /// once its absolute value exceeds 20.
    /// </summary>
    private float diffFromStartPoint;
    /// <summary>
    /// Pointer position from the previous handled frame in camera-local space, used to get the
    /// per-frame delta.
    /// </summary>
    private Vector3 PreTargetPos;
    private Vector3 TouchStartPos;
    /// <summary>
    /// Guild capacity. It is the number of strip cells and sets the wrap period of CELL_WIDTH *
    /// MemberMaxNum.
    /// </summary>
    private int MemberMaxNum;

    /// <summary>
    /// Cleared at the start of every unblocked Update and set only when the pointer's y lies inside
    /// the member band that frame. It decides between dragging and snapping.
    /// </summary>
    private bool isClick;
    /// <summary>
    /// Set to true by Init, then overwritten with isMyGuild by guildDataLoad. DispPersonalInfo
    /// clears it when the player's own cell reaches the centre, so the own guild's strip scrolls by
    /// itself until it stops on the player.
    /// </summary>
    private bool isAutoLoop;

    /// <summary>
    /// Reads _otherGuild, so it can only be evaluated after guildDataLoad has assigned it.
    /// </summary>
    private bool isMyGuild { get { return _otherGuild.Id == User.Me.JoinedGuild().Id; } }

    [Header("【バナー】")]
    [SerializeField] private BannerCtrl bannerCtrl;

    [Header("【ランク昇降格】")]
    [SerializeField] private UITable GuildInfoTable;

    [SerializeField] private GameObject guildGradeBorderRoot;
    [SerializeField] private GameObject guildGradeBorderCtrlPrefab;

    [Header("【ギルド情報】")]
    [SerializeField] UILabel usersCountLabel;
    [SerializeField] UILabel maxUsersCountLabel;
    [SerializeField] UILabel passDaysLabel;
    [SerializeField] UILabel medalCountLabel;
    [SerializeField] UILabel atkDfnAvgLabel;

    [SerializeField] UILabel totalWinLabel;
    [SerializeField] UILabel totalLoseLabel;
    [SerializeField] UILabel totalDrawLabel;
    [SerializeField] UILabel currentWinLabel;
    [SerializeField] UILabel currentLoseLabel;
    [SerializeField] UILabel currentDrawLabel;
    [SerializeField] UILabel maxGetBpLabel;
    [SerializeField] UILabel maxDamageLabel;
    [SerializeField] UILabel guildMoneyLabel;

    [Header("【ギルドマスターからのお知らせ】")]
    [SerializeField] private GameObject PushNotification;

    [Header("【作戦】")]
    [SerializeField] private GameObject GuildMissionFrame;

    [Header("【ギルドメニュー】")]
    [SerializeField] private GameObject GuildMenuFrame;
    [SerializeField] private GameObject MasterMenuAuthor;
    [SerializeField] private GameObject FriendMenuAuthor;
    [SerializeField] private GameObject MasterMenuAuthorZz;

    [SerializeField] GameObject GuildMasterChangeButtonInMasterMenu;
    [SerializeField] GameObject ChangeGuildNameButtonInMasterMenu;
    [SerializeField] GameObject StandUpInFriendMenuButton;
    [SerializeField] GameObject GuildMasterChangeButton;

    [Header("【トーク】")]
    [SerializeField] UILabel chatBadgeLabel;
    [SerializeField] GameObject chatBadgeObj;
    [SerializeField] GameObject chatRoot;
    [SerializeField] GameObject guildChatCtrlPrefab;

    [Header("【メンバー情報】")]
    [SerializeField] private UITable MemberTable;
    [SerializeField] private UIGrid MemberGrid;
    [SerializeField] private GameObject ListItemMemberCtrlPrefab;
    [SerializeField] private UILabel CurrentUserCount;
    [SerializeField] private UILabel MaxUserCount;
    [SerializeField] private UILabel ElmUserSearchOrder;
    [SerializeField] private GameObject searchMemberButton;

    [Header("【ギルド勲章】")]
    [SerializeField] GameObject trophyMyGuildPadding;
    [SerializeField] UIWidget trophieWidget;
    [SerializeField] UITexture trophieTexture;
    GuildUserSortOrder.ORDER sortOrder;

    private OtherGuild _otherGuild = null;
    private Data data;
    private TAB_STATE tabState;
    /// <summary>
    /// Vertical band, relative to ScrollPanel, where a touch counts as a strip drag. The defaults
    /// are -200 to -624. AfterInit swaps in the trophy variants below, which differ for the own
    /// guild and other guilds.
    /// </summary>
    private int memberListTopY = -200;
    private int memberListBottomY = -624;
    private int memberListTopYWithTrophyAndMyGuildY = -390;
    private int memberLIstBottomWithTrophyAndMyGuildY = -750;
    private int memberListTopYWithTrophyAndOtherGuildY = -360;
    private int memberLIstBottomWithTrophyAndOtherGuildY = -710;
    /// <summary>
    /// The first DispTalk uses the messages embedded in the guild response; every later call asks
    /// the server.
    /// </summary>
    private bool isFirstShow = true;

    /// <summary>
    /// Holds one caption entry from the guild response.
    /// </summary>
    struct UserComment
    {
        public int id;
        public string caption;
    }
    /// <summary>
    /// Chooses the trophy background when the guild has a representative trophy. It depends on
    /// _otherGuild having been loaded.
    /// </summary>
    override protected BG_KIND GetBgKind()
    {
        if (_otherGuild.RepresentGuildTrophy() != null)
        {
            return BG_KIND.Guild_Trophy;
        }
        else
        {
            return BG_KIND.Guild;
        }
    }

    /// <summary>
    /// ページを初期化する前処理を行います
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public override IEnumerator BeforeInit(Hashtable param)
    {
        // Stays null when the caller gives no "guild_id", and is passed to GuildsApi.Show as it
        // is.
        int? guildId = null;

        if (param["guild_id"] != null)
        {
            // The stored value must be a boxed int; any other boxed type makes this cast throw.
            guildId = (int)param["guild_id"];

        }

        // サーバーからギルド情報取得
        var wait01 = GuildsApi.Show(guildId);
        // Suspends this coroutine until the request object reports completion.
        yield return wait01.Wait;

        if (ApiCommon.HasError(wait01.Value))
        {
            // On an API error, yields false instead of true and ends without storing the response
            // in param.
            yield return false;
            yield break;
        }


        var data = wait01.Value;
        // Init reads the response back under this exact key, so the two key strings must stay
        // identical.
        param["ParamKeyBeforeInitValue"] = data;

        yield return true;

    }

	public override IEnumerator Init(Hashtable param = null)
	{
        // A stored value must be a boxed TAB_STATE; without one the page opens on GuildInfo.
        if (param["tabState"] != null)
        {
            tabState = (TAB_STATE)param["tabState"];
        }
        else
        {
            tabState = TAB_STATE.GuildInfo;
        }

        // left
        basePositionX = 50f;
        diffFromPreFrame = 0f;
        isAutoLoop = true;

        // banner
        this.bannerCtrl.UpdateBanner();
		
        // Kept in a field because DispTalk reads the embedded messages from it on first show.
        data = (Data)param["ParamKeyBeforeInitValue"];

        // 共通
        guildDataLoad(data);

        // トーク
        if (isMyGuild)
        {
            // Builds the chat even when another tab is open. If tabState was Talk, DispPage has
            // already called DispTalk and used up isFirstShow, so this second call requests the
            // messages from the server.
            DispTalk();
            if (_otherGuild.RepresentGuildTrophy() != null)
            {
                trophyMyGuildPadding.SetActive(true);
            }
        }

        // Stops the main scroll view from dragging when its content fits inside the panel.
        ScrollPanel.GetComponent<UIScrollView>().disableDragIfFits = true;

        // Both stay hidden until AfterInit has loaded the background and chosen the touch band,
        // and then re-enables them.
        MemberScroll.SetActive(false);
        MainTable.gameObject.SetActive(false);

        yield return StartCoroutine(base.Init(param));
	}

    public override IEnumerator AfterInit(Hashtable param = null)
    {
        yield return StartCoroutine(base.AfterInit(param));

        if (_otherGuild.RepresentGuildTrophy() != null)
        {
            // Waits until the trophy texture has been loaded into the CommonBG UITexture under
            // Root.
            yield return ImageDownloadManager.Instance.StartCoroutine(ImageDownloadManager.Instance.LoadTexture(BG_KIND.Guild_Trophy, Root.transform.Find("CommonBG").GetComponent<UITexture>()));
            if (isMyGuild)
            {
                memberListTopY = memberListTopYWithTrophyAndMyGuildY;
                memberListBottomY = memberLIstBottomWithTrophyAndMyGuildY;
            }
            else
            {
                // For another guild the background is moved to local y 35, and the other-guild
                // touch band is used.
                Root.transform.Find("CommonBG").SetLocalY(35);
                memberListTopY = memberListTopYWithTrophyAndOtherGuildY;
                memberListBottomY = memberLIstBottomWithTrophyAndOtherGuildY;
            }
        }

        MemberScroll.SetActive(true);
        MainTable.gameObject.SetActive(true);
    }

    void guildDataLoad(Data data)
    {
        // Must be assigned first: isMyGuild and every display method below read _otherGuild.
        _otherGuild = data["guild"].As<OtherGuild>();

        MemberNum = _otherGuild.GuildUsers.Count;
        MemberMaxNum = _otherGuild.Capacity;

        // Takes the id and caption text of each element of the captions array.
        UserComments = data["guild"]["captions"]
            .Select(a => new UserComment
            {
                id = a["id"].ToInt(),
                caption = a["caption"].ToString()
            }).ToList();

        // Other guilds never auto-scroll, and the player's own guild starts auto-scrolling.
        isAutoLoop = isMyGuild;

        // 描画
        DispPage();
    }

    void DispPage()
    {
        DispCommonInfo();
        DispGuildInfo();

        // Exactly one of the two tab variants is visible, depending on whose guild is shown.
        tab2.SetActive(!isMyGuild);
        tab3.SetActive(isMyGuild);

        // tabの状態によってページのステート管理
        switch (tabState)
        {
            // Goes through the same public handlers as the tab buttons, so the initial tab gets
            // the same setup as a user tap.
            case TAB_STATE.GuildInfo:
                ChangeTabGuildInfo();
                break;
            case TAB_STATE.Talk:
                ChangeTabTalk();
                break;
            case TAB_STATE.Member:
                ChangeTabMember();
                break;
        }
    }

    public void ChangeTabGuildInfo()
    {
        tabState = TAB_STATE.GuildInfo;
        ChangeTab();
    }

    public void ChangeTabTalk()
    {
        tabState = TAB_STATE.Talk;
        ChangeTab();
        DispTalk();
    }

    public void ChangeTabMember()
    {
        tabState = TAB_STATE.Member;
        ChangeTab();
        DispMember();
    }

    /// <summary>
    /// Compares each tab with tabState to switch its root object and selection sprites, so only the
    /// current tab is active.
    /// </summary>
    void ChangeTab()
    {
        bool isSelectTab;
        // タブの表示非表示
        isSelectTab = (tabState == TAB_STATE.GuildInfo);
        guildInfoTab.SetActive(isSelectTab);
        guildInfoSelected.enabled = isSelectTab;
        guildInfoSelected2Tub.enabled = isSelectTab;

        isSelectTab = (tabState == TAB_STATE.Talk);
        talkTab.SetActive(isSelectTab);
        talkSelected.enabled = isSelectTab;
        // GuildLetter.ReadTalk is called every time the talk tab becomes the selected one.
        if (isSelectTab) GuildLetter.ReadTalk();

        isSelectTab = (tabState == TAB_STATE.Member);
        memberTab.SetActive(isSelectTab);
        memberSelected.enabled = isSelectTab;
        memberSelected2Tub.enabled = isSelectTab;

        // Tab visibility changes the table content, so every table is laid out again.
        AllTableReposition();
    }

    // 共通部分の表示
    void DispCommonInfo()
    {
        // Switches the name header between the own-guild and other-guild variants; only another
        // guild gets its name label set.
        OtherGuild a = _otherGuild;
        if( isMyGuild ){
            OthorGuildName.SetActive(false);
            MyGuildNameSpaceA.SetActive(true);
            MyGuildNameSpaceZ.SetActive(true);
            MyGuildNameSpaceZ2.SetActive(false);
            ZZ_OtherGuild.SetActive( false );
        }else{
            OthorGuildName.SetActive(true);
            MyGuildNameSpaceA.SetActive(false);
            MyGuildNameSpaceZ.SetActive(false);
            MyGuildNameSpaceZ2.SetActive(false);
            GuildNameLabel.text = a.Label;
            ZZ_OtherGuild.SetActive( true );
        }

        // ギルド勲章
        GuildTrophy trophy = _otherGuild.RepresentGuildTrophy();
        if (trophy != null)
        {
            // A trophy swaps name space Z for Z2 for either kind of guild and starts an
            // asynchronous load of the trophy texture into the widget.
            MyGuildNameSpaceZ.SetActive(false);
            MyGuildNameSpaceZ2.SetActive(true);
            trophieWidget.gameObject.SetActive(true);
            StartCoroutine(ImageDownloadManager.Instance.LoadTexture(trophy.Trophy, trophieTexture));
        }

        // Created anew for each build. Update indexes into it every frame but returns early while
        // _otherGuild is null, and _otherGuild is set before this runs.
        MemberLoopCtrlIns = new List<GameObject>();
        // Sorted by AtkDfnSum descending, so slot 0 holds the member with the highest sum.
        var guildUsers = a.GuildUsers.SortByDesc(x => x.AtkDfnSum);
        int id = 0;
        foreach (var item in guildUsers) {
            //	インスタンスを生成（prefab を継承してるのでここはそのまま）
            var ins = NGUITools.AddChild(MemberScroll.gameObject, MemberLoopCtrl);
            //	作ったインスタンスの位置情報を設定してやるとインスタンスの生成時にオブジェクトの位置が決定する
            ins.GetComponent<MemberLoopCtrl>().Init(item, isMyGuild);
            MemberLoopCtrlIns.Add(ins);
            // Names are zero-padded to three digits, such as member_loop_id_007. Empty slots
            // continue the count after the members.
            ins.name = string.Format("member_loop_id_{0:000}", id);
            id++;
        }
        // 空きコマを構築
        for(int i = id; i < MemberMaxNum; ++ i){
            //	インスタンスを生成（prefab を継承してるのでここはそのまま）
            var ins = NGUITools.AddChild(MemberScroll.gameObject, MemberLoopCtrl);
            //	作ったインスタンスの位置情報を設定してやるとインスタンスの生成時にオブジェクトの位置が決定する
            ins.GetComponent<MemberLoopCtrl>().Init(null, isMyGuild);
            // Empty slots get a null user. With 7 members and a capacity of 10, slots 7 to 9 are
            // empty, and DispPersonalInfo shows "-" when one of them is centred.
            MemberLoopCtrlIns.Add(ins);
            ins.name = string.Format("member_loop_id_{0:000}", id);
            id++;
        }
    }
    /// <summary>
    /// Fills the centred-member labels. CellPosition calls it for whichever cell lies within 70
    /// units of x 0.
    /// </summary>
    void DispPersonalInfo(GuildUser gu)
    {
        if (gu != null) {
            AtkdfnLabel.text = gu.AtkDfnSum.ToString();
            UserLabel.text = gu.Label;
            LevelLabel.text = gu.Level.ToString();
            if(gu.UserId == User.Me.Id){
                // Stops the auto scroll once the player's own cell is centred, which leaves the
                // strip resting on the player.
                isAutoLoop = false;
            }
        } else {
            AtkdfnLabel.text = "-";
            UserLabel.text = "-";
            LevelLabel.text = "-";
        }

    }

    #region トーク

    /// <summary>
    /// Always rebuilds the chat through OnGetMessages; only where the messages come from depends on
    /// isFirstShow.
    /// </summary>
    void DispTalk()
    {
        if (isFirstShow)
        {
            isFirstShow = false;
            // 初回表示のみ guildデータの中を見る
            List<GuildMessage> guildMessages = data["guild"]["guild_messages"].As<List<GuildMessage>>();
            OnGetMessages(guildMessages);
        }
        else
        {
            // Later calls request messages from the server and rebuild the chat inside the
            // callback, which returns null as its delegate type requires.
            MyGuildsApi.GuildMessages(0, 20, (messages) =>
                {
                    List<GuildMessage> guildMessages = messages["messages"].As<List<GuildMessage>>();
                    OnGetMessages(guildMessages);
                    return null;
                });
        }
    }

    void OnGetMessages(List<GuildMessage> guildMessages)
    {
        // Destroys every existing child first, so chatRoot holds a single chat control after each
        // rebuild.
        foreach (Transform t in chatRoot.transform)
        {
            NGUITools.Destroy(t.gameObject);
        }

        var ins = NGUITools.AddChild(chatRoot, guildChatCtrlPrefab);
        GuildChatCtrl ctl = ins.GetComponent<GuildChatCtrl>();
        // The chat control gets the badge label and object so it can drive the unread badge.
        ctl.Init(guildMessages, chatBadgeLabel, chatBadgeObj);
        AllTableReposition();
    }

    #endregion

    /// <summary>
    /// Adds a new grade border control under guildGradeBorderRoot on every call; DispPage runs once
    /// for each guildDataLoad.
    /// </summary>
    void DispGuildInfo()
    {
        OtherGuild a = _otherGuild;

        // 昇降格状態を表示
        var ins = NGUITools.AddChild(guildGradeBorderRoot, guildGradeBorderCtrlPrefab);
        GuildGradeBorderCtrl ctl = ins.GetComponent<GuildGradeBorderCtrl>();
        ctl.Init(a);

        // ギルド情報を表示
        GuildSummary guildSummary = a.GuildSummary;
        usersCountLabel.text = string.Format("{0}", a.UsersCount);
        maxUsersCountLabel.text = string.Format("{0}", a.Capacity);
        passDaysLabel.text = string.Format("{0}日", a.PassDays);
        medalCountLabel.text = a.GuildTrophiesCount.ToString();
        // Shows the value of AtkDfnAvg as formatted by ToString.
        atkDfnAvgLabel.text = a.AtkDfnAvg().ToString();

        totalWinLabel.text = string.Format("{0}", guildSummary.WinsCount);
        totalLoseLabel.text = string.Format("{0}", guildSummary.LosesCount);
        totalDrawLabel.text = string.Format("{0}", guildSummary.DrawsCount);
        currentWinLabel.text = string.Format("{0}", a.GuildSummary.CurrentWinsCount);
        currentLoseLabel.text =  string.Format("{0}", a.GuildSummary.CurrentLosesCount);
        currentDrawLabel.text = string.Format("{0}", a.GuildSummary.CurrentDrawsCount);
        maxGetBpLabel.text = string.Format("{0}", guildSummary.MaxGainedBp);
        maxDamageLabel.text = string.Format("{0}", guildSummary.MaxDamage);

        guildMoneyLabel.text = string.Format("{0}", a.GuildPenny);

        // Cached so that OnClickApprovalSelectedButton can pass the current setting to its popup.
        isAutoApproval = a.AutoApproval;

        if( isMyGuild ){
            PushNotification.SetActive(false);
            GuildMissionFrame.SetActive(true);
            GuildMenuFrame.SetActive(true);
            // MasterMenuAuthor and MasterMenuAuthorZz are switched on here and then set to
            // isMaster below. Only FriendMenuAuthor stays on for every member.
            MasterMenuAuthor.SetActive(true);
            FriendMenuAuthor.SetActive(true);
            MasterMenuAuthorZz.SetActive(true);
            bool isMaster = User.Me.GuildUser.HasGuildMasterRole;
            bool isLeader = User.Me.GuildUser.Leader;
            MasterMenuAuthor.SetActive(isMaster);
            MasterMenuAuthorZz.SetActive(isMaster);

            // A leader gets the in-menu master-change button. Everyone else loses both
            // master-change buttons and gets the rename button centred at x 0.
            if (isLeader){
                GuildMasterChangeButtonInMasterMenu.SetActive(true);
            }else{
                GuildMasterChangeButtonInMasterMenu.SetActive(false);
                GuildMasterChangeButton.SetActive(false);
                ChangeGuildNameButtonInMasterMenu.SetActive(true);
                ChangeGuildNameButtonInMasterMenu.transform.SetLocalX(0);
            }
            // The stand-up (found a new guild) button is shown only to non-leaders.
            StandUpInFriendMenuButton.SetActive(!isLeader);
        }else{
            GuildMissionFrame.SetActive(false);
            GuildMenuFrame.SetActive(false);
            MasterMenuAuthor.SetActive(false);
            FriendMenuAuthor.SetActive(false);
            MasterMenuAuthorZz.SetActive(false);
        }

        AllTableReposition();
    }

    // メンバー情報の表示
    void DispMember()
    {
        OtherGuild a = _otherGuild;

        CurrentUserCount.text = string.Format("{0}", a.UsersCount);
        MaxUserCount.text = string.Format("{0}", a.Capacity);

        // The search button appears only when the shown guild's id matches User.Me.Guild.Id.
        searchMemberButton.SetActive(a.Id == User.Me.Guild.Id);

        // 子要素削除
        while (MemberGrid.gameObject.transform.childCount > 0)
        {
            // Always removes child 0. The loop ends only if each destroy call takes the child out
            // of MemberGrid at once, so that childCount drops.
            NGUITools.Destroy(MemberGrid.gameObject.transform.GetChild(0).gameObject);
        }

        // sortOrder starts at the enum's default value and is changed only by
        // OnClickUserSearchOrder.
        var ModifiedGuildUser = GuildUserSortOrder.SortGuildUsers(a.GuildUsers, sortOrder);

        // 表示順ソートボタンのラベル設定
        string[] labels = getUserSearchOrder();
        // Labels are indexed by the enum's integer value, so SortOrders must be in the same order
        // as the ORDER values.
        ElmUserSearchOrder.text = labels[(int)sortOrder];

        int id = 1;
        foreach (GuildUser gm in ModifiedGuildUser)
        {
            var ins = NGUITools.AddChild(MemberGrid.gameObject, ListItemMemberCtrlPrefab);
            // The join lock is checked again for every row and passed to that row's control.
            var isJoinLocked = User.Me.IsJoinLocked();

            ListItemMemberCtrl ctl01 = ins.GetComponent<ListItemMemberCtrl>();
            ctl01.Init(gm, isJoinLocked, ListItemMemberCtrl.DISPLAY_TYPE.Normal);
            // Row names count from 1, such as member_id_001.
            ins.name = string.Format("member_id_{0:000}", id);
            id++;
        }
        AllTableReposition();
    }

    private void Update()
    {
        // Keeps the strip at the anchor's y every frame, before any early return.
        MemberScroll.transform.SetLocalY(MemberScrollAnchor.localPosition.y);
        if( _otherGuild == null ){
            return;
        }
        // While any popup, dialog or alert is showing, input is ignored and the cells are not
        // repositioned.
        if( isPopupDisp() ){
            return;
        }
        isClick = false;

        if (Input.touchCount > 0)
        {
            // Only the first touch is read.
            Touch touch = Input.GetTouch(0);

            // スクリーン座標をワールド座標に変換
            Vector3 touchWorldPoint = Camera.main.ScreenToWorldPoint(touch.position);
            // Turns the point into camera-local space so its x and y can be compared with the
            // local positions used below.
            Vector3 targetPos = Camera.main.transform.InverseTransformPoint(touchWorldPoint);

            if (touch.phase == TouchPhase.Began)
            {
                onTouchDownEvent(targetPos);
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                onTouchMoveEvent(targetPos);
            }
            else if (touch.phase == TouchPhase.Stationary)
            {
                // A stationary finger is handled as a move with zero delta, so holding still stops
                // the strip.
                onTouchMoveEvent(targetPos);
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                onTouchUpEvent(targetPos);
            }
        }
        else if (Input.GetMouseButton(0))
        {
            // スクリーン座標をワールド座標に変換
            Vector3 mouseWorldPoint = Camera.main.ScreenToWorldPoint( Input.mousePosition);
            Vector3 targetPos = Camera.main.transform.InverseTransformPoint(mouseWorldPoint);

            // The mouse path feeds the same handlers when there is no touch.
            if (Input.GetMouseButtonDown(0))
            {
                onTouchDownEvent(targetPos);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                onTouchUpEvent(targetPos);
            }
            else
            {
                onTouchMoveEvent(targetPos);
            }
        }
        // Runs even without input, so auto-scrolling and snapping go on every frame.
        setBasePosition();
        // Each slot index i is placed by CellPosition, which can also refresh the centred member's
        // labels.
        for(int i=0; i < MemberLoopCtrlIns.Count; ++ i ){
            MemberLoopCtrlIns.ElementAt(i).transform.SetLocalX( CellPosition(i) );
        }
    }
    private bool isPopupDisp()
    {
        // True while PopupManager has at least one popup or WhDialogManager shows a dialog or
        // alert.
        return PopupManager.Instance.GetPopupCount() > 0 || WhSingletonMonoBehaviour<WhDialogManager>.Instance.IsDialogShowing() || WhSingletonMonoBehaviour<WhDialogManager>.Instance.IsAlertShowing();
    }
    
    /// <summary>
    /// タッチ開始イベント
    /// </summary>
    /// <param name="pos"></param>
    void onTouchDownEvent(Vector3 pos)
    {
        // Resets both deltas and records the start point, so a new touch starts without movement.
        isMemberAreaClick(pos);
        diffFromPreFrame = 0f;
        diffFromStartPoint = 0f;
        PreTargetPos = pos;
        TouchStartPos = pos;
    }

    /// <summary>
    /// タッチムーブイベント
    /// </summary>
    /// <param name="pos"></param>
    void onTouchMoveEvent(Vector3 pos)
    {
        isMemberAreaClick(pos);
        // Per-frame x delta; a move from 300 to 312 gives 12. diffFromStartPoint adds up the whole
        // drag.
        diffFromPreFrame = (pos.x - PreTargetPos.x);
        diffFromStartPoint = (pos.x - TouchStartPos.x);
        PreTargetPos = pos;
    }

    /// <summary>
    /// タッチアップイベント
    /// </summary>
    /// <param name="pos"></param>
    void onTouchUpEvent(Vector3 pos)
    {
    }

    /// <summary>
    /// メンバー情報エリアへの衝突判定
    /// </summary>
    /// <param name="targetPos"></param>
    void isMemberAreaClick(Vector3 targetPos)
    {
        // The pointer's y relative to the panel. With the default band, a value of -400 satisfies
        // -624 < y < -200 and sets isClick, while -100 does not.
        int listMergin = (int)(targetPos.y - ScrollPanel.transform.localPosition.y);
        if (listMergin < memberListTopY && listMergin > memberListBottomY)
        {
            isClick = true;
        }
    }

    /// <summary>
    /// Picks the movement for this frame, in priority order: auto-scroll at -18 per frame, then
    /// drag, then snap. A touch inside the band that has not yet passed 20 units neither moves nor
    /// snaps. The result then wraps between LEFT_BORDER_X and the right limit.
    /// </summary>
    void setBasePosition()
    {
        float T_WebPlDiffFromPreFrame = 0;
        float T_WebPlDiffFromPreFrameAbs;
        int T_MaxValue;

        if (isAutoLoop)
        {
            // 自動移動のスピード
            T_WebPlDiffFromPreFrame = -18;
        }
        else if (isClick)
        {
            // Movement below 20 units from the start point counts as a tap and does not move the
            // strip.
            if (Mathf.Abs(diffFromStartPoint) > 20)
            {
                T_WebPlDiffFromPreFrame = diffFromPreFrame;
            }
        }
        else
        {
            // Snapping moves basePositionX toward LEFT_BORDER_X + k * CELL_WIDTH by at most 5 per
            // frame.
            T_MaxValue = memberListMergin;
            //off_set調整
            float pos = basePositionX - LEFT_BORDER_X;
            float pos_abs = Math.Abs(pos % CELL_WIDTH);
            float Xpos_offset = 0;
            // CELL_WIDTH / 2 is integer division, giving 70. If basePositionX is 50, pos is 470
            // and 470 % 141 = 47, so the offset is 47 - 70 = -23, clamped to -5. The strip keeps
            // stepping down until the remainder is 1 or less, at 3 = -420 + 3 * 141. A remainder
            // above 70, such as 100, gives +41, clamped to +5, and snaps upward instead.
            if (pos_abs > 1){
                if(pos_abs > CELL_WIDTH / 2){
                    Xpos_offset = CELL_WIDTH - pos_abs;
                }else{
                    Xpos_offset = pos_abs - (CELL_WIDTH / 2);
                }
            }
            if (Math.Abs(Xpos_offset) > T_MaxValue)
            {
                T_WebPlDiffFromPreFrame = Math.Sign(Xpos_offset) * T_MaxValue;
            }
            else
            {
                T_WebPlDiffFromPreFrame = Xpos_offset;
            }
        }
        // 移動量を加算
        basePositionX += T_WebPlDiffFromPreFrame;

        // With a capacity of 10 the limit is 990. Going past either end jumps by 1410, one full
        // period, so the cells look continuous.
        int T_BorderBase = CELL_WIDTH * MemberMaxNum + LEFT_BORDER_X;

        if (basePositionX < LEFT_BORDER_X)
        {
            basePositionX = T_BorderBase;
        }
        else if (basePositionX > T_BorderBase)
        {
            basePositionX = LEFT_BORDER_X;
        }
    }

    /// <summary> 現在のセルのxアドレス </summary>
    float CellPosition(int CurrentCellNo)
    {
        // Wraps a cell past the right limit back by one full period. With capacity 10, base 50 and
        // slot 7: 50 + 987 = 1037, which is above 990, so the cell goes to 1037 - 1410 = -373.
        float X1;

        int T_BorderBase = CELL_WIDTH * MemberMaxNum + LEFT_BORDER_X;

        X1 = basePositionX + (CurrentCellNo * (CELL_WIDTH));

        if (X1 > T_BorderBase)
        {
            X1 -= CELL_WIDTH * MemberMaxNum;
        }
        // The cell inside (-70, 70) is treated as centred and its user is shown. After a snap to
        // base 3, slot 0 sits at x 3.
        if(-70 < X1 && X1 < 70 ){
            DispPersonalInfo(this.MemberLoopCtrlIns.ElementAt(CurrentCellNo).GetComponent<MemberLoopCtrl>().guildUser);
        }
        return X1;
    }

    public void OnClickChangeGuildNamePopup()
    {
        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/GuildTop/ChangeGuildNamePopup");
    }
    /// <summary>
    /// Pushes the notification.
    /// </summary>
    public void OnPushNotification()
    {
        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/SettingsPushPage");
    }


    public void OnClickBattleHistory()
    {
        Hashtable param = new Hashtable();
        // Passes the shown guild's id, which can be another guild, to the history page.
        param["guildId"] = _otherGuild.Id;
        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GuildBattleHistoryPage", PageManager.ANIME.Black, param);
    }

    public void OnClickGuildMissionButton()
    {
        // GuildLetter.ReadTactics is called before the web view opens.
        GuildLetter.ReadTactics();
        Hashtable param = new Hashtable();
        param.Add("UrlString", WhConst.WEB_PAGE_URL_OPERATION);
        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/WebViewPage", PageManager.ANIME.Black, param);
    }

    public void OnClickPositionButton()
    {
        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/PositionPage");
    }

    public void OnClickGuildSearchButton()
    {
        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GuildSearchTopPage", PageManager.ANIME.Black, null);
    }

    public void OnClickStandUpButton()
    {
        // The instantiated button prefab becomes the dialog's custom button.
        var cb = Instantiate(ResourceUtil.LoadPrefab("Prefab/Button/GuildMakeButton")) as GameObject;
        UIButton btn = cb.gameObject.GetComponent<UIButton>();

        // ランクラベル
        List<Grade> grades = Grade.Models.SortBy(a => a.Id).ToList();
        int currentGradeIndex = Grade.Models.ToList().Count - 2;
        var g = grades[currentGradeIndex];
        var str = string.Format("{0}から独立して新しいギルドを設立します。\n\n独立後のギルドランク : {1}", _otherGuild.Label, g.Label);

        var isLabelWithMessage = true;

        WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowCustomBtnDialog(str, btn, isLabelWithMessage, () =>
            {
                WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/GuildTop/MakeGuildDialogPopup");
            });
    }

    public void MakeGuild(string GuildName)
    {
        // On success shows a confirmation dialog and reloads GuildPage without parameters; the
        // callback returns null.
        MyGuildsApi.Standup(GuildName, (data) =>
            {
                string c_msg = string.Format("新しいギルドを設立しました。 ");
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(c_msg, () => WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GuildPage"));

                return null;
            });
    }

    public void ChangeGuildName(string GuildName)
    {
        // Same flow as MakeGuild, but it renames the guild and then reloads the page.
        GuildsApi.UpdateLabel(GuildName, (data) =>
            {
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("ギルド名を変更しました。 ", () => WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GuildPage"));
                return null;
            });
    }

    /// <summary>
    /// If the joined guild has one member, it alerts that there is no one to hand over to;
    /// otherwise it opens the master change page.
    /// </summary>
    public void OnClickGuildMasterChangeButton()
    {
        // 引継ぎ元の存在確認
		if (User.Me.JoinedGuild ().UsersCount == 1) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog ("引き継ぐメンバーがいません。");
		} else {
            
			WhSingletonMonoBehaviour<PageManager>.Instance.Go ("Prefab/Page/ChangeGuildMasterPage");
		}
    }

    /// <summary>
    /// Only works on the player's own guild. It alerts when no trophy has been won and otherwise
    /// opens the decoration page in trophy mode.
    /// </summary>
    public void OnClickTrophy()
    {
        if (!isMyGuild)
        {
            return;
        }

        if (_otherGuild.GuildTrophies.Count == 0)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("ギルド勲章を獲得していません。");
        }
        else
        {
            // ギルド勲章選択ページにいく
            Hashtable param = new Hashtable();
            param["decorationType"] = SelectDecorationPage.DECORATION_TYPE.GuildTrophy;
            WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/SelectDecorationPage", PageManager.ANIME.Black, param);
        }
    }

    public void OnClickGuildShop()
    {
        Hashtable param = new Hashtable();
        param.Add("UrlString", WhConst.WEB_PAGE_URL_GUILD_SHOP);
        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/WebViewPage", PageManager.ANIME.Black, param);
    }

	public void OnClickHelloAll()
	{
        User user = User.Me;


        // Every member except the player gets a greeting; the result callback does nothing.
        List<GuildUser> targetUsers = _otherGuild.GuildUsers.Where(x => x.UserId != user.Id).ToList();

        // あいさつする
        FavActions.Hellos(targetUsers, (data, parded) => {
                // 特に何もしない
            }, null);
	}

    /// <summary>
    /// Players without the master role get the no-permission popup. Both popups receive the cached
    /// auto-approval setting under "approval".
    /// </summary>
    public void OnClickApprovalSelectedButton()
    {
        var param = new Hashtable();
        param.Add("approval", isAutoApproval);
        var isMaster = User.Me.GuildUser.HasGuildMasterRole;
        if (!isMaster){
            // ギルドマスター権限が無い場合
            WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/GuildTop/ApprovalNoAuthorPopup", param);
        }else{
            // ギルドマスター、副マス以上ならば選択し、問い合わせページに遷移。
            WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/GuildTop/ApprovalPopup", param);
        }
    }

    public void OnClickUserSearchOrder()
    {
        string[] labels = getUserSearchOrder();
        Picker picker = new Picker();
        picker.show(labels, idx =>
            {
                // The picked index is mapped to an enum value by position in Enum.GetValues, so
                // the label order must match the enum declaration order. The member list is then
                // rebuilt.
                sortOrder = (GuildUserSortOrder.ORDER)Enum.GetValues(typeof(GuildUserSortOrder.ORDER)).GetValue(idx);
                DispMember();
            });
    }

    public void OnClickUserSearch()
    {
        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/UserSearchPage");
    }

    public void removeButtonPushed(GuildUser gu)
    {
        // After confirmation, expels the member and then reloads the page on the Member tab. The
        // second delegate leaves a cancel without effect.
        WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("このメンバーを除名しますか？",
            () =>
            {
                MyGuildsApi.Expel(gu.UserId, (data) =>
                    {
                        WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("除名しました。", () =>
                            {
                                Hashtable param = new Hashtable();
                                param["tabState"] = TAB_STATE.Member;
                                WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GuildPage", PageManager.ANIME.Black, param);
                            });
                        return null;
                    });
            },
            () => { });
    }

    /// <summary>
    /// Builds a single-entry NGUI callback list that calls callbackName on this component; the name
    /// must match one of its methods.
    /// </summary>
    List<EventDelegate> CreateCallbackList(string callbackName)
    {
        var callbackList = new List<EventDelegate>();
        var c = new EventDelegate();
        c.target = this;
        c.methodName = callbackName;
        callbackList.Add(c);
        return callbackList;
    }

    string[] getUserSearchOrder()
    {
        string[] labels = GuildUserSortOrder.SortOrders.Select(a => a.label).ToArray();
        return labels;
    }

    /// <summary>
    /// Lays out the member grid, the member table, the info table and the main table again, in that
    /// order. It is called after any step that adds, removes or hides children.
    /// </summary>
    void AllTableReposition()
    {
        MemberGrid.Reposition();
        MemberTable.Reposition();
        GuildInfoTable.Reposition();
        MainTable.Reposition();
    }
}
