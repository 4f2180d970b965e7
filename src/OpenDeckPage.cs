/*
 * Shows a chosen user's deck: the combined and per-type attack and defence figures, plus one of
 * three list panels picked by tabs. BeforeInit reads the "user" entry from the page parameters,
 * fetches that user's deck from the API and stores it back under "user_deck". Init then reads both
 * entries, so it depends on BeforeInit having succeeded first. Each list panel is initialized at
 * most once per page instance, tracked in _isListViewedSet; later tab switches only toggle
 * visibility and lay the table out again. The status labels are filled only during Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniLinq;

public class OpenDeckPage : GuildBasePage
{
    // ==============================
    // Unity member variables.

    public UITable Table;

    [Header("tabs")]
    public UISprite TabSphere;
    public UISprite TabBeast;
    public UISprite TabSkill;

    [Header("status")]
    public UILabel StatusLabel;
    public UILabel AssaultAtkLabel;
    public UILabel AssaultDfnLabel;
    public UILabel MagicAtkLabel;
    public UILabel MagicDfnLabel;

    [Header("sphereTab")]
    public OpenDeckSphereListCtrl SphereListPanel;

    [Header("beastTab")]
    public OpenDeckBeastListCtrl BeastListPanel;

    [Header("skillTab")]
    public OpenDeckSkillListCtrl SkillListPanel;

    // ==============================
    // private member variables
    //
    enum TabState
    {
        Sphere,
        Beast,
        Skill
    }

    /// <summary>
    /// Starts as Sphere, the enum's zero value, so a fresh page shows the sphere list. DispList
    /// also sends any unmatched value to the sphere list.
    /// </summary>
    private TabState _currentTabState;
    /// <summary>
    /// Records, per tab, whether that panel's Init has run. A missing key reads as false, so each
    /// panel is built on its first display and only shown again after that.
    /// </summary>
    private Dictionary<TabState, bool> _isListViewedSet = new Dictionary<TabState, bool>();

    User _user;         // 指定ユーザ
    UserDeck _deck;    // ユーザ選択デッキ

    private UIAtlas _sphereAtras;
    private UIAtlas _skillAtlas;
    private UIAtlas _beastAtlas;
    //============================================================
    // 初期化系
    //------------------------------------------------------------
    public override IEnumerator BeforeInit(Hashtable param)
    {
        // The cast yields null when the key is absent or holds null. The check below turns that
        // into a logged warning and a failed start.
        _user = (User)param["user"];
        if (_user == null)
        {
            WhSingletonMonoBehaviour<WhLogManager>.Instance.LogWarning("OpenDeck", "ユーザー情報が未指定");
            yield return false; //初期化失敗
            yield break;
        }

        // Requests the deck the user is using, keyed by their Id, and waits on the wrapper
        // coroutine before reading its Value.
        Coroutine<Data> coroutineData = UsersApi.UsedDeck(_user.Id);
        yield return coroutineData.Wait;
        Data data = coroutineData.Value;
        // An API error ends initialization before "user_deck" is written.
        if (ApiCommon.HasError(data))
        {
            yield return false; //初期化失敗
            yield break;
        }
        // Stores the parsed deck in the parameter table, where Init looks it up under the same
        // key.
        param["user_deck"] = data["user_deck"].As<UserDeck>();

        yield return true;  //初期化成功
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <returns>The init.</returns>
    public override IEnumerator Init(Hashtable param)
    {
        // 親クラスの初期化処理をコール.
        yield return StartCoroutine(base.Init(param));

        _user = (User)param["user"];
        _deck = (UserDeck)param["user_deck"];

        DispPage();
    }

    /// <summary>
    /// ページの表示
    /// </summary>
    private void DispPage()
    {
        DispStatus();
        DispList();
    }

    /// <summary>
    /// ステータスの表示
    /// </summary>
    private void DispStatus()
    {
        // Each figure comes from a sum method on the deck and is written as decimal text. The top
        // label holds the AtkDfnSum total.
        StatusLabel.text = _deck.AtkDfnSum().ToString();
        AssaultAtkLabel.text = _deck.AssaultAtkSum().ToString();
        AssaultDfnLabel.text = _deck.AssaultDfnSum().ToString();
        MagicAtkLabel.text = _deck.MagicAtkSum().ToString();
        MagicDfnLabel.text = _deck.MagicDfnSum().ToString();
    }

    /// <summary>
    /// 現在の状態によってリスト再描画関数呼び分け
    /// </summary>
    private void DispList()
    {
        switch (_currentTabState)
        {
            case TabState.Beast:
                ViewBeastList();
                break;

            case TabState.Skill:
                ViewDeckSkillList();
                break;

            default:
                ViewSphereList();
                break;
        }
    }

    /// <summary>
    /// 球を表示する
    /// </summary>
    private void ViewSphereList()
    {
        // Active状態設定
        SphereListPanel.gameObject.SetActive(true);
        BeastListPanel.gameObject.SetActive(false);
        SkillListPanel.gameObject.SetActive(false);

        // 一度だけデータ取得・描画処理を行う
        if (!_isListViewedSet.GetValueOrDefault(TabState.Sphere, false))
        {
            // Passes the deck, the user's card limit and the sphere atlas. The beast panel gets
            // the beast limit instead, and the skill panel gets no limit.
            SphereListPanel.Init(_deck, _user.MaxDeckCardCount, _sphereAtras);
            _isListViewedSet[TabState.Sphere] = true;
        }

        // 描画反映
        TableReposition();
    }

    /// <summary>
    /// 魔物娘を表示する
    /// </summary>
    private void ViewBeastList()
    {
        // Active状態設定
        SphereListPanel.gameObject.SetActive(false);
        BeastListPanel.gameObject.SetActive(true);
        SkillListPanel.gameObject.SetActive(false);

        // 一度だけデータ取得・描画処理を行う
        if (!_isListViewedSet.GetValueOrDefault(TabState.Beast, false))
        {
            BeastListPanel.Init(_deck, _user.MaxDeckBeastCount, _beastAtlas);
            _isListViewedSet[TabState.Beast] = true;
        }

        // 描画反映
        TableReposition();
    }

    /// <summary>
    /// スキルを表示する
    /// </summary>
    private void ViewDeckSkillList()
    {
        // Active状態設定
        SphereListPanel.gameObject.SetActive(false);
        BeastListPanel.gameObject.SetActive(false);
        SkillListPanel.gameObject.SetActive(true);

        // 一度だけデータ取得・描画処理を行う
        if (!_isListViewedSet.GetValueOrDefault(TabState.Skill, false))
        {
            SkillListPanel.Init(_deck, _skillAtlas);
            _isListViewedSet[TabState.Skill] = true;
        }

        // 描画反映
        TableReposition();
    }

    /// <summary>
    /// Tableを再描画する
    /// </summary>
    private void TableReposition()
    {
        // Called after every panel switch, because activating one panel and hiding the others
        // changes what the table has to lay out.
        Table.Reposition();
    }


    /// <summary>
    /// タブ切り替え処理
    /// </summary>
    /// <param name="state"></param>
    private void ChangeTab(TabState state)
    {
        _currentTabState = state;
        // Exactly one tab sprite stays active: the one matching the new state.
        TabSphere.gameObject.SetActive(_currentTabState == TabState.Sphere);
        TabBeast.gameObject.SetActive(_currentTabState == TabState.Beast);
        TabSkill.gameObject.SetActive(_currentTabState == TabState.Skill);

        // Only the list is redrawn; the status labels do not depend on the tab.
        DispList();
    }

    //================================================
    // Button push event
    //------------------------------------------------

    /// <summary>
    /// 球タブを選択する
    /// </summary>
    public void OnSphereTabChange()
    {
        ChangeTab(TabState.Sphere);
    }

    /// <summary>
    /// ジェム娘タブを選択する
    /// </summary>
    public void OnBeastsTabChange()
    {
        ChangeTab(TabState.Beast);
    }

    /// <summary>
    /// スキルタブを選択する
    /// </summary>
    public void OnSkillsTabChange()
    {
        ChangeTab(TabState.Skill);
    }

    /// <summary>
    /// ギルドページへの遷移
    /// </summary>
    public void OnShowJoinedGuild()
    {
        Hashtable param = new Hashtable();
        // The guild id comes from the viewed user's GuildUser record.
        param.Add("guild_id", _user.GuildUser.GuildId);
        WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GuildPage", PageManager.ANIME.Black, param, PageManager.REFRESH_TYPE.Force);
    }
}
