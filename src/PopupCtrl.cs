/*
 * Drives the guild-battle screen's header gauges and its popups: the heart (dragon skill) popup,
 * the per-kind skill-selection popup, the member list and the AP-recovery popups. Init builds the
 * skill items once from the used deck's skills for the player's line and records each item against
 * its UserDeckSkill id. AlwaysUpdate then refreshes the header every call and restyles the open
 * skill popup about once a second. A tap on a usable item runs startEffect, which loads the effect
 * asset, calls the action API, preloads card art and hands off to BattleEffectCtrl. The Show*
 * methods must set currentSkillPopupKind before the popup is refreshed, because item styling and
 * combo text are keyed on it, and AllPopupClose resets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class PopupCtrl : GuildBattleCtrlBase
{
    /* 使用可能フラグ */
    private const int STATE_AVAILABLE            = 0;     // 使える
    /// <summary>
    /// Each failure reason is its own bit (1, 2, 4, 8) over the zero "available" value, so a state
    /// int is tested with &amp; in the is* helpers; getSkillState and getLimitBreakState return at
    /// the first failed check, so a state carries at most one bit.
    /// </summary>
    private const int STATE_NOT_REMAIN_NUM       = 1; // 使えない:回数切れ
    private const int STATE_NOT_AP_ENOUGH        = 2; // 使えない:AP足りない
    private const int STATE_NOT_HP_ENOUGH        = 4; // 使えない:HP足りない
    private const int STATE_NOT_PROPERTY_CHECK_PASS = 8; // 使えない:相手プロパティチェックに合格しない

    /* ゲージ変化に使用する時間 */
    [SerializeField]
    private float gaugeDuration;

    /* small bustの prefab */
    [SerializeField]
    private GameObject ThumbBeastCtrl;

    /* タップ防止用のブロック */
    public GameObject _12_Main;

    /* 上下ヘッダ以外のポップアップを被せるオブジェクト */
    public GameObject PopupRoot;

    /* 3D演出中のタップ防止ブロック */
    public GameObject DisplayBlock;

    /* ヘッダの頭 */
    public GameObject Gauges;
    /// <summary>
    /// Each AsyncChanger holds the shown value, and for AP and HP the callback set in initHeader
    /// writes it into its label and paired progress bar; updateHeader pushes new values into them.
    /// </summary>
    public AsyncChanger ApValue;
    public UIProgressBar ApProgress;
    public AsyncChanger HpValue;
    public UIProgressBar HpProgress;
    public AsyncChanger LpValue;
    public UIProgressBar LpProgress;

    /* メンバポップアップ */
    public GameObject MemberListPopupObj;
    /// <summary>
    /// Resolved in Init from MemberListPopupObj or its parents; used for the ally and enemy member
    /// lists.
    /// </summary>
    private MemberListPopup memberListPopup;

    /*
     * ハートポップアップの素材
     *  役割：
     *      対象のハートをタップしたら出してスキルボタンをタップしたら消す
     */
#region ハートポップアップ
    // ハートポップアップ
    public GameObject HeartPopup;

    /// <summary>
    /// Gauges is reparented under this root when the heart popup opens, so the header gauges sit on
    /// top of the popup.
    /// </summary>
    public GameObject HeartHeaderGaugeRoot;

    // ドラ活動状態表示
    public GameObject DragonARoot;
    // 発動中のハート表示
    public GameObject DragonActiveRoot;
    // サムネイルルート
    public GameObject DragonThumbRoot;

    // ドラ名
    public UILabel DragonNameLabel;
    // スキル名
    public UILabel DragonSkillNameLabel;
    // スキルレベル
    public UILabel DragonSkillLevelLabel;
    // 効果準備時間
    public UILabel TimePrepareLabel;
    // 効果稼働時間
    public UILabel TimeEffectLabel;
    // スキル効果詳細
    public UILabel DragonSkillDetailLabel;
    // スキル効果ボタン
    public UIEventTrigger InvokeDragonSkill;

#endregion

    /*
     * ハート詳細ポップアップの素材
     */
#region アクティブ中のスキルの詳細ポップアップ
    // 活動中のドラ表示
    public GameObject ActiveDragonThumbRoot;
    // ドラ名
    public UILabel ActiveDragonNameLabel;
    // スキル名
    public UILabel ActiveDragonSkillNameLabel;
    // スキルレベル
    public UILabel ActiveDragonSkillLevelLabel;
    // 効果準備時間
    public UILabel ActiveTimePrepareLabel;
    // 効果稼働時間
    public UILabel ActiveTimeEffectLabel;
    // スキル効果詳細
    public UILabel ActiveDragonSkillDetailLabel;
    // 使用ユーザー名
    public UILabel DragonUserName;
    // 使用ユーザーのリーダー
    public UITexture DragonUserFace;
#endregion

#region カード選択ツールチップの素材
    // カード選択ツールチップの素材
    public GameObject SkillSelectPopup;
    /// <summary>
    /// SkillItemPrefab instances go into pages made from SkillItemPagePrefab, six per page; the
    /// header root receives Gauges in SetSkillKind.
    /// </summary>
    public GameObject SkillSelectHeaderGaugeRoot;
    public GameObject SkillItemPrefab;
    public GameObject SkillItemPagePrefab;
    public GameObject LimitBreakItemPrefab;
#endregion

#region APが足りない時のポップアップ
    // APが足りない時のポップアップ
    public GameObject ApHealPopup;
    /// <summary>
    /// ShowApHealPopup uses this variant or ApHealPopup according to
    /// GlobalSetting.instance.EnableTwitter; each heal button has an enabled and a disabled object
    /// that are always switched as a pair.
    /// </summary>
    public GameObject ApHealPopupWithTwitter;
    public GameObject ApHealHeaderGaugeRoot;
    public GameObject ApHealWithTwitterHeaderGaugeRoot;
    public GameObject ApTw50HealButton;
    public GameObject ApTw50HealDisableButton;
    public GameObject Ap50HealButton;
    public GameObject Ap50HealButtonWithTwitter;
    public GameObject Ap50HealDisableButton;
    public GameObject Ap50HealDisableButtonWithTwitter;
    public GameObject YellNewbieButton;
    public GameObject YellNewbieButtonWithTwitter;
    public GameObject YellNewbieDisableButton;
    public GameObject YellNewbieDisableButtonWithTwitter;
    public GameObject TwitterSendMessagePopup;
    public UILabel RemainYellNum;
    public UILabel RemainYellNumWithTwitter;
    public UILabel TweetSendMessage;
#endregion

    public GameObject BattleLessonBanner1;
    private List<GuildBattleSchedule> guildBattleSchedules;

    // ポップアップリスト
    private List<GameObject> popups = new List<GameObject>();

    /// <summary>
    /// Found in Init on the scene object named 3DObjRoot; startEffect, Skip3DEffect and
    /// InvokeHeartReady all go through it, so Init must have run first.
    /// </summary>
    private BattleEffectCtrl battleEffectCtrl;

#region ヘッダ下の戦況表示
    // 戦況表示
    [SerializeField]
    private GameObject ComboChanceBalloon;

    /// <summary>
    /// updateComboInfo leaves at most one of ComboChanceBalloon, ChainChanceBalloon and
    /// ChainChanceBalloonWait active, and shifts ComboInfoLabel to make room when one is.
    /// </summary>
    [SerializeField]
    private GameObject ChainChanceBalloon;

    [SerializeField]
    private GameObject ChainChanceBalloonWait;

    [SerializeField]
    private UILabel ComboInfoLabel;
#endregion

    // カードスロットのリスト
    // itemとUserDeckSkillのidを紐付ける。
    private Dictionary<GameObject, int> item2userDeckSkillId = new Dictionary<GameObject, int>();

    /// <summary>
    /// Last state styled onto each item; updateActionItem compares against it and only restyles an
    /// item when its state changes. An item with no entry has never been styled.
    /// </summary>
    private Dictionary<GameObject, int> item2state = new Dictionary<GameObject, int>();

    /// <summary>
    /// Number of non-default skill items per page; item index i starts a new page whenever i % 6 ==
    /// 0.
    /// </summary>
    private int SKILL_ITEMS_PER_PAGE = 6;

    private Dictionary<Skill.KIND, GameObject> kind2LimitBreakItem = new Dictionary<Skill.KIND, GameObject>();

    public void TestUsersApi()
    {
        StartCoroutine(TestUsersApiImpl());
    }
    private IEnumerator TestUsersApiImpl()
    {
        var co = GuildBattlesApi.Users();
        yield return co.Wait;
        var data = co.Value;
    }

    /// <summary>
    /// スキル使用状態を自分で決めてポップアップを更新する
    /// <para>チュートリアル中はスキル状態を操作できなかったので用意</para>
    /// </summary>
    /// <param name="ap"></param>
    /// <param name="usableNum"></param>
    public void ManualUpdateForTutorial(int ap, int usableNum)
    {
        // Writes fixed values straight into the header and items because updateSkillPopup and
        // getSkillState bypass live data while NowTutorial is set.
        ApValue.ValueInt = ap;
        foreach (var kvp in item2userDeckSkillId)
        {
            var item = kvp.Key;
            var userDeckSkillId = kvp.Value;

            var userDeckSkill = UserDeckSkill.Find(userDeckSkillId);
            if (!userDeckSkill.Skill.IsDefault)
            {
                // Only non-default items get the override; default skills keep their own count
                // display.
                item.transform.Find("LabelNumUsageCount").GetComponent<UILabel>().text = skillUsableDisplayNum(usableNum);
            }
        }
        
        ComboChanceBalloon.SetActive(true);
        ChainChanceBalloon.SetActive(false);
        // Fixed 5:00 attack-combo text, formatted the same way updateComboInfo formats a live
        // window.
        ComboInfoLabel.text = string.Format("[FFFF00]{0}分{1:00}秒[-]以内に{2}でコンボ発生！", 5, 0, "攻撃");
    }

    public override void Init()
    {
        //エフェクト設定
        battleEffectCtrl = GameObject.Find("3DObjRoot").GetComponent<BattleEffectCtrl>();

        // AllPopupClose deactivates only the objects registered here, so a popup left out of this
        // list would stay open when others close.
        popups.Add(HeartPopup);
        popups.Add(SkillSelectPopup);
        popups.Add(MemberListPopupObj);
        popups.Add(ApHealPopup);
        popups.Add(ApHealPopupWithTwitter);
        popups.Add(TwitterSendMessagePopup);
        // GetComponentsInParent searches this object and its parents; indexing [0] throws if none
        // has a MemberListPopup.
        memberListPopup = MemberListPopupObj.GetComponentsInParent<MemberListPopup>()[0];
        Debug.Log(memberListPopup);
        // The header, heart popup and skill popup are built in this order; the member list is
        // skipped in the tutorial, so memberListPopup then never receives InitMemberListPopup.
        initHeader();

        initHeartPopup();

        initSkillSelectPopup();

        if (!WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
        {
            InitMemberListPopup();
        }
    }

    public override void AlwaysUpdate()
    {
        // The header is set on every call; updatePopups throttles itself to about once a second
        // per popup.
        updateHeader();
        updatePopups();
    }

    private float prevSkillPopupUpdateTime = 0;
    private float prevMemberListPopupUpdateTime = 0;

    /// <summary>
    /// forceUpdate skips both the "popup hidden" and the one-second throttle checks; SetSkillKind
    /// passes true so items are styled before the popup first shows.
    /// </summary>
    private void updatePopups(bool forceUpdate = false)
    {
        updateSkillPopup(forceUpdate);
        updateMemberListPopup(forceUpdate);
    }

#region ゲームアップデート
    //ヘッダの頭
    // AP HP LP
    private void initHeader()
    {
        // The callback writes the value it gets into the label and bar; the bar is ap /
        // MaxActionPoint, e.g. 30 with a maximum of 120 gives 0.25.
        ApValue.InitInt(0, gaugeDuration, (_self, ap) =>
        {
            _self.GetComponent<SpriteLabel>().text = ap + "/100";
            ApProgress.value = ((float)ap) / ((float)GuildDataManager.Instance.MaxActionPoint);
        }, null);

        HpValue.InitInt(0, gaugeDuration, (_self, hp) =>
        {
            _self.GetComponent<SpriteLabel>().text = hp + "/" + GuildDataManager.Instance.MaxHitPoint;
            // HP text and bar both use MaxHitPoint, e.g. 45 of 60 shows "45/60" and a bar of 0.75.
            HpProgress.value = ((float)hp) / ((float)GuildDataManager.Instance.MaxHitPoint);
        }, null);

        // Seeds both changers from GuildDataManager right after their callbacks are installed.
        HpValue.ValueInt = GuildDataManager.Instance.HitPoint;
        ApValue.ValueInt = GuildDataManager.Instance.ActionPoint;
    }

    private void updateHeader()
    {
        // Copies the latest HP, AP and LP from GuildDataManager each call; LpValue is not given a
        // callback in this class.
        HpValue.ValueInt = GuildDataManager.Instance.HitPoint;
        ApValue.ValueInt = GuildDataManager.Instance.ActionPoint;
        LpValue.ValueInt = GuildDataManager.Instance.LimitPointRate;
    }

    // カード選択ポップアップの更新（1秒毎）
    private void updateSkillPopup(bool forceUpdate = false)
    {
        // In the tutorial the item display is driven by ManualUpdateForTutorial instead.
        if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
        {
            return;
        }

        if (!forceUpdate)
        {
            if (!SkillSelectPopup.activeSelf)
            {
                return;
            }
            // Throttle on Time.time: a last update at 10.2 s skips a call at 11.0 s and runs one
            // at 11.2 s.
            if (prevSkillPopupUpdateTime + 1f > Time.time)
            {
                return;
            }
        }
        prevSkillPopupUpdateTime = Time.time;

        // Every registered item is passed, but updateActionItem ignores items whose kind differs
        // from the open popup.
        foreach (var kvp in item2userDeckSkillId)
        {
            updateActionItem(kvp.Key, kvp.Value);
        }

        // Only Assault, Backup, Magic, Shoot and Yell have combo text here; Heal's text is set
        // once in ShowHealPopup, and Backup shares the assault combo data.
        if (currentSkillPopupKind.HasValue)
        {
            var now = Times.Now;
            switch (currentSkillPopupKind.Value)
            {
                case Skill.KIND.Assault:
                case Skill.KIND.Backup:
                    updateAttackComboChance(now);
                    break;

                case Skill.KIND.Magic:
                    updateMagicComboChance(now);
                    break;

                case Skill.KIND.Shoot:
                    updateShootComboChance(now);
                    break;

                case Skill.KIND.Yell:
                    updateSupportComboChance(now);
                    break;
            }
        }
    }

    // メンバーリストポップアップの更新（1秒毎）
    private void updateMemberListPopup(bool forceUpdate)
    {
        if (!forceUpdate)
        {
            if (!MemberListPopupObj.activeSelf)
            {
                return;
            }
            if (prevMemberListPopupUpdateTime + 1f > Time.time)
            {
                return;
            }
        }
        prevMemberListPopupUpdateTime = Time.time;
    }
#endregion

#region Init設定画面
    // ハートポップアップの初期化
    void initHeartPopup()
    {
        // Without a used deck or a selected heart the popup is left empty and the invoke button
        // gets no handler.
        var used = User.Me.UserDecks.FirstOrDefault(a => a.Used);
        if (used == null || used.SelectedUserBeastHearts().Count == 0)
        {
            return;
        }
        // 表示するドラゴンは複数表示されるがインデックス0しか表示しない。ゲーム仕様。
        var userBeastHeart = used.SelectedUserBeastHearts()[0];

        // ドラサムネ表示
        var thumb = NGUITools.AddChild(DragonThumbRoot, ThumbBeastCtrl);
        var beast = userBeastHeart.UserBeast.Beast;
        // A new thumbnail is added under DragonThumbRoot on each call, so this is meant to run
        // once from Init.
        thumb.GetComponent<ThumbBeastCtrl>().Init(userBeastHeart.UserBeast.Beast, global::ThumbBeastCtrl.DECK_ICON.None);
        StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(beast, BEAST_PING_TYPE.Combined, thumb.GetComponent<ThumbBeastCtrl>().GetThumbTexture()));

        // ドラ名
        DragonNameLabel.text = userBeastHeart.UserBeast.Beast.Label;
        // スキル名
        DragonSkillNameLabel.text = userBeastHeart.Heart.Label;
        // スキルレベル
        DragonSkillLevelLabel.text = string.Format("Lv{0}", userBeastHeart.Level.ToString());

        // 効果準備時間
        int prepareMin = userBeastHeart.ActualLatencySecs.Value / 60;
        // Seconds split into minutes and zero-padded seconds, e.g. 125 shows "2：05";
        // ActualLatencySecs.Value throws if it has no value.
        int prepareSecond = userBeastHeart.ActualLatencySecs.Value % 60;
        TimePrepareLabel.text = string.Format("{0}：{1:00}", prepareMin, prepareSecond);

        // 効果稼働時間
        if (userBeastHeart.Heart.ReactionSecs == 0)
        {
            // A zero ReactionSecs on the heart shows "-"; otherwise the actual (possibly modified)
            // reaction time is formatted like the latency.
            TimeEffectLabel.text = "-";
        }
        else
        {
            int effectMin = userBeastHeart.ActualReactionSecs.Value / 60;
            int effectSecond = userBeastHeart.ActualReactionSecs.Value % 60;
            TimeEffectLabel.text = string.Format("{0}：{1:00}", effectMin, effectSecond);
        }

        // スキル効果詳細
        DragonSkillDetailLabel.text = userBeastHeart.Heart.FlavorTextPopup;

        // スキル効果ボタン
        InvokeDragonSkill.onClick.Add(new EventDelegate(() =>
        {
            // HP is read at tap time, not when the handler is built.
            var fireStatus = GuildDataManager.Instance.GuildBattle.Status.HP(User.Me.GuildUser);

            // Invoking is refused only while IsFront() is true and HP is 0; in every other case
            // the heart is invoked.
            if (GuildDataManager.Instance.IsFront() && fireStatus == 0)
            {
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("気絶中のため使用できません。", null);
                return;
            }

            InvokeHeartReady(userBeastHeart.HeartId);
        }));
    }

    // カード選択ポップアップの初期化
    private void initSkillSelectPopup()
    {
        // With no used deck nothing is built and the item dictionaries stay empty, so later
        // refreshes do nothing.
        var used = User.Me.UserDecks.FirstOrDefault(a => a.Used);
        if (used == null)
        {
            // DeckSelectプレイヤー情報取得待ち
            return;
        }
        // Only skills for the player's current line are shown, with duplicates of the same SkillId
        // collapsed.
        var userDeckSkills = ToPopupViewSkills(used.UserDeckSkillsByLine(GuildDataManager.Instance.Line));

        if (GuildDataManager.Instance.Line == 1)
        {
            // 1列
            initAssaultSkills(userDeckSkills);
            // The Magic table also takes Shoot skills, filtered by IsMagic || IsShoot.
            initMagicSkills(userDeckSkills);
            initHealSkills(userDeckSkills);
        }
        else if (GuildDataManager.Instance.Line == 2)
        {
            // 2列
            initBackupSkills(userDeckSkills);
            initShootSkills(userDeckSkills);
            initYellSkills(userDeckSkills);
        }

        BattleLessonBanner1.SetActive(Setting.GuildBattleLesson.ShowBattleLessonUpper);
    }

    private List<UserDeckSkill> ToPopupViewSkills(List<UserDeckSkill> skills)
    {
        // Keeps the first entry per SkillId in list order, e.g. ids [5, 7, 5] become [5, 7].
        return skills
            .GroupBy(a => a.SkillId)
            .Select(a => a.First())
            .ToList();
    }

    private void InitMemberListPopup()
    {
        var guildBattle = GuildDataManager.Instance.GuildBattle;
        // HideMemberListPopup is passed as the close callback, and it closes every popup, not just
        // the member list.
        memberListPopup.InitMemberListPopup(guildBattle, MemberListPopup.MEMBER_LIST_TYPE.GuildBattle, Gauges, HideMemberListPopup);
        // A tap on the list's gray-out background closes every registered popup.
        memberListPopup.GetComponent<MemberListPopup>().GrayOut.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() =>
        {
            AllPopupClose();
        }));
    }

    private void initAssaultSkills(List<UserDeckSkill> userDeckSkills)
    {
        // Each init method finds its page table by a fixed path under SkillSelectPopup and passes
        // only the skills of its kind to setActionItems.
        var table = SkillSelectPopup.transform.Find("PopupFrame/PageRoot/AssaultPages/Assault").gameObject;
        setActionItems(SkillSelectPopup, table, userDeckSkills.Where(a => a.Skill.IsAssault).ToList(), Skill.KIND.Assault);
    }

    private void initMagicSkills(List<UserDeckSkill> userDeckSkills)
    {
        var table = SkillSelectPopup.transform.Find("PopupFrame/PageRoot/MagicPages/Magic").gameObject;
        setActionItems(SkillSelectPopup, table, userDeckSkills.Where(a => a.Skill.IsMagic || a.Skill.IsShoot).ToList(), Skill.KIND.Magic);
    }

    private void initHealSkills(List<UserDeckSkill> userDeckSkills)
    {
        var table = SkillSelectPopup.transform.Find("PopupFrame/PageRoot/HealPages/Heal").gameObject;
        setActionItems(SkillSelectPopup, table, userDeckSkills.Where(a => a.Skill.IsHeal).ToList(), Skill.KIND.Heal);
    }

    private void initBackupSkills(List<UserDeckSkill> userDeckSkills)
    {
        var table = SkillSelectPopup.transform.Find("PopupFrame/PageRoot/BackupPages/Backup").gameObject;
        setActionItems(SkillSelectPopup, table, userDeckSkills.Where(a => a.Skill.IsBackup).ToList(), Skill.KIND.Backup);
    }

    private void initShootSkills(List<UserDeckSkill> userDeckSkills)
    {
        var table = SkillSelectPopup.transform.Find("PopupFrame/PageRoot/ShootPages/Shoot").gameObject;
        setActionItems(SkillSelectPopup, table, userDeckSkills.Where(a => a.Skill.IsShoot).ToList(), Skill.KIND.Shoot);
    }

    private void initYellSkills(List<UserDeckSkill> userDeckSkills)
    {
        var table = SkillSelectPopup.transform.Find("PopupFrame/PageRoot/YellPages/Yell").gameObject;
        setActionItems(SkillSelectPopup, table, userDeckSkills.Where(a => a.Skill.IsYell).ToList(), Skill.KIND.Yell);
    }

    private void setActionItems(GameObject root, GameObject table, List<UserDeckSkill> userDeckSkills, Skill.KIND kind)
    {
        // Reordered by each skill's Ap through SortBy before paging, so items fill the pages in
        // that order.
        userDeckSkills = userDeckSkills.SortBy(_userDeckSkills => _userDeckSkills.Skill.Ap);

        int i = 0;
        GameObject page = null;
        foreach (var userDeckSkill in userDeckSkills)
        {
            // Default skills never enter the pager and do not advance i; the default one goes into
            // a fixed slot below.
            if (userDeckSkill.Skill.IsDefault)
            {
                continue;
            }

            // A new page is created on item 0, 6, 12 and so on and named with the zero-padded
            // index, e.g. 8 non-default skills give pages "00" (6 items) and "06" (2 items).
            if (i % SKILL_ITEMS_PER_PAGE == 0)
            {
                page = NGUITools.AddChild(table, SkillItemPagePrefab);
                page.name = string.Format("{0:D2}", i);
            }

            var grid = page.transform.Find("Grid").gameObject;
            var item = NGUITools.AddChild(grid, SkillItemPrefab);

            // In the tutorial only Assault items get a TutorialSetting marking them as the
            // skill-invoke step.
            if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial && kind == Skill.KIND.Assault)
            {
                item.AddComponent<TutorialSetting>().ActionType = TutorialData.TutorialActionType.InvokeSkill;
            }

            setActionItem(item, userDeckSkill, kind);
            i++;
        }

        // 基本スキルはページャーに含めない
        var defaultSkill = userDeckSkills.Where(a => a.Skill.MarkerEnum == Skill.MARKER.Default).FirstOrDefault();
        // The default skill is found by MarkerEnum == Default, and only the first one is placed.
        if (defaultSkill != null)
        {
            GameObject defaultSkillItem = null;
            switch (kind)
            {
                case Skill.KIND.Assault:
                    defaultSkillItem = root.transform.Find("PopupFrame/DefaultItems/Assault").gameObject;
                    break;

                case Skill.KIND.Magic:
                    defaultSkillItem = root.transform.Find("PopupFrame/DefaultItems/Magic").gameObject;
                    break;

                case Skill.KIND.Heal:
                    defaultSkillItem = root.transform.Find("PopupFrame/DefaultItems/Heal").gameObject;
                    break;

                case Skill.KIND.Backup:
                    defaultSkillItem = root.transform.Find("PopupFrame/DefaultItems/Backup").gameObject;
                    break;

                case Skill.KIND.Shoot:
                    defaultSkillItem = root.transform.Find("PopupFrame/DefaultItems/Shoot").gameObject;
                    break;

                case Skill.KIND.Yell:
                    defaultSkillItem = root.transform.Find("PopupFrame/DefaultItems/Yell").gameObject;
                    break;

                default:
                    // Only the six kinds with a DefaultItems slot are supported; any other kind
                    // throws here.
                    throw new ArgumentException();
            }
            setActionItem(defaultSkillItem, defaultSkill, kind);
        }

        // ページャー DotLabelの調整
        if (userDeckSkills.Count == 1)
        {
            // The count includes the default skill, so a line with one skill of this kind in total
            // hides the page label parts; any other count, zero included, initialises the
            // GalleryView instead.
            switch (kind)
            {
                case Skill.KIND.Assault:
                    setPagingLabels(root.transform.Find("PopupFrame/PageRoot/AssaultPageLabel").gameObject, false);
                    break;

                case Skill.KIND.Magic:
                    setPagingLabels(root.transform.Find("PopupFrame/PageRoot/MagicPageLabel").gameObject, false);
                    break;

                case Skill.KIND.Heal:
                    setPagingLabels(root.transform.Find("PopupFrame/PageRoot/HealPageLabel").gameObject, false);
                    break;

                case Skill.KIND.Backup:
                    setPagingLabels(root.transform.Find("PopupFrame/PageRoot/BackupPageLabel").gameObject, false);
                    break;

                case Skill.KIND.Shoot:
                    setPagingLabels(root.transform.Find("PopupFrame/PageRoot/ShootPageLabel").gameObject, false);
                    break;

                case Skill.KIND.Yell:
                    setPagingLabels(root.transform.Find("PopupFrame/PageRoot/YellPageLabel").gameObject, false);
                    break;
            }
        }
        else
        {
            // The GalleryView sits on the table's parent, the "<Kind>Pages" object.
            table.transform.parent.GetComponent<GalleryView>().Init(true);
        }
    }

    private void setPagingLabels(GameObject pageLabel, bool isActive)
    {
        // Hides or shows the current-page, separator and max-page parts together.
        pageLabel.transform.Find("Current").gameObject.SetActive(isActive);
        pageLabel.transform.Find("Separator").gameObject.SetActive(isActive);
        pageLabel.transform.Find("Max").gameObject.SetActive(isActive);
    }

    private void setLimitBreakItem(GameObject item, Skill skill)
    {
        // onClick is cleared before adding, so repeated calls on the same item leave a single
        // handler.
        item.transform.Find("LabelSkillName").GetComponent<UILabel>().text = skill.Label;

        item.GetComponent<UIEventTrigger>().onClick.Clear();
        item.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() =>
        {
            // State is evaluated at tap time, so it reflects HP and targets at that moment.
            int state = getLimitBreakState(skill);
            if (!isAvailalbe(state))
            {
                // getLimitBreakState can only set the HP or target bit, so these two messages
                // cover every refusal.
                var message = string.Empty;
                if (!isHpEnough(state))
                {
                    message = "気絶中のため使用できません。";
                }
                else if (!isSkillPropertyCheckPass(state))
                {
                    message = "対象の相手がいません。";
                }
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(message);
                return;
            }

            // isLimitBreak true makes startEffect send the action as Skill.KIND.Limit rather than
            // the skill's own kind.
            StartCoroutine(startEffect(skill, true));
        }));
    }

    private int actualApCost(Skill skill)
    {
        // Until the tutorial is finished the listed Ap is charged unchanged.
        if (!User.Me.IsTutorialFinished())
        {
            return skill.Ap;
        }

        var cost = skill.Ap;
        // While stunned (HP 0) during either kind of battle term, the default heal skill costs 0
        // AP.
        if (GuildBattleEvent.InTerm() && GuildDataManager.Instance.GuildBattle.Status.HP(User.Me.GuildUser) == 0)
        {
            if (skill.IsHeal && skill.IsDefault)
            {
                // 気絶状態時は「まわりをよく見よう」一択
                return 0;
            }
        }

        if (GuildRankingBattle.InTerm() && GuildDataManager.Instance.GuildBattle.Status.HP(User.Me.GuildUser) == 0)
        {
            if (skill.IsHeal && skill.IsDefault)
            {
                // 気絶状態時は「まわりをよく見よう」一択
                return 0;
            }
        }

        // Scaled by ApRate and rounded up, e.g. Ap 10 with ApRate 1.5 gives 15, and 1.25 gives
        // ceil(12.5) = 13.
        cost = (int)Mathf.Ceil(cost * GuildDataManager.Instance.GuildBattle.ApRate);
        // The reduction applies only while AllyHeartForReactive() returns an object.
        if (GuildDataManager.Instance.AllyHeartForReactive() == null)
        {
            return cost;
        }
        // The reduced part is rounded down, e.g. cost 15 with ApReduceRate 0.3 removes floor(4.5)
        // = 4, charging 11.
        return cost - (int)(Mathf.Floor(cost * GuildDataManager.Instance.GuildBattle.Status.ApReduceRate));
    }

    private void setActionItem(GameObject item, UserDeckSkill userDeckSkill, Skill.KIND kind)
    {
        item.transform.Find("LabelSkillName").GetComponent<UILabel>().text = userDeckSkill.Skill.Label;
        // Cost is written once here and rewritten on each updateActionItem pass, since ApRate and
        // reductions can change.
        item.transform.Find("LabelNumCost").GetComponent<UILabel>().text = string.Format("{0}", actualApCost(userDeckSkill.Skill));

        // Default-skill slots get no icon loads; both active and disabled icons of other skills
        // load the same small image.
        if (!userDeckSkill.Skill.IsDefault)
        {
            StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(userDeckSkill.Skill, ICON_PING_TYPE.Small, item.transform.Find("IconActive").GetComponent<UITexture>()));
            StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(userDeckSkill.Skill, ICON_PING_TYPE.Small, item.transform.Find("IconDisable").GetComponent<UITexture>()));
        }

        // The usage headline is switched on only for a default Backup skill, the one default whose
        // uses are counted.
        if (userDeckSkill.Skill.IsBackup && userDeckSkill.Skill.IsDefault)
        {
            // 簡易バックアップ
            item.transform.Find("LabelHeadLineUsage").gameObject.SetActive(true);
        }

        // 基本スキル以外は列ごとにボタン画像を変える
        if (!userDeckSkill.Skill.IsDefault)
        {
            // Non-default items get a front-line or back-line button sprite; other line values
            // leave the prefab sprite.
            switch (GuildDataManager.Instance.Line)
            {
                case 1:
                    // 前列
                    item.transform.Find("ButtonActive").GetComponent<UISprite>().spriteName = "popup_button_front";
                    break;

                case 2:
                    // 後列
                    item.transform.Find("ButtonActive").GetComponent<UISprite>().spriteName = "popup_button_back";
                    break;
            }
        }

        // The handler re-checks state on each tap and shows the message matching the one failure
        // bit instead of acting.
        item.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() =>
        {
            var state = getSkillState(userDeckSkill);
            if (!isAvailalbe(state))
            {
                var message = string.Empty;
                // Since a state carries one bit, this chain picks the message for whichever check
                // failed first in getSkillState.
                if (!isRemainNum(state))
                {
                    message = "残数0のため使用できません。";
                }
                else if (!isHpEnough(state))
                {
                    message = "気絶中のため使用できません。";
                }
                else if (!isApEnough(state))
                {
                    message = "AP不足のため使用できません。";
                }
                else if (!isSkillPropertyCheckPass(state))
                {
                    message = "対象の相手がいません。";
                }
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(message);
                return;
            }

            StartCoroutine(startEffect(userDeckSkill.Skill));
        }));
        // Dictionary.Add throws on a repeated key, so each item, including the fixed default slot,
        // may be set up only once.
        item2userDeckSkillId.Add(item, userDeckSkill.Id);

        // While no skill popup is open currentSkillPopupKind is null and this call returns without
        // styling; the forced refresh in SetSkillKind styles the item later.
        updateActionItem(item, userDeckSkill.Id);
    }

    public void AllPopupClose()
    {
        // Deactivates every registered popup whether or not it is open.
        foreach (var popup in popups)
        {
            popup.SetActive(false);
        }

        // 現在開いているカード選択ポップアップの種類さえ戻せばいいので上の一括非表示の後に置いている
        currentSkillPopupKind = null;
    }
#endregion

#region 3Dエフェクト

    private int skillUsableNum(UserDeckSkill userDeckSkill)
    {
        // -1 means unlimited; every default skill except a default Backup returns it and skips all
        // count checks.
        if (userDeckSkill.Skill.IsDefault && !userDeckSkill.Skill.IsBackup)
        {
            // 基本スキルの使用は制限が無い
            return -1;
        }

        var skill = userDeckSkill.Skill;
        var usableNum = userDeckSkill.UsableNum;
        var availableNum = userDeckSkill.AvailableNum;

        // When AvailableNum exceeds the skill's cap, uses already spent are taken off the cap,
        // e.g. cap 3, available 5, usable 4: 1 spent, so 3 - 1 = 2 remain.
        if (availableNum > skill.MaxAvailableNum)
        {
            return skill.MaxAvailableNum - (availableNum - usableNum);
        }

        return usableNum;
    }

    private string skillUsableDisplayNum(UserDeckSkill userDeckSkill)
    {
        return skillUsableDisplayNum(skillUsableNum(userDeckSkill));
    }

    private string skillUsableDisplayNum(int num)
    {
        // -1 shows "∞", 0 is wrapped in red colour markup, and other numbers are shown plain.
        if (num == -1)
        {
            return "∞";
        }
        else if (num == 0)
        {
            return string.Format("[FF0000]{0}[-]", num);
        }
        else
        {
            return num.ToString();
        }
    }

    public void Skip3DEffect()
    {
        battleEffectCtrl.Skip3DEffect();
    }

    private IEnumerator startEffect(Skill skill, bool isLimitBreak = false)
    {
        // Input is blocked and UI updates are paused while the asset and action calls run; each
        // early exit below undoes both.
        WhSingletonMonoBehaviour<BlockManager>.Instance.Show();

        GuildDataManager.Instance.EnableUIUpdate = false;

        GameObject skillEffectPrefab = null;

        // Skills flagged IsNone load no effect asset and pass a null prefab on to the effect.
        if (!skill.IsNone)
        {
            var coroutineAb = GuildBattlesApi.GetSKillEffectAssetBundle(skill);
            yield return coroutineAb.Wait;

            var ab = coroutineAb.Value;
            // On a load error the block and UI update are restored first, then the error text is
            // shown and the coroutine ends.
            if (ab.Error != null)
            {
                WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
                GuildDataManager.Instance.EnableUIUpdate = true;
                yield return WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(ab.Error);
                yield break;
            }

            // mainAsset is read before Unload(false), which frees the bundle but keeps objects
            // already loaded from it.
            skillEffectPrefab = (GameObject)ab.AssetBundle.mainAsset;
            ab.AssetBundle.Unload(false);
        }

        Coroutine<Data> coroutine;
        // Limit breaks go to the action API as Skill.KIND.Limit with the skill id; others use the
        // skill's own kind.
        if (isLimitBreak)
        {
            coroutine = GuildBattlesApi.Action(Skill.KIND.Limit, skill.Id);
        }
        else
        {
            coroutine = GuildBattlesApi.Action(skill.KindEnum, skill.Id);
        }
        yield return coroutine.Wait;

        // On an API error only the block and UI update are restored; the popups stay open.
        if (ApiCommon.HasError(coroutine.Value))
        {
            WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
            GuildDataManager.Instance.EnableUIUpdate = true;
            yield break;
        }

        var log = coroutine.Value["log"].As<GuildBattleLog>();
        for (int i = 0; i < log.ComboCardIds.Count; i++)
        {
            var card = Card.Find(log.ComboCardIds[i]);
            var type = CARD_PING_TYPE.Upper;
            // The first combo card, and the second as well for a Magic skill, use the cut-in
            // image; e.g. a Magic action with 3 cards loads cut-ins for cards 0 and 1 and the
            // upper image for card 2.
            if (i == 0 || (i == 1 && skill.IsMagic && log.ComboCardIds.Count > 1))
            {
                type = CARD_PING_TYPE.SkillCutin;
            }
            // Downloads run one after another, and all finish before the popups close and the
            // effect starts.
            yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.DownloadTexture(card, type));
        }

        //カード選択画面を閉じる
        AllPopupClose();

        // AP is taken from User.Me.Ap after the action so the header shows the spent amount.
        GuildDataManager.Instance.ActionPoint = User.Me.Ap;
        var ep = new EffectParameter(coroutine.Value["log"].As<GuildBattleLog>(), skillEffectPrefab);
        WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();

        // DisplayBlock stops taps during the 3D effect and is switched off by the effect's
        // completion callback.
        DisplayBlock.SetActive(true);

        battleEffectCtrl.startEffect(ep, () =>
        {
            DisplayBlock.SetActive(false);
        });
    }

    public void ShowAllyMemberListPopup()
    {
        // Other popups close first; the argument is false for the ally list and true for the enemy
        // list.
        AllPopupClose();
        StartCoroutine(memberListPopup.ShowMemberListPopupWithConnect(false));
    }

    public void ShowEnemyMemberListPopup()
    {
        AllPopupClose();
        StartCoroutine(memberListPopup.ShowMemberListPopupWithConnect(true));
    }

    private void HideMemberListPopup()
    {
        AllPopupClose();
    }
#endregion

#region ハートポップアップ
    public void ShowHeartPopup()
    {
        // The heart popup has two views: this one with the invoke button, and DragonActiveRoot
        // showing a heart already in effect.
        DragonARoot.SetActive(true);
        DragonActiveRoot.SetActive(false);

        HeartPopup.SetActive(true);

        // Only this view moves the gauges; the active-heart views leave them where they are.
        Gauges.transform.parent = HeartHeaderGaugeRoot.transform;
        Gauges.transform.localPosition = Vector3.zero;
    }

    public void showAllyActiveHeartPopup()
    {
        // All data comes from the ally Status; HeartLevel.Value throws if no heart level is set.
        var heart = Heart.Find(GuildDataManager.Instance.GuildBattle.Status.HeartId);
        var beast = Beast.Find(GuildDataManager.Instance.GuildBattle.Status.HeartBootBeastId);
        var level = GuildDataManager.Instance.GuildBattle.Status.HeartLevel.Value;
        var latencySecs = GuildDataManager.Instance.GuildBattle.Status.HeartLatencySecs;
        var reactionSecs = GuildDataManager.Instance.GuildBattle.Status.HeartReactionSecs;
        var user = GuildUser.Models.Find(GuildDataManager.Instance.GuildBattle.Status.HeartBootGuildUserId);

        DragonARoot.SetActive(false);
        DragonActiveRoot.SetActive(true);

        setActiveHeartInfo(heart, beast, level, latencySecs, reactionSecs, user);

        HeartPopup.SetActive(true);
    }

    public void showEnemyActiveHeartPopup()
    {
        // Same as the ally view but read from EnemyStatus, with the user looked up among
        // EnemyGuildUser models.
        var heart = Heart.Find(GuildDataManager.Instance.GuildBattle.EnemyStatus.HeartId);
        var beast = Beast.Find(GuildDataManager.Instance.GuildBattle.EnemyStatus.HeartBootBeastId);
        var level = GuildDataManager.Instance.GuildBattle.EnemyStatus.HeartLevel.Value;
        var latencySecs = GuildDataManager.Instance.GuildBattle.EnemyStatus.HeartLatencySecs;
        var reactionSecs = GuildDataManager.Instance.GuildBattle.EnemyStatus.HeartReactionSecs;
        var user = EnemyGuildUser.Models.Find(GuildDataManager.Instance.GuildBattle.EnemyStatus.HeartBootGuildUserId);

        DragonARoot.SetActive(false);
        DragonActiveRoot.SetActive(true);

        setActiveHeartInfo(heart, beast, level, latencySecs, reactionSecs, user);

        HeartPopup.SetActive(true);
    }

    private void setActiveHeartInfo(Heart heart, Beast beast, int level, int latencySecs, int reactionSecs, GuildUser gu)
    {
        // Old thumbnails are destroyed before a new one is added so repeated opens do not stack
        // them.
        foreach (Transform child in ActiveDragonThumbRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // ドラサムネ表示
        var thumb = NGUITools.AddChild(ActiveDragonThumbRoot, ThumbBeastCtrl);
        thumb.GetComponent<ThumbBeastCtrl>().Init(beast, global::ThumbBeastCtrl.DECK_ICON.None);
        StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(beast, BEAST_PING_TYPE.Combined, thumb.GetComponent<ThumbBeastCtrl>().GetThumbTexture()));

        // ドラ名
        ActiveDragonNameLabel.text = beast.Label;
        // スキル名
        ActiveDragonSkillNameLabel.text = heart.Label;
        // スキルレベル
        ActiveDragonSkillLevelLabel.text = string.Format("Lv{0}", level);
        // 使用ユーザー名
        DragonUserName.GetComponent<UILabel>().text = string.Format("[FFF9AD]{0}[-]が召喚!!", gu.Label);
        // 使用ユーザーのリーダー
        StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(gu.LeaderCard, CARD_PING_TYPE.FaceUp, DragonUserFace.GetComponent<UITexture>()));

        // 効果準備時間
        int prepareMin = latencySecs / 60;
        // Same minutes-and-seconds formatting as the invoke view, e.g. 90 shows "1：30".
        int prepareSecond = latencySecs % 60;
        ActiveTimePrepareLabel.text = string.Format("{0}：{1:00}", prepareMin, prepareSecond);

        // 効果稼働時間
        if (reactionSecs == 0)
        {
            // A zero reaction time shows "-".
            ActiveTimeEffectLabel.text = "-";
        }
        else
        {
            int effectMin = reactionSecs / 60;
            int effectSecond = reactionSecs % 60;
            ActiveTimeEffectLabel.text = string.Format("{0}：{1:00}", effectMin, effectSecond);
        }

        // スキル効果詳細
        ActiveDragonSkillDetailLabel.text = heart.FlavorTextPopup;
    }

    public void HideHeartPopup()
    {
        HeartPopup.SetActive(false);
    }

    private void InvokeHeartReady(int heartId)
    {
        // The popup is hidden before BattleEffectCtrl runs the heart's ready sequence.
        HeartPopup.SetActive(false);
        StartCoroutine(battleEffectCtrl.InvokeHeartReadyImpl(heartId, false));
    }
#endregion

#region カードポップアップ
    /// <summary>
    /// Null while no skill popup is open; updateActionItem and updateSkillPopup use it to pick
    /// which items and combo text to refresh.
    /// </summary>
    private Skill.KIND? currentSkillPopupKind = null;       // 現在開いているカード選択ポップアップのカードの種類

    private void SetSkillKind(Skill.KIND kind)
    {
        // SetSkillKind relies on the caller having set currentSkillPopupKind, since the forced
        // refresh below styles only items of that kind.
        Gauges.transform.parent = SkillSelectHeaderGaugeRoot.transform;
        Gauges.transform.localPosition = Vector3.zero;

        // Refreshed before activation so items show their current state on the first visible
        // frame.
        updatePopups(true);
        SkillSelectPopup.SetActive(true);

        var titles = "PopupFrame/Titles/";
        // Exactly one title, one default slot and one pages-plus-label pair end up active, the
        // ones matching kind.
        SkillSelectPopup.transform.Find(titles + "Assault").gameObject.SetActive(kind == Skill.KIND.Assault);
        SkillSelectPopup.transform.Find(titles + "Magic").gameObject.SetActive(kind == Skill.KIND.Magic);
        SkillSelectPopup.transform.Find(titles + "Heal").gameObject.SetActive(kind == Skill.KIND.Heal);
        SkillSelectPopup.transform.Find(titles + "Backup").gameObject.SetActive(kind == Skill.KIND.Backup);
        SkillSelectPopup.transform.Find(titles + "Shoot").gameObject.SetActive(kind == Skill.KIND.Shoot);
        SkillSelectPopup.transform.Find(titles + "Yell").gameObject.SetActive(kind == Skill.KIND.Yell);

        var @default = "PopupFrame/DefaultItems/";
        SkillSelectPopup.transform.Find(@default + "Assault").gameObject.SetActive(kind == Skill.KIND.Assault);
        SkillSelectPopup.transform.Find(@default + "Magic").gameObject.SetActive(kind == Skill.KIND.Magic);
        SkillSelectPopup.transform.Find(@default + "Heal").gameObject.SetActive(kind == Skill.KIND.Heal);
        SkillSelectPopup.transform.Find(@default + "Backup").gameObject.SetActive(kind == Skill.KIND.Backup);
        SkillSelectPopup.transform.Find(@default + "Shoot").gameObject.SetActive(kind == Skill.KIND.Shoot);
        SkillSelectPopup.transform.Find(@default + "Yell").gameObject.SetActive(kind == Skill.KIND.Yell);

        var pages = "PopupFrame/PageRoot/";
        SkillSelectPopup.transform.Find(pages + "AssaultPages").gameObject.SetActive(kind == Skill.KIND.Assault);
        SkillSelectPopup.transform.Find(pages + "AssaultPageLabel").gameObject.SetActive(kind == Skill.KIND.Assault);
        SkillSelectPopup.transform.Find(pages + "MagicPages").gameObject.SetActive(kind == Skill.KIND.Magic);
        SkillSelectPopup.transform.Find(pages + "MagicPageLabel").gameObject.SetActive(kind == Skill.KIND.Magic);
        SkillSelectPopup.transform.Find(pages + "HealPages").gameObject.SetActive(kind == Skill.KIND.Heal);
        SkillSelectPopup.transform.Find(pages + "HealPageLabel").gameObject.SetActive(kind == Skill.KIND.Heal);
        SkillSelectPopup.transform.Find(pages + "BackupPages").gameObject.SetActive(kind == Skill.KIND.Backup);
        SkillSelectPopup.transform.Find(pages + "BackupPageLabel").gameObject.SetActive(kind == Skill.KIND.Backup);
        SkillSelectPopup.transform.Find(pages + "ShootPages").gameObject.SetActive(kind == Skill.KIND.Shoot);
        SkillSelectPopup.transform.Find(pages + "ShootPageLabel").gameObject.SetActive(kind == Skill.KIND.Shoot);
        SkillSelectPopup.transform.Find(pages + "YellPages").gameObject.SetActive(kind == Skill.KIND.Yell);
        SkillSelectPopup.transform.Find(pages + "YellPageLabel").gameObject.SetActive(kind == Skill.KIND.Yell);
    }

    public void ShowAssaultPopup()
    {
        // Each Show method sets the kind before SetSkillKind for the reason given there.
        currentSkillPopupKind = Skill.KIND.Assault;
        SetSkillKind(Skill.KIND.Assault);
    }

    public void ShowMagicPopup()
    {
        currentSkillPopupKind = Skill.KIND.Magic;
        SetSkillKind(Skill.KIND.Magic);
    }

    public void ShowHealPopup()
    {
        currentSkillPopupKind = Skill.KIND.Heal;
        // Heal has no combo data, so the label gets a fixed prompt and the full-width x position,
        // with all balloons off.
        ComboInfoLabel.text = "HPを回復しよう";
        ComboInfoLabel.transform.SetLocalX(-300);
        ComboChanceBalloon.SetActive(false);
        ChainChanceBalloon.SetActive(false);
        ChainChanceBalloonWait.SetActive(false);
        SetSkillKind(Skill.KIND.Heal);
    }

    public void ShowBackupPopup()
    {
        currentSkillPopupKind = Skill.KIND.Backup;
        SetSkillKind(Skill.KIND.Backup);
    }

    public void ShowShootPopup()
    {
        currentSkillPopupKind = Skill.KIND.Shoot;
        SetSkillKind(Skill.KIND.Shoot);
    }

    public void ShowYellPopup()
    {
        currentSkillPopupKind = Skill.KIND.Yell;
        SetSkillKind(Skill.KIND.Yell);
    }

    public void HideSkillSelectPopup()
    {
        currentSkillPopupKind = null;
        AllPopupClose();
    }
#endregion

#region APポップアップ
    public void ShowApHealPopup()
    {
        // Other popups close first, which also clears currentSkillPopupKind.
        AllPopupClose();
        var rest = GuildDataManager.Instance.RemainCheers;

        if (GlobalSetting.instance.EnableTwitter)
        {
            ApHealPopupWithTwitter.SetActive(true);
            RemainYellNumWithTwitter.text = GuildDataManager.Instance.RemainCheers.ToString();

            Gauges.transform.parent = ApHealWithTwitterHeaderGaugeRoot.transform;

            // The Twitter heal button is enabled when the user has no Twitter parameters yet, or
            // its RecoverAt is unset or earlier than this battle's StartAt.
            bool ApTw50HealisActive = false;
            if (User.Me.UserTwitterParameter != null)
            {
                var recoverAt = User.Me.UserTwitterParameter.RecoverAt;
                if (recoverAt == null || (recoverAt.HasValue && recoverAt.Value < GuildDataManager.Instance.GuildBattle.StartAt))
                {
                    ApTw50HealisActive = true;
                }
            }
            else
            {
                ApTw50HealisActive = true;
            }
            if (ApTw50HealisActive)
            {
                ApTw50HealButton.SetActive(true);
                ApTw50HealDisableButton.SetActive(false);
            }
            else
            {
                ApTw50HealButton.SetActive(false);
                ApTw50HealDisableButton.SetActive(true);
            }
            var lastRecoveredDailyApAt = User.Me.LastRecoveredDailyApAt;
            // The daily heal is enabled if it was never used or last used before DateTime.Today
            // (midnight of the current local date).
            if (lastRecoveredDailyApAt == null || (lastRecoveredDailyApAt.HasValue && lastRecoveredDailyApAt.Value < DateTime.Today))
            {
                Ap50HealButtonWithTwitter.SetActive(true);
                Ap50HealDisableButtonWithTwitter.SetActive(false);
            }
            else
            {
                Ap50HealButtonWithTwitter.SetActive(false);
                Ap50HealDisableButtonWithTwitter.SetActive(true);
            }

            var lastRecoveredBattleApAt = User.Me.LastRecoveredBattleApAt;
            // The battle heal is enabled if never used or last used before this battle's StartAt.
            if (lastRecoveredBattleApAt == null || (lastRecoveredBattleApAt.HasValue && lastRecoveredBattleApAt.Value < GuildDataManager.Instance.GuildBattle.StartAt))
            {
                YellNewbieButtonWithTwitter.SetActive(true);
                YellNewbieDisableButtonWithTwitter.SetActive(false);
            }
            else
            {
                YellNewbieButtonWithTwitter.SetActive(false);
                YellNewbieDisableButtonWithTwitter.SetActive(true);
            }
        }
        else
        {
            ApHealPopup.SetActive(true);
            RemainYellNum.text = GuildDataManager.Instance.RemainCheers.ToString();

            // ゲージの付け替え
            Gauges.transform.parent = ApHealHeaderGaugeRoot.transform;

            var lastRecoveredDailyApAt = User.Me.LastRecoveredDailyApAt;
            if (lastRecoveredDailyApAt == null || (lastRecoveredDailyApAt.HasValue && lastRecoveredDailyApAt.Value < DateTime.Today))
            {
                Ap50HealButton.SetActive(true);
                Ap50HealDisableButton.SetActive(false);
            }
            else
            {
                Ap50HealButton.SetActive(false);
                Ap50HealDisableButton.SetActive(true);
            }

            var lastRecoveredBattleApAt = User.Me.LastRecoveredBattleApAt;
            if (lastRecoveredBattleApAt == null || (lastRecoveredBattleApAt.HasValue && lastRecoveredBattleApAt.Value < GuildDataManager.Instance.GuildBattle.StartAt))
            {
                YellNewbieButton.SetActive(true);
                YellNewbieDisableButton.SetActive(false);
            }
            else
            {
                YellNewbieButton.SetActive(false);
                YellNewbieDisableButton.SetActive(true);
            }
        }

        // Reset after either reparenting so Gauges sits at the new root's origin.
        Gauges.transform.localPosition = Vector3.zero;
    }

    public void HideApTwHealPopup()
    {
        AllPopupClose();
        ApHealPopupWithTwitter.SetActive(true);
    }

    public void ShowApTwHealPopup()
    {
        // AP状況を確認する
        if (GuildDataManager.Instance.ActionPoint == GuildDataManager.Instance.MaxActionPoint)
        {
            // Only an exact match with MaxActionPoint counts as full.
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("APは現在MAXです。");
            return;
        }

        if (User.Me.UserTwitterParameter == null)
        {
            // With no Twitter parameters the PIN-code popup is shown instead.
            ShowPinCodePopup();
            return;
        }

        var recoverAt = User.Me.UserTwitterParameter.RecoverAt;
        if (recoverAt != null)
        {
            // A RecoverAt later than the battle start means this battle's Twitter heal is used,
            // and the call returns silently; an equal time passes.
            if (recoverAt.HasValue && recoverAt.Value > GuildDataManager.Instance.GuildBattle.StartAt)
            {
                return;
            }
        }

        AllPopupClose();

        // Authorized users get the message popup; schedule ids 1 to 3 choose the text, and any
        // other id leaves the label's existing text.
        if (User.Me.UserTwitterParameter.IsAuthorized)
        {
            TwitterSendMessagePopup.SetActive(true);
            if (GuildDataManager.Instance.GuildBattleScheduleId == 1)
            {
                TweetSendMessage.text = "ドラゴン育てて勝利を掴め!! みんなで遊べる協力バトル♪ 『ぼくとドラゴン』iOS/Androidにて好評配信中!! ぼくドラはこちら→ http://start.dragon-game.example #ぼくドラ";
            }
            else if (GuildDataManager.Instance.GuildBattleScheduleId == 2)
            {
                TweetSendMessage.text = "なぞって爽快♪ 湧き出るスライムを狩りまくれ!!気軽に遊べる協力バトル『ぼくとドラゴン』iOS/Androidにて好評配信中!! ぼくドラはこちら→ http://start.dragon-game.example #ぼくドラ";
            }
            else if (GuildDataManager.Instance.GuildBattleScheduleId == 3)
            {
                TweetSendMessage.text = "仲間との絆が勝利を導く!! 伝説の英雄とドラゴンが入り乱れる激アツバトルのスマホRPG『ぼくとドラゴン』iOS/Androidにて好評配信中!! ぼくドラはこちら→ http://start.dragon-game.example #ぼくドラ";
            }
        }
        else
        {
            ShowPinCodePopup();
        }
    }

    private void ShowPinCodePopup()
    {
        AllPopupClose();
        // The flag tells the PIN-code popup it was opened from this page.
        var arguments = new Hashtable();
        arguments["from_guild_battle_page"] = true;
        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Twitter/TwitterPinCodePopup", arguments);
    }

    public void ShowSkillInfo()
    {
        var arguments = new Hashtable();
        // The deck page opens on the skill tab of the used deck, its number cast to the tab enum.
        arguments["tabDeckNo"] = (DeckPage.TAB_DECK_NO)User.Me.UsedDeck.No;
        arguments["deckState"] = DeckPage.DECK_STATE.Skill;
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/DeckPage", arguments, PageManager.REFRESH_TYPE.Force, false, true);
    }

    public void OnClickBattleLesson1()
    {
        var arguments = new Hashtable();
        arguments.Add("UrlString", WhConst.WEB_PAGE_URL_BATTLE_LESSON1);
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/WebViewPage", arguments, PageManager.REFRESH_TYPE.Force, false, true);
    }
    
    public void HideApHealPopup()
    {
        AllPopupClose();
    }

    // スキルの使用可否判定
    private int getSkillState(UserDeckSkill userDeckSkill)
    {
        // In the tutorial every skill reports available, so no refusal message is shown.
        if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
        {
            // チュートリアル中は常に使用可能
            return STATE_AVAILABLE;
        }

        var skill = userDeckSkill.Skill;

        int result = STATE_AVAILABLE;
        // Checks run in a fixed order (count, HP, AP, stun-only, target rules), and the first
        // failure returns its bit alone.
        var usableNum = skillUsableNum(userDeckSkill);
        if (usableNum == 0)
        {
            return result |= STATE_NOT_REMAIN_NUM;
        }

        int hp = GuildDataManager.Instance.GuildBattle.Status.HP(User.Me.GuildUser);


        // Skills that need the user alive fail when HP is 0.
        if (skill.FireStatusEnum == Skill.FIRE_STATUS.Alive && hp == 0)
        {
            return result |= STATE_NOT_HP_ENOUGH;
        }

        // AP is compared with the adjusted cost from actualApCost, not the listed Ap.
        if (User.Me.Ap < actualApCost(userDeckSkill.Skill))
        {
            return result |= STATE_NOT_AP_ENOUGH;
        }

        // Stun-only skills fail while the user still has HP, and are reported as a failed target
        // check.
        if (skill.FireStatusEnum == Skill.FIRE_STATUS.Stun && hp > 0)
        {
            return result |= STATE_NOT_PROPERTY_CHECK_PASS;
        }

        // Always skills skip every target rule below.
        if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.Always)
        {
            return result;
        }

        if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.ForLiveEnemy)
        {
            // When all enemies are stunned, this rule refuses the skill if it has no effect or a
            // non-extendable target, or if it can extend but IsAdvantage() is true.
            if (GuildDataManager.Instance.EnemyAllStun())
            {
                if (skill.SkillEffect == null || !skill.SkillEffect.TargetCanExtend)
                {
                    return result |= STATE_NOT_PROPERTY_CHECK_PASS;
                }
                else if (skill.SkillEffect.TargetCanExtend && GuildDataManager.Instance.IsAdvantage())
                {
                    return result |= STATE_NOT_PROPERTY_CHECK_PASS;
                }
            }
        }
        else if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.ForStunEnemy)
        {
            // Needs at least one stunned enemy.
            if (GuildDataManager.Instance.EnemyAllAlive())
            {
                return result |= STATE_NOT_PROPERTY_CHECK_PASS;
            }
        }
        else if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.ForLiveAlly)
        {
            // Needs at least one living ally.
            if (GuildDataManager.Instance.AllyAllStun())
            {
                return result |= STATE_NOT_PROPERTY_CHECK_PASS;
            }
        }
        else if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.ForStunAlly)
        {
            // Needs at least one stunned ally.
            if (GuildDataManager.Instance.AllyAllAlive())
            {
                return result |= STATE_NOT_PROPERTY_CHECK_PASS;
            }
        }
        else if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.ForTwoEnemy)
        {
            // Needs two or more living front enemies, e.g. AliveEnemyFrontCount 1 fails.
            if (GuildDataManager.Instance.AliveEnemyFrontCount < 2)
            {
                return result |= STATE_NOT_PROPERTY_CHECK_PASS;
            }
        }
        else if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.ForOneOfAllyOrEnemy)
        {
            // Fails only when all enemies and all allies are stunned at once.
            if (GuildDataManager.Instance.EnemyAllStun() && GuildDataManager.Instance.AllyAllStun())
            {
                return result |= STATE_NOT_PROPERTY_CHECK_PASS;
            }
        }
        else if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.StunAndForLiveEnemy)
        {
            // Needs the user stunned and at least one living enemy.
            if (hp > 0 || GuildDataManager.Instance.EnemyAllStun())
            {
                return result |= STATE_NOT_PROPERTY_CHECK_PASS;
            }
        }

        // Switch kinds with no rule above are reported available.
        return result;
    }

    // リミットブレイクのスキル状態判定
    private int getLimitBreakState(Skill skill)
    {
        // Same as getSkillState without the tutorial, remaining-count and AP checks, and without
        // the ForOneOfAllyOrEnemy and StunAndForLiveEnemy rules, so those kinds pass.
        int result = STATE_AVAILABLE;

        int hp = GuildDataManager.Instance.GuildBattle.Status.HP(User.Me.GuildUser);

        if (skill.FireStatusEnum == Skill.FIRE_STATUS.Alive && hp == 0)
        {
            return result |= STATE_NOT_HP_ENOUGH;
        }

        if (skill.FireStatusEnum == Skill.FIRE_STATUS.Stun && hp > 0)
        {
            return result |= STATE_NOT_PROPERTY_CHECK_PASS;
        }

        if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.Always)
        {
            return result;
        }

        if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.ForLiveEnemy)
        {
            if (GuildDataManager.Instance.EnemyAllStun())
            {
                if (skill.SkillEffect == null || !skill.SkillEffect.TargetCanExtend)
                {
                    return result |= STATE_NOT_PROPERTY_CHECK_PASS;
                }
                else if (skill.SkillEffect.TargetCanExtend && GuildDataManager.Instance.IsAdvantage())
                {
                    return result |= STATE_NOT_PROPERTY_CHECK_PASS;
                }
            }
        }
        else if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.ForStunEnemy)
        {
            if (GuildDataManager.Instance.EnemyAllAlive())
            {
                return result |= STATE_NOT_PROPERTY_CHECK_PASS;
            }
        }
        else if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.ForLiveAlly)
        {
            if (GuildDataManager.Instance.AllyAllStun())
            {
                return result |= STATE_NOT_PROPERTY_CHECK_PASS;
            }
        }
        else if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.ForStunAlly)
        {
            if (GuildDataManager.Instance.AllyAllAlive())
            {
                return result |= STATE_NOT_PROPERTY_CHECK_PASS;
            }
        }
        else if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.ForTwoEnemy)
        {
            if (GuildDataManager.Instance.AliveEnemyFrontCount < 2)
            {
                return result |= STATE_NOT_PROPERTY_CHECK_PASS;
            }
        }

        return result;
    }

    private bool isAvailalbe(int state)
    {
        // Available only when no failure bit is set.
        return STATE_AVAILABLE == state;
    }

    private bool isRemainNum(int state)
    {
        // Each helper is true when its bit is clear, so a state of 0 passes all of them.
        return (STATE_NOT_REMAIN_NUM & state) == 0;
    }


    private bool isHpEnough(int state)
    {
        return (STATE_NOT_HP_ENOUGH & state) == 0;
    }

    private bool isApEnough(int state)
    {
        return (STATE_NOT_AP_ENOUGH & state) == 0;
    }

    private bool isSkillPropertyCheckPass(int state)
    {
        return (STATE_NOT_PROPERTY_CHECK_PASS & state) == 0;
    }

    private void updateActionItem(GameObject actionItem, int userDeckSkillId)
    {
        // The skill is looked up by id on each pass; the kind test right after returns for any
        // mismatch, including when currentSkillPopupKind is null.
        var userDeckSkill = UserDeckSkill.Find(userDeckSkillId);

        // NOTE:開いているポップアップと種類の違うカードは更新しない
        if (currentSkillPopupKind != userDeckSkill.Skill.KindEnum)
        {
            return;
        }

        var state = getSkillState(userDeckSkill);

        var apEnough = isApEnough(state);
        var usableNum = skillUsableNum(userDeckSkill);
        var remainNum = isRemainNum(state);
        var available = isAvailalbe(state);

        var currentState = 0;
        // Count and cost text are rewritten on every pass, before the state cache check, so they
        // stay current even when the state is unchanged.
        actionItem.transform.Find("LabelNumUsageCount").GetComponent<UILabel>().text = skillUsableDisplayNum(usableNum);
        actionItem.transform.Find("LabelNumCost").GetComponent<UILabel>().text = string.Format("{0}", actualApCost(userDeckSkill.Skill));
        // Cost colour: white when usable, grey when AP suffices but another check fails, and red
        // markup when AP is short.
        if (available)
        {
            actionItem.transform.Find("LabelNumCost").GetComponent<UILabel>().color = Color.white;
        }
        else if (apEnough)
        {
            actionItem.transform.Find("LabelNumCost").GetComponent<UILabel>().color = GUIUtil.CreateColor(188, 188, 188);
        }
        else
        {
            actionItem.transform.Find("LabelNumCost").GetComponent<UILabel>().text = string.Format("[FF0000]{0}[-]", actualApCost(userDeckSkill.Skill));
        }

        // Nothing more is restyled when the state matches the last one applied to this item.
        if (item2state.TryGetValue(actionItem, out currentState) && currentState == state)
        {
            // 使用可否が変わらなかったら更新無し
            return;
        }

        // Recorded before styling, so the next pass compares against this state.
        item2state[actionItem] = state;

        // 名称
        if (available)
        {
            // labelDisable非アクティブ
            if (!userDeckSkill.Skill.IsDefault)
            {
                actionItem.transform.Find("LabelDisable").gameObject.SetActive(false);
            }

            actionItem.transform.Find("LabelSkillName").GetComponent<UILabel>().color = Color.white;
            actionItem.transform.Find("LabelNumCost").GetComponent<UILabel>().color = Color.white;
            actionItem.transform.Find("LabelHeadLineUsage").GetComponent<UILabel>().color = Color.white;
            actionItem.transform.Find("LabelNumUsageCount").GetComponent<UILabel>().color = Color.white;
            actionItem.transform.Find("LabelUnit").GetComponent<UILabel>().color = Color.white;
        }
        else
        {
            // 使用不可フォント色変更
            var disableColor = GUIUtil.CreateColor(188, 188, 188);
            actionItem.transform.Find("LabelSkillName").GetComponent<UILabel>().color = disableColor;
            actionItem.transform.Find("LabelNumCost").GetComponent<UILabel>().color = disableColor;
            actionItem.transform.Find("LabelHeadLineUsage").GetComponent<UILabel>().color = disableColor;
            actionItem.transform.Find("LabelNumUsageCount").GetComponent<UILabel>().color = disableColor;
            actionItem.transform.Find("LabelUnit").GetComponent<UILabel>().color = disableColor;
        }

        // Default slots have a DisableBackground and no icon pair or LabelDisable; non-default
        // items switch button and icon pairs.
        if (userDeckSkill.Skill.IsDefault)
        {
            actionItem.transform.Find("ButtonActive").gameObject.SetActive(available);
            actionItem.transform.Find("DisableBackground").gameObject.SetActive(!available);
        }
        else
        {
            actionItem.transform.Find("ButtonActive").gameObject.SetActive(available);
            actionItem.transform.Find("ButtonDisable").gameObject.SetActive(!available);
            actionItem.transform.Find("IconActive").gameObject.SetActive(available);
            actionItem.transform.Find("IconDisable").gameObject.SetActive(!available);
        }

        // LabelDisableに説明を表示する
        if (!remainNum)
        {
            // The explanation shows the count reason before the AP reason; for any other reason
            // the label is hidden and only the colours show the refusal.
            if (!userDeckSkill.Skill.IsDefault)
            {
                actionItem.transform.Find("LabelDisable").gameObject.SetActive(true);
                actionItem.transform.Find("LabelDisable").GetComponent<UILabel>().text = "※残り回数が0です。";
            }

            // 使用回数強調色
            actionItem.transform.Find("LabelNumUsageCount").GetComponent<UILabel>().color = GUIUtil.CreateColor(237, 55, 55);
        }
        else if (!apEnough)
        {
            if (!userDeckSkill.Skill.IsDefault)
            {
                actionItem.transform.Find("LabelDisable").gameObject.SetActive(true);
                actionItem.transform.Find("LabelDisable").GetComponent<UILabel>().text = "※AP不足です。";
            }

            // AP強調色
            actionItem.transform.Find("LabelNumCost").GetComponent<UILabel>().text = string.Format("[FF0000]{0}[-]", actualApCost(userDeckSkill.Skill));
        }
        else if (!userDeckSkill.Skill.IsDefault)
        {
            // An available non-default item, or one refused for HP or target, has its explanation
            // hidden.
            actionItem.transform.Find("LabelDisable").gameObject.SetActive(false);
        }
    }

    private void updateProgress(GameObject progressBar, int current, int max)
    {
        progressBar.GetComponent<UIProgressBar>().value = (float)current / max;
        var label = progressBar.transform.Find("ValueLabel").gameObject;
        label.GetComponent<UILabel>().text = WhCommon.CurrentMaxGaugeText(current, max);
    }
#endregion

#region 戦況

    private void updateAttackComboChance(DateTime? now)
    {
        // A null previous user becomes 0, which updateComboInfo treats as no combo started.
        var endAt = GuildDataManager.Instance.GuildBattle.Status.AssaultComboEndAt();
        var prevGuildUserId = GuildDataManager.Instance.GuildBattle.Status.AssaultComboGuildUserId;
        var count = GuildDataManager.Instance.GuildBattle.Status.AssaultCombos;
        updateComboInfo(now, endAt, count, Skill.KIND.Assault, prevGuildUserId ?? 0, "攻撃");
    }

    private void updateMagicComboChance(DateTime? now)
    {
        var endAt = GuildDataManager.Instance.GuildBattle.Status.MagicComboEndAt();
        var prevGuildUserId = GuildDataManager.Instance.GuildBattle.Status.MagicComboGuildUserId;
        var count = GuildDataManager.Instance.GuildBattle.Status.MagicCombos;
        updateComboInfo(now, endAt, count, Skill.KIND.Magic, prevGuildUserId ?? 0, "魔法");
    }

    private void updateShootComboChance(DateTime? now)
    {
        var endAt = GuildDataManager.Instance.GuildBattle.Status.ShootComboEndAt();
        var prevGuildUserId = GuildDataManager.Instance.GuildBattle.Status.ShootComboGuildUserId;
        var count = GuildDataManager.Instance.GuildBattle.Status.ShootCombos;
        updateComboInfo(now, endAt, count, Skill.KIND.Shoot, prevGuildUserId ?? 0, "遠距離");
    }

    private void updateSupportComboChance(DateTime? now)
    {
        var endAt = GuildDataManager.Instance.GuildBattle.Status.YellComboEndAt();
        var prevGuildUserId = GuildDataManager.Instance.GuildBattle.Status.YellComboGuildUserId;
        var count = GuildDataManager.Instance.GuildBattle.Status.YellCombos;
        updateComboInfo(now, endAt, count, Skill.KIND.Yell, prevGuildUserId ?? 0, "応援");
    }

    private void updateComboInfo(DateTime? now, DateTime? endAt, int comboCount, Skill.KIND kind, int prevGuildUserId, string kindStr)
    {
        // A live window needs a non-zero count, both times set, now before endAt, and a combo
        // started by another user; your own combo never offers a chance.
        if (comboCount != 0 && now != null && endAt != null && now < endAt && User.Me.GuildUser.Id != prevGuildUserId)
        {
            // Minutes and Seconds are the TimeSpan components, e.g. 2 min 5 s left shows "2分05秒".
            int chanceRemain = (endAt - now).Value.Minutes;
            int chanceSec = (endAt - now).Value.Seconds;
            
            // Magic uses the chain balloon and chain wording, every other kind the combo balloon.
            if (kind == Skill.KIND.Magic)
			{
            	ChainChanceBalloon.SetActive(true);
            	ComboInfoLabel.text = string.Format("[FFFF00]{0}分{1:00}秒[-]以内に{2}で連携発動！", chanceRemain, chanceSec, kindStr);
				ComboChanceBalloon.SetActive(false);
			}
            else 
			{
            	ComboChanceBalloon.SetActive(true);
            	ComboInfoLabel.text = string.Format("[FFFF00]{0}分{1:00}秒[-]以内に{2}でコンボ発生！", chanceRemain, chanceSec, kindStr);
				ChainChanceBalloon.SetActive(false);
			}
			
			// The wait balloon is always hidden while a chance is offered.
			ChainChanceBalloonWait.SetActive(false);
        }
        else
        {
            // The wait balloon shows only for Magic with a non-zero count and an unexpired window,
            // e.g. a chain you started yourself.
            if (kind == Skill.KIND.Magic && comboCount > 0)
            {
                if (now != null && endAt != null && now < endAt)
				{
            		ChainChanceBalloonWait.SetActive(true);
				}
                else
				{
            		ChainChanceBalloonWait.SetActive(false);
				}					
            }
            else
            {
                ChainChanceBalloonWait.SetActive(false);
            }
            ComboChanceBalloon.SetActive(false);
            ChainChanceBalloon.SetActive(false);

            // The generic prompt shows when no one started a combo or the window has passed; at
            // exactly endAt, or with a time missing, the "wait for an ally" text shows.
            if (prevGuildUserId == 0 || (now != null && endAt != null && now > endAt))
            {
                switch (kind)
                {
                    case Skill.KIND.Assault:
                        ComboInfoLabel.text = "攻撃を繋いでコンボを極めよう！";
                        break;

                    case Skill.KIND.Magic:
                        ComboInfoLabel.text = "仲間と協力して連携魔法のチャンス！";
                        break;

                    case Skill.KIND.Shoot:
                        ComboInfoLabel.text = "遠距離で相手を気絶させよう！";
                        break;

                    case Skill.KIND.Yell:
                        ComboInfoLabel.text = "応援で仲間を援護しよう！";
                        break;
                }
            }
            else
            {
                ComboInfoLabel.text = string.Format("仲間の{0}を待とう！", kindStr);
            }
        }

        // フキダシの有無でラベルの横幅を調整する
        if (ComboChanceBalloon.activeSelf || ChainChanceBalloon.activeSelf || ChainChanceBalloonWait.activeSelf)
        {
            // -150 when any balloon is visible, -300 otherwise, so the label uses the space a
            // balloon would take.
            ComboInfoLabel.transform.SetLocalX(-150);
        }
        else
        {
            ComboInfoLabel.transform.SetLocalX(-300);
        }
    }
#endregion

#region APポップアップのボタン動作

    public void YellNewbie()
    {
        // AP状況を確認する
        if (GuildDataManager.Instance.ActionPoint == GuildDataManager.Instance.MaxActionPoint)
        {
            // Same exact-full check as the other AP heals.
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("APは現在MAXです。");
            return;
        }
        StartCoroutine(yellNewbieImpl());
    }

    private IEnumerator yellNewbieImpl()
    {
        var co = GuildBattlesApi.RecoverApBattle();
        yield return co.Wait;
        // On an API error the buttons are left as they were.
        if (ApiCommon.HasError(co.Value))
        {
            yield break;
        }

        // AP is resynced from User.Me.Ap, then the used button is disabled in whichever popup
        // variant is in use.
        GuildDataManager.Instance.ActionPoint = User.Me.Ap;
        if (GlobalSetting.instance.EnableTwitter)
        {
            YellNewbieButtonWithTwitter.SetActive(false);
            YellNewbieDisableButtonWithTwitter.SetActive(true);
        }
        else
        {
            YellNewbieButton.SetActive(false);
            YellNewbieDisableButton.SetActive(true);
        }
    }

    public void Ap50heal()
    {
        // AP状況を確認する
        if (GuildDataManager.Instance.ActionPoint == GuildDataManager.Instance.MaxActionPoint)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("APは現在MAXです。");
            return;
        }
        StartCoroutine(ap50healImpl());
    }

    private IEnumerator ap50healImpl()
    {
        // Same flow as yellNewbieImpl, using the daily recovery call.
        var co = GuildBattlesApi.RecoverApDaily();
        yield return co.Wait;
        if (ApiCommon.HasError(co.Value))
        {
            yield break;
        }

        GuildDataManager.Instance.ActionPoint = User.Me.Ap;
        if (GlobalSetting.instance.EnableTwitter)
        {
            Ap50HealButtonWithTwitter.SetActive(false);
            Ap50HealDisableButtonWithTwitter.SetActive(true);
        }
        else
        {
            Ap50HealButton.SetActive(false);
            Ap50HealDisableButton.SetActive(true);
        }
    }

    public void ApTwHeal()
    {
        // AP状況を確認する
        if (GuildDataManager.Instance.ActionPoint == GuildDataManager.Instance.MaxActionPoint)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("APは現在MAXです。");
            return;
        }
        StartCoroutine(apTwHealImpl());
    }

    private IEnumerator apTwHealImpl()
    {
        // On success AP is resynced, and ShowApHealPopup rebuilds the popup, after which the
        // Twitter heal button is forced to disabled; on failure the message popup is shown again.
        // Both callbacks return null.
        var postToTwitter = UsersApi.PostToTwitter(GetTweetMessage(), data => {
            GuildDataManager.Instance.ActionPoint = User.Me.Ap;

            ShowApHealPopup();
            ApTw50HealButton.SetActive(false);
            ApTw50HealDisableButton.SetActive(true);
            return null;
        }, (data, e) => {
            TwitterSendMessagePopup.SetActive(true);
            return null;
        });

        yield return postToTwitter.Wait;
    }

    private string GetTweetMessage()
    {
        // Chosen by schedule id; any id other than 2 or 3 gets the same text as id 1.
        if (GuildDataManager.Instance.GuildBattleScheduleId == 1)
        {
            return "ドラゴン育てて勝利を掴め!! みんなで遊べる協力バトル♪ 『ぼくとドラゴン』iOS/Androidにて好評配信中!! ぼくドラはこちら→ http://start.dragon-game.example #ぼくドラ";
        }
        else if (GuildDataManager.Instance.GuildBattleScheduleId == 2)
        {
            return "なぞって爽快♪ 湧き出るスライムを狩りまくれ!!気軽に遊べる協力バトル『ぼくとドラゴン』iOS/Androidにて好評配信中!! ぼくドラはこちら→ http://start.dragon-game.example #ぼくドラ";
        }
        else if (GuildDataManager.Instance.GuildBattleScheduleId == 3)
        {
            return "仲間との絆が勝利を導く!! 伝説の英雄とドラゴンが入り乱れる激アツバトルのスマホRPG『ぼくとドラゴン』iOS/Androidにて好評配信中!! ぼくドラはこちら→ http://start.dragon-game.example #ぼくドラ";
        }
        return "ドラゴン育てて勝利を掴め!! みんなで遊べる協力バトル♪ 『ぼくとドラゴン』iOS/Androidにて好評配信中!! ぼくドラはこちら→ http://start.dragon-game.example #ぼくドラ";
    }

    public void SetMessage()
    {
        // Resets the message label to the text for the current schedule id.
        TweetSendMessage.text = GetTweetMessage();
    }

#endregion
}
