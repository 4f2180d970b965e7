/*
 * Runs the popup layer of the king-style guild battle screen: the HP/AP header gauges, the
 * assault/magic/heal skill pages, the dragon break (heart) popup, the hero summon popup, the AP
 * recovery popup and the member list. Init registers every popup in one list and builds each
 * popup's contents once from the user's used deck. After that, AlwaysUpdate refreshes the header
 * on every call and refreshes the skill popup and member list at most once a second unless a
 * refresh is forced. A skill item's click re-checks the bit flags from getSkillState. A passing
 * click then runs startEffect, which loads the effect bundle, posts the action, preloads the combo
 * card images and hands an EffectParameter to the 3D effect controller. Opening a popup moves the
 * shared Gauges object under that popup's header root. AllPopupClose hides every registered popup
 * and clears the selected skill kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopupCtrlForGuildBattleEventKing : GuildBattleCtrlBase
{
    /// <summary>
    /// Both values are sprite heights in UI units, read only by extendBgImpl. Once the scroll
    /// view's local y passes 692 (1280 minus 588), the background height is pinned at the maximum.
    /// </summary>
    public const int BG_DEFAULT_HEIGHT = 588; //最下部にくっついているデフォルトの高さ
    public const int BG_MAX_HEIGHT = 1280; //最下部の最大の高さ


    /// <summary>
    /// setActionItems starts a new page prefab whenever the number of non-default items already
    /// placed is a multiple of this value. Seven items therefore fill page "00" with six and put
    /// the seventh on page "06".
    /// </summary>
    private int SKILL_ITEMS_PER_PAGE = 6; // NOTE: アクションアイテムは3行２列で表示し、そのうち1列表示的なデザインなので

    /// <summary>
    /// getSkillState returns a bit mask built from these values, and 0 means the skill can be used.
    /// Each check in getSkillState returns as soon as it fails, so at most one bit is set. The
    /// click handler reports the reasons in the order remaining count, HP, AP, target.
    /// </summary>
    private const int STATE_AVAILABLE = 0;
    private const int STATE_NOT_REMAIN_NUM = 1;
    private const int STATE_NOT_AP_ENOUGH = 2;
    private const int STATE_NOT_HP_ENOUGH = 4;
    private const int STATE_NOT_PROPERTY_CHECK_PASS = 8;

    /// <summary>
    /// A flat AP discount that actualApCost applies to magic skills after the AP rate. A scaled
    /// cost of 30 becomes 20.
    /// </summary>
    private const int MAGIC_SUBTRACT_VALUE = 10;

    /// <summary>
    /// Passed as the duration argument to AsyncChanger.InitInt for both header gauges.
    /// </summary>
    [SerializeField]
    private float gaugeDuration;

    /// <summary>
    /// A thumbnail prefab that is instantiated under DragonThumbRoot and ActiveDragonThumbRoot and
    /// then set up through its ThumbBeastCtrl component.
    /// </summary>
    [SerializeField]
    private GameObject ThumbBeastCtrl;
    public GameObject _12_Main;
    public GameObject PopupRoot;
    public GameObject DisplayBlock;
    /// <summary>
    /// There is one header gauge object. Each Show* method reparents it under that popup's header
    /// root and zeroes its local position. It is also handed to the member list popup.
    /// </summary>
    public GameObject Gauges;
    //アクション系 ////////////////////////////////////////////////////////////////////

    // ヘッダー
    public AsyncChanger ApValue;
    public UIProgressBar ApProgress;
    public AsyncChanger HpValue;
    public UIProgressBar HpProgress;

    [Header("メンバーリスト")]
    public GameObject MemberListPopupObj;
    private MemberListPopup memberListPopup;

    /// <summary>
    /// Filled in Init. AllPopupClose deactivates every entry, so a popup missing from this list
    /// would stay open when another one opens.
    /// </summary>
    private List<GameObject> popups = new List<GameObject>();

    /// <summary>
    /// Maps each skill item created by setActionItem to its deck skill id, and updateSkillPopup
    /// walks it to refresh every item. Entries go in with Dictionary.Add, so registering the same
    /// item twice throws.
    /// </summary>
    private Dictionary<GameObject, int> item2userDeckSkillId = new Dictionary<GameObject, int>();
    /// <summary>
    /// The last state mask applied to each item. updateActionItem redoes the color and icon work
    /// only when the mask differs from this cached value.
    /// </summary>
    private Dictionary<GameObject, int> item2state = new Dictionary<GameObject, int>();
    private Dictionary<Skill.KIND, GameObject> kind2LimitBreakItem = new Dictionary<Skill.KIND, GameObject>();

    [Header("ドラゴンブレイク")]
    // ドラゴンブレイクポップアップ
    public GameObject HeartPopup;
    public GameObject HeartHeaderGaugeRoot; // ドラゴンブレイクを出した時に移動するゲージを親子付け先
    // ドラゴンブレイク詳細枠
    public GameObject DragonARoot;
    public GameObject DragonActiveRoot;
    public GameObject DragonThumbRoot;
    public UILabel DragonNameLabel;
    public UILabel DragonSkillNameLabel;
    public UILabel DragonSkillLevelLabel;
    public UILabel TimePrepareLabel;
    public UILabel TimeEffectLabel;
    public UILabel DragonSkillDetailLabel;
    public UIEventTrigger InvokeDragonSkill;

    // 発動中ドラゴン詳細枠
    public GameObject ActiveDragonThumbRoot;
    public UILabel ActiveDragonNameLabel;
    public UILabel ActiveDragonSkillNameLabel;
    public UILabel ActiveDragonSkillLevelLabel;
    public UILabel ActiveTimePrepareLabel;
    public UILabel ActiveTimeEffectLabel;
    public UILabel ActiveDragonSkillDetailLabel;
    public UILabel DragonUserName;
    public UITexture DragonUserFace;

    [Header("スキル選択")]
    // スキル選択ポップアップ
    public GameObject SkillSelectPopup;
    public GameObject SkillSelectHeaderGaugeRoot; // スキル選択を出した時に移動するゲージを親子付け先
    public GameObject SkillItemPrefab;
    public GameObject SkillItemPagePrefab;
    public GameObject HeroBonusInfo;
    public SpriteLabel HeroBonusInfoLabel;

    [Header("AP回復")]
    // AP回復ポップアップ
    public GameObject ApHealPopup;
    public GameObject ApHealHeaderGaugeRoot; // AP回復を出した時に移動するゲージを親子付け先
    public GameObject Ap50HealButton;
    public GameObject Ap50HealDisableButton;

    public GameObject YellNewbieButton;
    public GameObject YellNewbieDisableButton;

    public GameObject ApTw50HealButton;
    public GameObject ApTw50HealDisableButton;
    public GameObject ShowMemberListButton;

    public UILabel RemainYellNum;

    public GameObject TwitterSendMessagePopup;
    public UILabel TweetSendMessage;

    [Header("英雄召喚 ")]
    // 英雄召喚ポップアップ
    public GameObject HeroPopup;
    public GameObject HeroHeaderGaugeRoot; // 英雄召喚を出した時に移動するゲージを親子付け先
    public UILabel HeroNameLabel;
    public UILabel HeroDescriptionLabel;
    public UITexture HeroImageTexture;
    public GameObject CallButton;
    public GameObject CallDisableButton;

    public GameObject BgBlack;
    public GameObject ScrollView;
    public GameObject BattleLessonBanner1;

    private BattleEffectCtrlForGuildBattleEventKing _BattleEffectCtrl;
    /// <summary>
    /// Looked up by scene object name on first use and then cached. GameObject.Find only returns
    /// active objects, so the effect root must be active the first time this property is read.
    /// </summary>
    private BattleEffectCtrlForGuildBattleEventKing BattleEffectCtrlForGuildBattleEventKing
    {
        get
        {
            if (this._BattleEffectCtrl == null)
            {
                this._BattleEffectCtrl = GameObject.Find("3DObjRootForGuildBattleEventKing").GetComponent<BattleEffectCtrlForGuildBattleEventKing>();
            }
            return this._BattleEffectCtrl;
        }
    }

    /// <summary>
    /// This method and the next play named states on PopupRoot's Animator, so those state names
    /// must exist in its controller.
    /// </summary>
    public void PlayUIBlockForAttackOfDragon()
    {
        this.PopupRoot.GetComponent<Animator>().Play("UIBlockForAttackOfDragon");
    }

    public void PlayUIRedisplayForAttackOfDragon()
    {
        this.PopupRoot.GetComponent<Animator>().Play("UIRedisplayForAttackOfDragon");
    }

    /// <summary>
    /// The order matters. The popups are registered first so that AllPopupClose covers them, and
    /// memberListPopup is resolved before InitMemberListPopup uses it. The background coroutine
    /// starts last and runs for the lifetime of the component.
    /// </summary>
    public override void Init()
    {
        this.popups.Add(this.HeartPopup);
        this.popups.Add(this.SkillSelectPopup);
        this.popups.Add(this.MemberListPopupObj);
        this.popups.Add(this.ApHealPopup);
        this.popups.Add(this.HeroPopup);
        this.popups.Add(this.TwitterSendMessagePopup);

        // GetComponentsInParent searches this object and its ancestors, and index 0 is the nearest
        // match. The indexer throws if there is no MemberListPopup anywhere up the hierarchy.
        this.memberListPopup = this.MemberListPopupObj.GetComponentsInParent<MemberListPopup>()[0];

        this.initHeader();
        this.initHeartPopup();
        this.initSkillSelectPopup();
        this.InitMemberListPopup();
        this.initHeroPopup();
        StartCoroutine(extendBgImpl());
    }

    /// <summary>
    /// Resizes the black background sprite on every frame so that it follows the scroll view. A
    /// local y of 300 gives a height of 888. A local y of 800 gives 1388, which is above 1280, so
    /// the height is clamped to 1280. The middle branch tests the world position rather than the
    /// local one, and falls back to 588 when that position is below zero.
    /// </summary>
    private IEnumerator extendBgImpl()
    {
        var isLoop = true;

        while (isLoop)
        {
            var localPosition = ScrollView.transform.localPosition;
            if (localPosition.y + BG_DEFAULT_HEIGHT > BG_MAX_HEIGHT)
            {
                BgBlack.GetComponent<UISprite>().height = BG_MAX_HEIGHT;
            }
            else if (0 > ScrollView.transform.position.y)
            {
                BgBlack.GetComponent<UISprite>().height = BG_DEFAULT_HEIGHT;
            }
            else
            {
                BgBlack.GetComponent<UISprite>().height = (int)ScrollView.transform.localPosition.y + BG_DEFAULT_HEIGHT;
            }

            yield return null;
        }
    }

    /// <summary>
    /// The header follows the data on every call. updatePopups refreshes the popups only when they
    /// are visible and a second has passed.
    /// </summary>
    public override void AlwaysUpdate()
    {
        this.updateHeader();
        this.updatePopups();
    }

    // update系 ////////////////////////////////////////////////////////

    private float prevSkillPopupUpdateTime;
    /// <summary>
    /// This field and the one above hold Time.time from the last refresh of each popup, and they
    /// drive the one-second throttle.
    /// </summary>
    private float prevMemberListPopupUpdateTime;

    /// <summary>
    /// forceUpdate skips both the visibility check and the throttle. SetSkillKind passes true so
    /// that the items show current values before the popup appears.
    /// </summary>
    private void updatePopups(bool forceUpdate = false)
    {
        this.updateSkillPopup(forceUpdate);
        this.updateMemberListPopup(forceUpdate);
    }

    /// <summary>
    /// Both changers start at 0 with callbacks that write the label and the progress bar, for
    /// example AP 40 with MaxActionPoint 100 shows "40/100" and a bar value of 0.4. The HP label
    /// uses MaxHitPoint as its denominator.
    /// </summary>
    private void initHeader()
    {
        // アウトゲームは全快している想定
        this.ApValue.InitInt(0, this.gaugeDuration, delegate(GameObject _self, int ap)
        {
            _self.GetComponent<SpriteLabel>().text = string.Format("{0}/100", ap);
            this.ApProgress.value = ((float)ap) / GuildDataManager.Instance.MaxActionPoint;
            return;
        });
        this.HpValue.InitInt(0, this.gaugeDuration, delegate(GameObject _self, int hp)
        {
            _self.GetComponent<SpriteLabel>().text = string.Format("{0}/{1}", hp, GuildDataManager.Instance.MaxHitPoint);
            this.HpProgress.value = ((float)hp) / GuildDataManager.Instance.MaxHitPoint;
            return;
        });

        // These are assigned after InitInt so the callbacks are in place before the real values
        // arrive. updateHeader repeats the same two assignments on every update.
        this.HpValue.ValueInt = GuildDataManager.Instance.HitPoint;
        this.ApValue.ValueInt = GuildDataManager.Instance.ActionPoint;
    }

    /// <summary>
    /// Builds the dragon break details from the first deck marked Used and from only the first
    /// selected heart. With no such deck, or no heart, it returns early: the labels keep their
    /// prefab text and no click handler is added.
    /// </summary>
    private void initHeartPopup()
    {
        var firstDeck = User.Me.UserDecks.FirstOrDefault(a => a.Used);
        if (firstDeck == null || firstDeck.SelectedUserBeastHearts().Count == 0)
        {
            return;
        }
        var userBeastHeart = firstDeck.SelectedUserBeastHearts()[0]; // ドラゴンブレイクは一つしか設定できない、ハズ。
        var thumbBeast = NGUITools.AddChild(this.DragonThumbRoot, this.ThumbBeastCtrl);
        var beast = userBeastHeart.UserBeast.Beast;
        thumbBeast.GetComponent<ThumbBeastCtrl>().Init(userBeastHeart.UserBeast.Beast, global::ThumbBeastCtrl.DECK_ICON.None);
        StartCoroutine(ImageDownloadManager.Instance.LoadTexture(beast, BEAST_PING_TYPE.Combined, thumbBeast.GetComponent<ThumbBeastCtrl>().GetThumbTexture()));
        this.DragonNameLabel.text = userBeastHeart.UserBeast.Beast.Label;
        this.DragonSkillNameLabel.text = userBeastHeart.Heart.Label;
        this.DragonSkillLevelLabel.text = string.Format("Lv{0}", userBeastHeart.Level.ToString());
        // The wait time is split into minutes and seconds. For example, 125 seconds gives 2 and 5,
        // shown as "2：05".
        var waitMin = userBeastHeart.Heart.WaitSecForKing / 60;
        var waitSec = userBeastHeart.Heart.WaitSecForKing % 60;
        this.TimePrepareLabel.text = string.Format("{0}：{1:00}", waitMin, waitSec);
        this.TimeEffectLabel.text = "-";
        this.DragonSkillDetailLabel.text = userBeastHeart.Heart.TextForKing;
        // HP is read when the button is clicked, not when the popup is built. The stun dialog
        // blocks the action only on the front line. In every other case the heart goes to
        // InvokeHeartReady.
        this.InvokeDragonSkill.onClick.Add(new EventDelegate(() =>
        {
            var hp = GuildDataManager.Instance.GuildBattle.Status.HP(User.Me.GuildUser);
            if (GuildDataManager.Instance.IsFront() && hp == 0) {
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("気絶中のため使用できません。", null);
                return;
            }

            this.InvokeHeartReady(userBeastHeart.HeartId);
        }));
    }

    /// <summary>
    /// Keeps one entry per skill id, keeps only skills flagged AvailableToKing, and builds pages
    /// only on the front line. On other lines no items are created, so item2userDeckSkillId stays
    /// empty and the update loop has nothing to refresh.
    /// </summary>
    private void initSkillSelectPopup()
    {
        var firstDeck = User.Me.UserDecks.FirstOrDefault(a => a.Used);
        if (firstDeck == null)
        {
            return;
        }
        var userDeckSkills = this.ToPopupViewSkills(firstDeck.UserDeckSkillsByLine(GuildDataManager.Instance.Line));
        userDeckSkills = userDeckSkills.Where(uds => uds.Skill.AvailableToKing).ToList();

        // 前攻勢ライン
        if (GuildDataManager.Instance.Line == (int)UserDeckSkill.LINE.Front)
        {
            this.initAssaultSkills(userDeckSkills);
            this.initMagicSkills(userDeckSkills);
            this.initHealSkills(userDeckSkills);
        }
    }

    private List<UserDeckSkill> ToPopupViewSkills(List<UserDeckSkill> skills) // NOTE: slotCount分表示するスキルリストのうち「スキルIDが同じ（もしくはない）もの」で表示するスキルを決める。クライアント都合で共存できないものを分別するとがんばっても全部表示しきれないことがあり、かつ「装備可能枠いっぱい」という構成を逸脱する可能性があるからです。
    {
        // LINQ grouping keeps the keys in order of first appearance, and First takes the earliest
        // entry of each group. Skills with ids 5, 5 and 7 reduce to the first 5 followed by 7.
        return (from a in skills group a by a.SkillId into a select a.First()).ToList();
    }

    private void InitMemberListPopup()
    {
        var event_ = GuildDataManager.Instance.GuildBattle;
        this.memberListPopup.InitMemberListPopup(event_, MemberListPopup.MEMBER_LIST_TYPE.GuildBattle, this.Gauges, () => this.HideMemberListPopup());
        this.memberListPopup.CenterGuildName();
        this.memberListPopup.GetComponent<MemberListPopup>().GrayOut.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() => this.AllPopupClose()));
    }

    /// <summary>
    /// Reads the special linked to the current battle and its card, fills the name and text labels,
    /// and starts an asynchronous face texture download.
    /// </summary>
    private void initHeroPopup()
    {
        var eventSpecial = Special.Find(GuildDataManager.Instance.GuildBattle.SpecialId);
        var card = Card.Find(eventSpecial.CardId);
        this.HeroNameLabel.text = eventSpecial.Label;
        this.HeroDescriptionLabel.text = eventSpecial.Text;
        StartCoroutine(ImageDownloadManager.Instance.LoadTexture(card, CARD_PING_TYPE.Face256, this.HeroImageTexture));
    }

    // 英雄召喚 発動

    public void InvokeSpecialSelf()
    {
        var hp = GuildDataManager.Instance.GuildBattle.Status.HP(User.Me.GuildUser);
        if (hp == 0)
        {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("気絶中のため使用できません。", null);
            return;
        }
        this.InvokeSpecial();
    }

    /// <summary>
    /// Hides the hero popup before the effect starts, then passes DisplayBlock to the effect
    /// controller along with the arguments.
    /// </summary>
    public void InvokeSpecial(bool self = true, int damage = -1, Special sp = null)
    {
        this.HeroPopup.SetActive(false);
        this.BattleEffectCtrlForGuildBattleEventKing.InvokeSpecial(this.DisplayBlock, self, damage, sp);
    }

    /// <summary>
    /// Each init*Skills method finds its page container by a fixed hierarchy path and filters the
    /// list by kind. The magic pages take both magic and shoot skills.
    /// </summary>
    private void initAssaultSkills(List<UserDeckSkill> userDeckSkills)
    {
        GameObject pag0e = this.SkillSelectPopup.transform.Find("PopupFrame/PageRoot/AssaultPages/Assault").gameObject;
        this.setActionItems(this.SkillSelectPopup, pag0e, userDeckSkills.Where(a => a.Skill.IsAssault).ToList(), Skill.KIND.Assault);
    }

    private void initMagicSkills(List<UserDeckSkill> userDeckSkills)
    {
        GameObject pag0e = this.SkillSelectPopup.transform.Find("PopupFrame/PageRoot/MagicPages/Magic").gameObject;
        this.setActionItems(this.SkillSelectPopup, pag0e, userDeckSkills.Where(a => a.Skill.IsMagic || a.Skill.IsShoot).ToList(), Skill.KIND.Magic);
    }

    private void initHealSkills(List<UserDeckSkill> userDeckSkills)
    {
        GameObject pag0e = this.SkillSelectPopup.transform.Find("PopupFrame/PageRoot/HealPages/Heal").gameObject;
        this.setActionItems(this.SkillSelectPopup, pag0e, userDeckSkills.Where(a => a.Skill.IsHeal).ToList(), Skill.KIND.Heal);
    }

    /// <summary>
    /// The list is ordered by SortBy on Skill.Ap. The default skill never goes into the pages. If
    /// there are several defaults, the last one seen fills the fixed slot.
    /// </summary>
    private void setActionItems(GameObject root, GameObject table, List<UserDeckSkill> userDeckSkills, Skill.KIND kind)
    {
        userDeckSkills = userDeckSkills.SortBy(_userDeckSkills => _userDeckSkills.Skill.Ap);

        // NOTE: ページの作成
        var pageItemNum = 0;
        GameObject page = null;
        UserDeckSkill defaultDeckSkill = null;
        foreach (var userDeckSkill in userDeckSkills)
        {
            if (userDeckSkill.Skill.IsDefault)
            {
                defaultDeckSkill = userDeckSkill;
                continue;
            }

            // pageItemNum counts only the non-default items placed so far. The first item creates
            // page "00" and the seventh creates page "06", because the format pads the count to
            // two digits.
            if (pageItemNum % this.SKILL_ITEMS_PER_PAGE == 0)
            {
                page = NGUITools.AddChild(table, this.SkillItemPagePrefab);
                page.name = string.Format("{0:D2}", pageItemNum);
            }
            var pageGrid = page.transform.Find("Grid").gameObject;
            var item = NGUITools.AddChild(pageGrid, this.SkillItemPrefab);
            this.setActionItem(item, userDeckSkill, kind);

            pageItemNum++;
        }

        // The default skill goes into a fixed slot under DefaultItems that matches its kind. Any
        // kind other than assault, magic or heal throws.
        if (defaultDeckSkill != null)
        {
            GameObject item_ = null;
            switch (kind)
            {
                case Skill.KIND.Assault:
                    item_ = root.transform.Find("PopupFrame/DefaultItems/Assault").gameObject;
                    break;
                case Skill.KIND.Magic:
                    item_ = root.transform.Find("PopupFrame/DefaultItems/Magic").gameObject;
                    break;
                case Skill.KIND.Heal:
                    item_ = root.transform.Find("PopupFrame/DefaultItems/Heal").gameObject;
                    break;
                default:
                    throw new ArgumentException();
            }
            this.setActionItem(item_, defaultDeckSkill, kind);
        }

        // ページング領域調整
        if (userDeckSkills.Count == 1)
        {
            switch (kind)
            {
                case Skill.KIND.Assault:
                    this.setPagingLabels(root.transform.Find("PopupFrame/PageRoot/AssaultPageLabel").gameObject, false);
                    break;
                case Skill.KIND.Magic:
                    this.setPagingLabels(root.transform.Find("PopupFrame/PageRoot/MagicPageLabel").gameObject, false);
                    break;
                case Skill.KIND.Heal:
                    this.setPagingLabels(root.transform.Find("PopupFrame/PageRoot/HealPageLabel").gameObject, false);
                    break;
            }
        }
        else
        {
            table.transform.parent.GetComponent<GalleryView>().Init(/* init */ true, /* isLoop */ false);
        }
    }

    /// <summary>
    /// Toggles the current page, separator and max labels together.
    /// </summary>
    private void setPagingLabels(GameObject pageLabel, bool isActive)
    {
        pageLabel.transform.Find("Current").gameObject.SetActive(isActive);
        pageLabel.transform.Find("Separator").gameObject.SetActive(isActive);
        pageLabel.transform.Find("Max").gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Works out the AP shown on an item and checked by getSkillState. Before the tutorial is
    /// finished the raw cost applies. During the term, a stunned player's default heal costs 0, and
    /// any active hero bonus makes every skill cost 0. Otherwise the cost is ceil(cost × ApRate),
    /// then 10 is taken off for magic, and then, if a reactive ally heart exists, floor(cost ×
    /// ApReduceRate) is taken off. For example, 25 at rate 1.5 gives 38, magic makes it 28, and a
    /// reduce rate of 0.3 takes off 8 to leave 20.
    /// </summary>
    private int actualApCost(Skill skill)
    {
        if (!User.Me.IsTutorialFinished()) {
            return skill.Ap;
        }
        var apCost = skill.Ap;
        if (GuildBattleEvent.InTerm() &&
            GuildDataManager.Instance.GuildBattle.Status.HP(User.Me.GuildUser) == 0 &&
            skill.IsHeal && skill.IsDefault)
        {
            return 0;
        }
        if (this.isHeroBonusActive())
        {
            return 0;
        }
        apCost = (int)Mathf.Ceil(apCost * GuildDataManager.Instance.GuildBattle.ApRate);
        if (skill.IsMagic)
        {
            apCost -= MAGIC_SUBTRACT_VALUE;
        }
        if (GuildDataManager.Instance.AllyHeartForReactive() == null)
        {
            return apCost;
        }
        return apCost - (int)Mathf.Floor(apCost * GuildDataManager.Instance.GuildBattle.Status.ApReduceRate);
    }

    /// <summary>
    /// Fills one item's labels and icons and adds its click handler. It then registers the item for
    /// periodic refreshes and runs updateActionItem on it once.
    /// </summary>
    private void setActionItem(GameObject item, UserDeckSkill userDeckSkill, Skill.KIND kind)
    {
        item.transform.Find("LabelSkillName").GetComponent<UILabel>().text = userDeckSkill.Skill.Label;
        item.transform.Find("LabelNumCost").GetComponent<UILabel>().text = string.Format("{0}", actualApCost(userDeckSkill.Skill));
        // Default skills have no downloaded icon. Other skills load the same small icon into both
        // the active and the disabled texture.
        if (!userDeckSkill.Skill.IsDefault)
        {
            StartCoroutine(ImageDownloadManager.Instance.LoadTexture(userDeckSkill.Skill, ICON_PING_TYPE.Small, item.transform.Find("IconActive").GetComponent<UITexture>()));
            StartCoroutine(ImageDownloadManager.Instance.LoadTexture(userDeckSkill.Skill, ICON_PING_TYPE.Small, item.transform.Find("IconDisable").GetComponent<UITexture>()));
        }
        if (userDeckSkill.Skill.IsBackup && userDeckSkill.Skill.IsDefault)
        {
            item.transform.Find("LabelHeadLineUsage").gameObject.SetActive(true);
        }
        // The active button sprite reflects the player's line: front and back each have their own
        // sprite, and other lines keep the prefab sprite.
        if (!userDeckSkill.Skill.IsDefault)
        {
            if (GuildDataManager.Instance.Line == (int)UserDeckSkill.LINE.Front)
            {
                item.transform.Find("ButtonActive").GetComponent<UISprite>().spriteName = "popup_button_front";
            }
            else if (GuildDataManager.Instance.Line == (int)UserDeckSkill.LINE.Back)
            {
                item.transform.Find("ButtonActive").GetComponent<UISprite>().spriteName =
                    "popup_button_back";
            }
        }
        // The state is worked out again when the item is clicked, so a stale display cannot let an
        // unusable skill through. Because getSkillState sets a single bit, exactly one message is
        // chosen, checked in the order remaining count, stun, AP, target.
        item.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() =>
        {
            var state = this.getSkillState(userDeckSkill);
            if (!this.isAvailalbe(state)) {
                var message = string.Empty;
                if (!this.isRemainNum(state)) {
                    message = "残数0のため使用できません。";
                }
                else if (!this.isHpEnough(state)) {
                    message = "気絶中のため使用できません。";
                }
                else if (!this.isApEnough(state)) {
                    message = "AP不足のため使用できません。";
                }
                else if (!this.isSkillPropertyCheckPass(state)) {
                    message = "対象の相手がいません。";
                }
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(message, null);
                return;
            }

            StartCoroutine(this.startEffect(userDeckSkill.Skill));
        }));
        this.item2userDeckSkillId.Add(item, userDeckSkill.Id);
        // While no skill popup kind is selected, updateActionItem returns without touching the
        // item. The visuals are filled when SetSkillKind forces a refresh.
        this.updateActionItem(item, userDeckSkill.Id); // NOTE: 初期値を設定する
    }

    /// <summary>
    /// Also clears currentSkillPopupKind, so the periodic refresh stops editing items and combo
    /// info until a skill popup opens again.
    /// </summary>
    public void AllPopupClose()
    {
        foreach (var popup in this.popups)
        {
            popup.SetActive(false);
        }
        this.currentSkillPopupKind = null;
    }

    private Skill.KIND? currentSkillPopupKind = null;

    /// <summary>
    /// Returns -1, which means unlimited, for default skills that are not backup. When the
    /// available count is above the skill's maximum, the maximum minus the used count applies:
    /// maximum 3, available 5, usable 4 gives 3 − 1 = 2. Otherwise the raw usable count is
    /// returned.
    /// </summary>
    private int skillUsableNum(UserDeckSkill userDeckSkill)
    {
        if (userDeckSkill.Skill.IsDefault && !userDeckSkill.Skill.IsBackup)
        {
            return -1;
        }
        var skill = userDeckSkill.Skill;
        var usableNum = userDeckSkill.UsableNum;
        var availableNum = userDeckSkill.AvailableNum;

        if (availableNum > skill.MaxAvailableNum)
        {
            return skill.MaxAvailableNum - (availableNum - usableNum);
        }
        return usableNum;
    }

    private string skillUsableDisplayNum(UserDeckSkill userDeckSkill)
    {
        return this.skillUsableDisplayNum(this.skillUsableNum(userDeckSkill));
    }

    /// <summary>
    /// -1 shows as "∞", 0 shows in red using NGUI color markup, and any other number shows as plain
    /// digits.
    /// </summary>
    private string skillUsableDisplayNum(int num)
    {
        if (num == -1)
        {
            return "∞";
        }
        if (num == 0)
        {
            return string.Format("[FF0000]{0}[-]", num);
        }
        return num.ToString();
    }

    public void Skip3DEffect()
    {
        this.BattleEffectCtrlForGuildBattleEventKing.Skip3DEffect(this.DisplayBlock);
    }

    /// <summary>
    /// Shows the blocking overlay and turns off UI updates while it works. The error paths below
    /// hide the overlay again, turn UI updates back on, and stop. For a skill that is not IsNone it
    /// loads the effect bundle. Unload(false) releases the bundle but keeps the prefab taken from
    /// mainAsset.
    /// </summary>
    private IEnumerator startEffect(Skill skill, bool isLimitBreak = false)
    {
        WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
        GuildDataManager.Instance.EnableUIUpdate = false;
        GameObject skillEffectPrefab = null;
        Coroutine<AssetBundleOrError> coroutineAb = null;
        if (!skill.IsNone)
        {
            coroutineAb = GuildBattlesApi.GetSKillEffectAssetBundle(skill);
            yield return coroutineAb.Wait;
            var ab = coroutineAb.Value;
            if (ab.Error != null)
            {
                WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
                GuildDataManager.Instance.EnableUIUpdate = true;
                yield return WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(ab.Error);
                yield break;
            }

            skillEffectPrefab = ab.AssetBundle.mainAsset as GameObject;
            ab.AssetBundle.Unload(false);
        }

        Coroutine<Data> coroutine;
        // A limit break is posted with the Limit kind instead of the skill's own kind. The skill
        // id is sent either way.
        if (isLimitBreak)
        {
            coroutine = GuildBattlesApi.ActionForGuildBattleEventKing(Skill.KIND.Limit, skill.Id);
        }
        else
        {
            coroutine = GuildBattlesApi.ActionForGuildBattleEventKing(skill.KindEnum, skill.Id);
        }

        yield return coroutine.Wait;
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
            CARD_PING_TYPE type = CARD_PING_TYPE.Upper;
            // The first combo card uses the cut-in image. For a magic skill with several cards,
            // the second card does too. With three magic cards, cards 0 and 1 get cut-ins and card
            // 2 gets the upper image. All downloads finish before the effect starts.
            if (i == 0 || (i == 1 && skill.IsMagic && log.ComboCardIds.Count > 1))
            {
                type = CARD_PING_TYPE.SkillCutin;
            }
            yield return StartCoroutine(ImageDownloadManager.Instance.DownloadTexture(card, type));
        }

        // Popups close and AP is synced from User.Me.Ap, which the action response has already
        // changed. DisplayBlock then stays active until the effect controller calls back to hide
        // it.
        this.AllPopupClose();
        GuildDataManager.Instance.ActionPoint = User.Me.Ap;
        var ep = new EffectParameter(coroutine.Value["log"].As<GuildBattleLog>(), skillEffectPrefab);

        WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
        this.DisplayBlock.SetActive(true);
        this.BattleEffectCtrlForGuildBattleEventKing.startEffect(ep, () => this.DisplayBlock.SetActive(false));
    }

    /// <summary>
    /// Closes the other popups first, then lets the member list fetch its data and show itself.
    /// </summary>
    public void ShowAllyMemberListPopup()
    {
        this.AllPopupClose();
        StartCoroutine(this.memberListPopup.ShowMemberListPopupWithConnect(false));
    }

    private void HideMemberListPopup()
    {
        this.AllPopupClose();
    }

    // 英雄召喚ポップアップ
    public void ShowHeroPopup()
    {
        // The call button is enabled when SpecialEnabledAt is unset or has already passed. With 30
        // seconds still to go, the disabled button shows instead. This is worked out only when the
        // popup opens, so it does not change while the popup stays open.
        this.HeroPopup.SetActive(true);
        this.Gauges.transform.parent = this.HeroHeaderGaugeRoot.transform;
        this.Gauges.transform.localPosition = Vector3.zero;

        var availableAt = GuildDataManager.Instance.GuildBattleKing.SpecialEnabledAt;
        if (availableAt == null)
        {
            CallButton.SetActive(true);
            CallDisableButton.SetActive(false);
            return;
        }

        var now = Times.Now;
        TimeSpan remainTime = (TimeSpan)(availableAt - now);

        if (remainTime.TotalSeconds > 0)
        {
            CallButton.SetActive(false);
            CallDisableButton.SetActive(true);
        }
        else
        {
            CallButton.SetActive(true);
            CallDisableButton.SetActive(false);
        }
    }

    // ドラゴンブレイクポップアップ
    public void ShowHeartPopup()
    {
        // Shows the set-up details and hides the details of an active heart, then moves the gauges
        // into this popup's header.
        this.DragonARoot.SetActive(true);
        this.DragonActiveRoot.SetActive(false);
        this.HeartPopup.SetActive(true);
        this.Gauges.transform.parent = this.HeartHeaderGaugeRoot.transform;
        this.Gauges.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Describes the heart that is currently active for the guild, using who started it, which
    /// beast, and what level from the battle status. HeartLevel.Value throws if the level is null.
    /// The gauges are not reparented here.
    /// </summary>
    public void showAllyActiveHeartPopup()
    {
        var heart = Heart.Find(GuildDataManager.Instance.GuildBattle.Status.HeartId);
        var beast = Beast.Find(GuildDataManager.Instance.GuildBattle.Status.HeartBootBeastId);
        var heartLevel = GuildDataManager.Instance.GuildBattle.Status.HeartLevel.Value;
        var waitSecs = heart.WaitSecForKing;
        var reactionSecs = heart.WaitSecForKing;
        var user = GuildUser.Models.Find(GuildDataManager.Instance.GuildBattle.Status.HeartBootGuildUserId);
        this.DragonARoot.SetActive(false);
        this.DragonActiveRoot.SetActive(true);

        this.setActiveHeartInfo(heart, beast, heartLevel, waitSecs, reactionSecs, user);

        this.HeartPopup.SetActive(true);
    }

    private void setActiveHeartInfo(Heart heart, Beast beast, int level, int latencySecs, int reactionSecs, GuildUser gu)
    {
        // Old thumbnails are destroyed before a new one is added so that opening the popup again
        // does not stack icons. Destroy takes effect at the end of the frame.
        foreach (Transform child in this.ActiveDragonThumbRoot.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
        var thumbBeast = NGUITools.AddChild(this.ActiveDragonThumbRoot, this.ThumbBeastCtrl);
        thumbBeast.GetComponent<ThumbBeastCtrl>().Init(beast, global::ThumbBeastCtrl.DECK_ICON.None);
        StartCoroutine(ImageDownloadManager.Instance.LoadTexture(beast, BEAST_PING_TYPE.Combined, thumbBeast.GetComponent<ThumbBeastCtrl>().GetThumbTexture()));
        this.ActiveDragonNameLabel.text = beast.Label;
        this.ActiveDragonSkillNameLabel.text = heart.Label;
        this.ActiveDragonSkillLevelLabel.text = string.Format("Lv{0}", level);
        this.DragonUserName.GetComponent<UILabel>().text = string.Format("[FFF9AD]{0}[-]が召喚!!", gu.Label);
        StartCoroutine(ImageDownloadManager.Instance.LoadTexture(gu.LeaderCard, CARD_PING_TYPE.FaceUp, this.DragonUserFace.GetComponent<UITexture>()));

        // The same minute/second split as the set-up popup: 90 seconds shows "1：30".
        var waitMin = latencySecs / 60;
        var waitSec = latencySecs % 60;
        this.ActiveTimePrepareLabel.text = string.Format("{0}：{1:00}", waitMin, waitSec);
        this.ActiveTimeEffectLabel.text = "-";
        this.ActiveDragonSkillDetailLabel.text = heart.TextForKing;
    }

    public void HideHeartPopup()
    {
        this.HeartPopup.SetActive(false);
    }

    /// <summary>
    /// Hides the popup before the ready sequence coroutine starts on the effect controller.
    /// </summary>
    private void InvokeHeartReady(int heartId)
    {
        this.HeartPopup.SetActive(false);
        StartCoroutine(this.BattleEffectCtrlForGuildBattleEventKing.InvokeHeartReadyImpl(heartId));
    }

    // スキル選択ポップアップ
    private void SetSkillKind(Skill.KIND kind)
    {
        // Callers set currentSkillPopupKind before calling this. The forced updatePopups relies on
        // that to refresh items of the chosen kind before the popup becomes visible. After that
        // the titles, default slots and page groups of the chosen kind are shown, and backup,
        // shoot and yell are always hidden.
        this.Gauges.transform.parent = this.SkillSelectHeaderGaugeRoot.transform;
        this.Gauges.transform.localPosition = Vector3.zero;
        this.updatePopups(true);
        this.SkillSelectPopup.SetActive(true);

        var titlePath = "PopupFrame/Titles/";
        this.SkillSelectPopup.transform.Find(titlePath + "Assault").gameObject.SetActive(kind == Skill.KIND.Assault);
        this.SkillSelectPopup.transform.Find(titlePath + "Magic").gameObject.SetActive(kind == Skill.KIND.Magic);
        this.SkillSelectPopup.transform.Find(titlePath + "Heal").gameObject.SetActive(kind == Skill.KIND.Heal);
        this.SkillSelectPopup.transform.Find(titlePath + "Backup").gameObject.SetActive(false);
        this.SkillSelectPopup.transform.Find(titlePath + "Shoot").gameObject.SetActive(false);
        this.SkillSelectPopup.transform.Find(titlePath + "Yell").gameObject.SetActive(false);

        var itemPath = "PopupFrame/DefaultItems/";
        this.SkillSelectPopup.transform.Find(itemPath + "Assault").gameObject.SetActive(kind == Skill.KIND.Assault);
        this.SkillSelectPopup.transform.Find(itemPath + "Magic").gameObject.SetActive(kind == Skill.KIND.Magic);
        this.SkillSelectPopup.transform.Find(itemPath + "Heal").gameObject.SetActive(kind == Skill.KIND.Heal);
        this.SkillSelectPopup.transform.Find(itemPath + "Backup").gameObject.SetActive(false);
        this.SkillSelectPopup.transform.Find(itemPath + "Shoot").gameObject.SetActive(false);
        this.SkillSelectPopup.transform.Find(itemPath + "Yell").gameObject.SetActive(false);

        var pageRootPath = "PopupFrame/PageRoot/";
        this.SkillSelectPopup.transform.Find(pageRootPath + "AssaultPages").gameObject.SetActive(kind == Skill.KIND.Assault);
        this.SkillSelectPopup.transform.Find(pageRootPath + "AssaultPageLabel").gameObject.SetActive(kind == Skill.KIND.Assault);
        this.SkillSelectPopup.transform.Find(pageRootPath + "MagicPages").gameObject.SetActive(kind == Skill.KIND.Magic);
        this.SkillSelectPopup.transform.Find(pageRootPath + "MagicPageLabel").gameObject.SetActive(kind == Skill.KIND.Magic);
        this.SkillSelectPopup.transform.Find(pageRootPath + "HealPages").gameObject.SetActive(kind == Skill.KIND.Heal);
        this.SkillSelectPopup.transform.Find(pageRootPath + "HealPageLabel").gameObject.SetActive(kind == Skill.KIND.Heal);
        this.SkillSelectPopup.transform.Find(pageRootPath + "BackupPages").gameObject.SetActive(false);
        this.SkillSelectPopup.transform.Find(pageRootPath + "BackupPageLabel").gameObject.SetActive(false);
        this.SkillSelectPopup.transform.Find(pageRootPath + "ShootPages").gameObject.SetActive(false);
        this.SkillSelectPopup.transform.Find(pageRootPath + "ShootPageLabel").gameObject.SetActive(false);
        this.SkillSelectPopup.transform.Find(pageRootPath + "YellPages").gameObject.SetActive(false);
        this.SkillSelectPopup.transform.Find(pageRootPath + "YellPageLabel").gameObject.SetActive(false);
    }
    // 連撃
    public void ShowAssaultPopup()
    {
        // Set before SetSkillKind so that its forced refresh matches items of this kind.
        this.currentSkillPopupKind = Skill.KIND.Assault;
        this.SetSkillKind(Skill.KIND.Assault);
    }
    // 魔法
    public void ShowMagicPopup()
    {
        this.currentSkillPopupKind = Skill.KIND.Magic;
        this.SetSkillKind(Skill.KIND.Magic);
    }
    // 回復
    public void ShowHealPopup()
    {
        this.currentSkillPopupKind = Skill.KIND.Heal;
        // updateSkillPopup drives the combo hint only for assault, backup and magic. For heal the
        // hint and balloons are set here once so that no combo text left from another kind stays
        // on screen.
        this.ComboInfoLabel.text = "HPを回復しよう";
        this.ComboInfoLabel.transform.SetLocalX(-300);
        ComboChanceBalloon.SetActive(false);
        ChainChanceBalloon.SetActive(false);
        ChainChanceBalloonWait.SetActive(false);
        this.SetSkillKind(Skill.KIND.Heal);
    }

    public void HideSkillSelectPopup()
    {
        this.currentSkillPopupKind = null;
        this.AllPopupClose();
    }
    // AP回復ポップアップ
    public void ShowApHealPopup()
    {
        // Closing everything first also clears the selected skill kind. Each recovery button is
        // enabled when its last-used time is unset or earlier than the reset point. The Twitter
        // button resets at battle start, the daily button at local midnight (DateTime.Today), and
        // the newbie yell at battle start.
        this.AllPopupClose();
        this.ApHealPopup.SetActive(true);

        var remainNum = GuildDataManager.Instance.RemainCheers;

        RemainYellNum.text = GuildDataManager.Instance.RemainCheers.ToString();

        // With Twitter disabled, both Twitter buttons are hidden and the member list button moves
        // into their place.
        if (!GlobalSetting.instance.EnableTwitter) {
            ApTw50HealButton.SetActive(false);
            ApTw50HealDisableButton.SetActive(false);
            ShowMemberListButton.transform.localPosition = new Vector2(0, -270);
        }
        else {
            var twitterFlag = false;
            if (User.Me.UserTwitterParameter != null)
            {
                var userRevceorAt = User.Me.UserTwitterParameter.RecoverAt;
                if (userRevceorAt == null || (userRevceorAt != null && userRevceorAt < GuildDataManager.Instance.GuildBattle.StartAt))
                {
                    twitterFlag = true;
                }
            }
            else
            {
                twitterFlag = true;
            }
            if (twitterFlag == true)
            {
                ApTw50HealButton.SetActive(true);
                ApTw50HealDisableButton.SetActive(false);
            }
            else
            {
                ApTw50HealButton.SetActive(false);
                ApTw50HealDisableButton.SetActive(true);
            }
        }




        DateTime? counter = User.Me.LastRecoveredDailyApAt;

        if (counter == null || (counter != null && counter < DateTime.Today))
        {
            Ap50HealButton.SetActive(true);
            Ap50HealDisableButton.SetActive(false);
        }
        else
        {
            Ap50HealButton.SetActive(false);
            Ap50HealDisableButton.SetActive(true);
        }

        DateTime? counter2 = User.Me.LastRecoveredBattleApAt;

        if (counter2 == null || (counter2 != null && counter2 < GuildDataManager.Instance.GuildBattle.StartAt))
        {
            YellNewbieButton.SetActive(true);
            YellNewbieDisableButton.SetActive(false);
        }
        else
        {
            YellNewbieButton.SetActive(false);
            YellNewbieDisableButton.SetActive(true);
        }

        this.Gauges.transform.parent = this.ApHealHeaderGaugeRoot.transform;
        this.Gauges.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Leaves the battle for the deck page on the skill tab of the deck in use. The deck number is
    /// cast straight to the tab enum.
    /// </summary>
    public void ShowSkillInfo()
    {
        var data = new Hashtable();
        data["tabDeckNo"] = (DeckPage.TAB_DECK_NO)User.Me.UsedDeck.No;
        data["deckState"] = DeckPage.DECK_STATE.Skill;
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/DeckPage", data);
    }

    /// <summary>
    /// Opens the event's information web page in the home scene's web view page.
    /// </summary>
    public void OnClickBattleLesson1()
    {
        var param = new Hashtable();
        param.Add("UrlString", WhConst.WEB_PAGE_URL_GUILD_BATTLE_EVENT_KING_INFO);
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/WebViewPage", param);
    }

    public void HideApHealPopup()
    {
        AllPopupClose();
    }

    // update処理 /////////////////////////////////////// 

    private void updateHeader()
    {
        // Only assigns the values. The AsyncChanger callbacks registered in initHeader redraw the
        // labels and bars.
        this.HpValue.ValueInt = GuildDataManager.Instance.HitPoint;
        this.ApValue.ValueInt = GuildDataManager.Instance.ActionPoint;
    }

    /// <summary>
    /// Unless forced, this returns while the popup is hidden or when less than a second has passed
    /// since the last refresh. Time.time is in seconds. The combo hint follows the selected kind.
    /// The hero bonus badge shows the free skill count in brackets, such as "[3]", and is hidden at
    /// zero.
    /// </summary>
    private void updateSkillPopup(bool forceUpdate = false)
    {
        if (!forceUpdate)
        {
            if (this.SkillSelectPopup.activeSelf == false)
            {
                return;
            }
            if (this.prevSkillPopupUpdateTime + 1 > Time.time)
            {
                return;
            }
        }
        this.prevSkillPopupUpdateTime = Time.time;
        foreach (var kvp in this.item2userDeckSkillId)
        {
            this.updateActionItem(kvp.Key, kvp.Value);
        }
        if (this.currentSkillPopupKind != null)
        {
            var now = Times.Now;
            if (this.currentSkillPopupKind == Skill.KIND.Assault || this.currentSkillPopupKind == Skill.KIND.Backup)
            {
                this.updateAttackComboChance(now);
            }
            else if (this.currentSkillPopupKind == Skill.KIND.Magic)
            {
                this.updateMagicComboChance(now);
            }
        }


        var count = GuildDataManager.Instance.GuildBattle.Status.FreeSkillCount(User.Me.GuildUser);
        if (count > 0) {
            HeroBonusInfo.SetActive(true);
            HeroBonusInfoLabel.text = string.Format("[{0}]", count);
        }
        else {
            HeroBonusInfo.SetActive(false);
        }
    }

    /// <summary>
    /// Only moves the throttle timestamp forward; nothing in the member list is redrawn here.
    /// </summary>
    private void updateMemberListPopup(bool forceUpdate)
    {
        if (!forceUpdate)
        {
            if (!this.MemberListPopupObj.activeSelf)
            {
                return;
            }
            if (this.prevMemberListPopupUpdateTime + 1 > Time.time)
            {
                return;
            }
        }
        this.prevMemberListPopupUpdateTime = Time.time;
    }

    /// <summary>
    /// Always returns 0 during a tutorial. Otherwise the checks run in order and the first failure
    /// returns its bit: no uses left, then needs-alive while stunned, then AP below actualApCost,
    /// then needs-stunned while alive, then the target rule for the skill's activate switch kind.
    /// </summary>
    private int getSkillState(UserDeckSkill userDeckSkill)
    {
        if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial) {
            return 0;
        }
        var skill = userDeckSkill.Skill;

        var failedReasonFlags = 0;

        var usableNum = this.skillUsableNum(userDeckSkill);
        if (usableNum == 0) {
            failedReasonFlags |= STATE_NOT_REMAIN_NUM;
            return failedReasonFlags;
        }

        var hp = GuildDataManager.Instance.GuildBattle.Status.HP(User.Me.GuildUser);
        if (skill.FireStatusEnum == Skill.FIRE_STATUS.Alive && hp == 0) {
            return failedReasonFlags | STATE_NOT_HP_ENOUGH;
        }

        if (GuildDataManager.Instance.ActionPoint < this.actualApCost(userDeckSkill.Skill)) {
            failedReasonFlags |= STATE_NOT_AP_ENOUGH;
            return failedReasonFlags;
        }

        if (skill.FireStatusEnum == Skill.FIRE_STATUS.Stun && hp > 0) {
            return failedReasonFlags | STATE_NOT_PROPERTY_CHECK_PASS;
        }

        // Always skills pass at once. Any switch kind not handled below also passes.
        if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.Always) {
            return failedReasonFlags;
        }

        // When every enemy is stunned, a live-enemy skill passes only if its effect exists, has
        // TargetCanExtend, and IsAdvantage is false.
        if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.ForLiveEnemy) {
            if (GuildDataManager.Instance.EnemyAllStun()) {
                if (skill.SkillEffect == null || !skill.SkillEffect.TargetCanExtend) {
                    return failedReasonFlags | STATE_NOT_PROPERTY_CHECK_PASS;
                }
                else if (skill.SkillEffect.TargetCanExtend && GuildDataManager.Instance.IsAdvantage()) {
                    return failedReasonFlags | STATE_NOT_PROPERTY_CHECK_PASS;
                }
            }
        }
        else if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.ForStunEnemy)
        {
            if (GuildDataManager.Instance.EnemyAllAlive())
            {
                return failedReasonFlags | STATE_NOT_PROPERTY_CHECK_PASS;
            }
        }
        else if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.ForLiveAlly)
        {
            if (GuildDataManager.Instance.AllyAllStun())
            {
                return failedReasonFlags | STATE_NOT_PROPERTY_CHECK_PASS;
            }
        }
        else if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.ForStunAlly)
        {
            if (GuildDataManager.Instance.AllyAllAlive())
            {
                return failedReasonFlags | STATE_NOT_PROPERTY_CHECK_PASS;
            }
        }
        else if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.ForTwoEnemy)
        {
            if (GuildDataManager.Instance.AliveEnemyFrontCount < 2)
            {
                return failedReasonFlags | STATE_NOT_PROPERTY_CHECK_PASS;
            }
        }
        else if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.ForOneOfAllyOrEnemy)
        {
            if (GuildDataManager.Instance.EnemyAllStun() && GuildDataManager.Instance.AllyAllStun())
            {
                return failedReasonFlags | STATE_NOT_PROPERTY_CHECK_PASS;
            }
        }
        else if (skill.ActivateSwitchKindEnum == Skill.ACTIVATE_SWITCH_KIND.StunAndForLiveEnemy)
        {
            // This kind needs the player to be stunned (HP 0) and at least one enemy not stunned.
            if (hp > 0 || GuildDataManager.Instance.EnemyAllStun())
            {
                return failedReasonFlags | STATE_NOT_PROPERTY_CHECK_PASS;
            }
        }
        return failedReasonFlags;
    }

    /// <summary>
    /// Uses the same free skill count as the hero bonus badge. Any positive count makes
    /// actualApCost return 0.
    /// </summary>
    private bool isHeroBonusActive()
    {
        var count = GuildDataManager.Instance.GuildBattle.Status.FreeSkillCount(User.Me.GuildUser);
        return (count > 0);
    }

    /// <summary>
    /// A state is available only when no flag bit is set. The helpers below each test one bit.
    /// </summary>
    private bool isAvailalbe(int state)
    {
        return (STATE_AVAILABLE == state);
    }

    private bool isRemainNum(int state)
    {
        return ((STATE_NOT_REMAIN_NUM & state) == 0);
    }

    private bool isHpEnough(int state)
    {
        return ((STATE_NOT_HP_ENOUGH & state) == 0);
    }

    private bool isApEnough(int state)
    {
        return ((STATE_NOT_AP_ENOUGH & state) == 0);
    }

    private bool isSkillPropertyCheckPass(int state)
    {
        return ((STATE_NOT_PROPERTY_CHECK_PASS & state) == 0);
    }

    /// <summary>
    /// The skill is looked up again by id on each call so that counts reflect current data. The
    /// first part updates the count and cost labels and the button variants on every refresh. The
    /// color and icon part runs only when the state mask has changed.
    /// </summary>
    private void updateActionItem(GameObject actionItem, int userDeckSkillId)
    {
        UserDeckSkill userDeckSkill = UserDeckSkill.Find(userDeckSkillId);
        if (this.currentSkillPopupKind != userDeckSkill.Skill.KindEnum)
        {
            return;
        }

        var state = this.getSkillState(userDeckSkill);
        var isApEnough = this.isApEnough(state);
        var num = this.skillUsableNum(userDeckSkill);
        var isRemainNum = this.isRemainNum(state);
        var isAvailable = this.isAvailalbe(state);

        actionItem.transform.Find("LabelNumUsageCount").GetComponent<UILabel>().text = this.skillUsableDisplayNum(num);
        actionItem.transform.Find("LabelNumCost").GetComponent<UILabel>().text = string.Format("{0}", this.actualApCost(userDeckSkill.Skill));

        // Cost label color: white when usable, gray when unusable for a reason other than AP, and
        // red markup when AP is short.
        if (isAvailable)
        {
            actionItem.transform.Find("LabelNumCost").GetComponent<UILabel>().color = Color.white;
        }
        else if (isApEnough)
        {
            actionItem.transform.Find("LabelNumCost").GetComponent<UILabel>().color = GUIUtil.CreateColor(188, 188, 188);
        }
        else
        {
            actionItem.transform.Find("LabelNumCost").GetComponent<UILabel>().text = string.Format("[FF0000]{0}[-]", this.actualApCost(userDeckSkill.Skill));
        }
        // Items that can be used show the bonus button variant while the hero bonus is on. Default
        // items then use DisableBackground and other items use ButtonDisable for the unusable
        // look.
        if (userDeckSkill.Skill.IsDefault)
        {
            actionItem.transform.Find("ButtonActive").gameObject.SetActive(isAvailable && !GuildDataManager.Instance.IsHeroBonusEnabled());
            actionItem.transform.Find("ButtonActiveOnBonus").gameObject.SetActive(isAvailable && GuildDataManager.Instance.IsHeroBonusEnabled());
            actionItem.transform.Find("DisableBackground").gameObject.SetActive(!isAvailable);
        }
        else
        {
            actionItem.transform.Find("ButtonActive").gameObject.SetActive(isAvailable && !GuildDataManager.Instance.IsHeroBonusEnabled());
            actionItem.transform.Find("ButtonActiveOnBonus").gameObject.SetActive(isAvailable && GuildDataManager.Instance.IsHeroBonusEnabled());
            actionItem.transform.Find("ButtonDisable").gameObject.SetActive(!isAvailable);
        }

        // Skips the rest when the cached mask matches, so unchanged items are not recolored every
        // second.
        int prevState = 0;
        if (this.item2state.TryGetValue(actionItem, out prevState) && prevState == state)
        {
            return;
        }
        this.item2state[actionItem] = state;

        if (isAvailable)
        {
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
            var grayColor = GUIUtil.CreateColor(188, 188, 188);
            actionItem.transform.Find("LabelSkillName").GetComponent<UILabel>().color = grayColor;
            actionItem.transform.Find("LabelNumCost").GetComponent<UILabel>().color = grayColor;
            actionItem.transform.Find("LabelHeadLineUsage").GetComponent<UILabel>().color = grayColor;
            actionItem.transform.Find("LabelNumUsageCount").GetComponent<UILabel>().color = grayColor;
            actionItem.transform.Find("LabelUnit").GetComponent<UILabel>().color = grayColor;
        }

        if (!userDeckSkill.Skill.IsDefault)
        {
            actionItem.transform.Find("IconActive").gameObject.SetActive(isAvailable);
            actionItem.transform.Find("IconDisable").gameObject.SetActive(!isAvailable);
        }

        // No remaining uses takes priority over short AP for the disabled note. Default items have
        // no note label, so they only get the red count or cost.
        if (!isRemainNum)
        {
            if (!userDeckSkill.Skill.IsDefault)
            {
                actionItem.transform.Find("LabelDisable").gameObject.SetActive(true);
                actionItem.transform.Find("LabelDisable").GetComponent<UILabel>().text = "※残り回数が0です。";
            }
            actionItem.transform.Find("LabelNumUsageCount").GetComponent<UILabel>().color = GUIUtil.CreateColor(237, 55, 55);
        }
        else if (!isApEnough)
        {
            if (!userDeckSkill.Skill.IsDefault)
            {
                actionItem.transform.Find("LabelDisable").gameObject.SetActive(true);
                actionItem.transform.Find("LabelDisable").GetComponent<UILabel>().text = "※AP不足です。";
            }
            actionItem.transform.Find("LabelNumCost").GetComponent<UILabel>().text = string.Format("[FF0000]{0}[-]", this.actualApCost(userDeckSkill.Skill));
        }
        else if (!userDeckSkill.Skill.IsDefault)
        {
            actionItem.transform.Find("LabelDisable").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the bar to current divided by max and writes the label text from
    /// WhCommon.CurrentMaxGaugeText.
    /// </summary>
    private void updateProgress(GameObject progressBar, int current, int max)
    {
        progressBar.GetComponent<UIProgressBar>().value = ((float)current) / max;
        var currentMaxLabel = progressBar.transform.Find("ValueLabel").gameObject;
        currentMaxLabel.GetComponent<UILabel>().text = WhCommon.CurrentMaxGaugeText(current, max);
    }

    /// <summary>
    /// A missing guild user id becomes 0, which updateComboInfo treats as no previous actor. The
    /// magic, shoot and support variants below follow the same pattern with their own status fields
    /// and kind word.
    /// </summary>
    private void updateAttackComboChance(DateTime? now)
    {
        var assaultComboEndAt = GuildDataManager.Instance.GuildBattle.Status.AssaultComboEndAt();
        var assaultGuildUserId = GuildDataManager.Instance.GuildBattle.Status.AssaultComboGuildUserId;
        var assaultCombos = GuildDataManager.Instance.GuildBattle.Status.AssaultCombos;

        updateComboInfo(now, assaultComboEndAt, assaultCombos, Skill.KIND.Assault, assaultGuildUserId.HasValue ? assaultGuildUserId.Value : 0, "攻撃");
    }

    private void updateMagicComboChance(DateTime? now)
    {
        var magicComboEndAt = GuildDataManager.Instance.GuildBattle.Status.MagicComboEndAt();
        var magicGuildUserId = GuildDataManager.Instance.GuildBattle.Status.MagicComboGuildUserId;
        var magicCombos = GuildDataManager.Instance.GuildBattle.Status.MagicCombos;

        updateComboInfo(now, magicComboEndAt, magicCombos, Skill.KIND.Magic, magicGuildUserId.HasValue ? magicGuildUserId.Value : 0, "魔法");
    }

    private void updateShootComboChance(DateTime? now)
    {
        var comboEndAt = GuildDataManager.Instance.GuildBattle.Status.ShootComboEndAt();
        var guildUserId = GuildDataManager.Instance.GuildBattle.Status.ShootComboGuildUserId;
        var combos = GuildDataManager.Instance.GuildBattle.Status.ShootCombos;

        updateComboInfo(now, comboEndAt, combos, Skill.KIND.Shoot, guildUserId.HasValue ? guildUserId.Value : 0, "遠距離");
    }

    private void updateSupportComboChance(DateTime? now)
    {
        var comboEndAt = GuildDataManager.Instance.GuildBattle.Status.YellComboEndAt();
        var guildUserId = GuildDataManager.Instance.GuildBattle.Status.YellComboGuildUserId;
        var combos = GuildDataManager.Instance.GuildBattle.Status.YellCombos;

        updateComboInfo(now, comboEndAt, combos, Skill.KIND.Yell, guildUserId.HasValue ? guildUserId.Value : 0, "応援");
    }

    /// <summary>
    /// The combo balloons and hint label are shared by every skill kind. updateComboInfo and
    /// ShowHealPopup set them.
    /// </summary>
    [SerializeField]
    private GameObject ComboChanceBalloon;
    [SerializeField]
    private GameObject ChainChanceBalloon;
    [SerializeField]
    private GameObject ChainChanceBalloonWait;
    [SerializeField]
    private UILabel ComboInfoLabel;

    /// <summary>
    /// A combo chance exists when the count is nonzero, both times are known, the end is still
    /// ahead, and the previous actor was another user. Magic shows the chain balloon and the others
    /// show the combo balloon. The remaining time uses the TimeSpan minute and second parts, so 90
    /// seconds left shows "1分30秒".
    /// </summary>
    private void updateComboInfo(DateTime? now, DateTime? endAt, int comboCount, Skill.KIND kind, int prevGuildUserId, string kindStr)
    {

        var isCombo = (comboCount != 0 && now != null && endAt != null && now < endAt && User.Me.GuildUser.Id != prevGuildUserId);
        if (isCombo)
        {
            TimeSpan? temp1 = (TimeSpan)(endAt - now);
            var minutes = temp1.Value.Minutes;
            TimeSpan? temp2 = (TimeSpan)(endAt - now);
            var seconds = temp2.Value.Seconds;
            if (kind == Skill.KIND.Magic)
            {
                ChainChanceBalloon.SetActive(true);
                this.ComboInfoLabel.text = string.Format("[FFFF00]{0}分{1:00}秒[-]以内に{2}で連携発動！", minutes, seconds, kindStr);
                ComboChanceBalloon.SetActive(false);
            }
            else
            {
                ComboChanceBalloon.SetActive(true);
                this.ComboInfoLabel.text = string.Format("[FFFF00]{0}分{1:00}秒[-]以内に{2}でコンボ発生！", minutes, seconds, kindStr);
                ChainChanceBalloon.SetActive(false);
            }
            ChainChanceBalloonWait.SetActive(false);
        }
        else
        {
            // For magic, a live chain that this user started shows the wait balloon instead. With
            // no previous actor, or an end time already passed, the default hint for the kind is
            // shown. Otherwise the label asks the player to wait for an ally. When now equals
            // endAt exactly, the waiting text is shown.
            if (kind == Skill.KIND.Magic && comboCount > 0 && now != null && endAt != null && now < endAt)
            {
                ChainChanceBalloonWait.SetActive(true);
            }
            else
            {
                ChainChanceBalloonWait.SetActive(false);
            }
            ComboChanceBalloon.SetActive(false);
            ChainChanceBalloon.SetActive(false);
            if (prevGuildUserId == 0 || (now != null && endAt != null && now > endAt))
            {
                switch (kind)
                {
                    case Skill.KIND.Assault:
                        this.ComboInfoLabel.text = "攻撃を繋いでコンボを極めよう！";
                        break;
                    case Skill.KIND.Magic:
                        this.ComboInfoLabel.text = "仲間と協力して連携魔法のチャンス！";
                        break;
                    case Skill.KIND.Shoot:
                        this.ComboInfoLabel.text = "遠距離で相手を気絶させよう！";
                        break;
                    case Skill.KIND.Yell:
                        this.ComboInfoLabel.text = "応援で仲間を援護しよう！";
                        break;
                }
            }
            else
            {
                this.ComboInfoLabel.text = string.Format("仲間の{0}を待とう！", kindStr);
            }
        }
        // The hint moves right to x -150 when any balloon is showing and returns to -300 when none
        // is.
        if (ComboChanceBalloon.activeSelf || ChainChanceBalloon.activeSelf || ChainChanceBalloonWait.activeSelf)
        {
            this.ComboInfoLabel.transform.SetLocalX(-150);
        }
        else
        {
            this.ComboInfoLabel.transform.SetLocalX(-300);
        }
    }

    /// <summary>
    /// This method and the two AP recovery methods below show a dialog and stop when AP is already
    /// at its maximum. Otherwise they start the matching API call.
    /// </summary>
    public void YellNewbie()
    {
        if (GuildDataManager.Instance.ActionPoint == GuildDataManager.Instance.MaxActionPoint) {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("APは現在MAXです。", null);
            return;
        }
        StartCoroutine(this.yellNewbieImpl());
    }

    /// <summary>
    /// On an error response the button is left as it was. On success AP is synced from User.Me.Ap
    /// and the button switches to its disabled copy.
    /// </summary>
    private IEnumerator yellNewbieImpl()
    {
        var coroutine = GuildBattlesApi.RecoverApBattle();
        yield return coroutine.Wait;
        if (ApiCommon.HasError(coroutine.Value))
        {
            yield break;
        }
        GuildDataManager.Instance.ActionPoint = User.Me.Ap;

        this.YellNewbieButton.SetActive(false);
        this.YellNewbieDisableButton.SetActive(true);
    }

    public void Ap50heal()
    {
        if (GuildDataManager.Instance.ActionPoint == GuildDataManager.Instance.MaxActionPoint) {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("APは現在MAXです。", null);
            return;
        }
        StartCoroutine(this.ap50healImpl());
    }

    public void ApTwHeal()
    {
        if (GuildDataManager.Instance.ActionPoint == GuildDataManager.Instance.MaxActionPoint) {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("APは現在MAXです。", null);
            return;
        }
        StartCoroutine(this.apTwHealImpl());
    }

    private IEnumerator ap50healImpl()
    {

        var coroutine = GuildBattlesApi.RecoverApDaily();
        yield return coroutine.Wait;
        if (ApiCommon.HasError(coroutine.Value))
        {
            yield break;
        }
        GuildDataManager.Instance.ActionPoint = User.Me.Ap;

        Ap50HealButton.SetActive(false);
        Ap50HealDisableButton.SetActive(true);
    }

    /// <summary>
    /// Posts the message. On success AP is synced and ShowApHealPopup runs again, which closes the
    /// popups and rebuilds the buttons. The Twitter button is then forced into its disabled state.
    /// On failure the message popup is shown again.
    /// </summary>
    private IEnumerator apTwHealImpl()
    {
        var coroutine = UsersApi.PostToTwitter(GetTweetMessage(), data => {

            GuildDataManager.Instance.ActionPoint = User.Me.Ap;

            this.ShowApHealPopup();

            ApTw50HealButton.SetActive(false);
            ApTw50HealDisableButton.SetActive(true);

            return null;

        }, (data, e) => {
            TwitterSendMessagePopup.SetActive(true);
            return null;
        });
        yield return coroutine.Wait;
    }

    /// <summary>
    /// Picks the promotional text by battle schedule id. Ids other than 1 to 3 get the same text as
    /// id 1.
    /// </summary>
    private string GetTweetMessage()
    {

        if (GuildDataManager.Instance.GuildBattleScheduleId == 1)
        {
            return @"ドラゴン育てて勝利を掴め!! みんなで遊べる協力バトル♪ 『ぼくとドラゴン』iOS/Androidにて好評配信中!! ぼくドラはこちら→ http://start.game.example #ぼくドラ";
        }
        else if (GuildDataManager.Instance.GuildBattleScheduleId == 2)
        {
            return @"なぞって爽快♪ 湧き出るスライムを狩りまくれ!!気軽に遊べる協力バトル『ぼくとドラゴン』iOS/Androidにて好評配信中!! ぼくドラはこちら→ http://start.game.example #ぼくドラ";
        }
        else if (GuildDataManager.Instance.GuildBattleScheduleId == 3)
        {
            return @"仲間との絆が勝利を導く!! 伝説の英雄とドラゴンが入り乱れる激アツバトルのスマホRPG『ぼくとドラゴン』iOS/Androidにて好評配信中!! ぼくドラはこちら→ http://start.game.example #ぼくドラ";
        }
        return @"ドラゴン育てて勝利を掴め!! みんなで遊べる協力バトル♪ 『ぼくとドラゴン』iOS/Androidにて好評配信中!! ぼくドラはこちら→ http://start.game.example #ぼくドラ";

    }
    /// <summary>
    /// Closes the battle popups and opens the PIN popup with a flag that marks the guild battle
    /// page as the caller.
    /// </summary>
    private void ShowPinCodePopup()
    {
        this.AllPopupClose();
        var param = new Hashtable();

        param["from_guild_battle_page"] = true;

        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Twitter/TwitterPinCodePopup", param);
    }

    /// <summary>
    /// Returns from the Twitter message popup to the AP recovery popup, since AllPopupClose hid
    /// both.
    /// </summary>
    public void HideApTwHealPopup()
    {
        this.AllPopupClose();
        this.ApHealPopup.SetActive(true);
    }

    /// <summary>
    /// At full AP this only shows a dialog. Without Twitter parameters the PIN popup opens. If the
    /// recovery was already used after this battle started, nothing opens. An authorized account
    /// gets the message popup with the text for its schedule, and an unauthorized one gets the PIN
    /// popup. For other schedule ids the message label keeps its previous text.
    /// </summary>
    public void ShowApTwHealPopup()
    {
        if(GuildDataManager.Instance.ActionPoint == GuildDataManager.Instance.MaxActionPoint) {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("APは現在MAXです。", null);
            return;
        }

        //アカウント未連携ならPIN認証開く
        if (User.Me.UserTwitterParameter == null)
        {

            this.ShowPinCodePopup();

        }
        else if (User.Me.UserTwitterParameter.RecoverAt != null && User.Me.UserTwitterParameter.RecoverAt > GuildDataManager.Instance.GuildBattle.StartAt)
        {
        }
        else
        {
            this.AllPopupClose();
            if (User.Me.UserTwitterParameter.IsAuthorized)
            {
                TwitterSendMessagePopup.SetActive(true);
                if (GuildDataManager.Instance.GuildBattleScheduleId == 1)
                {
                    TweetSendMessage.text = @"ドラゴン育てて勝利を掴め!! みんなで遊べる協力バトル♪ 『ぼくとドラゴン』iOS/Androidにて好評配信中!! ぼくドラはこちら→ http://start.game.example #ぼくドラ";
                }
                else if (GuildDataManager.Instance.GuildBattleScheduleId == 2)
                {
                    TweetSendMessage.text = @"なぞって爽快♪ 湧き出るスライムを狩りまくれ!!気軽に遊べる協力バトル『ぼくとドラゴン』iOS/Androidにて好評配信中!! ぼくドラはこちら→ http://start.game.example #ぼくドラ";
                }
                else if (GuildDataManager.Instance.GuildBattleScheduleId == 3)
                {
                    TweetSendMessage.text = @"仲間との絆が勝利を導く!! 伝説の英雄とドラゴンが入り乱れる激アツバトルのスマホRPG『ぼくとドラゴン』iOS/Androidにて好評配信中!! ぼくドラはこちら→ http://start.game.example #ぼくドラ";
                }
            }
            else
            {
                this.ShowPinCodePopup();
            }

        }
    }
}
