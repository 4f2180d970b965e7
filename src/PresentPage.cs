/*
 * Drives a paged gift-box screen with two top tabs, pending presents and acceptance history, each
 * split into all, unit-kind and item-kind sub-tabs, which gives six views numbered 0 to 5. The
 * number of the active view indexes ContentView, TabButton and the PresentLists cache together,
 * and STATE_TO_KIND_MAP turns it into the kind filter sent to MyApi. Tab clicks go through
 * TabChange, which toggles panels and calls PresentData. PresentData either fetches a page
 * (Presents for pending, PresentLogs for history) or reuses the cached pager, and DisplayView then
 * rebuilds the rows and the pager footer. Accepting one or all presents replaces the current page
 * with the server's reply, shows the accepted items, and records related views in _reloadTabIDs so
 * they are fetched again on their next display. Init uses the first page that BeforeInit puts into
 * param when it is there; without it, the view is fetched on first display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PresentPage : BasePage {
    /// <summary>
    /// Maps a view number from 0 to 5 to the kind filter sent to the server, where null means no
    /// filter. Entries 0 to 2 are the pending sub-tabs and 3 to 5 the history ones, so 4 (history
    /// Sphere) gives Present.KIND.Unit.
    /// </summary>
    private static readonly Dictionary<int, Present.KIND?> STATE_TO_KIND_MAP = new Dictionary<int, Present.KIND?>()
    {
        {(int)TAB_NORMAL_STATE.All, null},
        {(int)TAB_NORMAL_STATE.Sphere, Present.KIND.Unit},
        {(int)TAB_NORMAL_STATE.Etc, Present.KIND.Item},
        {(int)TAB_HISTORY_STATE.All, null},
        {(int)TAB_HISTORY_STATE.Sphere, Present.KIND.Unit},
        {(int)TAB_HISTORY_STATE.Etc, Present.KIND.Item},
    };

    private enum TAB_STATE {
        Normal,
        History,
    }
    private enum TAB_NORMAL_STATE {
        All,
        Sphere,
        Etc,
    }
    /// <summary>
    /// Starts at 3 so the history sub-tabs continue after the three pending ones (All 3, Sphere 4,
    /// Etc 5), which makes every view number unique and usable as an index into the six-element
    /// arrays.
    /// </summary>
    private enum TAB_HISTORY_STATE {
        All   = (int)TAB_NORMAL_STATE.All + 3,
        Sphere,
        Etc,
    }
    /// <summary>
    /// The selected sub-tab of each top tab is kept separately, so returning to a top tab restores
    /// its last sub-tab.
    /// </summary>
    private TAB_STATE tabState           = TAB_STATE.Normal;
    private TAB_NORMAL_STATE tabNormalState = TAB_NORMAL_STATE.All;
    private TAB_HISTORY_STATE tabHistoryState = TAB_HISTORY_STATE.All;

    public UIScrollView    ScrollPanel;
    public UITable         PresentTable;

    /// <summary>
    /// Holds one cached pager per view number and is sized 6 in Init; a null slot means that view
    /// must be fetched before it can be shown.
    /// </summary>
    private Pager<Present>[] PresentLists;
    /// <summary>
    /// Finds the child named Table under the active view's content object; the lookup runs on every
    /// access and depends on the tab state at that moment.
    /// </summary>
    private UITable CurrentTable
    {
        get
        {
            return ContentView[CurrentViewNum].transform.FindChild("Table").GetComponent<UITable>();
        }
    }
    /// <summary>
    /// Page to request for the current view; set from the cache on tab change and from the footer
    /// callback, and overwritten by setCurrentPresent whenever a non-null pager is stored.
    /// </summary>
    private int pageNum;
    /// <summary>
    /// Counts of still-acceptable presents per kind as last reported by the server; they drive the
    /// badges.
    /// </summary>
    private int SphereAcceptableNum       = 0;
    private int EtcAcceptableNum          = 0;
    /// <summary>
    /// True while the strip of just-accepted items should be shown; any tab change clears it.
    /// </summary>
    private bool isDispAcceptedPresent    = false;
    /// <summary>
    /// Both heights are read from the layout in Init, so the margin can be restored and the
    /// accepted-list background sized relative to its base.
    /// </summary>
    private int  TabButtonMarginSpaceHeight;
    private int  AcceptedPresentGridBGHeight;

    public GameObject       AcceptedPresentsView;
    public UIGrid           AcceptedPresentGrid;
    public UISprite         AcceptedPresentBGSprite;

    public UIButton         TabNormalButton;
    public UIButton         TabHistoryButton;
    public UIButton[]       TabButton;
    public UIWidget         TabButtonMarginSpace;
    public GameObject       NormalPresentView;
    public GameObject       HistoryPresentView;
    public GameObject[]     ContentView;
    public GameObject       NormalPresentBadgeView;
    /// <summary>
    /// Built on first use from the badge view's children, keyed by lowercased object name.
    /// </summary>
    private Dictionary<string, BadgeCtrl>  _badgeCtrlSet = null;

    public GameObject       PresentItemCtrl;
    public GameObject       PresentNothingCtrl;
    public GameObject       AcceptedPresentCtrl;
    public UIButton         AllAcceptedButton;
    public UIButton         AllAcceptedButtonOff;
    public GameObject       DefaultSpace;
    public GameObject       PresentItemCtrlBotttomSpace;

    public PagerFooterAnchor PagerFooterAnchor;
    public UILabel          CoutionLabel;

    /// <summary>
    /// Table components of the two top-level views, looked up lazily and used only by
    /// TableRepositoin.
    /// </summary>
    private UITable _normalPresentViewTable = null;
    private UITable _historyPresentViewTable = null;
    /// <summary>
    /// View numbers whose cached page is stale and must be refetched on next display; filled after
    /// accepting presents and drained by FinishedUpdateTabTarget.
    /// </summary>
    private List<int> _reloadTabIDs = new List<int>(); 

    /// <summary>
    /// Fetches page 1 with no kind filter before the page opens and stores the pager and both
    /// acceptable counts in param for Init. On an API error it yields false and stops without
    /// setting any key; otherwise it yields true.
    /// </summary>
    public override IEnumerator BeforeInit(Hashtable param)
    {
        // ここで定義した param がInitで使用される。
        //返り値を送りたい時はtrueにする
        var d = MyApi.Presents(1, null);
        yield return d.Wait;
        var data = d.Value;
        if (ApiCommon.HasError(data))
        {
            yield return false;
            yield break;
        }
        param["presents"] = data["presents"].As<Pager<Present>>();
        param["sphere_num"] = data["sphere_num"].ToInt();
        param["etc_num"] = data["etc_num"].ToInt();
        yield return true;
    }

    /** Initializer of this page. */
    public override IEnumerator Init(Hashtable param) {
        yield return StartCoroutine(base.Init(param));
        // Created anew on each Init, so pages cached during an earlier visit are dropped.
        PresentLists     = new Pager<Present>[6];
        isDispAcceptedPresent = false;
        pageNum               = 1;
        tabState              = TAB_STATE.Normal;
        tabNormalState        = TAB_NORMAL_STATE.All;
        tabHistoryState       = TAB_HISTORY_STATE.All;
        CoutionLabel.text     = "◆未受け取りのプレゼントは、表示されている日時から一ヶ月\nを経過すると受け取れなくなりますのでご注意ください。\n◆プレゼント履歴の表示期間は受け取りから一週間となります。\n";
        // State was reset just above, so setCurrentPresent writes the preloaded pager into slot 0
        // (pending/All), the view TabChange shows without sending another request.
        if (param != null && param.ContainsKey("presents"))
        {
            setCurrentPresent(param.GetValueOrDefault("presents",new Pager<Present>()));
            SphereAcceptableNum = param.GetValueOrDefault("sphere_num", 0);
            EtcAcceptableNum = param.GetValueOrDefault("etc_num", 0);
        }
        // Read before TabChange, because the badge update inside it may set the margin height to
        // 0, and the original value is needed to restore it.
        TabButtonMarginSpaceHeight = TabButtonMarginSpace.height;
        AcceptedPresentGridBGHeight = AcceptedPresentBGSprite.height;
        TabChange(tabState);

        // お知らせを既読にしておく
        UserLetter.ReadByPageName("present");
    }

    /** Tab change. */
    private void TabChange(TAB_STATE state) {
        // Hides the table of the view that was active before the state changes; DisplayView turns
        // the new view's table on.
        CurrentTable.gameObject.SetActive(false);
        tabState = state;
        NormalPresentView.gameObject.SetActive(tabState == TAB_STATE.Normal);
        HistoryPresentView.gameObject.SetActive(tabState == TAB_STATE.History);
        TabNormalButton.gameObject.transform.FindChild("Selected").gameObject.SetActive(tabState == TAB_STATE.Normal);
        TabHistoryButton.gameObject.transform.FindChild("Selected").gameObject.SetActive(tabState == TAB_STATE.History);
        // Badges belong only to the pending tab; on history, the badge update in DisplayView hides
        // them.
        if (tabState == TAB_STATE.Normal)
        {
            TabNormalChange(tabNormalState);
            UpdateNormalPresentBadgeView();
        }
        else
        {
            TabHistoryChange(tabHistoryState);
        }
    }
    /** Tab change. */
    private void TabNormalChange(TAB_NORMAL_STATE state) {
        tabNormalState = state;
        // Only the content view of the selected sub-tab stays active; here the index is the view
        // number 0 to 2.
        ContentView[(int)TAB_NORMAL_STATE.All].gameObject.SetActive(tabNormalState == TAB_NORMAL_STATE.All);
        ContentView[(int)TAB_NORMAL_STATE.Sphere].gameObject.SetActive(tabNormalState == TAB_NORMAL_STATE.Sphere);
        ContentView[(int)TAB_NORMAL_STATE.Etc].gameObject.SetActive(tabNormalState == TAB_NORMAL_STATE.Etc);
        TabButton[(int)TAB_NORMAL_STATE.All].gameObject.transform.FindChild("Selected").gameObject.SetActive(tabNormalState == TAB_NORMAL_STATE.All);
        TabButton[(int)TAB_NORMAL_STATE.Sphere].gameObject.transform.FindChild("Selected").gameObject.SetActive(tabNormalState == TAB_NORMAL_STATE.Sphere);
        TabButton[(int)TAB_NORMAL_STATE.Etc].gameObject.transform.FindChild("Selected").gameObject.SetActive(tabNormalState == TAB_NORMAL_STATE.Etc);
        TabChangeCommon();
    }
    private void TabHistoryChange(TAB_HISTORY_STATE state)
    {
        tabHistoryState = state;
        // History views use indexes 3 to 5 of the same ContentView and TabButton arrays.
        ContentView[(int)TAB_HISTORY_STATE.All].gameObject.SetActive(tabHistoryState == TAB_HISTORY_STATE.All);
        ContentView[(int)TAB_HISTORY_STATE.Sphere].gameObject.SetActive(tabHistoryState == TAB_HISTORY_STATE.Sphere);
        ContentView[(int)TAB_HISTORY_STATE.Etc].gameObject.SetActive(tabHistoryState == TAB_HISTORY_STATE.Etc);
        TabButton[(int)TAB_HISTORY_STATE.All].gameObject.transform.FindChild("Selected").gameObject.SetActive(tabHistoryState == TAB_HISTORY_STATE.All);
        TabButton[(int)TAB_HISTORY_STATE.Sphere].gameObject.transform.FindChild("Selected").gameObject.SetActive(tabHistoryState == TAB_HISTORY_STATE.Sphere);
        TabButton[(int)TAB_HISTORY_STATE.Etc].gameObject.transform.FindChild("Selected").gameObject.SetActive(tabHistoryState == TAB_HISTORY_STATE.Etc);
        TabChangeCommon();
    }

    /// <summary>
    /// Restores the page last loaded for the newly selected view, or 1 if it was never loaded, and
    /// then loads or redraws it.
    /// </summary>
    private void TabChangeCommon() {
        isDispAcceptedPresent = false;
        pageNum = CurrentPage();
        PresentData();
    }

    /** Change Tab : Normal */
    public void OnClickChangeTabNormal () {
        TabChange(TAB_STATE.Normal);
    }
    /** Change Tab : History */
    public void OnClickChangeTabHistory () {
        TabChange(TAB_STATE.History);
    }
    public void ChangeTabNormalAll() {
        tabNormalState = TAB_NORMAL_STATE.All;
        TabChange(TAB_STATE.Normal);
    }
    public void ChangeTabNormalSphere() {
        tabNormalState = TAB_NORMAL_STATE.Sphere;
        TabChange(TAB_STATE.Normal);
    }
    public void ChangeTabNormalEtc() {
        tabNormalState = TAB_NORMAL_STATE.Etc;
        TabChange(TAB_STATE.Normal);
    }
    public void ChangeTabHistoryAll() {
        tabHistoryState = TAB_HISTORY_STATE.All;
        TabChange(TAB_STATE.History);
    }
    public void ChangeTabHistorySphere() {
        tabHistoryState = TAB_HISTORY_STATE.Sphere;
        TabChange(TAB_STATE.History);
    }
    public void ChangeTabHistoryEtc() {
        tabHistoryState = TAB_HISTORY_STATE.Etc;
        TabChange(TAB_STATE.History);
    }


    /** Present Data */
    private void PresentData () {
        var kind = CurrentViewKind;
        // Goes to the server only when the view has no cached page or an accept marked it stale;
        // otherwise the cached pager is redrawn at once.
        if (CurrentPresents() == null || IsUpdateTabTarget(tabState, kind))
        {
            if (tabState == TAB_STATE.Normal)
            {
                // Pending replies also carry the acceptable counts that refresh the badges; the
                // history request leaves the counts as they were.
                MyApi.Presents(pageNum, kind, (data) =>
                {
                    var presents = data["presents"].As<Pager<Present>>();
                    SphereAcceptableNum = data["sphere_num"].ToInt();
                    EtcAcceptableNum = data["etc_num"].ToInt();
                    setCurrentPresent(presents);
                    DisplayView();
                    return null;
                });
            }
            else
            {
                MyApi.PresentLogs(pageNum, kind, (data) =>
                {
                    var presents = data["presents"].As<Pager<Present>>();
                    setCurrentPresent(presents);
                    DisplayView();
                    return null;
                });
            }
            // Runs right after the request is issued, not inside the callback, so the stale mark
            // for this view is cleared before the answer arrives.
            FinishedUpdateTabTarget(tabState, kind);
        }
        else
        {
            DisplayView();
        }
    }

    /** Display View */
    private void DisplayView () {
        // Switched back on here because TabChange turned it off; with no cached page, the method
        // stops right after this.
        CurrentTable.gameObject.SetActive(true);
        var presents = CurrentPresents();
        if(presents == null)
        {
            return;
        }
        var presentLists = presents.List;
        // Update Accpeted Items.
        AcceptedPresentsView.gameObject.SetActive(isDispAcceptedPresent);

        // Update PresentItems.
        var table = CurrentTable;
        // The table is parked far off-screen while its rows are destroyed and recreated, and its
        // saved Y is put back before layout.
        float y = table.transform.localPosition.y;
        table.gameObject.SetActive(false);
        table.transform.SetLocalY(-10000);
        table.gameObject.SetActive(true);
        // Destroy Old UI.
        while (table.gameObject.transform.childCount > 0) {

            // Always takes child 0 and loops until the count reaches zero, so it relies on each
            // destroyed child leaving the table's children at once; deactivating it first hides it
            // even though Unity destroys objects at the end of the frame.
            GameObject child = table.gameObject.transform.GetChild(0).gameObject;
            child.SetActive(false);
            NGUITools.Destroy(child);
        }
        int cnt = 0;
        foreach (Present present in presentLists)
        {
            GameObject obj         = NGUITools.AddChild(table.gameObject, PresentItemCtrl);
            PresentItemCtrl Ctrl    = obj.GetComponent<PresentItemCtrl>();
            Ctrl.Init(present, tabState == TAB_STATE.Normal);
            // Names are numbered from 001 with zero padding so that, compared as text, they keep
            // list order: present_item_002 comes before present_item_010.
            obj.name               = string.Format("present_item_{0:000}", ++cnt);
        }
        // An empty page swaps in the disabled accept-all button and the placeholder space.
        if (presentLists.Count == 0) {
            AllAcceptedButton.gameObject.SetActive(false);
            AllAcceptedButtonOff.gameObject.SetActive(true);
            DefaultSpace.gameObject.SetActive(true);
        } else {
            AllAcceptedButton.gameObject.SetActive(true);
            AllAcceptedButtonOff.gameObject.SetActive(false);
            DefaultSpace.gameObject.SetActive(false);
        }
        PresentItemCtrlBotttomSpace.gameObject.SetActive(isDispAcceptedPresent);
        // 受け取り可能プレゼントボックスを更新
        UpdateNormalPresentBadgeView();

        // Picking a page stores its number, clears this view's cache (passing null leaves pageNum
        // alone) and fetches again, since PresentData treats a null slot as uncached.
        PagerFooterAnchor.Show (pageNum, presents.TotalPages, x => {
            pageNum = x;
            setCurrentPresent(null);
            PresentData();
        });
        table.transform.SetLocalY(y);
        TableRepositoin();
        ScrollPanel.ResetPosition();
    }

    /** Update Present Accepted Buttons */
    public void OnClickAcceptButton (Present present) {
        // Sends the current view's kind and page so the reply carries the refreshed page for that
        // same view; UpdateAccesptedView handles it.
        MyApi.AcceptPresent(present.Id, CurrentViewKind, CurrentPage(), (data) =>
        {
            WhSingletonMonoBehaviour<AudioManager>.Instance.PlayHomeSE(AudioManager.HOME_SE.Item_006);
            UpdateAccesptedView(data);
            return null;
        });
    }

    public void OnClickAcceptAllPresentButton (){
        // Accepts everything that matches the current view's kind and asks for page 1 of the
        // result.
        MyApi.AcceptPresents(CurrentViewKind, 1, (data) =>
        {
            WhSingletonMonoBehaviour<AudioManager>.Instance.PlayHomeSE(AudioManager.HOME_SE.Item_006);
            UpdateAccesptedView(data);
            return null;
        });
    }

    private void UpdateAccesptedView(Data data)
    {
        // The returned page replaces the current view's cache, related views are marked stale, and
        // the current view is then unmarked because its data is fresh. For example, accepting one
        // Unit present on pending/Sphere marks 0, 1, 3 and 4, then removes 1, so 0, 3 and 4 are
        // refetched later.
        var accepted    = data["accepted"].As<List<AcceptedPresent>>();
        var presents = data["presents"].As<Pager<Present>>();
        // DisplayView shows the accepted strip only when at least one present was taken.
        isDispAcceptedPresent = accepted.Count > 0;
        SphereAcceptableNum = data["sphere_num"].ToInt();
        EtcAcceptableNum = data["etc_num"].ToInt();
        setCurrentPresent(presents);

        MarkNormalPresentTabUpdate(accepted);
        FinishedUpdateTabTarget(tabState, GetNormalViewKind(tabNormalState));

        // Drawn before DisplayView so the grid and its background are final when TableRepositoin
        // lays everything out.
        drawAcceptPresentView(accepted);
        DisplayView();
    }

    private void MarkNormalPresentTabUpdate(List<AcceptedPresent> accepteds)
    {
        // On pending/All, any kind may have been accepted, so the list is replaced with all six
        // view numbers whatever the reply holds, even when it is empty.
        if (tabState == TAB_STATE.Normal && tabNormalState == TAB_NORMAL_STATE.All)
        {
            // 「通常プレゼントの全てを閲覧中」で受け取ったのでメモリ上のキャッシュを全てクリアしておく
            _reloadTabIDs = new List<int>
            {
                GetNormalViewNum(TAB_NORMAL_STATE.All),
                GetNormalViewNum(TAB_NORMAL_STATE.Sphere),
                GetNormalViewNum(TAB_NORMAL_STATE.Etc),
                GetHistoryViewNum(TAB_HISTORY_STATE.All),
                GetHistoryViewNum(TAB_HISTORY_STATE.Sphere),
                GetHistoryViewNum(TAB_HISTORY_STATE.Etc)
            };
            return;
        }

        // Records which kinds occur among the accepted presents and stops early once both are
        // seen; an empty list marks nothing.
        var kind2IsAcceptedDictionary = new Dictionary<Present.KIND,bool>(){{Present.KIND.Unit, false}, {Present.KIND.Item , false}};
        foreach (var accepted in accepteds)
        {
            kind2IsAcceptedDictionary[accepted.Kind] = true;
            if( kind2IsAcceptedDictionary.Values.All(x => x))
            {
                break;
            }
        }
        var updateTargetKinds = kind2IsAcceptedDictionary.Where(x => x.Value).Select(x => x.Key);
        // Each accepted kind marks both All views plus the matching sub-tab of each top tab, and
        // any kind other than Unit gets the Item set. Unit gives 0, 1, 3, 4 and Item gives 0, 2,
        // 3, 5, so both together give 0 to 5 once Distinct removes repeats.
        var updateTargetTabIDs = updateTargetKinds.SelectMany(x => x == Present.KIND.Unit ?
                                              new []{ GetNormalViewNum(TAB_NORMAL_STATE.All),
                                                  GetNormalViewNum(TAB_NORMAL_STATE.Sphere),
                                                  GetHistoryViewNum(TAB_HISTORY_STATE.All), 
                                                  GetHistoryViewNum(TAB_HISTORY_STATE.Sphere)} 
                                              : new []{ GetNormalViewNum(TAB_NORMAL_STATE.All), 
                                                  GetNormalViewNum(TAB_NORMAL_STATE.Etc), 
                                                  GetHistoryViewNum(TAB_HISTORY_STATE.All), 
                                                  GetHistoryViewNum(TAB_HISTORY_STATE.Etc)});
        if (updateTargetTabIDs.Any())
        {
            // Merged with earlier marks, which stay until their views are shown again.
            _reloadTabIDs = updateTargetTabIDs.Concat(_reloadTabIDs).Distinct().ToList();
        }
    } 

    private void FinishedUpdateTabTarget(TAB_STATE state, Present.KIND? kind)
    {
        // Turns a top tab and a kind into the view number used as the stale mark: History with
        // Item gives 5, and Normal with null gives 0.
        var id = (state == TAB_STATE.Normal)
            ? (int)GetNormalTabStateFromPresentKind(kind)
            : (int)GetHistoryTabStateFromPresentKind(kind);
        _reloadTabIDs.Remove(id);
    }
    private bool IsUpdateTabTarget(TAB_STATE state, Present.KIND? kind)
    {
        var id = (state == TAB_STATE.Normal)
            ? (int)GetNormalTabStateFromPresentKind(kind)
            : (int)GetHistoryTabStateFromPresentKind(kind);
        // True when an accept has marked this view stale since it was last loaded.
        return _reloadTabIDs.Contains(id);
    }

    private void UpdateNormalPresentBadgeView()
    {
        // Badges show only on the pending tab and only when something is acceptable; showing them
        // collapses the margin to 0, and hiding them restores the height saved in Init.
        if (tabState == TAB_STATE.Normal && (EtcAcceptableNum > 0 || SphereAcceptableNum > 0))
        {
            // Built once; ToDictionary throws if two children share a lowercased name.
            var badgeCtrlSet = _badgeCtrlSet
                ?? (_badgeCtrlSet = NormalPresentBadgeView.transform.GetChildren(true).ToDictionary(a => a.name.ToLower(), a => a.GetComponent<BadgeCtrl>()));
            // Keys are the lowercased sub-tab names all, sphere and etc; the all badge shows the
            // sum, so 2 etc and 3 sphere give 5.
            badgeCtrlSet.FindAndAction(TAB_NORMAL_STATE.All.ToString().ToLower(), (key, value) => value.Init(EtcAcceptableNum + SphereAcceptableNum));
            badgeCtrlSet.FindAndAction(TAB_NORMAL_STATE.Sphere.ToString().ToLower(), (key, value) => value.Init(SphereAcceptableNum));
            badgeCtrlSet.FindAndAction(TAB_NORMAL_STATE.Etc.ToString().ToLower(), (key, value) => value.Init(EtcAcceptableNum));
            TabButtonMarginSpace.height = 0;
            NormalPresentBadgeView.SetActive(true);
        }
        else
        {
            TabButtonMarginSpace.height = TabButtonMarginSpaceHeight;
            NormalPresentBadgeView.SetActive(false);
        }
    }

    private void drawAcceptPresentView(List<AcceptedPresent> accepted)
    {
        // Destroy Old UI.
        while (AcceptedPresentGrid.gameObject.transform.childCount > 0) {
            // Same clearing pattern as in DisplayView: child 0 is removed until none are left.
            GameObject child = AcceptedPresentGrid.gameObject.transform.GetChild(0).gameObject;
            child.SetActive(false);
            NGUITools.Destroy(child);
        }
        int cnt = 0;
        // Update PresentItems.
        foreach (var present in accepted) {
            var isLast = (cnt == accepted.Count) ? false : true;
            GameObject obj        = NGUITools.AddChild(AcceptedPresentGrid.gameObject, AcceptedPresentCtrl);
            var Ctrl            = obj.GetComponent<AcceptedPresentCtrl>();
            Ctrl.Init(present, isLast);
            obj.name            = string.Format("id_{0:000}", ++cnt);
        }

        // Update BG.
        AcceptedPresentBGSprite.height = AcceptedPresentGridBGHeight + (int)(AcceptedPresentGrid.cellHeight * accepted.Count) - 20;
        // An accept reply with nothing accepted is shown to the player as an alert that the
        // possession limit would be exceeded.
        if(accepted.Count == 0)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("所持数上限をオーバーしてしまうため\n受け取れませんでした。", null);
        }
    }

    private Pager<Present> CurrentPresents()
    {
        // Null when the current view has never been loaded or its cache was cleared.
        return this.PresentLists[CurrentViewNum];
    }
    private void setCurrentPresent(Pager<Present> presents)
    {
        // Storing null clears the cache so the next PresentData call fetches; a non-null pager
        // also syncs pageNum to the page the server returned.
        this.PresentLists[CurrentViewNum] = presents;
        if (presents != null)
        {
            this.pageNum = presents.CurrentPage;
        }
    }
    private int CurrentPage()
    {
        // Falls back to page 1 for a view with nothing cached.
        return CurrentPresents() == null ? 1 : CurrentPresents().CurrentPage;
    }

    private void TableRepositoin()
    {
        if (tabState == TAB_STATE.Normal)
        {
            // Each top-level view's Table is looked up once and kept in its field after first use.
            CurrentTable.Reposition();
            (_normalPresentViewTable ?? (_normalPresentViewTable = NormalPresentView.transform.FindChild("Table").GetComponent<UITable>())).Reposition();
        }
        else
        {
            CurrentTable.Reposition();
            (_historyPresentViewTable ?? (_historyPresentViewTable = HistoryPresentView.transform.FindChild("Table").GetComponent<UITable>())).Reposition();
        }
        AcceptedPresentGrid.Reposition();
        PresentTable.Reposition();
    }

    private Present.KIND? CurrentViewKind
    {
        get
        {
            // Null on either All sub-tab, so the server request then carries no kind filter.
            return tabState == TAB_STATE.Normal ? GetNormalViewKind(tabNormalState) : GetHistoryViewKind(tabHistoryState);
        }
    }
    private Present.KIND? GetNormalViewKind(TAB_NORMAL_STATE state)
    {
        return STATE_TO_KIND_MAP[(int)state];
    }
    private Present.KIND? GetHistoryViewKind(TAB_HISTORY_STATE state)
    {
        // Shares the map with the pending tabs; only the history values 3 to 5 reach the history
        // entries.
        return STATE_TO_KIND_MAP[(int)state];
    }

    private int CurrentViewNum
    {
        get
        {
            // View number from 0 to 5 that indexes ContentView, TabButton, PresentLists and the
            // stale marks.
            return tabState == TAB_STATE.Normal ? GetNormalViewNum(tabNormalState) : GetHistoryViewNum(tabHistoryState);
        }
    }
    private int GetNormalViewNum(TAB_NORMAL_STATE state)
    {
        return (int) state;
    }
    private int GetHistoryViewNum(TAB_HISTORY_STATE state){
        return (int)state; 
    }
    
    // プレゼントのKIND値とタブのIDとの対応付け
    private TAB_NORMAL_STATE GetNormalTabStateFromPresentKind(Present.KIND? kind)
    {
        // Inverse of the map for the pending tab: null, or any kind other than Item or Unit, gives
        // All.
        if (kind != null)
        {
            switch (kind.Value)
            {
                case Present.KIND.Item:
                    return TAB_NORMAL_STATE.Etc;
                case Present.KIND.Unit:
                    return TAB_NORMAL_STATE.Sphere;
            }
        }
        return TAB_NORMAL_STATE.All;
    }
    private TAB_HISTORY_STATE GetHistoryTabStateFromPresentKind(Present.KIND? kind)
    {
        // Same inverse for history, giving view numbers 3 to 5.
        if (kind != null)
        {
            switch (kind.Value)
            {
                case Present.KIND.Item:
                    return TAB_HISTORY_STATE.Etc;
                case Present.KIND.Unit:
                    return TAB_HISTORY_STATE.Sphere;
            }
        }
        return TAB_HISTORY_STATE.All;
    }


    /** Check Display Accept Button */
    private bool isAcceptButtonDisp () {
        // Accept buttons belong only to the pending tab; DisplayView passes the same test into
        // each row's Init.
        return tabState == TAB_STATE.Normal;
    }
}
