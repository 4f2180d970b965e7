/*
 * Drives a deck's skill panel with three tabs: front-line skills, back-line skills and hearts.
 * Init builds the deck status header, reads the starting tab and the edit lock from its
 * parameters, hides the edit buttons when locked, builds the heart list once, then calls
 * ChangeTab, which rebuilds the skill list for the chosen line. Actions that change the deck
 * either open a selection page or call a deck API and, on success, force-reload DeckPage, always
 * passing the Hashtable from CreateBaseParams. That table records the current tab, so the reloaded
 * page can reopen the same tab through Init. The tab field is the shared state: selectedLine turns
 * it into the line sent to the APIs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UserDeckSkillCtrl : MonoBehaviour
{
    /// <summary>
    /// Key in Init's parameters that picks the starting tab; a "skill_tab" entry, when present,
    /// takes precedence over it.
    /// </summary>
    public const string PARAM_NAME_VIEW_SKILL_TAB = "viewSkillTab";
    /// <summary>
    /// The int value of each member is passed to tabCtrl.setSelectTab, so reordering the members
    /// changes which tab button is highlighted.
    /// </summary>
    public enum TAB
    {
        SkillFront,
        SkillBack,
        Heart
    }

    /// <summary>
    /// Current tab, written only by ChangeTab and read by selectedLine, CreateBaseParams and
    /// OnClickSkillDictionary.
    /// </summary>
    TAB tab;

    public GameObject deckStatusCtrlPrefab;
    public GameObject listItemSkillCtrlPrefab;
    public GameObject listItemHeartPrefab;
    public GameObject root;
    public GameObject header;
    UserDeck userDeck;

    [Header("スキル")]
    public UITable skillTable;
    public UIButton SkillRecommentButton;
    public UILabel cardCostLabel;
    public UILabel cardCostChildLabel;
    public UILabel skillCostLabel;
    public UILabel skillCostChildLabel;
    [SerializeField]
    private GameObject _HintRoot;

    [SerializeField]
    private UITexture _CharaTexture;

    [SerializeField]
    private UITexture _HintFrame;

    [SerializeField]
    private UILabel _HintText;

    [Header("ドラゴンスキル")]
    public UITable heartTable;
    public UILabel heartNumLabel;
    public UILabel heartNumChildLabel;
    public UIButton HeartRecommentButton;

    [SerializeField]
    private GameObject _beastHintRoot;

    [SerializeField]
    private UITexture _beastCharaTexture;

    [SerializeField]
    private UITexture _beastHintFrame;

    [SerializeField]
    private UILabel _beastHintText;



    public GameObject removeAllButton;
    public GameObject firstAddButton;
    public GameObject secondAddButton;
    public TabCtrl tabCtrl;

    /// <summary>
    /// Hearts already in the deck, read once in Init; AddHeart compares their count with the cap,
    /// and later edits reach this list only through a DeckPage reload.
    /// </summary>
    private List<UserBeastHeart> selectedHearts;

    private UIAtlas skillAtlas;
    /// <summary>
    /// When true, the recommend, add and remove buttons are hidden and list rows are built with
    /// button type 0 instead of 1.
    /// </summary>
    private bool _isEditLock = false;

    public void Init(UserDeck userDeck, UIAtlas skillAtlas, Hashtable param = null)
    {
        this.userDeck = userDeck;
        this.skillAtlas = skillAtlas;
        this._isEditLock = param.GetValueOrDefault("isEditLock", false);

        GameObject deckStatus = NGUITools.AddChild(this.header, deckStatusCtrlPrefab);
        deckStatus.name = "DeckStatus";
        deckStatus.GetComponent<DeckStatusCtrl>().Init(userDeck);
        deckStatus.transform.SetLocalX(-120);
        deckStatus.transform.SetLocalY(-170);

        // "skill_tab" is the key CreateBaseParams writes, so returning from a selection page or a
        // reload restores the tab the user left from; the cast requires the stored value to be a
        // TAB.
        TAB currentTab = param.GetValueOrDefault(PARAM_NAME_VIEW_SKILL_TAB, TAB.SkillFront);
        if (param != null && param.Contains("skill_tab"))
        {
            currentTab = (TAB)param["skill_tab"];
        }

        // Must come after _isEditLock is read, since button visibility depends on it.
        ChangeButtonState();

        // The heart list is built only here; switching to the heart tab later just shows the
        // table, while each skill tab switch rebuilds the skill rows.
        selectedHearts = userDeck.SelectedUserBeastHearts();
        InitHeart();

        ChangeTab(currentTab);
    }

    private void ChangeButtonState()
    {
        //編成済みの時
        HeartRecommentButton.gameObject.SetActive(!_isEditLock);
        SkillRecommentButton.gameObject.SetActive(!_isEditLock);
        firstAddButton.gameObject.SetActive(!_isEditLock);
        secondAddButton.gameObject.SetActive(!_isEditLock);
        removeAllButton.gameObject.SetActive(!_isEditLock);
    }

    /// <summary>
    /// Clears the previous skill rows, fills the cost labels, then adds one row per skill selected
    /// for the given line. The card cost sum covers the whole deck, while the skill cost sum is for
    /// this line only.
    /// </summary>
    private void InitSkill(UserDeckSkill.LINE line)
    {
        this.DestroySkillItems();

        // 上限コスト
        cardCostLabel.text = User.Me.MaxDeckCost.ToString();
        // 現在のコストの合計
        cardCostChildLabel.text = userDeck.CardCostSum().ToString();

        // 上限コスト
        skillCostLabel.text = User.Me.MaxSkillCost.ToString();
        // 現在のコストの合計
        skillCostChildLabel.text = userDeck.SkillCostSum(line).ToString();

        // Type 0 when the deck is locked, otherwise 1; InitHeart uses the same mapping for heart
        // rows.
        ListItemSkillCtrl.BUTTON_TYPE buttonType = (ListItemSkillCtrl.BUTTON_TYPE) (this._isEditLock ? 0 : 1);
        Dictionary<Skill, List<UserCardSkill>> skills = userDeck.SelectedSkillsByLine(line);

        foreach(Skill skill in skills.Keys) {
            GameObject item = NGUITools.AddChild(skillTable.gameObject, listItemSkillCtrlPrefab);
            // For skill Id 7 the name is "05_skill_007"; larger Ids simply widen, so Id 1234 gives
            // "05_skill_1234". DestroySkillItems finds rows by this prefix, so changing it leaves
            // old rows behind.
            item.name = "05_skill_" + string.Format("{0:000}", skill.Id);
            ListItemSkillCtrl itemCtrl = item.GetComponent<ListItemSkillCtrl>();
            // RemoveSkill is passed as the row's callback, so a row's remove button calls back
            // into this controller with its skill.
            itemCtrl.Init(skill, skills[skill], buttonType, RemoveSkill, skillAtlas, null, null);
        }
        skillTable.Reposition();
    }

    private void InitHeart()
    {
        ListItemHeartCtrl.BUTTON_TYPE buttonType = (ListItemHeartCtrl.BUTTON_TYPE)(this._isEditLock ? 0 : 1);

        // Here the main label shows the current count and the child label the cap, the reverse of
        // the skill cost labels, where the main label is the cap and the child the sum.
        heartNumLabel.text = selectedHearts.Count.ToString();
        heartNumChildLabel.text = GlobalSetting.instance.MaxHeartCount.ToString();

        foreach(UserBeastHeart userBeastHeart in selectedHearts)
        {
            GameObject item = NGUITools.AddChild(heartTable.gameObject, listItemHeartPrefab);
            item.name = "05_heart_" + string.Format("{0:000}", userBeastHeart.Heart.Id);
            ListItemHeartCtrl listItemHeartCtrl = item.GetComponent<ListItemHeartCtrl>();
	        listItemHeartCtrl.Init(userBeastHeart, buttonType, this.userDeck, null);
        }
        heartTable.Reposition();
    }

    //入替え用にアイテムを破棄
    private void DestroySkillItems()
    {
        // Only children with the skill prefix are removed, so any other children of the table
        // stay. Each row is deactivated before Destroy because Destroy takes effect at the end of
        // the frame, and a deactivated row is left out of the Reposition that follows.
        foreach (Transform child in skillTable.transform)
        {
            if (child.name.StartsWith("05_skill_"))
            {
                child.gameObject.SetActive(false);
                skillTable.Reposition();
                Destroy(child.gameObject);
            }
        }
    }

    //「スキルトレイに入れる」アクション
    public void AddSkill()
    {
        // Available skills are checked for the current line before navigating, and the line is
        // also passed so the selection page knows which line it fills.
        Dictionary<Skill, List<UserCardSkill>> selectableSkills = userDeck.SelectableSkills(selectedLine());
        if (selectableSkills.Keys.Count == 0)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("選択できるスキルがありません。", null);
            return;
        }
        Hashtable param = this.CreateBaseParams();
        param.Add("line", selectedLine());
        param.Add("selectableSkills", selectableSkills);
        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/SelectSkillPage", PageManager.ANIME.SlideLeft, param, PageManager.REFRESH_TYPE.Force, false, true);
    }

    //「ドラゴンスキルをセットする」アクション
    public void AddHeart()
    {
        List<UserBeastHeart> selectableHearts = userDeck.SelectableHearts();
        // The cap check runs before the availability check, so a full deck shows the cap alert
        // even when nothing is selectable.
        if (selectedHearts.Count == GlobalSetting.instance.MaxHeartCount)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("これ以上ドラゴンブレイクを追加できません。", null);
            return;
        }
        if (selectableHearts.Count == 0) {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("選択できるドラゴンブレイクがありません。", null);
            return;
        }
        Hashtable param = this.CreateBaseParams();
        param.Add("selectableHearts", selectableHearts);
        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/SelectHeartPage", PageManager.ANIME.SlideLeft, param, PageManager.REFRESH_TYPE.Force, false, true);
    }

    public void ChangeSkill()
    {
        // Checks that skills are selectable for the current line, then opens the selection page
        // with the base parameters and the choices.
        Hashtable baseParam = this.CreateBaseParams();
        Dictionary<Skill, List<UserCardSkill>> selectableSkills = new Dictionary<Skill, List<UserCardSkill>>();

        selectableSkills = userDeck.SelectableSkills(selectedLine());

        if (selectableSkills.Keys.Count == 0)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("選択できるスキルがありません。", null);
            return;
        }
        baseParam.Add("selectableSkills", selectableSkills);

        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/SelectSkillPage", PageManager.ANIME.SlideLeft, baseParam, PageManager.REFRESH_TYPE.Force, false, true);
    }

    /// <summary>
    /// Replaces one heart, so no cap check is made; the heart being replaced goes to the selection
    /// page as a one-item list under "selectedHearts".
    /// </summary>
    public void ChangeHeart(UserBeastHeart selectedUserBeastHeart)
    {
        List<UserBeastHeart> selectableHearts = userDeck.SelectableHearts();
        if (selectableHearts.Count == 0)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("選択できるドラゴンブレイクがありません。", null);
            return;
        }
        List<UserBeastHeart> selectedUserBeastHearts = new List<UserBeastHeart>();
        selectedUserBeastHearts.Add(selectedUserBeastHeart);

        Hashtable baseParam = this.CreateBaseParams();
        baseParam.Add("selectableHearts", selectableHearts);
        baseParam.Add("selectedHearts", selectedUserBeastHearts);

        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/SelectHeartPage", PageManager.ANIME.SlideLeft, baseParam, PageManager.REFRESH_TYPE.Force, false, true);
    }

    public void RemoveSkill(Skill skill)
    {
        // The line is sent as an int; on success an alert is shown and DeckPage is force-reloaded
        // with the base parameters so the same tab reopens. The error callback takes no action
        // here.
        DeckSkillsApi.Remove(userDeck.No, skill.Id, (int)selectedLine(), delegate(Data data)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("スキルをデッキからはずしました。", null);
            Hashtable param = this.CreateBaseParams();
            WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/DeckPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force, false, true);
            return null;
        },
        delegate(Data data, Exception e)
        {
            return null;
        });
    }

    public void RemoveHeart(Heart heart)
    {
        // Hearts belong to no line, so only the deck number and heart Id are sent.
        DeckHeartsApi.Remove(userDeck.No, heart.Id, delegate(Data data)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("ドラゴンブレイクを外しました。", null);
            Hashtable param = this.CreateBaseParams();
            WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/DeckPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force, false, true);
            return null;
        },
        delegate(Data data, Exception e)
        {
            return null;
        });
    }

    public void RemoveAllSkillConfirm()
    {
        // The empty check and the removal both use the current line; on the heart tab selectedLine
        // gives LINE.All.
        Dictionary<Skill, List<UserCardSkill>> skills = userDeck.SelectedSkillsByLine(selectedLine());
        if (skills.Keys.Count == 0)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("何も設定されていません。", null);
        }
        else
        {
            // The API call runs only from the confirm callback; the cancel callback is null.
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("スキルを全てはずします。よろしいですか。", delegate()
            {
                DeckSkillsApi.RemoveAll(userDeck.No, (int)selectedLine() ,delegate(Data data)
                {
                    WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("スキルをデッキからはずしました。", null);
                    Hashtable param = this.CreateBaseParams();
                    WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/DeckPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force, false, true);
                    return null;
                },
                delegate(Data data, Exception e)
                {
                    return null;
                });
            }, null);
        }
    }

    /// <summary>
    /// Builds the parameters every navigation here passes on; "skill_tab" carries the current tab
    /// back into Init of the reloaded panel.
    /// </summary>
    private Hashtable CreateBaseParams()
    {
        Hashtable param = new Hashtable();
        param.Add("beforePage", "Prefab/Page/DeckPage");
        param.Add("userDeck", userDeck);
        param.Add("tabDeckNo", userDeck.No);
        param.Add("skill_tab", tab);
        param.Add("deckState", DeckPage.DECK_STATE.Skill);
        return param;
    }

    public void ToggleCardAndSkill()
    {
        // The deck controller is found by object name, so deck No 3 looks for "UserDeck_3"; a
        // missing object makes GetComponent fail on null.
        UserDeckCtrl userDeckCtrl = GameObject.Find(string.Format("UserDeck_{0}", userDeck.No)).GetComponent<UserDeckCtrl>();
        DeckPage deckPage = FindObjectOfType<DeckPage>().GetComponent<DeckPage>();
        deckPage.DispMainDeckBtn();
        userDeckCtrl.ToggleCardAndSkill();
    }

    public void Use()
    {
        DeckPage deckPage = FindObjectOfType<DeckPage>().GetComponent<DeckPage>();
        deckPage.Use(userDeck);
    }

    /// <summary>
    /// Checks for available skills first and asks for confirmation. The DeckPage reload only starts
    /// after the user dismisses the success dialog.
    /// </summary>
    public void AutoEdit()
    {
        Dictionary<Skill, List<UserCardSkill>> selectableSkills = userDeck.SelectableSkills(selectedLine());
        if (selectableSkills.Keys.Count == 0)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("選択できるスキルがありません。", null);
            return;
        }
        
        WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("おすすめ編成に設定しますか？", delegate()
        {
            DeckSkillsApi.AutoEdit(userDeck.No, (int)selectedLine(), delegate(Data data)
            {
                Hashtable param = this.CreateBaseParams();
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("おすすめ編成に設定しました。", delegate()
                {                    
                    WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/DeckPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force, false, true);
                });
                return null;
            },
            delegate(Data data, Exception e)
            {
                return null;
            });
        }, null);
    }

    /// <summary>
    /// No availability or cap check is made for hearts; the reload starts first and the success
    /// dialog is shown after it.
    /// </summary>
    public void AutoEditHeart()
    {
        WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("おすすめ編成に設定しますか？", delegate()
        {
            DeckHeartsApi.AutoEdit(userDeck.No, delegate(Data data)
            {
                Hashtable param = this.CreateBaseParams();
                WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/DeckPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force, false, true);
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("おすすめ編成に設定しました。", null);
                return null;
            },
            delegate(Data data, Exception e)
            {
                return null;
            });
        }, null);
    }

    public void OnClickSkillDictionary()
    {
        var param = new Hashtable();

        // Heart maps to the Hearts tab and SkillBack to BackSkills; any other value falls through
        // to FrontSkills. Only the initial tab is passed, no deck data.
        param["initialTab"] = tab == TAB.Heart ? DictionarySkillPage.TAB.Hearts :
            tab == TAB.SkillBack ? DictionarySkillPage.TAB.BackSkills : DictionarySkillPage.TAB.FrontSkills;
        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/DictionarySkillPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force, false, true);
    }

    public void Show()
    {
        root.SetActive(true);
    }

    public void Hide()
    {
        root.SetActive(false);
    }

    public void OnClickUserDeckSkillHelp()
    {
		WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("TODO デッキスキルヘルプ", null);
    }

    public void OnClickSkillFront() {
        ChangeTab(TAB.SkillFront);
    }

    public void OnClickSkillBack() {
        ChangeTab(TAB.SkillBack);
    }

    public void OnClickHeart() {
        ChangeTab(TAB.Heart);
    }
    
    /// <summary>
    /// Stores the tab first, because InitSkill and selectedLine depend on it. For each case, the
    /// hint is sampled again; when Sample returns null, the hint root is left in whatever state it
    /// already had.
    /// </summary>
    private void ChangeTab(TAB tab) {
        this.tab = tab;
        switch (tab) {
        case TAB.SkillFront:
            setActiveTable(false);
            InitSkill(UserDeckSkill.LINE.Front);
            var frontHint = Hint.Sample(Hint.PAGE.SkillFront);
            if (frontHint != null)
            {
                _HintRoot.SetActive(true);
                _CharaTexture.mainTexture = ResourceUtil.LoadTexture(frontHint.MainTexture());
                _HintText.text = frontHint.Text;
                _HintFrame.mainTexture = ResourceUtil.LoadTexture(frontHint.FukidashiTexture());
            }
            break;
        case TAB.SkillBack:
            setActiveTable(false);
            InitSkill(UserDeckSkill.LINE.Back);
            var backHint = Hint.Sample(Hint.PAGE.SkillBack);
            if (backHint != null)
            {
                _HintRoot.SetActive(true);
                _CharaTexture.mainTexture = ResourceUtil.LoadTexture(backHint.MainTexture());
                _HintText.text = backHint.Text;
                _HintFrame.mainTexture = ResourceUtil.LoadTexture(backHint.FukidashiTexture());
            }
            break;
        case TAB.Heart:
            // The heart rows were built in Init, so this case only switches tables and loads the
            // hint.
            setActiveTable(true);
            var beastHint = Hint.Sample(Hint.PAGE.SkillDragon);
            if (beastHint != null)
            {
                _beastHintRoot.SetActive(true);
                _beastCharaTexture.mainTexture = ResourceUtil.LoadTexture(beastHint.MainTexture());
                _beastHintText.text = beastHint.Text;
                _beastHintFrame.mainTexture = ResourceUtil.LoadTexture(beastHint.FukidashiTexture());
            }
            break;
        }
        this.tabCtrl.setSelectTab((int)tab);
    }

    private void setActiveTable(bool isHeart) {
        this.skillTable.gameObject.SetActive(!isHeart);
        this.heartTable.gameObject.SetActive(isHeart);
    }

    /// <summary>
    /// Maps the tab to a deck line; the heart tab maps to LINE.All, so skill actions triggered from
    /// that tab use All.
    /// </summary>
    private UserDeckSkill.LINE selectedLine() {
        switch (tab) {
        case TAB.SkillFront:
            return UserDeckSkill.LINE.Front;
        case TAB.SkillBack:
            return UserDeckSkill.LINE.Back;
        default:
            return UserDeckSkill.LINE.All;
        }
    }
}
