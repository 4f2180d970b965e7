/*
 * Builds the card-and-dragon half of one deck's editing screen. Init fills the cost and count
 * labels, places a status widget, adds one row per deck unit to two NGUI tables and shows the
 * requested tab. Each row's buttons call back into this class, which either builds a parameter
 * table and hands it to PageManager to open a selection page, or calls DecksApi to remove a unit
 * and then reloads the deck page. The current tab is kept in a field that every outgoing page
 * parameter carries; only ShowTab sets it, so Init must run before any selection or removal. An
 * edit lock read in Init hides the add buttons and strips the change/remove footers from rows.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class UserDeckCardCtrl : MonoBehaviour
{
    /// <summary>
    /// Only ShowTab writes this. It is sent as "tab" in every selection and reload parameter so the
    /// deck page can reopen on the same tab.
    /// </summary>
    UserDeckCardCtrl.TAB tab;

    #region SerializeField
    [SerializeField] private GameObject deckStatusCtrlPrefab;
    [SerializeField] private GameObject deckMainCardCtrlPrefab;
    [SerializeField] private GameObject deckListItemCardCtrlPrefab;
    [SerializeField] private GameObject root;
    [SerializeField] private GameObject header;
    [SerializeField] private UILabel skillCostLabel;
    [SerializeField] private UILabel skillCostChildLabel;
    [SerializeField] private GameObject useButtonEnabled;
    [SerializeField] private GameObject useButtonDisabled;
    [SerializeField] private Collider userButtonCollider;
    public UIButton AutoDeckButton;

    // カードキャラ
    [SerializeField][Header("カードキャラ")] private GameObject cardLayout;
    [SerializeField] private UITable cardTable;
    [SerializeField] private UIButton cardAddButton;
    [SerializeField] private UIButton cardAddTopButton;
    [SerializeField] private UILabel elmCardLimitLabel;
    [SerializeField] private UILabel elmCardLimitChildLabel;
    [SerializeField] private UILabel elmCardCostLabel;
    [SerializeField] private UILabel elmCardCostChildLabel;
    [SerializeField] private GameObject _HintRoot;
    [SerializeField] private UITexture _CharaTexture;
    [SerializeField] private UITexture _HintFrame;
    [SerializeField] private UILabel _HintText;

    // ドラゴン
    [SerializeField][Header("ドラゴン")] private GameObject beastLayout;
    [SerializeField] private UITable beastTable;
    [SerializeField] private UIButton beastAddButton;
    [SerializeField] private UIButton beastAddTopButton;
    [SerializeField] private UILabel elmBeastCostLabel;
    [SerializeField] private UILabel elmBeastCostChildLabel;
    [SerializeField] private UILabel elmBeastLimitLabel;
    [SerializeField] private UILabel elmBeastLimitChildLabel;
    [SerializeField] private GameObject _beastHintRoot;
    [SerializeField] private UITexture _beastCharaTexture;
    [SerializeField] private UITexture _beastHintFrame;
    [SerializeField] private UILabel _beastHintText;

    // ヘッダ
    [SerializeField] private UIButton deckTab;
    [SerializeField] private UIButton beastTab;
    #endregion

    private UserDeck userDeck;
    List<UserDeckCard> deckCards;
    List<UserDeckBeast> deckBeasts;

    /// <summary>
    /// Taken from "isEditLock" in Init's parameters. When true, rows get no footer buttons, the add
    /// buttons are hidden and recommended editing is refused.
    /// </summary>
    private bool _isEditLock = false;

    /// <summary>
    /// The caller passes the same param table to the skill controller, so the keys read here share
    /// one table with it.
    /// </summary>
    public void Init(UserDeck userDeck, Hashtable param = null)
    {
        _isEditLock = param.GetValueOrDefault("isEditLock", false);

        this.userDeck = userDeck;
        // Both lists are sorted strongest first so InitTables can give rows of equal strength the
        // same group number.
        this.deckCards = userDeck.UserDeckCards.SortByDesc(a => a.UserCard.TotalStrength);
        this.deckBeasts = userDeck.UserDeckBeasts.SortByDesc(a => a.UserBeast.TotalStrength);

        // Each main label shows the player's maximum and its child label shows this deck's current
        // total.
        this.skillCostLabel.text = User.Me.MaxSkillCost.ToString();
        this.skillCostChildLabel.text = userDeck.SkillCostSum().ToString();

        // The status widget goes under the header at a fixed local offset of (-120, -170).
        var gobj_status = NGUITools.AddChild(header, deckStatusCtrlPrefab);
        gobj_status.name = "DeckStatus";
        gobj_status.GetComponent<DeckStatusCtrl>().Init(userDeck);
        gobj_status.transform.SetLocalX(-120);
        gobj_status.transform.SetLocalY(-170);

        // The tab defaults to CARD. A "tab" entry is cast directly, so it must hold a TAB value.
        var tab = TAB.CARD;
        if (param != null && param["tab"] != null)
        {
            tab = (UserDeckCardCtrl.TAB)param["tab"];
        }

        this.InitTables();
        this.ShowTab(tab);
        this.SetButtonState();
    }

    private void InitTables()
    {
        elmCardLimitLabel.text = User.Me.MaxDeckCardCount.ToString();
        elmCardLimitChildLabel.text = deckCards.Count.ToString();
        elmCardCostLabel.text = User.Me.MaxDeckCost.ToString();
        elmCardCostChildLabel.text = userDeck.CardCostSum().ToString();

        elmBeastLimitLabel.text = User.Me.MaxDeckBeastCount.ToString();
        elmBeastLimitChildLabel.text = deckBeasts.Count.ToString();
        elmBeastCostLabel.text = User.Me.MaxDeckCostBeast.ToString();
        elmBeastCostChildLabel.text = userDeck.BeastCostSum().ToString();

        // num is a group counter and num2 the previous row's strength. Both start at 0, so the
        // first unit with a non-zero strength starts group 1.
        int num = 0;
        int num2 = 0;
        foreach (UserDeckCard current in deckCards)
        {
            // Units whose master data is missing are logged and skipped, so the table can hold
            // fewer rows than the count label shows.
            if (current.UserCard == null || current.UserCard.Card == null)
            {
                WhSingletonMonoBehaviour<WhLogManager>.Instance.LogError("Card", string.Format("マスタデータが存在しないカード。 user_card_id=[{0}] / card_id=[{1}]", current.UserCardId, (current.UserCard != null) ? current.UserCard.CardId : 0));
            }
            else
            {
                // Example: strengths 900, 900, 400 give num 1, 1, 2, so the row names contain
                // _0001, _0001 and _0002.
                if (current.UserCard.TotalStrength != num2)
                {
                    num++;
                }
                this.AddChildCard(current, cardTable, num);
                num2 = current.UserCard.TotalStrength;
            }
        }

        // num and num2 are not reset here, so dragon group numbers continue from the last card
        // values.
        foreach (UserDeckBeast current2 in deckBeasts)
        {
            if (current2.UserBeast == null || current2.UserBeast.Beast == null)
            {
                WhSingletonMonoBehaviour<WhLogManager>.Instance.LogError("Beast", string.Format("マスタデータが存在しないドラゴン。 user_beast_id=[{0}] / beast_id=[{1}]", current2.UserBeastId, (current2.UserBeast != null) ? current2.UserBeast.BeastId : 0));
            }
            else
            {
                if (current2.UserBeast.TotalStrength != num2)
                {
                    num++;
                }
                this.AddChildBeast(current2, beastTable, num);
                num2 = current2.UserBeast.TotalStrength;
            }
        }

        // Both tables are laid out again once all their rows exist.
        cardTable.Reposition();
        beastTable.Reposition();
    }

    private void AddChildCard(UserDeckCard userDeckCard, UITable table, int num)
    {
        // The leader uses the main-card prefab, and its name starting "03_" sorts as a string
        // before every "04_" row. It only ever gets a Change footer, never a remove.
        if (userDeckCard.Leader)
        {
            var type = _isEditLock ? CardItemLayoutCtrl.FOOTER_TYPE.None : CardItemLayoutCtrl.FOOTER_TYPE.Change;
            var gobj_car = NGUITools.AddChild(table.gameObject, deckMainCardCtrlPrefab);
            gobj_car.name = "03_card" + string.Format("_{0:0000}", num);
            DeckMainCardCtrl component = gobj_car.GetComponent<DeckMainCardCtrl>();
            // The delegate captures this row's own userDeckCard, so each row's button acts on its
            // own entry.
            component.Init(userDeckCard, delegate
            {
                ChangeDeckCard(userDeckCard);
            }, type);
            return;
        }

        var type2 = _isEditLock ? CardItemLayoutCtrl.FOOTER_TYPE.None : CardItemLayoutCtrl.FOOTER_TYPE.ChangRemove;
        var gobj_card = NGUITools.AddChild(table.gameObject, deckListItemCardCtrlPrefab);
        // Example: num 2, rarity 5 and Id 7 give "04_card_0002_95_07". Subtracting rarity from 100
        // makes higher rarity produce a smaller part, and zero-padding keeps string order equal to
        // numeric order within the padded width.
        gobj_card.name = "04_card" + string.Format("_{0:0000}", num) + string.Format("_{0:00}", 100 - userDeckCard.UserCard.Rarity) + string.Format("_{0:00}", userDeckCard.Id);
        DeckListItemCardCtrl component2 = gobj_card.GetComponent<DeckListItemCardCtrl>();
        component2.Init(userDeckCard.UserCard, delegate
        {
            ChangeDeckCard(userDeckCard);
        }, delegate
        {
            RemoveDeckCard(userDeckCard);
        }, type2);
    }

    /// <summary>
    /// Works like AddChildCard for dragons, using the same prefabs and naming scheme but the dragon
    /// change and remove handlers.
    /// </summary>
    private void AddChildBeast(UserDeckBeast userDeckBeast, UITable table, int num)
    {
        if (userDeckBeast.Leader)
        {
            var type = _isEditLock ? CardItemLayoutCtrl.FOOTER_TYPE.None : CardItemLayoutCtrl.FOOTER_TYPE.Change;
            var gobj_car = NGUITools.AddChild(table.gameObject, deckMainCardCtrlPrefab);
            gobj_car.name = "03_card" + string.Format("_{0:0000}", num);
            gobj_car.GetComponent<DeckMainCardCtrl>().Init(userDeckBeast, delegate
            {
                ChangeDeckBeast(userDeckBeast);
            }, type);
            return;
        }

        var type2 = _isEditLock ? CardItemLayoutCtrl.FOOTER_TYPE.None : CardItemLayoutCtrl.FOOTER_TYPE.ChangRemove;
        var gobj_card = NGUITools.AddChild(table.gameObject, deckListItemCardCtrlPrefab);
        gobj_card.name = "04_card" + string.Format("_{0:0000}", num) + string.Format("_{0:00}", 100 - userDeckBeast.UserBeast.Rarity) + string.Format("_{0:00}", userDeckBeast.Id);
        gobj_card.GetComponent<DeckListItemCardCtrl>().Init(userDeckBeast.UserBeast, delegate
        {
            ChangeDeckBeast(userDeckBeast);
        }, delegate
        {
            RemoveDeckBeast(userDeckBeast);
        }, type2);
    }

    private void SetButtonState()
    {
        // All four add buttons are shown or hidden together, following the edit lock alone.
        cardAddButton.gameObject.SetActive(!_isEditLock);
        cardAddTopButton.gameObject.SetActive(!_isEditLock);
        beastAddButton.gameObject.SetActive(!_isEditLock);
        beastAddTopButton.gameObject.SetActive(!_isEditLock);
    }

    #region オーブ追加

    /// <summary>
    /// Returns the parameter table for a selection page, or null after showing an alert. When a
    /// unit to replace is given, candidates come from the ToReplace methods and the cost budget
    /// adds that unit's cost back. "selectUserCards" always starts as an empty list.
    /// </summary>
    Hashtable createSelectPageParam(bool isBeast, UserDeckCard userDeckCard = null, UserDeckBeast userDeckBeast = null)
    {
        Hashtable hashtable = new Hashtable();
        hashtable.Add("beforePage", "Prefab/Page/DeckPage");
        hashtable.Add("userDeck", this.userDeck);
        hashtable.Add("tabDeckNo", this.userDeck.No);
        hashtable.Add("isBeast", isBeast);

        List<IUserUnit> selectUserCards = new List<IUserUnit>();
        hashtable.Add("selectUserCards", selectUserCards);
        hashtable.Add("tab", this.tab);

        List<IUserUnit> userUnitList = new List<IUserUnit>();
        var num = 0;
        if (isBeast)
        {
            if (userDeckBeast == null)
            {
                num = this.userDeck.RemainBeastCost;
            }
            else
            {
                hashtable.Add("fromUserDeckBeast", userDeckBeast);
                // Example: remaining dragon cost 2 and a replaced dragon costing 4 give remainCost
                // 6.
                num = this.userDeck.RemainBeastCost + userDeckBeast.UserBeast.Beast.Cost;
            }

            foreach (UserBeast current in ((userDeckBeast != null) ? userDeck.RemainUserBeastsToReplace(userDeckBeast) : userDeck.RemainUserBeasts()))
            {
                userUnitList.Add(current);
            }
        }
        else
        {
            if (userDeckCard == null)
            {
                num = this.userDeck.RemainCardCost;
            }
            else
            {
                hashtable.Add("fromUserDeckCard", userDeckCard);
                // Example: remaining card cost 3 and a replaced card costing 5 give remainCost 8,
                // so a swap can use cost that adding a new card could not.
                num = this.userDeck.RemainCardCost + userDeckCard.UserCard.Card.Cost;
            }

            foreach (UserCard current2 in (userDeckCard != null) ? userDeck.RemainUserCardsToReplace(userDeckCard) : userDeck.RemainUserCards())
            {
                userUnitList.Add(current2);
            }
        }
        // The empty-candidate check comes first, so when there are neither candidates nor cost,
        // only that alert appears.
        if (userUnitList.Count == 0)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("選択できるユニットがありません。", null);
            return null;
        }
        // Zero or negative remaining cost blocks selection even when candidates exist.
        if (num <= 0)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("コストが足りません。", null);
            return null;
        }
        hashtable.Add("selectableUserCards", userUnitList);
        hashtable.Add("remainCost", num);
        return hashtable;
    }

    public void OpenCardSelect()
    {
        // The count is compared for equality with the player's maximum before the add page opens.
        if (this.deckCards.Count == User.Me.MaxDeckCardCount)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("オーブ編成枠の上限に達しています。\nこれ以上オーブをデッキに追加できません。", null);
            return;
        }
        this.SelectDeckCard(false);
    }

    public void OpenBeastSelect()
    {
        if (this.deckBeasts.Count == User.Me.MaxDeckBeastCount)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("ドラゴン編成枠の上限に達しています。\nこれ以上ドラゴンをデッキに追加できません。", null);
            return;
        }
        this.SelectDeckCard(true);
    }

    /// <summary>
    /// Add flow with no unit to replace. If createSelectPageParam returns null, its alert is the
    /// only effect.
    /// </summary>
    public void SelectDeckCard(bool isBeast)
    {
        Hashtable hashtable = this.createSelectPageParam(isBeast, null, null);
        if (hashtable == null)
        {
            return;
        }
        if (isBeast)
        {
            WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GridDeckBeastPage", PageManager.ANIME.SlideLeft, hashtable, PageManager.REFRESH_TYPE.Force, false, true);
        }
        else
        {
            WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GridDeckCardPage", PageManager.ANIME.SlideLeft, hashtable, PageManager.REFRESH_TYPE.Force, false, true);
        }
    }

    /// <summary>
    /// Replace flow started from a row's Change button. The unit is passed so its cost is added
    /// back and the target page receives "fromUserDeckCard".
    /// </summary>
    public void ChangeDeckCard(UserDeckCard userDeckCard)
    {
        Hashtable hashtable = this.createSelectPageParam(false, userDeckCard, null);
        if (hashtable == null)
        {
            return;
        }
        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GridDeckCardPage", PageManager.ANIME.SlideLeft, hashtable, PageManager.REFRESH_TYPE.Force, false, true);
    }

    /// <summary>
    /// Dragon replace flow. The target page receives "fromUserDeckBeast".
    /// </summary>
    public void ChangeDeckBeast(UserDeckBeast userDeckBeast)
    {
        Hashtable hashtable = this.createSelectPageParam(true, null, userDeckBeast);
        if (hashtable == null)
        {
            return;
        }
        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GridDeckBeastPage", PageManager.ANIME.SlideLeft, hashtable, PageManager.REFRESH_TYPE.Force, false, true);
    }

    #endregion

    /// <summary>
    /// オーブ解除
    /// </summary>
    /// <param name="userDeckCard"></param>
    private void RemoveDeckCard(UserDeckCard userDeckCard)
    {
        // On success an alert appears and DeckPage is forced to refresh in the card state with the
        // current tab, so all rows are rebuilt from the updated deck. The failure callback does
        // nothing further.
        DecksApi.RemoveCard(userDeckCard.Id, delegate
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("オーブをデッキからはずしました。", null);

            Hashtable hashtable = new Hashtable();
            hashtable.Add("tabDeckNo", this.userDeck.No);
            hashtable.Add("deckState", DeckPage.DECK_STATE.Card);
            hashtable.Add("tab", this.tab);
            WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/DeckPage", PageManager.ANIME.Black, hashtable, PageManager.REFRESH_TYPE.Force, false, true);
            return null;
        }, delegate
        {
            return null;
        });
    }

    /// <summary>
    /// ドラゴン解除
    /// </summary>
    /// <param name="userDeckBeast"></param>
    private void RemoveDeckBeast(UserDeckBeast userDeckBeast)
    {
        // Same reload as card removal, also with the Card deck state, keeping the dragon tab
        // through "tab".
        DecksApi.RemoveBeast(userDeckBeast.Id, delegate
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("ドラゴンをデッキからはずしました。", null);

            Hashtable hashtable = new Hashtable();
            hashtable.Add("tabDeckNo", this.userDeck.No);
            hashtable.Add("deckState", DeckPage.DECK_STATE.Card);
            hashtable.Add("tab", this.tab);
            WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/DeckPage", PageManager.ANIME.Black, hashtable, PageManager.REFRESH_TYPE.Force, false, true);
            return null;
        }, delegate
        {
            return null;
        });
    }

    public void ToggleCardAndSkill()
    {
        // Finds the owning UserDeckCtrl by the object name "UserDeck_" plus the deck number, so
        // that naming must hold for the toggle to reach it.
        UserDeckCtrl component = GameObject.Find(string.Format("UserDeck_{0}", this.userDeck.No)).GetComponent<UserDeckCtrl>();
        DeckPage component2 = UnityEngine.Object.FindObjectOfType<DeckPage>().GetComponent<DeckPage>();
        component.ToggleCardAndSkill();
    }

    public void Use()
    {
        // Using the deck is handed to the DeckPage found in the scene.
        DeckPage component = UnityEngine.Object.FindObjectOfType<DeckPage>().GetComponent<DeckPage>();
        component.Use(this.userDeck);
    }

    /// <summary>
    /// おすすめ編成
    /// </summary>
    public void AutoEdit()
    {
        // Refused under the edit lock. Otherwise a confirm dialog appears, and
        // DeckPage.AutoEditCard runs only if the player confirms.
        if (_isEditLock)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("召喚バトル中は、\nデッキ編成できません。", null);
            return;
        }

        WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("おすすめ編成に設定しますか？", delegate
        {
            var component = UnityEngine.Object.FindObjectOfType<DeckPage>().GetComponent<DeckPage>();
            component.AutoEditCard(userDeck);
        }, null);
    }

    public void Show()
    {
        root.SetActive(true);
    }

    public void Hide()
    {
        root.SetActive(false);
    }

    /// <summary>
    /// Opens the skill-based selection page with the plain card add parameters, so the same
    /// empty-list and cost alerts apply.
    /// </summary>
    public void OpenSelectFromSkill()
    {
        Hashtable hashtable = this.createSelectPageParam(false, null, null);
        if (hashtable != null)
        {
            WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/SelectFromSkillPage", PageManager.ANIME.SlideLeft, hashtable, PageManager.REFRESH_TYPE.Force, false, true);
        }
    }

    /// <summary>
    /// オーブTABからドラゴン編成へ
    /// </summary>
    public void ShowCardTable()
    {
        // Switches to the dragon tab, then lays out the dragon table again.
        this.ShowTab(TAB.BEAST);

        beastTable.Reposition();
    }

    /// <summary>
    /// ドラゴンTABからオーブ編成へ
    /// </summary>
    public void ShowBeastTable()
    {
        // Switches to the card tab.
        this.ShowTab(TAB.CARD);
    }

    /// <summary>
    /// Sets the field, then turns on exactly one layout and its header tab object. A hint root is
    /// only switched on when Hint.Sample returns a hint; nothing here switches it off.
    /// </summary>
    private void ShowTab(UserDeckCardCtrl.TAB tab)
    {
        this.tab = tab;

        bool isCardActive = tab == TAB.CARD;
        this.cardLayout.SetActive(isCardActive);
        this.deckTab.gameObject.SetActive(isCardActive);

        bool isBeastActive = tab == TAB.BEAST;
        this.beastLayout.SetActive(isBeastActive);
        this.beastTab.gameObject.SetActive(isBeastActive);

        if (isCardActive)
        {
            Hint h = Hint.Sample(Hint.PAGE.DeckCard);
            if (h != null)
            {
                _HintRoot.SetActive(true);
                _CharaTexture.mainTexture = ResourceUtil.LoadTexture(h.MainTexture());
                _HintText.text = h.Text;
                _HintFrame.mainTexture = ResourceUtil.LoadTexture(h.FukidashiTexture());
            }
        }
        else if (isBeastActive)
        {
            Hint h = Hint.Sample(Hint.PAGE.DeckBeast);
            if (h != null)
            {
                _beastHintRoot.SetActive(true);
                _beastCharaTexture.mainTexture = ResourceUtil.LoadTexture(h.MainTexture());
                _beastHintText.text = h.Text;
                _beastHintFrame.mainTexture = ResourceUtil.LoadTexture(h.FukidashiTexture());
            }
        }
    }

    /// <summary>
    /// つかうボタンの状態設定
    /// </summary>
    /// <param name="isEnabled"></param>
    public void SetUseButtonEnabled(bool isEnabled)
    {
        // The collider is toggled along with the visuals, so the disabled button also ignores
        // taps.
        this.userButtonCollider.enabled = isEnabled;
        this.useButtonEnabled.SetActive(isEnabled);
        this.useButtonDisabled.SetActive(!isEnabled);
    }

    /// <summary>
    /// Init casts the "tab" parameter to these values, and ShowTab compares against them.
    /// </summary>
    public enum TAB
    {
        CARD = 0,
        BEAST
    }
}
