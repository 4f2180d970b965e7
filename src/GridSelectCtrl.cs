/*
 * Shows a paged, sortable and filterable grid of units and keeps the user's selection of them.
 * Init stores the candidate and selected lists, loads the prefabs and runs DispUserUnits.
 * DispUserUnits filters and orders the units through SortUserUnit, moves already-selected units to
 * the front and rebuilds the grid in UpdateGrid, which uses containers of up to eight entries.
 * Each container gets the same selectedUserUnitList, selectedItems and unitItemCtrlList instances,
 * so a selection change is seen everywhere. Clicks come back through OnClickItem or
 * SellSelectByFilter, which edit those lists, renumber the selection badges, refresh the detail
 * panel and call the page's onSelectChanged callback.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 汎用性を高めるため、汎用的なStatus表示はこの中で行うようにしています
/// </summary>
public class GridSelectCtrl : MonoBehaviour
{
    /// <summary>
    /// Size of each container that UpdateGrid creates. A new container starts at each index that
    /// divides by it (0, 8, 16…), so 20 units give three containers holding 8, 8 and 4.
    /// </summary>
    private const int MAX_COUNT_IN_PAGE = 8;

    [SerializeField] private GridCardDetailCtrl cardDetailCtrl = null;
    /// <summary>
    /// Parent of the container objects. UpdateGrid moves it to local y -10000 while it rebuilds and
    /// back to 0 once the containers have been repositioned.
    /// </summary>
    [SerializeField] public UIGrid grid = null;

    [SerializeField] private GameObject leftArrow = null;

    [SerializeField] private GameObject rightArrow = null;

    [SerializeField] private UILabel maxPageLabel = null;

    [SerializeField] private UILabel currentPageLabel = null;
    /// <summary>
    /// Shown, with fixed text, only when UpdateGrid receives an empty list. The grid is hidden at
    /// the same time.
    /// </summary>
    [SerializeField] private UILabel notFoundMessaageLabel = null;

    // =================================================
    [Header("【タイトル】")]
    [SerializeField] private GameObject titleSelectBase = null;
    [SerializeField] private GameObject titleSelectFeed = null;
    [SerializeField] private GameObject titleSelectDeck = null;
    [SerializeField] private GameObject titleSelectSold = null;

    // =================================================
    [Header("【各選択画面レイアウト】")]
    [SerializeField] private GameObject deckCardLayout = null;
    [SerializeField] private GameObject deckBeastLayout = null;
    [SerializeField] private GameObject pennyLayout = null;
    [SerializeField] private GameObject othersLayout = null;
    [SerializeField] public GameObject SoldLayout = null;

    [SerializeField] private GameObject shortButtonsLayout = null;
    [SerializeField] private GameObject longButtonsLayout = null;

    [SerializeField] private GameObject longDecideButtonLayout = null;

    // =================================================
    [Header("【各選択画面の表示物】")]
    [SerializeField] public UILabel deckCardCurrentCostLabel = null;
    [SerializeField] public UILabel deckCardMaxCostLabel = null;
    [SerializeField] public UILabel deckCardCurrentCountLabel = null;
    [SerializeField] public UILabel deckCardMaxCountLabel = null;

    [SerializeField] public UILabel deckBeastCurrentCostLabel = null;
    [SerializeField] public UILabel deckBeastMaxCostLabel = null;
    [SerializeField] public UILabel deckBeastCurrentCountLabel = null;
    [SerializeField] public UILabel deckBeastMaxCountLabel = null;

    public UILabel myPennyLabel = null;
    public UILabel usePennyLabel = null;

    [SerializeField] public UITexture itemIconTexture = null;
    [SerializeField] public UILabel itemNameLabel = null;
    [SerializeField] public UILabel itemAmountLabel = null;

    [SerializeField] public AttentionCtrl attentionCtrl = null;

    [Header("TopInfoPanel_HasUnit")]
    public GameObject HasUnitViewObject = null;
    public UILabel HasUnitLimitLabel = null;
    public UILabel HasUnitLabel = null;
    public UISprite HasUnitBgSprite = null;

    [Header("BottomInfoPanel_Sold")]
    public UISprite SelectedUnitsTitle = null;
    public UILabel SelectedUnitsLabel = null;
    public UILabel SelectableUnitsLabel = null;
    public UILabel SoldPennyLabel = null;

    // =================================================
    [SerializeField, Header("【ソートボタン内の表示】")]
    private GameObject sortNewLabel = null;
    [SerializeField] private GameObject sortCostLabel = null;

    [SerializeField] private GameObject sortRarityLabel = null;
    [SerializeField] private GameObject sortLvLabel = null;
    [SerializeField] private GameObject sortTotalPowerLabel = null;

    [SerializeField] private GameObject sortAssaultAtkLabel = null;
    [SerializeField] private GameObject sortAssaultDfnLabel = null;

    [SerializeField] private GameObject sortMagicAtkLabel = null;
    [SerializeField] private GameObject sortMagicDfnLabel = null;

    // =================================================
    [SerializeField] private GalleryView galleryView = null;
    /// <summary>
    /// The filter and sort settings in use. Init creates them from sortType, and the sort popup's
    /// decide callback replaces them. They go back to the popup as lastOption.
    /// </summary>
    private SortPopup.SortOption sortOption;

    /// <summary>
    /// Full candidate list, held by reference. SortUserUnit builds a new filtered list from it and
    /// leaves it unchanged. Its first element's IsBeast picks dragon or orb wording in alerts and
    /// in the empty detail panel.
    /// </summary>
    private List<IUserUnit> selectableUserUnitList;
    public List<IUserUnit> SelectableUserUnitList { get { return this.selectableUserUnitList; } }
    /// <summary>
    /// The caller's list instance, edited in place by OnClickItem and SellSelectByFilter and handed
    /// to every container. The page therefore sees changes without any copy being made.
    /// </summary>
    private List<IUserUnit> selectedUserUnitList;
    public List<IUserUnit> SelectedUserUnitList { get { return this.selectedUserUnitList; } }

    private UIAtlas atlas;

    private Action onSelectChanged;

    private BaseGridPage _page;
    private SortPopup.SORT_TYPE sortType;
    /// <summary>
    /// A value of 1 means single selection, where a new pick replaces the old one. Values above 1
    /// cap the selection count and turn on numbered badges. With 0, every new pick is refused with
    /// an alert.
    /// </summary>
    private int selectableCount;
    private int currentPage;
    private List<GridUnitItemCtrl> selectedCtrls = new List<GridUnitItemCtrl>();

    /// <summary>
    /// The no-op defaults let the button handlers invoke these callbacks before a page assigns
    /// them.
    /// </summary>
    public Action onClickCancel = () => { }; // 「キャンセル」.
    public Action onClickDecide = () => { }; // 「決定」.
                                             // ------------------------------------

    public void OnClickCancel()
    {
        this.onClickCancel();
    }

    public void OnClickDecide()
    {
        this.onClickDecide();
    }

    public void OnClickSort()
    {
        // Popup arguments go in a Hashtable keyed by name. The decide callback stores the chosen
        // option, starts a rebuild without waiting for it, and switches the sort button label to
        // the new rule.
        var arg = new Hashtable();
        arg["sortType"] = this.sortType;
        arg["onClickDecide"] = new Action<SortPopup.SortOption>((option) =>
        {
            this.sortOption = option;
            StartCoroutine(DispUserUnits());
            UpdateSortButtonLabel(option.sortRule);
        });

        if (this.sortOption != null)
        {
            arg["lastOption"] = this.sortOption;
        }

        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Card/SortPopup", arg);
    }

    // ソートする.
    private List<IUserUnit> SortUserUnit(SortPopup.SortOption option)
    {
        // Runs in two stages: first it filters selectableUserUnitList into a new list, then it
        // sorts that list in place.
        List<IUserUnit> sortedUserUnitList = new List<IUserUnit>();

        foreach (var userUnit in this.selectableUserUnitList)
        {
            // Despite its name, true means "keep the unit". Each failing test below sets it to
            // false.
            bool skipFlag = true;

            // The card kind, skill and burst-rarity filters apply only to cards. Beasts skip
            // straight to the checkbox tests. In each of these lists, an empty list means no
            // restriction.
            if (!userUnit.IsBeast)
            {
                // カード種別がリストになければ、非表示.
                var userCard = (UserCard)userUnit;
                if (option.cardKinds.Count > 0 && !option.cardKinds.Contains(userCard.Card.KindEnum))
                {
                    skipFlag = false;
                }
                // スキルが1つでもリストにあれば、表示.
                if (option.skillKinds.Count > 0)
                {
                    skipFlag = false;
                    // When skill kinds are listed, a card is kept only if at least one of its
                    // skills has a listed display kind. A card with no skills fails this test.
                    foreach (var skill in userCard.UserCardSkills)
                    {
                        if (option.skillKinds.Contains(skill.Skill.DisplayKind))
                        {
                            skipFlag = true;
                        }
                    }
                }

                // 期間限定バーストカードの特定レアリティのみ表示.
                if (option.burstItemCardRarities.Count > 0
                    && !option.burstItemCardRarities.Contains(userCard.Card.EvolOriginRarity))
                {
                    skipFlag = false;
                }
            }

            // A checked Lv1 or Deck box narrows the list: Lv1 keeps only level 1, and Deck keeps
            // only cards that are in a deck. An unchecked Evol, R, Sr or Skill box hides evolved
            // units, rarity 2 and above, rarity 3 and above, or cards with skills. For example,
            // with R unchecked a rarity 3 unit is hidden even if Sr is checked.
            foreach (var sortedCheckBox in option.sortCheckBoxes.Keys)
            {
                bool isChecked = option.sortCheckBoxes[sortedCheckBox];
                switch (sortedCheckBox)
                {
                    case SortPopup.CHECK_BOX.Lv1:
                        {
                            if (isChecked && userUnit.Level > 1)
                            {
                                skipFlag = false;
                            }
                        }
                        break;
                    case SortPopup.CHECK_BOX.Deck:
                        {
                            if (!userUnit.IsBeast && isChecked)
                            {
                                var userCard = (UserCard)userUnit;
                                if (!UserCard.AllUserCardInDeck().Contains(userCard))
                                {
                                    skipFlag = false;
                                }
                            }
                        }
                        break;
                    case SortPopup.CHECK_BOX.Evol:
                        {
                            if (!isChecked && userUnit.Unit.EvolStep > 1)
                            {
                                skipFlag = false;
                            }
                        }
                        break;
                    case SortPopup.CHECK_BOX.R:
                        {
                            if (!isChecked && userUnit.Unit.Rarity >= 2)
                            {
                                skipFlag = false;
                            }
                        }
                        break;
                    case SortPopup.CHECK_BOX.Sr:
                        {
                            if (!isChecked && userUnit.Unit.Rarity >= 3)
                            {
                                skipFlag = false;
                            }
                        }
                        break;
                    case SortPopup.CHECK_BOX.Skill:
                        {
                            if (!userUnit.IsBeast
                                && !isChecked
                                && ((UserCard)userUnit).UserCardSkills.Count > 0)
                            {
                                skipFlag = false;
                            }
                        }
                        break;
                }
            }

            if (skipFlag)
            {
                sortedUserUnitList.Add(userUnit);
            }
        }

        // Records the option that was actually applied, so later rebuilds and the popup's
        // lastOption match what is on screen.
        this.sortOption = option;

        // ソート実行.
        sortedUserUnitList.Sort((unit1, unit2) =>
        {
            // Compares by the chosen rule in ascending order, then negates the result for Desc.
            // Rules not listed leave 0, which keeps the tie-break order only.
            int sortedValue = 0;
            switch (option.sortRule)
            {
                case SortPopup.SORT_RULE.New:
                {
                    sortedValue = unit1.Id.CompareTo(unit2.Id);
                }
                break;
                case SortPopup.SORT_RULE.Cost:
                {
                    sortedValue = unit1.Unit.Cost.CompareTo(unit2.Unit.Cost);
                }
                break;
                case SortPopup.SORT_RULE.Rarity:
                {
                    sortedValue = unit1.Rarity.CompareTo(unit2.Rarity);
                }
                break;
                case SortPopup.SORT_RULE.Lv:
                {
                    sortedValue = unit1.Level.CompareTo(unit2.Level);
                }
                break;

                case SortPopup.SORT_RULE.TotalPower:
                {
                    sortedValue = unit1.TotalStrength.CompareTo(unit2.TotalStrength);
                }
                break;
                case SortPopup.SORT_RULE.AssaultAtk:
                {
                    sortedValue = unit1.AssaultAtk.CompareTo(unit2.AssaultAtk);
                }
                break;
                case SortPopup.SORT_RULE.AssaultDfn:
                {
                    sortedValue = unit1.AssaultDfn.CompareTo(unit2.AssaultDfn);
                }
                break;
                case SortPopup.SORT_RULE.MagicAtk:
                {
                    sortedValue = unit1.MagicAtk.CompareTo(unit2.MagicAtk);
                }
                break;
                case SortPopup.SORT_RULE.MagicDfn:
                {
                    sortedValue = unit1.MagicDfn.CompareTo(unit2.MagicDfn);
                }
                break;
                default:
                break;
            }

            // ソート順指定.
            if (option.sortOrder == SortPopup.SORT_ORDER.Desc)
            {
                sortedValue *= -1;
            }

            // Ties are broken by master Unit.Id, descending, and then by user unit Id, descending.
            // This tie order is not flipped by Desc. Example: with Cost ascending and two cost-5
            // units of Unit.Id 10 and 12, the 12 comes first. New already compares Id, so it gets
            // no tie-break.
            if (option.sortRule != SortPopup.SORT_RULE.New)
            {
                // ソート内容で同率の場合は、図鑑No降順、IDでソート.
                if (sortedValue == 0)
                {
                    sortedValue = unit2.Unit.Id.CompareTo(unit1.Unit.Id);
                }
                if (sortedValue == 0)
                {
                    sortedValue = unit2.Id.CompareTo(unit1.Id);
                }
            }

            return sortedValue;
        });

        return sortedUserUnitList;
    }

    /// <summary>
    /// Chooses which value each tile shows under its icon, matching the sort rule. New, Rarity and
    /// any unknown rule show nothing.
    /// </summary>
    private GridUnitItemCtrl.INFO_TYPE GetUnitDispInfoType(SortPopup.SortOption option)
    {
        switch (option.sortRule)
        {
            case SortPopup.SORT_RULE.New: return GridUnitItemCtrl.INFO_TYPE.NotDisplay;
            case SortPopup.SORT_RULE.Cost: return GridUnitItemCtrl.INFO_TYPE.Cost;
            case SortPopup.SORT_RULE.Rarity: return GridUnitItemCtrl.INFO_TYPE.NotDisplay;
            case SortPopup.SORT_RULE.Lv: return GridUnitItemCtrl.INFO_TYPE.Lv;
            case SortPopup.SORT_RULE.TotalPower: return GridUnitItemCtrl.INFO_TYPE.TotalPower;
            case SortPopup.SORT_RULE.AssaultAtk: return GridUnitItemCtrl.INFO_TYPE.AssaultAtk;
            case SortPopup.SORT_RULE.AssaultDfn: return GridUnitItemCtrl.INFO_TYPE.AssaultDfn;
            case SortPopup.SORT_RULE.MagicAtk: return GridUnitItemCtrl.INFO_TYPE.MagicAtk;
            case SortPopup.SORT_RULE.MagicDfn: return GridUnitItemCtrl.INFO_TYPE.MagicDfn;
            default: return GridUnitItemCtrl.INFO_TYPE.NotDisplay;
        }
    }

    public List<GridUnitItemCtrl> UnitItemCtrlList { get { return unitItemCtrlList; } }
    /// <summary>
    /// Container objects from the last UpdateGrid. They are destroyed at the start of the next
    /// rebuild.
    /// </summary>
    private List<GameObject> unitDatas = new List<GameObject>();
    /// <summary>
    /// One instance shared with every container. This class only clears and reads it, so the clears
    /// in UpdateGrid are done in place to keep that shared reference valid.
    /// </summary>
    private List<GridUnitItemCtrl> unitItemCtrlList = new List<GridUnitItemCtrl>();
    private int prevX;
    private int nextX;
    private GameObject _gridUnitItemPrefab;
    private GameObject _gridUnitItemCtrlPrefab;

    /// <summary>
    /// Static templates are set here so they are in place before Init builds any items. Being
    /// static, they are shared by all item controls.
    /// </summary>
    private void Awake()
    {
        GridUnitItemCtrl.thumbBeastTemplate = ResourceUtil.LoadPrefab("Prefab/Card/ThumbBeastCtrl");
        GridUnitItemCtrl.thumbCardTemplate = ResourceUtil.LoadPrefab("Prefab/Card/ThumbCardCtrl");
    }

    /// <summary>
    ///     初期化歯車を表示し、条件に合致するユーザーデータを再取得し、一覧化します。.
    /// </summary>
    /// <param name="userUnitList"> 選択可能なユニット.</param>
    /// <param name="selectedUserUnitList"> 選択済みのユニット.</param>
    public IEnumerator Init(List<IUserUnit> userUnitList, List<IUserUnit> selectedUserUnitList, UIAtlas atlas, BaseGridPage page, Action onSelectChanged, SortPopup.SORT_TYPE sortType, int selectableCount)
    {
        // The lists are stored by reference, not copied. Init must run before UpdateCtrl,
        // OnClickSort or a click, because it sets the prefabs, sortOption and the callback those
        // depend on.
        this.selectableUserUnitList = userUnitList;
        this.selectedUserUnitList = selectedUserUnitList;
        this.atlas = atlas;
        this.sortType = sortType;
        sortOption = SortPopup.CreateSortOptionInstance(sortType);
        this.onSelectChanged = onSelectChanged;
        this.selectableCount = selectableCount;
        this._page = page;

        _gridUnitItemPrefab = ResourceUtil.LoadPrefab("Prefab/Card/GridUnitItemData");
        _gridUnitItemCtrlPrefab = ResourceUtil.LoadPrefab("Prefab/Card/GridUnitItemCtrl");

        this.galleryView.Init(false, true);
        UpdateSortButtonLabel(this.sortOption.sortRule);
        UpdateDetail(null);
        yield return StartCoroutine(DispUserUnits());
    }

    /// <summary>
    /// Swaps in new lists and rebuilds with the current sort option, without waiting for the
    /// coroutine to finish.
    /// </summary>
    public void UpdateCtrl(List<IUserUnit> userUnitList, List<IUserUnit> selectedUserUnitList)
    {
        this.selectableUserUnitList = userUnitList;
        this.selectedUserUnitList = selectedUserUnitList;
        UpdateDetail(null);
        // Passing true suppresses the "nothing matches" alert when a data change leaves the list
        // empty.
        StartCoroutine(DispUserUnits(true));
    }

    private IEnumerator DispUserUnits(bool isUserDataChangedUpdate = false)
    {
        // This filters and orders the list, and also stores this.sortOption again.
        List<IUserUnit> sortedUserUnitList = SortUserUnit(this.sortOption);

        //既に選択済みのオーブがある場合、強制的に表示させる
        for (int i = this.selectedUserUnitList.Count - 1; i >= 0; i--)
        {
            // Walking the selected list backwards and inserting each unit at index 0 keeps the
            // selection order at the front. For example, selected [A, B], both filtered out, give
            // [A, B, …]. Selected units that pass the filter keep their sorted position.
            IUserUnit selectedUserUnit = this.selectedUserUnitList[i];
            if (!sortedUserUnitList.Contains(selectedUserUnit))
            {
                sortedUserUnitList.Insert(0, selectedUserUnit);
            }
        }

        yield return StartCoroutine(UpdateGrid(sortedUserUnitList, GetUnitDispInfoType(this.sortOption)));

        SetLayoutActive(sortedUserUnitList.Count > 0);

        // The alert appears only on a sort or initial display. An empty selectable list falls to
        // the orb wording.
        if (sortedUserUnitList.Count == 0 && !isUserDataChangedUpdate)
        {
            if (selectableUserUnitList.Count > 0 && selectableUserUnitList.First().IsBeast)
            {
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("ソート条件にあてはまるドラゴンがありません。", null);
            }
            else
            {
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("ソート条件にあてはまるオーブがありません。", null);
            }

        }

        // Runs after UpdateGrid has fully finished, because the line above waits on that
        // coroutine.
        this.galleryView.PostInit();
    }

    public void UpdateDetail(IUserUnit userUnit)
    {
        if (userUnit != null)
        {
            this.cardDetailCtrl.Init(userUnit);
        }
        else
        {
            // The panel shows beast or card placeholders based on the first selectable unit. An
            // empty list shows card placeholders.
            this.cardDetailCtrl.InitEmpty(selectableUserUnitList.Count > 0 && selectableUserUnitList.First().IsBeast);
        }
    }

    /// <summary>
    /// One entry per container. SellSelectByFilter uses it to reset every container before
    /// reselecting.
    /// </summary>
    private readonly List<GridUnitContainerCtrl> unitCtrls = new List<GridUnitContainerCtrl>();

    /// <summary>
    /// Running count of selected items, used as the badge number for the next pick. UpdateGrid
    /// starts it at the number of displayed units that are already selected.
    /// </summary>
    private int currentSelectIndex;
    private List<GridUnitItemCtrl> selectedItems = new List<GridUnitItemCtrl>();

    private IEnumerator UpdateGrid(List<IUserUnit> userUnitList, GridUnitItemCtrl.INFO_TYPE type)
    {
        // The loading indicator stays up until the end of the branch that handles the list:
        // straight away when the list is empty, and after a 0.3 s wait otherwise.
        WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Show(WhLoading.LoadingType.LoadingSmall);
        this.grid.gameObject.SetActive(false);

        // 一枚分待つ.
        yield return new WaitForEndOfFrame();

        // The grid is parked off-screen at y -10000 while it is rebuilt, with gallery active-state
        // updates turned off. It returns to 0 only after repositioning.
        this.grid.gameObject.transform.SetLocalY(-10000f);
        this.grid.gameObject.SetActive(true);
        this.galleryView.SetUpdateActiveEnabled(false);

        this.notFoundMessaageLabel.gameObject.SetActive(false);

        // 生成済みデータ全破棄.
        foreach (GameObject destroyObject in this.unitDatas)
        {
            destroyObject.SetActive(false);
            NGUITools.Destroy(destroyObject);
        }

        // The shared lists are emptied in place because the containers and callers hold these same
        // instances.
        this.currentSelectIndex = 0;
        this.unitDatas.Clear();
        this.unitItemCtrlList.Clear();
        this.selectedItems.Clear();
        this.unitCtrls.Clear();

        if (userUnitList.Count == 0)
        {
            // ユニットがない.
            this.grid.gameObject.SetActive(false);
            this.notFoundMessaageLabel.gameObject.SetActive(true);
            this.notFoundMessaageLabel.text = "表示できるユニットがありません。";
            WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
        }
        else
        {
            GameObject unitData = null;
            UIGrid currentGrid = null;
            GridUnitContainerCtrl unitCtrl = null;

            // The deck lookups run once per rebuild, not once per unit.
            var decks = User.Me.UserUnitsNotInDeck();
            var mainEvolMaterials = User.Me.UserCardsInMainDeck();
            var mainBeastMaterials = User.Me.UserBeastsInMainDeck();

            int current = 0;
            int count = userUnitList.Count;

            // The loop ends when ++current reaches count. The empty case was handled above, so
            // count is at least 1 here.
            for (; ; )
            {
                // 8個ずつ分割する.
                if (current % MAX_COUNT_IN_PAGE == 0)
                {
                    // Each new container is named with the zero-padded index of its first unit,
                    // such as 000_UnitData and 008_UnitData.
                    unitData = NGUITools.AddChild(this.grid.gameObject, this._gridUnitItemPrefab);
                    unitData.name = string.Format("{0:000}_UnitData", current);
                    this.unitDatas.Add(unitData);
                    if (currentGrid != null)
                    {
                        // The previous container is repositioned once it is full. The last one is
                        // handled after the loop.
                        currentGrid.Reposition();
                    }

                    // Every container is wired to the same shared lists, prefab, atlas, click
                    // handler and info type as its siblings.
                    currentGrid = unitData.GetComponentInChildren<UIGrid>();
                    unitCtrl = unitData.GetComponent<GridUnitContainerCtrl>();
                    unitCtrl.grid = currentGrid;
                    unitCtrl.gameObjectPrefab = this._gridUnitItemCtrlPrefab;
                    unitCtrl.unitItemCtrlList = this.unitItemCtrlList;
                    unitCtrl.selectedUserUnitList = this.selectedUserUnitList;
                    unitCtrl.selectableCount = this.selectableCount;
                    unitCtrl.selectedItems = this.selectedItems;
                    unitCtrl.atlas = this.atlas;
                    unitCtrl.OnClickItem = OnClickItem;
                    unitCtrl.type = type;
                    unitCtrls.Add(unitCtrl);
                }

                var userUnit = userUnitList[current];
                // Units found in the list from UserUnitsNotInDeck get no icon. Units among the
                // main-deck cards or beasts get Main, and every other unit gets Sub.
                var deckIcon = GridUnitItemCtrl.DECK_ICON.None;
                if (decks.Contains(userUnit))
                {
                    deckIcon = GridUnitItemCtrl.DECK_ICON.None;
                }
                else if ((userUnit.IsBeast && mainBeastMaterials.Contains((UserBeast)userUnit)) // ドラゴン合成でデッキ用を選んでいる
                    || (!userUnit.IsBeast && mainEvolMaterials.Contains((UserCard)userUnit))) // オーブ進化/強化でデッキ用を選んでいる
                {
                    deckIcon = GridUnitItemCtrl.DECK_ICON.Main;
                }
                else
                {
                    deckIcon = GridUnitItemCtrl.DECK_ICON.Sub;
                }

                // Each container gets a record per unit with a padded tag, the unit and its icon.
                // isDeck is set to true for every entry.
                unitCtrl.pffUnits.Add(new PFF_DictionaryUnit {
                    unitTag = string.Format("{0:000}_Unit", current),
                    isDeck = true,
                    userUnit = userUnit,
                    deckIcon = deckIcon
                });

                // DispUserUnits puts every selected unit into the list, so after the loop this
                // matches the number of selected units that appear in the list.
                if (this.selectedUserUnitList.Contains(userUnit))
                {
                    this.currentSelectIndex++;
                }
                // 全件登録が終了.
                if (++current == count)
                {
                    break;
                }
            }

            // The last container never triggers the in-loop Reposition, so it is repositioned
            // here.
            if (currentGrid != null)
            {
                currentGrid.Reposition();
            }

            // 一枚分待つ.
            yield return new WaitForEndOfFrame();

            // After one more frame, the grid returns to y 0. The gallery is reset and re-enabled,
            // and the whole grid is repositioned.
            this.grid.gameObject.transform.SetLocalY(0f);

            this.galleryView.ResetPosition();
            this.galleryView.SetUpdateActiveEnabled(true);

            this.grid.Reposition();

            // The loading indicator is hidden after this delay, once layout has settled.
            yield return new WaitForSeconds(0.3f);

            WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
        }
    }

    /// <summary>
    /// Used only in multi-select. A new pick gets ++currentSelectIndex as its badge. A removal
    /// decrements the count and renumbers the remaining selectedItems from 1 in list order.
    /// </summary>
    private void UpdateMultipleSelectedItems(GridUnitItemCtrl selectedItem, bool isSelected)
    {
        if (isSelected)
        {
            this.selectedItems.Add(selectedItem);
            selectedItem.SetSelectedActive(true, ++this.currentSelectIndex);
        }
        else
        {
            this.selectedItems.Remove(selectedItem);
            this.currentSelectIndex--;
            selectedItem.SetSelectedActive(false, 0);

            // The renumber bound is the smaller of the count and the list size, so it stays within
            // selectedItems. Example: A(1), B(2), C(3); removing B gives [A, C], numbered 1 and 2.
            int lastIndex = this.currentSelectIndex <= this.selectedItems.Count ? this.currentSelectIndex : this.selectedItems.Count;
            for (int i = 0; i < lastIndex; i++)
            {
                this.selectedItems[i].SetSelectedActive(true, i + 1);
            }
        }
    }

    /// <summary>
    /// Toggles the clicked unit. It is removed if already selected, or added subject to the mode
    /// rules. Then the badges, the detail panel and the page callback are updated. onSelectChanged
    /// from Init must be non-null, because it is invoked directly.
    /// </summary>
    protected virtual void OnClickItem(GridUnitItemCtrl gridUnitItemCtrl)
    {
        IUserUnit userUnit = gridUnitItemCtrl.UserUnit;
        bool isSelected = !this.selectedUserUnitList.Contains(userUnit);
        if (!isSelected)
        {
            this.selectedUserUnitList.Remove(userUnit);
            gridUnitItemCtrl.SetSelectedActive(false, 0);
        }
        else
        {
            // In single select, the list is emptied, every tile is unchecked and the clicked tile
            // is checked with badge 0, before the add below.
            if (this.selectableCount == 1)
            {
                // 単一選択の場合は今選択しているもの以外のチェックをはずす.
                this.selectedUserUnitList.Clear();
                foreach (GridUnitItemCtrl selectedCtrl in this.UnitItemCtrlList)
                {
                    selectedCtrl.SetSelectedActive(false, 0);
                }
                gridUnitItemCtrl.SetSelectedActive(true, 0);
            }
            else
            {
                // 選択数を超えている場合には何もせずリターン.
                if (this.selectedUserUnitList.Count == this.selectableCount)
                {
                    // A full selection returns before any list, badge or callback change.
                    WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("これ以上選択できません。", null);
                    return;
                }
            }

            // 選択済みに追加.
            this.selectedUserUnitList.Add(userUnit);
        }

        // Single select does not renumber: its badge was set above.
        if (this.selectableCount > 1)
        {
            UpdateMultipleSelectedItems(gridUnitItemCtrl, isSelected);
        }

        // The detail panel shows the most recently added selected unit, or the empty placeholder
        // when nothing is selected.
        UpdateDetail();

        // 選択状態の更新.
        onSelectChanged();
    }

    public void OnShowAllSellectPopup()
    {
        var arg = new Hashtable();
        // Beast mode is judged from the first displayed tile. No tiles means card mode.
        var isBeast = this.unitItemCtrlList.Count > 0 && this.unitItemCtrlList.First().UserUnit.IsBeast;
        arg.Add("isBeast", isBeast);

        arg.Add("onClickDecide", new Action(() =>
        {
            this.SellSelectByFilter();
        }));

        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/SellCard/AutoSellSelectSettingPopup", arg);
    }

    /// <summary>
    /// Replaces the whole selection with units that match the auto-sell settings. Tiles are taken
    /// in grid order, up to 100. Badges are renumbered in grid order, then onSelectChanged is
    /// called.
    /// </summary>
    public void SellSelectByFilter()
    {

        // The selection and every container are reset first, so the result does not depend on
        // earlier picks.
        this.selectedItems.Clear();
        this.selectedUserUnitList.Clear();
        this.currentSelectIndex = 0;
        int count = this.unitCtrls.Count;
        for (int i = 0; i < count; i++)
        {
            this.unitCtrls[i].InitObjectContainers();
        }
        var isBeast = this.unitItemCtrlList.Count > 0 && this.unitItemCtrlList.First().UserUnit.IsBeast;

        //絞り込み条件
        IEnumerable<GridUnitItemCtrl> filtered = this.unitItemCtrlList;
        // Evolved units are dropped unless allowed. Setting Level1 keeps only level 1 units.
        if (!Setting.UnitSellSelectAuto.Evoled)
        {
            filtered = filtered.Where((x) => x.UserUnit.Unit.EvolStep == 1);
        }
        if (Setting.UnitSellSelectAuto.Level1)
        {
            filtered = filtered.Where((x) => x.UserUnit.Level == 1);
        }
        // Beasts, or cards with R2 set, allow rarity up to 2. Otherwise only rarity 1 is kept.
        if (Setting.UnitSellSelectAuto.R2 || isBeast)
        {
            filtered = filtered.Where((x) => x.UserUnit.Rarity <= 2);
        }
        else
        {
            // R以下生成限定以外はN以下絞込み
            filtered = filtered.Where((x) => x.UserUnit.Rarity == 1);
        }
        // The skill test casts to UserCard, so it is applied only when the tiles are not beasts.
        if (!Setting.UnitSellSelectAuto.HasSkill && !isBeast)
        {
            filtered = filtered.Where((x) => ((UserCard)x.UserUnit).UserCardSkills.Count == 0);
        }

        // The filter runs in unitItemCtrlList order, so with 150 matches only the first 100 tiles
        // shown are picked.
        var result = filtered.Take(100) //最大でも100件
                             .ToDictionary((x) => x, (x) => x.UserUnit);

        // The picked units are added to the list instances shared with the page containers, so
        // the containers and this control keep the same selection.
        this.selectedItems.AddRange(result.Keys);
        this.selectedUserUnitList.AddRange(result.Values);
        // Continues numbering for the next manual pick after these selections.
        this.currentSelectIndex = this.selectedItems.Count;
        // Badges follow grid order, not pick order. Tiles whose unit is not selected are cleared
        // with 0.
        int selectIndex = 1;
        foreach (var ctrl in this.unitItemCtrlList)
        {
            if (this.selectedUserUnitList.Contains(ctrl.UserUnit))
            {
                ctrl.SetSelectedActive(true, selectIndex++);
            }
            else
            {
                ctrl.SetSelectedActive(false, 0);
            }
        }

        this.onSelectChanged();
    }

    private void UpdateDetail()
    {
        // Last() is the unit added most recently by OnClickItem, or the last pick in grid order
        // after SellSelectByFilter.
        if (this.SelectedUserUnitList.Count > 0)
        {
            UpdateDetail(SelectedUserUnitList.Last());
        }
        else
        {
            UpdateDetail(null);
        }
    }

    // レイアウトの表示非表示を切り替える.
    private void SetLayoutActive(bool hasShowUnit)
    {
        // Each layout is turned on by the page's runtime type. A page whose type matches none of
        // the checks turns them all off.
        var page = this._page;

        titleSelectBase.SetActive(page is GridPowerupCardBasePage || page is GridEvolCardPage || page is GridBurstCardPage || page is GridInheritCardPage || page is GridPowerupBeastBasePage);
        titleSelectFeed.SetActive(page is GridPowerupCardFeedPage || page is GridInheritFeedPage || page is GridPowerupBeastFeedPage);
        titleSelectDeck.SetActive(page is GridDeckCardPage || page is GridDeckBeastPage);
        titleSelectSold.SetActive(page is GridSellPage);

        HasUnitViewObject.SetActive(page is GridSellPage);

        // The extra check keeps a page that is both a deck card page and a deck beast page from
        // showing both deck layouts.
        deckCardLayout.SetActive(page is GridDeckCardPage && !(page is GridDeckBeastPage));
        deckBeastLayout.SetActive(page is GridDeckBeastPage);
        pennyLayout.SetActive(page is GridPowerupCardFeedPage || page is GridPowerupBeastFeedPage);
        SoldLayout.SetActive(page is GridSellPage);

        // Deck and penny layouts use the short buttons. The sell layout uses only the long decide
        // button, and any other page gets the long buttons. Example: GridSellPage shows the sold
        // title, the unit count view, SoldLayout and the long decide button.
        longButtonsLayout.SetActive(!deckCardLayout.activeSelf && !deckBeastLayout.activeSelf && !pennyLayout.activeSelf && !SoldLayout.activeSelf);
        shortButtonsLayout.SetActive(deckCardLayout.activeSelf || deckBeastLayout.activeSelf || pennyLayout.activeSelf);

        longDecideButtonLayout.SetActive(SoldLayout.activeSelf);
    }

    private void UpdateSortButtonLabel(SortPopup.SORT_RULE sortRule)
    {
        // Exactly one label is active for each listed rule. Any other rule hides them all.
        this.sortNewLabel.SetActive(sortRule == SortPopup.SORT_RULE.New);
        this.sortCostLabel.SetActive(sortRule == SortPopup.SORT_RULE.Cost);

        this.sortRarityLabel.SetActive(sortRule == SortPopup.SORT_RULE.Rarity);
        this.sortLvLabel.SetActive(sortRule == SortPopup.SORT_RULE.Lv);
        this.sortTotalPowerLabel.SetActive(sortRule == SortPopup.SORT_RULE.TotalPower);

        this.sortAssaultAtkLabel.SetActive(sortRule == SortPopup.SORT_RULE.AssaultAtk);
        this.sortAssaultDfnLabel.SetActive(sortRule == SortPopup.SORT_RULE.AssaultDfn);

        this.sortMagicAtkLabel.SetActive(sortRule == SortPopup.SORT_RULE.MagicAtk);
        this.sortMagicDfnLabel.SetActive(sortRule == SortPopup.SORT_RULE.MagicDfn);
    }
}
