/*
 * Plays the result animation shown after a card or dragon is strengthened, evolved,
 * skill-upgraded, given an inherited skill, bond-levelled or rarity-broken, then sends the player
 * back to the powerup page. The caller fills a Param through the Init method that matches the
 * powerup type and passes it under the "Param" key to Init. Init copies the fields for that type,
 * builds the floating material orbs, loads their textures and the unit's stand image, and then
 * starts startEffect. startEffect runs the animation phases in a fixed order; most phases show a
 * panel, wait for a tap through startWaitTap and OnTap, and then destroy what they created. A tap
 * while no tap is awaited raises Time.timeScale to fast-forward the timed waits, and the scale is
 * put back to 1 at each tap wait and before leaving the page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene objects are reached through lazily cached lookups under the BGPowerup object, while NGUI
/// panels are added under Root. Every public float below is a delay in seconds between two steps;
/// the delays are waited with WaitForSeconds, which counts scaled time.
/// </summary>
public class PowerupEffectPage : BasePage {

    #region 強化・継承
    /// <summary>
    /// Delays for strengthening, skill-up and inheritance. Because WaitForSeconds follows
    /// Time.timeScale, a skip at SKIP_TIME_SCALE 10 turns the 1.8 s wait before the 3D effect into
    /// 0.18 s of real time.
    /// </summary>
    [Header ("================ 強化・継承 ================")]
    [Header ("スキップ時のTimeScale")]
    public float SKIP_TIME_SCALE = 10.0f;
    [Header ("ドラゴン幼体のScale")]
    public float DRAGON_BABY_SCALE = 0.75f;
    [Header ("EXPゲージDuration")]
    public float DURATION_EXP_GAUGE = 0.25f;
    [Header ("遷移 ▶ 演出開始")]
    public float Time_Start_FromPageTrans = 0.5f;
    [Header ("演出開始 ▶ 成功/大成功/継承/アイテム3Dエフェクト")]
    public float Time_Effect3D_FromStart = 1.8f;
    [Header ("3Dエフェクト ▶ 成功/大成功/継承2Dエフェクト")]
    public float Time_Effect2D_FromEffect3D = 0.6f;
    [Header ("2Dエフェクト ▶ LVアップ演出開始")]
    public float Time_LvUp_FromEffect2D = 1.23f;
    [Header ("LVアップ演出開始 ▶ EXPゲージIN")]
    public float Time_ExpGaugeIn_FromLvUpStart = 0.12f;
    [Header ("EXPゲージIN ▶ ステータス詳細IN")]
    public float Time_StatusIn_FromExpGaugeIn = 0.05f;
    [Header ("ステータス詳細IN ▶ ステータス詳細")]
    public float Time_LabelStatus_FromSatusIn = 0.16f;
    [Header ("ステータス詳細 ▶ EXPゲージ演出開始")]
    public float Time_ExpGaugeEffect_FromLabelStatus = 0.20f;
    [Header ("EXPゲージ演出終了 ▶ タップ指示表示")]
    public float Time_SuggestTouch_FromExpGaugeEffectEnd = 1.67f;
    [Header ("UIスキルレベルアップ表示 ▶ スキルレベルアップエフェクト")]
    public float Time_EfSkillLvUp_FromUISkillLvUp = 0.33f;
    [Header ("スキルレベルアップエフェクト ▶ タップ指示表示")]
    public float Time_SuggestTouch_FromUILabelSkill = 2.0f;
    [Header ("タップ ▶ UIスキルレベルアップ表示")]
    public float Time_UISkillLvUp_FromTap = 0.0f;
    [Header ("メダル獲得表示 ▶ タップ指示表示")]
    public float Time_SuggestTouch_FromUILabelText = 1.0f;
    /// <summary>
    /// Starts as an empty list, so for types whose Param is not given skill-ups here SkillUpCount
    /// returns 0 and startEffect shows no skill panel. Init replaces it with Param.skillUps for
    /// card strengthening, skill-up items and evolution.
    /// </summary>
    private List<SkillUp> skillUps = new List<SkillUp>();
    /// <summary>
    /// Replaced in Init for card strengthening and evolution; its Count picks the orb layout prefab
    /// and the number of orbs that get textures.
    /// </summary>
    private List<Card> feedCards = new List<Card>();
    #endregion

    #region 進化
    /// <summary>
    /// Evolution delays, waited one after another by phaseAbsorb_Evol. With the defaults, 2.3 +
    /// 0.45 + 2.25 + 0.25 + 0.43 s pass before the evolution success UI, and effect_UI adds another
    /// 0.6 s.
    /// </summary>
    [Header ("================ 進化 ================")]
    [Header ("演出開始 ▶ 素材合成エフェクト")]
    public float Time_EvolOrbBurst_FromStart = 2.3f;
    [Header ("素材合成エフェクト ▶ 進化後キャラオーブR/SR/SSR")]
    public float Time_EvolOrb_FromEvolOrbBurst = 0.45f;
    [Header ("進化後キャラオーブR/SR/SSR ▶ 画面フラッシュ")]
    public float Time_EvolUIFlash_FromEvolOrb = 2.25f;
    [Header ("画面フラッシュ ▶ オーブ削除")]
    public float Time_DeleteOrb_FromEvolUIFlash = 0.25f;
    [Header ("オーブ削除 ▶ UI進化エフェクト")]
    public float Time_UISuccess04Evol_FromDeleteOrb = 0.43f;
    [Header ("UI進化エフェクト ▶ 進化エフェクト")]
    public float Time_EvolAfter_FromUISuccess04Evol = 0.37f;
    #endregion

    #region 覚醒
    /// <summary>
    /// Rarity-break delays chained by phase_Burst; with the defaults, 1.3 + 3.7 + 1.5 + 1.25 = 7.75
    /// s pass before the burst animation hands over to the result panel.
    /// </summary>
    [Header ("================ 覚醒 ================")]
    [Header ("覚醒演出開始 ▶ エフェクトR/SR/UR")]
    public float Time_BurstEffect_FromBurstStart = 1.3f;
    [Header ("エフェクトR/SR/UR ▶ キャラ出現R/SR/UR")]
    public float Time_BurstUnitAppear_FromBurstEffect = 3.7f;
    [Header ("キャラ出現R/SR/UR ▶ 「覚醒成功」テキスト")]
    public float Time_BurstText_FromBurstUnitAppear = 1.5f;
    [Header ("「覚醒成功」テキスト ▶ 覚醒演出後")]
    public float Time_BurstAfter_FromBurstText = 1.25f;
    #endregion

    #region ドラゴン
    /// <summary>
    /// Delays used only by the dragon gauge phase and the dragon evolution animation.
    /// </summary>
    [Header ("================ ドラゴン ================")]
    [Header ("EXPゲージIN ▶ EvolゲージIN")]
    public float Time_EvolGaugeIn_FromExpGaugeIn = 0.02f;
    [Header ("進化後ステータス詳細 ▶ ドラゴン進化表示")]
    public float Time_UIDragonEvolUp_FromExpGaugeEffectEnd = 2.0f;
    [Header ("ドラゴン進化表示 ▶ ドラゴン進化エフェクト")]
    public float Time_EfDragonEvolUp_FromUIDragonEvolUp = 0.33f;
    [Header ("ドラゴン進化エフェクト ▶ タップ指示")]
    public float Time_SuggestTouch_FromEfDragonEvolUp = 0.5f;
    [Header ("タップ認識 ▶ ドラゴン進化アニメ")]
    public float Time_AnimDragonEvol_FromTap = 0.5f;
    [Header ("ドラゴン進化アニメ ▶ 画面フラッシュ")]
    public float Time_EvolUIFlash_FromAnimDragonEvol = 4.66f;
    [Header ("画面フラッシュ ▶ 進化エフェクト")]
    public float Time_EvolAfterDragon_FromEvolUIFlash = 0.67f;
    [Header ("進化エフェクト ▶ 進化後ステータス詳細")]
    public float Time_UIFrDragonAfter_FromEvolAfterDragon = 0.5f;
    [Header ("ドラゴン進化エフェクト ▶ タップ指示")]
    public float Time_SuggestTouch_FromUIFrDragonAfter = 0.5f;
    #endregion
         
    #region アニメートリガー
    /// <summary>
    /// Trigger names sent to BGAnimator by phase_Burst: the dragon trigger when the unit is a
    /// beast, the card trigger otherwise.
    /// </summary>
    static readonly string TRIGGER_BURST_CARD = "burst_card";
    static readonly string TRIGGER_BURST_DRAGON = "burst_dragon";
    #endregion

    /// <summary>
    /// Data carrier the caller fills before opening this page. Each Init method sets powerupType
    /// and only the fields that type uses; other fields keep what the object already held. The
    /// page's Init reads fields by powerupType, so the Init method called has to match the effect
    /// wanted.
    /// </summary>
    public class Param
    {
        /// <summary>
        /// Picks the branch taken in the page's Init, in orb and texture setup, and in most checks
        /// inside startEffect.
        /// </summary>
        public POWERUP_TYPE powerupType;
        public UserCard powerupCard;          //カード強化
        public bool isBigSuccess;             //カード強化
        public int levelupCount;              //カード強化, 継承
        /// <summary>
        /// Assigned directly to the gauge sprite's fillAmount, so it is the fill fraction of the
        /// experience bar before the powerup.
        /// </summary>
        public float beforeExpSliderValue;    //カード強化, 継承
        public PowerupStatus stBefore;        //カード強化
        public PowerupStatus stAfter;         //カード強化
        /// <summary>
        /// Any value above 0 makes startEffect show the medal panel.
        /// </summary>
        public int medalCount;                //カード強化
        /// <summary>
        /// Entries whose LevelUp is above 0 are shown as rows in the skill panel; entries with 0
        /// are ignored.
        /// </summary>
        public List<SkillUp> skillUps;        //カード強化, cardスキルアップ, 進化
        public Item feedItem;                    //アイテム, スキルアップ, 継承
        public List<Card> feedCards;          //素材Card
        public Skill inheritSkill;            //継承
        public Card evolCardBefore;           //進化前Card
        public Card evolCardAfter;            //進化後Card
        /// <summary>
        /// Shown as the before value in the burst result panel, next to the unit's current
        /// MaxLevel.
        /// </summary>
        public int maxLevelBefore;                //最大レベル BtoOとBtoD
        public UserBeast powerupBeast;                    //ドラゴン強化
        public List<Beast> feedBeasts;                    //強化素材
        /// <summary>
        /// Number of evolution steps gained; it sets how many times the evolution gauge fills and
        /// whether phase_EvolDragon runs.
        /// </summary>
        public int dragonEvolCount;           //ドラゴン強化
        /// <summary>
        /// Fill fraction of the evolution gauge before the powerup, assigned directly to its
        /// fillAmount.
        /// </summary>
        public float beforeEvolSliderValue;   //ドラゴン強化
        public Beast beastBefore;             //ドラゴン強化
        public Beast beastAfter;              //ドラゴン強化
        /// <summary>
        /// A LevelUp above 0 shows the bond panel; for the DragonHeartUp type a 0 shows the
        /// no-skill-up message instead.
        /// </summary>
        public HeartUp heartUp;               //ドラゴン強化

        /// <summary>
        /// Card-fed strengthening: the only card path that sets feedCards, medalCount and skillUps
        /// together with the level data.
        /// </summary>
        public void InitPowerupByCard(UserCard powerupCard, List<Card> feedCards, bool isBigSuccess, 
            int levelupCount, float beforeExpSliderValue, PowerupStatus stBefore, PowerupStatus stAfter, List<SkillUp> skillUps, int medalCount)
        {
            this.powerupType = POWERUP_TYPE.PowerupByCard;
            this.powerupCard = powerupCard;
            this.feedCards = feedCards;
            this.isBigSuccess = isBigSuccess;
            this.levelupCount = levelupCount;
            this.beforeExpSliderValue = beforeExpSliderValue;
            this.stBefore = stBefore;
            this.stAfter = stAfter;
            this.skillUps = skillUps;
            this.medalCount = medalCount;
        }

        /// <summary>
        /// Item-fed strengthening. feedCards, skillUps and medalCount are not set here, so they
        /// carry whatever the Param already held.
        /// </summary>
        public void InitPowerupByItem(UserCard powerupCard, Item feedItem, bool isBigSuccess, 
            int levelupCount, float beforeExpSliderValue, PowerupStatus stBefore, PowerupStatus stAfter)
        {
            this.powerupType = POWERUP_TYPE.PowerupByItem;
            this.powerupCard = powerupCard;
            this.feedItem = feedItem;
            this.isBigSuccess = isBigSuccess;
            this.levelupCount = levelupCount;
            this.beforeExpSliderValue = beforeExpSliderValue;
            this.stBefore = stBefore;
            this.stAfter = stAfter;
        }

        /// <summary>
        /// Skill-up by item. No level data is set; startEffect skips the gauge for this type by
        /// checking powerupType, not levelupCount.
        /// </summary>
        public void InitSkillup(UserCard powerupCard, Item feedItem, List<SkillUp> skillUps)
        {
            this.powerupType = POWERUP_TYPE.SkillupItem;
            this.powerupCard = powerupCard;
            this.feedItem = feedItem;
            this.skillUps = skillUps;
        }

        /// <summary>
        /// Inheritance needs only the card, the consumed item and the skill whose label
        /// phaseInherit prints.
        /// </summary>
        public void InitInherit(UserCard powerupCard, Item feedItem, Skill inheritSkill)
        {
            this.powerupType = POWERUP_TYPE.Inherit;
            this.powerupCard = powerupCard;
            this.feedItem = feedItem;
            this.inheritSkill = inheritSkill;
        }

        /// <summary>
        /// Evolution. isBigSuccess is not set, and effect_UI adds no 2D success effect for this
        /// type, which shows the evolution success UI instead.
        /// </summary>
        public void InitEvol(UserCard powerupCard, Card evolCardBefore, Card evolCardAfter, List<Card> feedCards,
            int levelupCount, float beforeExpSliderValue, PowerupStatus stBefore, PowerupStatus stAfter, List<SkillUp> skillUps, int medalCount)
        {
            this.powerupType = POWERUP_TYPE.Evol;
            this.powerupCard = powerupCard;
            this.evolCardBefore = evolCardBefore;
            this.evolCardAfter = evolCardAfter;
            this.feedCards = feedCards;
            this.levelupCount = levelupCount;
            this.beforeExpSliderValue = beforeExpSliderValue;
            this.stBefore = stBefore;
            this.stAfter = stAfter;
            this.skillUps = skillUps;
            this.medalCount = medalCount;
        }

        /// <summary>
        /// Rarity break of a card; the page's Init also stores the card as burstUserUnit.
        /// </summary>
        public void InitBurstCard(UserCard powerupCard, int maxLevelBefore, float beforeExpSliderValue)
        {
            this.powerupType = POWERUP_TYPE.BurstCard;
            this.powerupCard = powerupCard;
            this.maxLevelBefore = maxLevelBefore;
            this.beforeExpSliderValue = beforeExpSliderValue;
        }

        /// <summary>
        /// Dragon fed with dragons: the only dragon path that sets feedBeasts, whose Count picks
        /// the orb layout prefab.
        /// </summary>
        public void InitDragonByDragon(UserBeast powerupBeast, Beast beastBefore, Beast beastAfter, List<Beast> feedBeasts, bool isBigSuccess, int dragonEvolCount, float beforeEvolSliderValue, int levelupCount, float beforeExpSliderValue, PowerupStatus stBefore, PowerupStatus stAfter, HeartUp heartUp, int medalCount)
        {
            this.powerupType = POWERUP_TYPE.DragonByDragon;
            this.powerupBeast = powerupBeast;
            this.beastBefore = beastBefore;
            this.beastAfter = beastAfter;
            this.feedBeasts = feedBeasts;
            this.isBigSuccess = isBigSuccess;
            this.dragonEvolCount = dragonEvolCount;
            this.beforeEvolSliderValue = beforeEvolSliderValue;
            this.levelupCount = levelupCount;
            this.beforeExpSliderValue = beforeExpSliderValue;
            this.stBefore = stBefore;
            this.stAfter = stAfter;
            this.heartUp = heartUp;
            this.medalCount = medalCount;
        }

        /// <summary>
        /// Dragon fed with an item; medalCount is not set, so it carries whatever the Param already
        /// held.
        /// </summary>
        public void InitDragonByItem(UserBeast powerupBeast, Beast beastBefore, Beast beastAfter, Item feedItem, bool isBigSuccess, int dragonEvolCount, float beforeEvolSliderValue, int levelupCount, float beforeExpSliderValue, PowerupStatus stBefore, PowerupStatus stAfter, HeartUp heartUp)
        {
            this.powerupType = POWERUP_TYPE.DragonByItem;
            this.powerupBeast = powerupBeast;
            this.beastBefore = beastBefore;
            this.beastAfter = beastAfter;
            this.feedItem = feedItem;
            this.isBigSuccess = isBigSuccess;
            this.dragonEvolCount = dragonEvolCount;
            this.beforeEvolSliderValue = beforeEvolSliderValue;
            this.levelupCount = levelupCount;
            this.beforeExpSliderValue = beforeExpSliderValue;
            this.stBefore = stBefore;
            this.stAfter = stAfter;
            this.heartUp = heartUp;
        }

        /// <summary>
        /// Bond level-up only. No level or evolution data is set, and startEffect skips the dragon
        /// gauge for this type by checking powerupType.
        /// </summary>
        public void InitDragonHeartUp(UserBeast powerupBeast, Beast beastBefore, Item feedItem, HeartUp heartUp)
        {
            this.powerupType = POWERUP_TYPE.DragonHeartUp;
            this.powerupBeast = powerupBeast;
            this.beastBefore = beastBefore;
            this.feedItem = feedItem;
            this.heartUp = heartUp;
        }

        /// <summary>
        /// Rarity break of a dragon; the page's Init also stores the beast as burstUserUnit, and
        /// the evolution slider value is only copied.
        /// </summary>
        public void InitBurstDragon(UserBeast powerupBeast, int maxLevelBefore, float beforeExpSliderValue, float beforeEvolSliderValue)
        {
            this.powerupType = POWERUP_TYPE.BurstDragon;
            this.powerupBeast = powerupBeast;
            this.maxLevelBefore = maxLevelBefore;
            this.beforeExpSliderValue = beforeExpSliderValue;
            this.beforeEvolSliderValue = beforeEvolSliderValue;
        }
    }

    private Hashtable param;
    /// <summary>
    /// Page-side copies of the Param fields, filled in Init for the current powerup type only.
    /// </summary>
    private POWERUP_TYPE powerupType;
    private UserCard powerupCard;             //カード強化
    private bool isBigSuccess;                //カード強化
    private int levelupCount;                 //カード強化
    private float beforeExpSliderValue;       //カード強化
    private int medalCount;                   //カード強化
    private Item feedItem;                       //アイテム, スキルアップ, 継承
    private int feedItemAmount;               //アイテム
    /// <summary>
    /// Level before the powerup, computed in Init as the current Level minus levelupCount; the
    /// level label counts up from it.
    /// </summary>
    private int fromLevel;                    //カード強化, 継承
    private PowerupStatus stBefore;           //カード強化
    private PowerupStatus stAfter;            //カード強化
    private Skill inheritSkill;               //継承
    private int maxLevelBefore;               //最大レベル
    /// <summary>
    /// The card or the dragon being rarity-broken, used through the shared IUserUnit interface so
    /// the burst code handles both.
    /// </summary>
    private IUserUnit burstUserUnit;              //BurstCard, BurstDragon

    //prefab
    GameObject powerupCardObj;
    /// <summary>
    /// Lazily found and cached. Unity's overloaded null test also re-finds it after the object is
    /// destroyed. Its material receives the before image in every type except the burst ones that
    /// show no stand.
    /// </summary>
    GameObject PowerupCardObj
    {
        get
        {
            if (powerupCardObj == null)
            {
                powerupCardObj = GameObject.Find("BGPowerup").transform.Find("powerup_bg/base/GachaChara00").gameObject;
            }
            return powerupCardObj;
        }
    }

    GameObject powerupCardObjAfter;
    /// <summary>
    /// Child under BaseAfter whose material receives the after image of an evolving card or dragon.
    /// </summary>
    GameObject PowerupCardObjAfter
    {
        get
        {
            if (powerupCardObjAfter == null)
            {
                powerupCardObjAfter = GameObject.Find("BGPowerup").transform.Find("powerup_bg/BaseAfter/GachaChara00").gameObject;
            }
            return powerupCardObjAfter;
        }
    }


    GameObject bgPowerup;
    /// <summary>
    /// Parent for the 3D effect prefabs and the source of BGAnimator; looked up by name the first
    /// time it is needed.
    /// </summary>
    GameObject BGPowerup
    {
        get
        {
            if (bgPowerup == null)
            {
                bgPowerup = GameObject.Find("BGPowerup").gameObject;
            }
            return bgPowerup;
        }
    }

    Animator bgAnimator;
    /// <summary>
    /// Drives the 3D background. Init's caller path plays the prepare states and sets the "start",
    /// "window", "chara_flash", "dragon_evol" and burst triggers.
    /// </summary>
    Animator BGAnimator
    {
        get
        {
            if (bgAnimator == null)
            {
                bgAnimator = BGPowerup.GetComponent<Animator>();
            }
            return bgAnimator;
        }
    }

    GameObject stuffRoot;
    /// <summary>
    /// Parent for the orb layout prefab created in Init.
    /// </summary>
    GameObject StuffRoot
    {
        get
        {
            if (stuffRoot == null)
            {
                stuffRoot = GameObject.Find("BGPowerup/StuffRoot").gameObject;
            }
            return stuffRoot;
        }
    }

    Camera cam3;
    /// <summary>
    /// Camera handed to each orb's LookAtCamera so the orbs face it.
    /// </summary>
    Camera Cam3
    {
        get
        {
            if (cam3 == null)
            {
                cam3 = GameObject.Find("BGPowerup/powerup_camera/CameraControl/Cam3").GetComponent<Camera>();
            }
            return cam3;
        }
    }

    /// <summary>
    /// Handshake with OnTap: startWaitTap sets waitTap and clears tapped, then OnTap sets tapped
    /// and clears waitTap to let the coroutine continue.
    /// </summary>
    bool waitTap;
    bool tapped;
    /// <summary>
    /// Orb layout prefab made in Init. Its Animator is enabled only when an absorb phase starts, so
    /// the orbs stay still until then.
    /// </summary>
    GameObject bgStuffPosi;
    GameObject effect3D;
    GameObject effectUI;
    GameObject uiFrLevel;
    GameObject uiFrExp;
    GameObject uiFrStatus;
    GameObject uiLabelStatus;
    /// <summary>
    /// Gauge sprite shared between the gauge phase that creates it and the coroutine that fills it.
    /// </summary>
    UISprite expGauge;
    Animation lvIncrementAnimation;
    GameObject uiLevelUp;
    GameObject efLevelUp;
    /// <summary>
    /// Current tap prompt. Each phase creates it after its delay; OnTap and the delete methods
    /// destroy it.
    /// </summary>
    GameObject uiSuggestTouch;
    GameObject uiSkillLevelup;
    GameObject efSkillLevelup;
    GameObject uiLabelSkill;
    GameObject uiFrSkill;
    /// <summary>
    /// Holds either a plain text panel or a flavour panel; deleteUiFrText and deletePhaseTalkEvol
    /// remove it.
    /// </summary>
    GameObject uiFrText;
    Card evolCardBefore;
    Card evolCardAfter;
    GameObject evolOrbBurst;
    GameObject evolOrb;
    GameObject uiSuccess04Evol;

    //覚醒
    GameObject burstRoot;
    GameObject burstStand;
    GameObject burstText;


    //以下、ドラゴン
    int dragonEvolCount;                //ドラゴン強化
    float beforeEvolSliderValue;        //ドラゴン強化
    UserBeast powerupBeast;             //ドラゴン強化
    List<Beast> feedBeasts;                        //強化素材
    Beast beastBefore;                  //ドラゴン強化
    Beast beastAfter;                   //ドラゴン強化
    HeartUp heartUp;                    //ドラゴン強化
    GameObject uiFrEvolEXP;
    GameObject uiDragonEvolUp;
    UISprite evolGauge;
    GameObject uiFrSub;
    GameObject uiFrDragonAfter;
    /// <summary>
    /// Set by the two dragon gauge coroutines when they finish; phaseGauge_Dragon polls them
    /// through isEndGauges.
    /// </summary>
    bool isEndExpGauge;
    bool isEndEvolGauge;


    /// <summary>
    /// Reports no background kind to the base page; the 3D scene under BGPowerup provides the
    /// backdrop.
    /// </summary>
    protected override BG_KIND GetBgKind()
    {
        return BG_KIND.None;
    }

    /// <summary>
    /// Requires param to hold a PowerupEffectPage.Param under the key "Param"; a null param or a
    /// missing key stops the method with an exception before anything is set up.
    /// </summary>
    public override IEnumerator Init(Hashtable param = null)
    {

        PowerupEffectPage.Param powerupParam = (PowerupEffectPage.Param)param["Param"];

        //カード強化・アイテム強化共通
        this.powerupType = powerupParam.powerupType;
        //カード強化・アイテム強化・継承共通
        if (powerupType == POWERUP_TYPE.PowerupByCard) //狙い：カード強化
        {
            this.powerupCard = powerupParam.powerupCard;
            this.feedCards = powerupParam.feedCards;
            this.isBigSuccess = powerupParam.isBigSuccess;
            this.levelupCount = powerupParam.levelupCount;
            this.beforeExpSliderValue = powerupParam.beforeExpSliderValue;
            this.stBefore = powerupParam.stBefore;
            this.stAfter = powerupParam.stAfter;
            this.skillUps = powerupParam.skillUps;
            this.medalCount = powerupParam.medalCount;
        }
        else if (powerupType == POWERUP_TYPE.PowerupByItem) //狙い：アイテム強化
        {
            this.powerupCard = powerupParam.powerupCard;
            this.feedItem = powerupParam.feedItem;
            this.isBigSuccess = powerupParam.isBigSuccess;
            this.levelupCount = powerupParam.levelupCount;
            this.beforeExpSliderValue = powerupParam.beforeExpSliderValue;
            this.stBefore = powerupParam.stBefore;
            this.stAfter = powerupParam.stAfter;
            this.medalCount = powerupParam.medalCount;
        }
        else if (powerupType == POWERUP_TYPE.SkillupItem) //狙い：スキルアップ
        {
            this.powerupCard = powerupParam.powerupCard;
            this.feedItem = powerupParam.feedItem;
            this.skillUps = powerupParam.skillUps;
        }
        else if (powerupType == POWERUP_TYPE.Inherit) //狙い：スキル継承
        {
            this.powerupCard = powerupParam.powerupCard;
            this.feedItem = powerupParam.feedItem;
            this.inheritSkill = powerupParam.inheritSkill;
        }
        else if (powerupType == POWERUP_TYPE.Evol) //狙い：進化
        {
            this.powerupCard = powerupParam.powerupCard;
            this.evolCardBefore = powerupParam.evolCardBefore;
            this.evolCardAfter = powerupParam.evolCardAfter;
            this.feedCards = powerupParam.feedCards;
            this.levelupCount = powerupParam.levelupCount;
            this.beforeExpSliderValue = powerupParam.beforeExpSliderValue;
            this.stBefore = powerupParam.stBefore;
            this.stAfter = powerupParam.stAfter;
            this.skillUps = powerupParam.skillUps;
            this.medalCount = powerupParam.medalCount;
        }
        else if (powerupType == POWERUP_TYPE.BurstCard) //狙い：レアリティ突破
        {
            this.powerupCard = powerupParam.powerupCard;
            this.burstUserUnit = this.powerupCard;
            this.beforeExpSliderValue = powerupParam.beforeExpSliderValue;
            this.maxLevelBefore = powerupParam.maxLevelBefore;
        }

        //以下、ドラゴン
        else if (powerupType == POWERUP_TYPE.DragonByDragon) //狙い：ドラゴン強化
        {
            this.powerupBeast = powerupParam.powerupBeast;
            this.beastBefore = powerupParam.beastBefore;
            this.beastAfter = powerupParam.beastAfter;
            this.feedBeasts = powerupParam.feedBeasts;
            this.isBigSuccess = powerupParam.isBigSuccess;
            this.dragonEvolCount = powerupParam.dragonEvolCount;
            this.beforeEvolSliderValue = powerupParam.beforeEvolSliderValue;
            this.levelupCount = powerupParam.levelupCount;
            this.beforeExpSliderValue = powerupParam.beforeExpSliderValue;
            this.stBefore = powerupParam.stBefore;
            this.stAfter = powerupParam.stAfter;
            this.heartUp = powerupParam.heartUp;
            this.medalCount = powerupParam.medalCount;
        }
        else if (powerupType == POWERUP_TYPE.DragonByItem) //狙い：ドラゴン強化
        {
            this.powerupBeast = powerupParam.powerupBeast;
            this.beastBefore = powerupParam.beastBefore;
            this.beastAfter = powerupParam.beastAfter;
            this.feedItem = powerupParam.feedItem;
            this.isBigSuccess = powerupParam.isBigSuccess;
            this.dragonEvolCount = powerupParam.dragonEvolCount;
            this.beforeEvolSliderValue = powerupParam.beforeEvolSliderValue;
            this.levelupCount = powerupParam.levelupCount;
            this.beforeExpSliderValue = powerupParam.beforeExpSliderValue;
            this.stBefore = powerupParam.stBefore;
            this.stAfter = powerupParam.stAfter;
            this.heartUp = powerupParam.heartUp;
        }
        else if (powerupType == POWERUP_TYPE.DragonHeartUp) //狙い：ドラゴン絆レベルアップ
        {
            this.powerupBeast = powerupParam.powerupBeast;
            this.beastBefore = powerupParam.beastBefore;
            this.feedItem = powerupParam.feedItem;
            this.heartUp = powerupParam.heartUp;
        }
        else if (powerupType == POWERUP_TYPE.BurstDragon) //狙い：ドラゴン覚醒
        {
            this.powerupBeast = powerupParam.powerupBeast;
            this.burstUserUnit = this.powerupBeast;
            this.beforeExpSliderValue = powerupParam.beforeExpSliderValue;
            this.beforeEvolSliderValue = powerupParam.beforeEvolSliderValue;
            this.maxLevelBefore = powerupParam.maxLevelBefore;
        }

        // For types that never set levelupCount it is 0, so fromLevel is just the current level.
        // Example: Level 15 after levelupCount 3 gives fromLevel 12.
        if (this.powerupCard != null)
        {
            fromLevel = powerupCard.Level - levelupCount;
        }
        else if (this.powerupBeast != null)
        {
            fromLevel = powerupBeast.Level - levelupCount;
        }

        // Chooses the orb layout prefab by type. Card-style paths pick it by feed count, item
        // paths use a single-orb layout, and burst paths use the BurstRoot children instead.
        if (powerupType == POWERUP_TYPE.PowerupByCard) //カード強化
        {
            // Three feed cards format to "Powerup/BGStuffPosi03". The prefab has to hold a
            // Rotate01/01/Orb through Rotate03/03/Orb chain, or Find returns null and .gameObject
            // throws.
            string path = string.Format("Powerup/BGStuffPosi{0:00}", feedCards.Count);
            this.bgStuffPosi = WhCommon.AddChild(StuffRoot, ResourceUtil.LoadPrefab(path));
            int index = 1;
            // Each feed item gets one orb, numbered from 01 in list order; the same numbering is
            // used again when textures are loaded.
            foreach (var c in feedCards)
            {
                string orbPath = string.Format("Rotate{0:00}/{0:00}/Orb", index);
                GameObject orb = this.bgStuffPosi.transform.Find(orbPath).gameObject;
                orb.GetComponent<LookAtCamera>().camera = Cam3;
                index++;
            }
        }
        else if (powerupType == POWERUP_TYPE.DragonByDragon) //ドラゴン強化
        {
            string path = string.Format("Powerup/BGStuffPosi{0:00}", feedBeasts.Count);
            this.bgStuffPosi = WhCommon.AddChild(StuffRoot, ResourceUtil.LoadPrefab(path));
            int index = 1;
            foreach (var b in feedBeasts)
            {
                string orbPath = string.Format("Rotate{0:00}/{0:00}/Orb", index);
                GameObject orb = this.bgStuffPosi.transform.Find(orbPath).gameObject;
                orb.GetComponent<LookAtCamera>().camera = Cam3;
                index++;
            }
        }
        else if (powerupType == POWERUP_TYPE.Inherit || // スキル継承
            powerupType == POWERUP_TYPE.PowerupByItem || // アイテム強化
            powerupType == POWERUP_TYPE.SkillupItem) // スキルアップ
        {
            // Inherit, item strengthening and skill-up share one orb that later shows the item
            // icon.
            this.bgStuffPosi = WhCommon.AddChild(StuffRoot, ResourceUtil.LoadPrefab("Powerup/BGStuffPosiItem"));
            GameObject orb = this.bgStuffPosi.transform.Find("Rotate01/01/Orb").gameObject;
            orb.GetComponent<LookAtCamera>().camera = Cam3;
        }
        else if (powerupType == POWERUP_TYPE.Evol) //進化
        {
            string path = string.Format("Powerup/BGEvolStuffPosi{0:00}", feedCards.Count);
            this.bgStuffPosi = WhCommon.AddChild(StuffRoot, ResourceUtil.LoadPrefab(path));
            int index = 1;
            foreach (var c in feedCards)
            {
                string orbPath = string.Format("Rotate{0:00}/{0:00}/Orb", index);
                GameObject orb = this.bgStuffPosi.transform.Find(orbPath).gameObject;
                orb.GetComponent<LookAtCamera>().camera = Cam3;
                index++;
            }
        }
        else if (powerupType == POWERUP_TYPE.BurstCard || powerupType == POWERUP_TYPE.BurstDragon) //レアリティ突破
        {
            // init_BurstRoot has to run first because the stand and background lookups search
            // under burstRoot.
            init_BurstRoot();
            init_BurstStand();
            init_BurstBG();
        }
        else //ドラゴン絆レベルアップ
        {
            this.bgStuffPosi = WhCommon.AddChild(StuffRoot, ResourceUtil.LoadPrefab("Powerup/BGStuffPosiItem"));
            GameObject orb = this.bgStuffPosi.transform.Find("Rotate01/01/Orb").gameObject;
            orb.GetComponent<LookAtCamera>().camera = Cam3;
        }

        // A dragon at the first evolution step is drawn smaller by shrinking the base that holds
        // the stand image.
        if (this.beastBefore != null && this.beastBefore.EvolStep == 1)
        {
            GameObject.Find("BGPowerup").transform.Find("powerup_bg/base").transform.localScale = new Vector3(DRAGON_BABY_SCALE, DRAGON_BABY_SCALE, DRAGON_BABY_SCALE);
        }

        //素材画像ロード
        if (powerupType == POWERUP_TYPE.Evol || powerupType == POWERUP_TYPE.PowerupByCard)
        {
            // Textures are loaded one after another into the first material of each orb, matching
            // the Rotate numbering used during setup.
            int index = 1;
            foreach (var feedCard in feedCards)
            {
                Material[] materials = this.bgStuffPosi.transform.Find(string.Format("Rotate{0:00}/{0:00}/Orb", index)).gameObject.renderer.materials;
                yield return StartCoroutine(ImageDownloadManager.Instance.LoadTexture(feedCard, CARD_PING_TYPE.Combined, materials[0]));
                index++;
            }
        }
        else if (powerupType == POWERUP_TYPE.DragonByDragon)
        {
            int index = 1;
            foreach (var feedBeast in feedBeasts)
            {
                Material[] materials = this.bgStuffPosi.transform.Find(string.Format("Rotate{0:00}/{0:00}/Orb", index)).gameObject.renderer.materials;
                yield return StartCoroutine(ImageDownloadManager.Instance.LoadTexture(feedBeast, BEAST_PING_TYPE.Combined, materials[0]));
                index++;
            }
        }
        else if (powerupType == POWERUP_TYPE.BurstCard || powerupType == POWERUP_TYPE.BurstDragon)
        {
            //立ち絵は使ってない
        }
        else
        {
            // Item icon for the single orb, used by Inherit, PowerupByItem, SkillupItem,
            // DragonByItem and DragonHeartUp.
            Material mat = this.bgStuffPosi.transform.Find("Rotate01/01/Orb").gameObject.renderer.material;
            yield return StartCoroutine(ImageDownloadManager.Instance.LoadTexture(this.feedItem, ICON_PING_TYPE.LargeNoFrame, mat));
        }

        //進化画像ロード
        if (powerupType == POWERUP_TYPE.Evol)
        {
            yield return StartCoroutine(ImageDownloadManager.Instance.LoadTexture(this.evolCardBefore, CARD_PING_TYPE.Stand512,
                                                                                    this.PowerupCardObj.renderer.material));
            yield return StartCoroutine(ImageDownloadManager.Instance.LoadTexture(this.evolCardAfter, CARD_PING_TYPE.Stand512,
                                                                                    this.PowerupCardObjAfter.renderer.material));
        }
        else if (powerupType == POWERUP_TYPE.DragonByItem ||
           powerupType == POWERUP_TYPE.DragonByDragon)
        {
            yield return StartCoroutine(ImageDownloadManager.Instance.LoadTexture(this.beastBefore, BEAST_PING_TYPE.Stand,
                                                                                    this.PowerupCardObj.renderer.material));
            if (beastAfter != null) //完成体ならafterはnull
            {
                yield return StartCoroutine(ImageDownloadManager.Instance.LoadTexture(this.beastAfter, BEAST_PING_TYPE.Stand,
                                                                                    this.PowerupCardObjAfter.renderer.material));
            }
        }
        else if (powerupType == POWERUP_TYPE.DragonHeartUp)
        {
            yield return StartCoroutine(ImageDownloadManager.Instance.LoadTexture(this.beastBefore, BEAST_PING_TYPE.Stand,
                                                                                    this.PowerupCardObj.renderer.material));
        }
        else if (powerupType == POWERUP_TYPE.BurstDragon)
        {
            yield return StartCoroutine(ImageDownloadManager.Instance.LoadTexture(this.powerupBeast.Beast, BEAST_PING_TYPE.Stand,
                                                                                    this.PowerupCardObj.renderer.material));
        }
        else
        {
            // PowerupByCard, PowerupByItem, SkillupItem, Inherit and BurstCard load the current
            // card's stand image.
            yield return StartCoroutine(ImageDownloadManager.Instance.LoadTexture(this.powerupCard.Card, CARD_PING_TYPE.Stand512,
                                                                                    this.PowerupCardObj.renderer.material));
        }

        // Started without yielding, so Init finishes once the images are loaded and the animation
        // then runs on its own.
        StartCoroutine(startEffect());
    }

    /// <summary>
    /// Runs the whole sequence. The absorb or burst phase comes first, then the gauges,
    /// inheritance, skill-up, bond, dragon evolution, medal, flavour text and burst result panels,
    /// each only when its condition holds, and finally the move back to the powerup page.
    /// </summary>
    IEnumerator startEffect()
    {
        // The animator is enabled here, after the textures are in place. Evolution and burst first
        // play their prepare states; the other types wait for the "start" trigger in the absorb
        // phase.
        BGAnimator.enabled = true;
        if (this.powerupType == POWERUP_TYPE.Evol)
        {
            this.BGAnimator.Play("Powerup3DEvolPrepare");
        }
        else if (this.powerupType == POWERUP_TYPE.BurstCard || this.powerupType == POWERUP_TYPE.BurstDragon)
        {
            this.BGAnimator.Play("Powerup3DBurstPrepare");
        }

        yield return new WaitForSeconds(Time_Start_FromPageTrans);

        if (powerupType == POWERUP_TYPE.Evol)
        {
            yield return StartCoroutine(phaseAbsorb_Evol());
            deletePhaseAbsorb_Evol();
        }
        else if (powerupType == POWERUP_TYPE.BurstCard || powerupType == POWERUP_TYPE.BurstDragon)
        {
            yield return StartCoroutine(phase_Burst());
        }
        else
        {
            yield return StartCoroutine(phaseAbsorb_Powerup());
        }

        // A tap during the absorb phase may have raised the time scale, so it is reset before the
        // gauge delay.
        Time.timeScale = 1.0f;
        yield return new WaitForSeconds(Time_LvUp_FromEffect2D);

        // The card gauge runs only if a level was gained or the bar grew. Example: levelupCount 0
        // with the bar going from 0.30 to 0.45 still shows the gauge, while an unchanged 0.30
        // skips it.
        if (this.powerupCard != null && this.powerupType != POWERUP_TYPE.SkillupItem) //LvとEXPのアニメーションは終了。タップしたらページ遷移
        {
            //スキルアップのみの場合はゲージ不要
            if (levelupCount > 0 || beforeExpSliderValue < this.powerupCard.ExpSliderValue)
            {
                yield return StartCoroutine(phaseGauge());
                yield return StartCoroutine(startWaitTap());
                deletePhaseGauge();
            }
        }
        else if (this.powerupBeast != null && this.powerupType != POWERUP_TYPE.DragonHeartUp)
        {
            //絆レベルアップのみの場合はゲージ不要
            if (levelupCount > 0 || beforeExpSliderValue < this.powerupBeast.ExpSliderValue || dragonEvolCount > 0 || beforeEvolSliderValue < this.powerupBeast.EvolStepExpSliderValue) //どちらかのゲージが増加した
            {
                yield return StartCoroutine(phaseGauge_Dragon());
                yield return StartCoroutine(startWaitTap());
                deletePhaseGauge_Dragon();
            }
        }

        if (powerupType != POWERUP_TYPE.SkillupItem || powerupType != POWERUP_TYPE.DragonHeartUp)
        {
            BGAnimator.SetTrigger("window");
        }

        // Inheritance shows its message and then clears through deletePhaseSkillUp, which also
        // removes the tap prompt it created.
        if (this.powerupType == POWERUP_TYPE.Inherit) //継承表示。タップしたらページ遷移
        {
            yield return StartCoroutine(phaseInherit());
            yield return StartCoroutine(startWaitTap());
            deletePhaseSkillUp();
        }

        // With any skill levelled the rows are shown. A skill-up item that levelled nothing shows
        // the no-skill-up message, and every other type with no gains shows nothing.
        if (this.skillUps != null)
        {
            if (SkillUpCount(this.skillUps) > 0) //スキルアップ表示。タップしたらページ遷移
            {
                yield return StartCoroutine(phaseSkillUp());
                yield return StartCoroutine(startWaitTap());
                deletePhaseSkillUp();
            }
            else if (powerupType == POWERUP_TYPE.SkillupItem)
            {
                //スキルアップしませんでした。表示。タップしたらページ遷移
                yield return StartCoroutine(phaseNotSkillUp());
                yield return StartCoroutine(startWaitTap());
            }
        }

        // The bond panel reuses the skill panel prefab and its delete method.
        if (heartUp != null)
        {
            if (heartUp.LevelUp > 0) //絆レベルアップ表示。タップしたらページ遷移
            {
                yield return StartCoroutine(phaseHeartUp());
                yield return StartCoroutine(startWaitTap());
                deletePhaseSkillUp();
            }
            else
            {
                //スキルアップしませんでした。表示。タップしたらページ遷移
                if (powerupType == POWERUP_TYPE.DragonHeartUp)
                {
                    yield return StartCoroutine(phaseNotSkillUp());
                    yield return StartCoroutine(startWaitTap());
                }
            }
        }

        // Dragon evolution animation runs after the gauge, bond and skill panels, using beastAfter
        // for its message.
        if (this.dragonEvolCount > 0)
        {
            yield return StartCoroutine(phase_EvolDragon());
            yield return StartCoroutine(startWaitTap());
            deletePhaseEvolDragon();
        }

        // The medal panel uses uiFrText, which deleteUiFrText removes together with the prompt.
        if (medalCount > 0) //メダル獲得表示。タップしたらページ遷移
        {
            yield return StartCoroutine(phaseMedal());
            yield return StartCoroutine(startWaitTap());
            deleteUiFrText();
        }

        // After evolution the flavour text of the evolved card is shown last.
        if (this.powerupType == POWERUP_TYPE.Evol) //フレーバーテキスト表示。タップしたらページ遷移
        {
            yield return StartCoroutine(phaseTalkEvol());
            yield return StartCoroutine(startWaitTap());
            deletePhaseTalkEvol();
        }

        if (powerupType == POWERUP_TYPE.BurstCard || powerupType == POWERUP_TYPE.BurstDragon)
        {
            yield return StartCoroutine(show_BurstResult());
            yield return StartCoroutine(startWaitTap());
            hide_BurstResult();
        }

        // The scale is reset before leaving so the next scene is not fast-forwarded by a skip made
        // during the final phase.
        Time.timeScale = 1.0f;
        PageManager.Instance.GoScene("01_Home", "Prefab/Page/PowerupPage", null, PageManager.REFRESH_TYPE.Force, false, true);

        yield break;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Resets the time scale so a pending skip does not carry over, then blocks the calling
    /// coroutine each frame until OnTap sets tapped.
    /// </summary>
    IEnumerator startWaitTap()
    {
        Time.timeScale = 1.0f;
        tapped = false;
        waitTap = true;
        while (!tapped)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Does one of two things. Outside a tap wait it fast-forwards the current phase; during a wait
    /// it releases startWaitTap and removes the prompt at once.
    /// </summary>
    public void OnTap()
    {
        if (!waitTap)
        {
            Time.timeScale = SKIP_TIME_SCALE;
        }
        else
        {
            tapped = true;
            waitTap = false;
            if (uiSuggestTouch != null)
            {
                Destroy(uiSuggestTouch);
            }
        }
    }

    public void OnClickSkip()
    {
    }

    //カード強化演出
    IEnumerator phaseAbsorb_Powerup()
    {
        BGAnimator.SetTrigger("start");
        this.bgStuffPosi.GetComponent<Animator>().enabled = true;
        yield return StartCoroutine(effect_3D());
        yield return StartCoroutine(effect_UI());
    }

    //カード強化演出
    IEnumerator effect_3D()
    {
        yield return new WaitForSeconds(Time_Effect3D_FromStart);
        if (this.powerupType == POWERUP_TYPE.PowerupByCard ||
            this.powerupType == POWERUP_TYPE.PowerupByItem ||
            this.powerupType == POWERUP_TYPE.DragonByDragon ||
            this.powerupType == POWERUP_TYPE.DragonByItem)
        {
            if (this.isBigSuccess)
            {
                this.effect3D = WhCommon.AddChild(this.BGPowerup, ResourceUtil.LoadPrefab("Powerup/EfSuccess02"));
            }
            else
            {
                this.effect3D = WhCommon.AddChild(this.BGPowerup, ResourceUtil.LoadPrefab("Powerup/EfSuccess01"));
            }
        }
        else if (this.powerupType == POWERUP_TYPE.Inherit ||
            this.powerupType == POWERUP_TYPE.SkillupItem ||
            this.powerupType == POWERUP_TYPE.DragonHeartUp)
        {
            this.effect3D = WhCommon.AddChild(this.BGPowerup, ResourceUtil.LoadPrefab("Powerup/EfSuccessSkill"));
        }
    }

    /// <summary>
    /// Only the level-gaining types play a success sound, and inheritance gets its own UI.
    /// SkillupItem, DragonHeartUp and Evol add nothing in this step.
    /// </summary>
    IEnumerator effect_UI()
    {
        yield return new WaitForSeconds(Time_Effect2D_FromEffect3D);

        if (this.powerupType == POWERUP_TYPE.PowerupByCard ||
            this.powerupType == POWERUP_TYPE.PowerupByItem ||
            this.powerupType == POWERUP_TYPE.DragonByDragon ||
            this.powerupType == POWERUP_TYPE.DragonByItem)
        {
            if (this.isBigSuccess)
            {
                this.effectUI = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UISuccess02"));
                WhSingletonMonoBehaviour<AudioManager>.Instance.PlayPowerupSE(AudioManager.POWERUP_SE.Kyoka_02, 1.0f);
            }
            else
            {
                this.effectUI = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UISuccess01"));
                WhSingletonMonoBehaviour<AudioManager>.Instance.PlayPowerupSE(AudioManager.POWERUP_SE.Kyoka_01, 1.0f);
            }
        }
        else if (this.powerupType == POWERUP_TYPE.Inherit)
        {
            this.effectUI = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UISuccess03Inherit"));
        }
    }

    /// <summary>
    /// Card gauge phase. It shows the level panel at fromLevel, adds the experience panel with the
    /// bar at its old fill, animates the fill, and then adds the status comparison, the MAX badge
    /// and the tap prompt.
    /// </summary>
    IEnumerator phaseGauge()
    {
        BGAnimator.SetTrigger("window");
        uiFrLevel = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UIFrLevel"));
        setUIFrLevel(fromLevel, 0);
        lvIncrementAnimation = uiFrLevel.transform.Find("Fr_Level/Level").GetComponent<Animation>();
        yield return new WaitForSeconds(Time_ExpGaugeIn_FromLvUpStart);
        uiFrExp = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UIFrEXP"));
        // The bonus marker on the gauge is shown only for a big success.
        uiFrExp.transform.Find("Bonus").gameObject.SetActive(this.isBigSuccess);
        expGauge = uiFrExp.transform.Find("Frame/Gauge").GetComponent<UISprite>();
        expGauge.fillAmount = beforeExpSliderValue;
        yield return new WaitForSeconds(Time_ExpGaugeEffect_FromLabelStatus);
        yield return StartCoroutine(this.expGaugeEffect());
        // The status comparison appears only when at least one level was gained, since stBefore
        // and stAfter differ only then.
        if (this.levelupCount > 0)
        {
            uiFrStatus = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UIFrStatus"));
            setLabelStatus(stBefore, stAfter);
        }
        // Shown after a short pause whenever the card ends at its level cap.
        if (this.powerupCard.Level == this.powerupCard.MaxLevel)
        {
            yield return new WaitForSeconds(0.5f);
            uiFrLevel.transform.Find("Fr_Level/MAX").gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(Time_SuggestTouch_FromExpGaugeEffectEnd);
        uiSuggestTouch = WhCommon.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UISuggestTouch"));
    }

    /// <summary>
    /// Fills the before, after and gain labels for the four stats. Example: AT going from 100 to
    /// 120 shows 100, 120 and "(+20)".
    /// </summary>
    void setLabelStatus(PowerupStatus before, PowerupStatus after)
    {
        uiFrStatus.transform.Find("RootAT/Tx_Before").GetComponent<UILabel>().text = before.AT.ToString();
        uiFrStatus.transform.Find("RootDF/Tx_Before").GetComponent<UILabel>().text = before.DF.ToString();
        uiFrStatus.transform.Find("RootMA/Tx_Before").GetComponent<UILabel>().text = before.MA.ToString();
        uiFrStatus.transform.Find("RootMD/Tx_Before").GetComponent<UILabel>().text = before.MD.ToString();
        uiFrStatus.transform.Find("RootAT/Tx_After").GetComponent<UILabel>().text = after.AT.ToString();
        uiFrStatus.transform.Find("RootDF/Tx_After").GetComponent<UILabel>().text = after.DF.ToString();
        uiFrStatus.transform.Find("RootMA/Tx_After").GetComponent<UILabel>().text = after.MA.ToString();
        uiFrStatus.transform.Find("RootMD/Tx_After").GetComponent<UILabel>().text = after.MD.ToString();
        uiFrStatus.transform.Find("RootAT/Tx_Diff").GetComponent<UILabel>().text = "(+" + (after.AT - before.AT).ToString() + ")";
        uiFrStatus.transform.Find("RootDF/Tx_Diff").GetComponent<UILabel>().text = "(+" + (after.DF - before.DF).ToString() + ")";
        uiFrStatus.transform.Find("RootMA/Tx_Diff").GetComponent<UILabel>().text = "(+" + (after.MA - before.MA).ToString() + ")";
        uiFrStatus.transform.Find("RootMD/Tx_Diff").GetComponent<UILabel>().text = "(+" + (after.MD - before.MD).ToString() + ")";
    }

    /// <summary>
    /// Fills the bar to full once per level gained, with a level-up flash, label update and effects
    /// each time, then fills it to the final fraction at half speed. A skip jumps the label to
    /// fromLevel + levelupCount and goes straight to the final fill.
    /// </summary>
    IEnumerator expGaugeEffect()
    {

        for (int i = 0; i < levelupCount; i++)
        {
            if (Time.timeScale > 1.0f)
            {
                setUIFrLevel(fromLevel, levelupCount);
                break;
            }
            WhSingletonMonoBehaviour<AudioManager>.Instance.PlayPowerupSE(AudioManager.POWERUP_SE.Kyoka_03, 1.0f);
            while (expGauge.fillAmount < 1.0f)
            {
                // Time.deltaTime is scaled, so a full bar takes 0.25 s normally and about 0.025 s
                // at a time scale of 10.
                expGauge.fillAmount += Time.deltaTime / DURATION_EXP_GAUGE;
                yield return null;
            }
            WhCommon.AddChild(BGPowerup, ResourceUtil.LoadPrefab("Powerup/EfEXPGauge"));
            lvIncrementAnimation.Play("LVIncrement");
            WhSingletonMonoBehaviour<AudioManager>.Instance.PlayPowerupSE(AudioManager.POWERUP_SE.Kyoka_04, 1.0f);
            if (uiLevelUp != null)
            {
                Destroy(uiLevelUp);
            }
            BGAnimator.SetTrigger("chara_flash");
            setUIFrLevel(fromLevel, i + 1);
            uiLevelUp = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UILevelUp"));
            WhCommon.AddChild(BGPowerup, ResourceUtil.LoadPrefab("Powerup/EfLevelUp"));
            // Computes the level reached after i+1 increments. With Level 20 equal to MaxLevel and
            // levelupCount 3, the step at i=2 gives 20 - 0 = 20, so the bar is left full and the
            // partial fill is skipped.
            if (this.powerupCard.Level - (levelupCount - (i + 1)) == this.powerupCard.MaxLevel)
            {
                yield break;
            }
            // The bar is emptied for the next level only if the cap was not reached.
            expGauge.fillAmount = 0.0f;
        }
        if (expGauge.fillAmount < this.powerupCard.ExpSliderValue)
        {
            WhSingletonMonoBehaviour<AudioManager>.Instance.PlayPowerupSE(AudioManager.POWERUP_SE.Kyoka_03, 1.0f);
        }
        // The last partial fill runs at half speed, so an empty-to-full span would take 0.5 s.
        while (expGauge.fillAmount < this.powerupCard.ExpSliderValue)
        {
            expGauge.fillAmount += Time.deltaTime / (DURATION_EXP_GAUGE * 2);
            yield return null;
        }
        // Snaps the bar to the exact final value, whether the fill stepped past it or the bar
        // started above it.
        expGauge.fillAmount = powerupCard.ExpSliderValue;
    }

    /// <summary>
    /// Level label shows fromLevel + diff. Example: fromLevel 12 and diff 3 give "15" and "(+3)",
    /// while diff 0 gives "12" with an empty gain label.
    /// </summary>
    void setUIFrLevel(int fromLevel, int diff)
    {
        if (diff == 0)
        {
            uiFrLevel.transform.Find("Fr_Level/Level").GetComponent<UILabel>().text = (fromLevel + diff).ToString();
            uiFrLevel.transform.Find("Fr_Level/Diff").GetComponent<UILabel>().text = string.Empty;
        }
        else
        {
            uiFrLevel.transform.Find("Fr_Level/Level").GetComponent<UILabel>().text = (fromLevel + diff).ToString();
            uiFrLevel.transform.Find("Fr_Level/Diff").GetComponent<UILabel>().text = "(+" + diff + ")";
        }
    }

    /// <summary>
    /// Destroys every object the card gauge phase can create, each guarded by a null check.
    /// </summary>
    void deletePhaseGauge()
    {
        if (uiLevelUp != null)
        {
            Destroy(uiLevelUp);
        }

        if (uiFrLevel != null)
        {
            Destroy(uiFrLevel);
        }
        if (uiFrExp != null)
        {
            Destroy(uiFrExp);
        }
        if (uiFrStatus != null)
        {
            Destroy(uiFrStatus);
        }
        if (uiSuggestTouch != null)
        {
            Destroy(uiSuggestTouch);
        }
        if (uiFrEvolEXP != null)
        {
            Destroy(uiFrEvolEXP);
        }
    }

    /// <summary>
    /// Prints the inherited skill's label in a text panel and then adds the tap prompt after the
    /// shared delay.
    /// </summary>
    IEnumerator phaseInherit()
    {
        CreateUiFrText(string.Format("{0}を継承しました", this.inheritSkill.Label));
        yield return new WaitForSeconds(Time_SuggestTouch_FromUILabelText);
        uiSuggestTouch = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UISuggestTouch"));
    }
    //スキルレベルアップ
    IEnumerator phaseSkillUp()
    {
        yield return new WaitForSeconds(Time_UISkillLvUp_FromTap);
        uiSkillLevelup = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UISkillLevelUp"));
        uiFrSkill = WhCommon.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UIFrSkill"), new Vector3(0, 80f, 0));
        uiFrSkill.GetComponent<Animator>().SetInteger("skillup_count", SkillUpCount(skillUps));
        WhSingletonMonoBehaviour<AudioManager>.Instance.PlayPowerupSE(AudioManager.POWERUP_SE.Kyoka_05, 1.0f);
        int index = 1;
        for (int i = 0; i < skillUps.Count; i++)
        {
            if (skillUps[i].LevelUp > 0)
            {
                setFrSkill(index, skillUps[i].UserCardSkill, skillUps[i].LevelUp);
                ++index;
            }
        }
        yield return new WaitForSeconds(Time_EfSkillLvUp_FromUISkillLvUp);
        efSkillLevelup = NGUITools.AddChild(BGPowerup, ResourceUtil.LoadPrefab("Powerup/EfSkillLevelUp"));
        BGAnimator.SetTrigger("chara_flash");
        yield return new WaitForSeconds(Time_SuggestTouch_FromUILabelSkill);
        uiSuggestTouch = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UISuggestTouch"));
    }

    /// <summary>
    /// Fills one skill row with the kind icon, the skill label, the new level and the gain, e.g.
    /// "(+2)".
    /// </summary>
    void setFrSkill(int index, UserCardSkill ucs, int diff)
    {
        uiFrSkill.transform.Find(string.Format("Skill{0}/Icon", index)).GetComponent<UISprite>().spriteName = getSkillIconName(ucs);
        uiFrSkill.transform.Find(string.Format("Skill{0}/Tx_Skill", index)).GetComponent<UILabel>().text = ucs.Skill.Label;
        uiFrSkill.transform.Find(string.Format("Skill{0}/Tx_After", index)).GetComponent<UILabel>().text = ucs.Level.ToString();
        uiFrSkill.transform.Find(string.Format("Skill{0}/Tx_Diff", index)).GetComponent<UILabel>().text = "(+" + diff.ToString() + ")";
    }

    /// <summary>
    /// Maps the skill kind to a sprite name; any kind not listed falls through to "icon_reactive".
    /// </summary>
    string getSkillIconName(UserCardSkill ucs)
    {
        if (ucs.Skill.KindEnum == Skill.KIND.Assault)
        {
            return "icon_assault";
        }
        else if (ucs.Skill.KindEnum == Skill.KIND.Magic)
        {
            return "icon_magic";
        }
        else if (ucs.Skill.KindEnum == Skill.KIND.Heal)
        {
            return "icon_heal";
        }
        else if (ucs.Skill.KindEnum == Skill.KIND.Backup)
        {
            return "icon_backup";
        }
        else if (ucs.Skill.KindEnum == Skill.KIND.Shoot)
        {
            return "icon_shoot";
        }
        else if (ucs.Skill.KindEnum == Skill.KIND.Yell)
        {
            return "icon_yell";
        }
        else if (ucs.Skill.KindEnum == Skill.KIND.FrontReactive)
        {
            return "icon_front_reactive";
        }
        else if (ucs.Skill.KindEnum == Skill.KIND.BackReactive)
        {
            return "icon_back_reactive";
        }
        else
        {
            return "icon_reactive";
        }
    }

    /// <summary>
    /// Shared cleanup for the skill, bond and inheritance panels.
    /// </summary>
    void deletePhaseSkillUp()
    {
        if (uiSkillLevelup != null)
        {
            Destroy(uiSkillLevelup);
        }
        if (uiFrSkill != null)
        {
            Destroy(uiFrSkill);
        }
        if (efSkillLevelup != null)
        {
            Destroy(efSkillLevelup);
        }
        if (uiSuggestTouch != null)
        {
            Destroy(uiSuggestTouch);
        }
    }

    /// <summary>
    /// Shows the number of medals received in a text panel, followed by the tap prompt.
    /// </summary>
    IEnumerator phaseMedal()
    {
        CreateUiFrText(string.Format("レアメダルを {0} 枚獲得しました。", medalCount));
        yield return new WaitForSeconds(Time_SuggestTouch_FromUILabelText);
        uiSuggestTouch = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UISuggestTouch"));
    }

    IEnumerator phaseNotSkillUp()
    {
        CreateUiFrText("スキルアップしませんでした。");
        yield return new WaitForSeconds(Time_SuggestTouch_FromUILabelText);
        uiSuggestTouch = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UISuggestTouch"));
    }

    /// <summary>
    /// The label height is read again after the text is set, and the frame sprite is sized to it
    /// plus 50. Example: a label 60 high gives a frame 110 high.
    /// </summary>
    void CreateUiFrText(string text)
    {
        uiFrText = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UIFrText"));
        int height = uiFrText.transform.Find("Frame/Label").GetComponent<UILabel>().height;
        uiFrText.transform.Find("Frame/Label").GetComponent<UILabel>().text = text;
        height = uiFrText.transform.Find("Frame/Label").GetComponent<UILabel>().height;
        uiFrText.transform.Find("Frame").GetComponent<UISprite>().height = (height + 50);
    }

    /// <summary>
    /// Shows the evolved card's TalkAppear text and turns on one rarity frame child. UR and LG
    /// share the UR frame, and any other rarity turns none on.
    /// </summary>
    void CreateUIFrFlavor(Card card)
    {
        uiFrText = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UIFrFlavor"));
        int height = uiFrText.transform.Find("Frame/Label").GetComponent<UILabel>().height;
        uiFrText.transform.Find("Frame/Label").GetComponent<UILabel>().text = card.TalkAppear;
        if (card.RarityEnum == Card.RARITY.N)
        {
            uiFrText.transform.Find("Frame/Frame/N").gameObject.SetActive(true);
        }
        else if (card.RarityEnum == Card.RARITY.R)
        {
            uiFrText.transform.Find("Frame/Frame/R").gameObject.SetActive(true);
        }
        else if (card.RarityEnum == Card.RARITY.SR)
        {
            uiFrText.transform.Find("Frame/Frame/SR").gameObject.SetActive(true);
        }
        else if (card.RarityEnum == Card.RARITY.UR || card.RarityEnum == Card.RARITY.LG)
        {
            uiFrText.transform.Find("Frame/Frame/UR").gameObject.SetActive(true);
        }
    }

    void deleteUiFrText()
    {
        if (uiFrText != null)
        {
            Destroy(uiFrText);
        }
        if (uiSuggestTouch != null)
        {
            Destroy(uiSuggestTouch);
        }
    }

    /// <summary>
    /// Counts only entries whose LevelUp is above 0. Example: level-ups of 1, 0 and 2 give 2.
    /// </summary>
    int SkillUpCount(List<SkillUp> skillUps)
    {
        int result = 0;
        foreach (SkillUp skillUp in skillUps)
        {
            if (skillUp.LevelUp > 0)
            {
                result += 1;
            }
        }
        return result;
    }

    //カード進化演出
    IEnumerator phaseAbsorb_Evol()
    {
        BGAnimator.SetTrigger("start");
        this.bgStuffPosi.GetComponent<Animator>().enabled = true;
        yield return StartCoroutine(effect_evolOrbBurst());
        yield return StartCoroutine(effect_evolOrb());
        yield return StartCoroutine(effect_EvolUIFlash());
        yield return StartCoroutine(effect_DeleteOrb());
        yield return StartCoroutine(effect_UISuccess04Evol());
        yield return StartCoroutine(effect_UI());
    }

    IEnumerator effect_evolOrbBurst()
    {
        yield return new WaitForSeconds(Time_EvolOrbBurst_FromStart);
        this.evolOrbBurst = WhCommon.AddChild(this.BGPowerup, ResourceUtil.LoadPrefab("Powerup/EvolOrbBurst"));
    }

    /// <summary>
    /// The orb follows the evolved card's rarity, with UR and LG sharing the SSR prefab; any other
    /// rarity adds no orb.
    /// </summary>
    IEnumerator effect_evolOrb()
    {
        yield return new WaitForSeconds(Time_EvolOrb_FromEvolOrbBurst);
        if (this.evolCardAfter.RarityEnum == Card.RARITY.N)
        {
            this.evolOrb = NGUITools.AddChild(this.BGPowerup, ResourceUtil.LoadPrefab("Powerup/EvolOrbN"));
        }
        else if (this.evolCardAfter.RarityEnum == Card.RARITY.R)
        {
            this.evolOrb = NGUITools.AddChild(this.BGPowerup, ResourceUtil.LoadPrefab("Powerup/EvolOrbR"));
        }
        else if (this.evolCardAfter.RarityEnum == Card.RARITY.SR)
        {
            this.evolOrb = NGUITools.AddChild(this.BGPowerup, ResourceUtil.LoadPrefab("Powerup/EvolOrbSR"));
        }
        else if (this.evolCardAfter.RarityEnum == Card.RARITY.UR || this.evolCardAfter.RarityEnum == Card.RARITY.LG)
        {
            this.evolOrb = NGUITools.AddChild(this.BGPowerup, ResourceUtil.LoadPrefab("Powerup/EvolOrbSSR"));
        }
    }

    IEnumerator effect_EvolUIFlash()
    {
        yield return new WaitForSeconds(Time_EvolUIFlash_FromEvolOrb);
        WhCommon.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/EvolUIFlash"));
    }

    /// <summary>
    /// Removes the rarity orb after the flash; deletePhaseAbsorb_Evol checks it again, so
    /// destroying it twice is avoided by the null tests.
    /// </summary>
    IEnumerator effect_DeleteOrb()
    {
        yield return new WaitForSeconds(Time_DeleteOrb_FromEvolUIFlash);
        if (this.evolOrb != null)
        {
            Destroy(this.evolOrb);
        }
    }

    IEnumerator effect_UISuccess04Evol()
    {
        yield return new WaitForSeconds(Time_UISuccess04Evol_FromDeleteOrb);
        this.uiSuccess04Evol = WhCommon.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UISuccess04Evol"));
    }

    IEnumerator effect_EvolAfter()
    {
        yield return new WaitForSeconds(Time_EvolAfter_FromUISuccess04Evol);
        WhCommon.AddChild(this.BGPowerup, ResourceUtil.LoadPrefab("Powerup/EvolAfter"));
    }

    /// <summary>
    /// Removes the burst and orb effects that were parented to BGPowerup once the evolution absorb
    /// phase has finished.
    /// </summary>
    void deletePhaseAbsorb_Evol()
    {
        if (this.evolOrbBurst != null)
        {
            Destroy(this.evolOrbBurst);
        }
        if (this.evolOrb != null)
        {
            Destroy(this.evolOrb);
        }
    }

    /// <summary>
    /// Shows the evolved card's flavour text with its rarity frame, then the tap prompt.
    /// </summary>
    IEnumerator phaseTalkEvol()
    {
        CreateUIFrFlavor(this.evolCardAfter);
        yield return new WaitForSeconds(Time_SuggestTouch_FromUILabelText);
        uiSuggestTouch = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UISuggestTouch"));
    }

    void deletePhaseTalkEvol()
    {
        if (uiFrText != null)
        {
            Destroy(uiFrText);
        }
        if (uiSuggestTouch != null)
        {
            Destroy(uiSuggestTouch);
        }
    }

    /// <summary>
    /// Sets the unit-specific burst trigger, then runs four timed steps: hide the stand and show
    /// the rarity effect, show the debris, show the success text, and finally switch the background
    /// to the window state.
    /// </summary>
    IEnumerator phase_Burst()
    {
        if (burstUserUnit.Unit.IsBeast)
        {
            BGAnimator.SetTrigger(TRIGGER_BURST_DRAGON);
        }
        else
        {
            BGAnimator.SetTrigger(TRIGGER_BURST_CARD);
        }
        yield return StartCoroutine(effect_BurstEffect());
        yield return StartCoroutine(effect_BurstUnitAppear());
        yield return StartCoroutine(effect_BurstText());
        yield return StartCoroutine(effect_BurstAfter());
    }

    /// <summary>
    /// Turns on the shared burst effect children under BurstRoot before the rarity-specific ones
    /// are chosen.
    /// </summary>
    void init_BurstRoot()
    {
        burstRoot = this.BGPowerup.transform.Find("BurstRoot").gameObject;
        burstRoot.transform.Find("Flash").gameObject.SetActive(true);
        burstRoot.transform.Find("Light").gameObject.SetActive(true);
        burstRoot.transform.Find("OrbInOrb").gameObject.SetActive(true);
        burstRoot.transform.Find("StormB").gameObject.SetActive(true);
        burstRoot.transform.Find("StormF").gameObject.SetActive(true);
    }

    /// <summary>
    /// The child name combines unit type and rarity suffix. Example: a dragon whose origin is super
    /// rare gives "BurstStandDragonSR", and a rare card gives "BurstStandOrbR".
    /// </summary>
    void init_BurstStand()
    {
        burstStand = burstRoot.transform.Find(string.Format("BurstStand{0}{1}", burstUserUnit.Unit.IsBeast ? "Dragon" : "Orb", burstRarityStr)).gameObject;
        burstStand.SetActive(true);
    }

    void init_BurstBG()
    {
        burstRoot.transform.Find(string.Format("BG_{0}", burstRarityStr)).gameObject.SetActive(true);
    }

    /// <summary>
    /// The stand is hidden at the same moment the rarity effect "Ef01_" plus the suffix is shown.
    /// </summary>
    IEnumerator effect_BurstEffect()
    {
        yield return new WaitForSeconds(Time_BurstEffect_FromBurstStart);
        burstStand.SetActive(false);
        burstRoot.transform.Find(string.Format("Ef01_{0}", burstRarityStr)).gameObject.SetActive(true);
    }

    IEnumerator effect_BurstUnitAppear()
    {
        yield return new WaitForSeconds(Time_BurstUnitAppear_FromBurstEffect);
        burstRoot.transform.Find(string.Format("Debris_{0}", burstRarityStr)).gameObject.SetActive(true);
    }

    IEnumerator effect_BurstText()
    {
        yield return new WaitForSeconds(Time_BurstText_FromBurstUnitAppear);
        NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UISuccessBurst01"));
    }

    /// <summary>
    /// Hands the scene back to the window state and hides the whole burst tree before the result
    /// panel appears.
    /// </summary>
    IEnumerator effect_BurstAfter()
    {
        yield return new WaitForSeconds(Time_BurstAfter_FromBurstText);
        BGAnimator.SetTrigger("window");
        burstRoot.SetActive(false);
    }

    /// <summary>
    /// Shows the maximum level before the break next to the unit's current MaxLevel, then after the
    /// shared delay flashes the unit and adds the prompt.
    /// </summary>
    IEnumerator show_BurstResult()
    {
        burstText = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UIFrBurst"));
        burstText.transform.Find("Root/Tx_Before").gameObject.GetComponent<UILabel>().text = this.maxLevelBefore.ToString();
        burstText.transform.Find("Root/Tx_After").gameObject.GetComponent<UILabel>().text = this.burstUserUnit.MaxLevel.ToString();
        yield return new WaitForSeconds(Time_SuggestTouch_FromUILabelText);
        BGAnimator.SetTrigger("chara_flash");
        uiSuggestTouch = WhCommon.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UISuggestTouch"));
    }

    void hide_BurstResult()
    {
        burstText.SetActive(false);
    }

    /// <summary>
    /// Suffix for burst object names, taken from the rarity of the unit's evolution origin: "R",
    /// "SR", or "UR" for ultra rare and legend; any other rarity yields no suffix.
    /// </summary>
    private string burstRarityStr
    {
        get
        {
            IUnit orginUnit = burstUserUnit.Unit.EvolOriginUnit;
            if (orginUnit.IsRare)
            {
                return "R";
            }
            else if (orginUnit.IsSuperRare)
            {
                return "SR";
            }
            else if (orginUnit.IsUltraRare || orginUnit.IsLegend)
            {
                return "UR";
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// True only when both dragon gauge coroutines have finished.
    /// </summary>
    private bool isEndGauges
    {
        get { return isEndExpGauge && isEndEvolGauge; }
    }
    //ゲージ
    IEnumerator phaseGauge_Dragon()
    {
        BGAnimator.SetTrigger("window");
        uiFrLevel = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UIFrLevel"));
        setUIFrLevel(fromLevel, 0);
        lvIncrementAnimation = uiFrLevel.transform.Find("Fr_Level/Level").GetComponent<Animation>();
        yield return new WaitForSeconds(Time_ExpGaugeIn_FromLvUpStart);
        uiFrExp = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UIFrEXP"));
        uiFrExp.transform.Find("Bonus").gameObject.SetActive(this.isBigSuccess);
        expGauge = uiFrExp.transform.Find("Frame/Gauge").GetComponent<UISprite>();
        expGauge.fillAmount = beforeExpSliderValue;
        yield return new WaitForSeconds(Time_EvolGaugeIn_FromExpGaugeIn);
        uiFrEvolEXP = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UIFrEvolEXP"));
        // The evolution panel is moved 30 units down from its prefab position.
        uiFrEvolEXP.transform.SetLocalY(uiFrEvolEXP.transform.localPosition.y - 30f);
        evolGauge = uiFrEvolEXP.transform.Find("Frame/GaugeRed").GetComponent<UISprite>();
        evolGauge.fillAmount = beforeEvolSliderValue;

        yield return new WaitForSeconds(Time_ExpGaugeEffect_FromLabelStatus);
        // The flags are cleared before the coroutines start. A coroutine with nothing to fill sets
        // its flag during StartCoroutine itself, and clearing the flags afterwards would make the
        // wait loop below never end.
        isEndExpGauge = false;
        isEndEvolGauge = false;
        StartCoroutine(this.evolGaugeEffect_Dragon());
        StartCoroutine(this.expGaugeEffect_Dragon());
        while (!isEndGauges)
        {
            yield return null;
        }
        if (this.levelupCount > 0)
        {
            yield return new WaitForSeconds(Time_StatusIn_FromExpGaugeIn);
            uiFrStatus = WhCommon.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UIFrStatus"), new Vector3(0f, -50f, 0f));
            setLabelStatus(stBefore, stAfter);
        }

        if (this.powerupBeast.Level == this.powerupBeast.MaxLevel)
        {
            yield return new WaitForSeconds(0.5f);
            uiFrLevel.transform.Find("Fr_Level/MAX").gameObject.SetActive(true);
        }
        //進化演出開始
        if (this.dragonEvolCount > 0)
        {
            Time.timeScale = 1.0f;
            yield return new WaitForSeconds(Time_UIDragonEvolUp_FromExpGaugeEffectEnd);
            if (uiLevelUp != null)
            {
                Destroy(uiLevelUp);
            }
            uiDragonEvolUp = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UIDragonEvolUp"));
            yield return new WaitForSeconds(Time_EfDragonEvolUp_FromUIDragonEvolUp);
            WhCommon.AddChild(BGPowerup, ResourceUtil.LoadPrefab("Powerup/EfDragonEvolUp"));
            BGAnimator.SetTrigger("chara_flash");
        }
        //進化演出終了
        //ドラゴンを進化させると絆・経験値は0になる
        //それを表示しないATK・DEF・HEAL・SUPPORTは表示する仕様
        if (this.dragonEvolCount > 0 && this.beastAfter != null && this.beastAfter.EvolStep == this.beastAfter.MaxEvolStep)
        {
            UnityEngine.Object.Destroy(uiFrStatus);
            uiFrSub = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UIFrSub"));
            uiFrSub.transform.Find("Frame/Label").GetComponent<UILabel>().text = "進化度が最大になりました！";
        }
        yield return new WaitForSeconds(Time_SuggestTouch_FromExpGaugeEffectEnd);
        uiSuggestTouch = WhCommon.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UISuggestTouch"));
        if (uiFrSub != null)
        {
            UnityEngine.Object.Destroy(uiFrSub);
        }
    }



    /// <summary>
    /// Same fill logic as expGaugeEffect but for the dragon. Every exit path sets isEndExpGauge,
    /// including the cap exit and the skip break, which falls through to the final fill.
    /// </summary>
    IEnumerator expGaugeEffect_Dragon()
    {

        for (int i = 0; i < levelupCount; i++)
        {
            if (Time.timeScale > 1.0f)
            {
                setUIFrLevel(fromLevel, levelupCount);
                break;
            }
            WhSingletonMonoBehaviour<AudioManager>.Instance.PlayPowerupSE(AudioManager.POWERUP_SE.Kyoka_03, 1.0f);
            while (expGauge.fillAmount < 1.0f)
            {
                expGauge.fillAmount += Time.deltaTime / DURATION_EXP_GAUGE;
                yield return null;
            }
            WhCommon.AddChild(BGPowerup, ResourceUtil.LoadPrefab("Powerup/EfEXPGauge"));
            lvIncrementAnimation.Play("LVIncrement");
            WhSingletonMonoBehaviour<AudioManager>.Instance.PlayPowerupSE(AudioManager.POWERUP_SE.Kyoka_04, 1.0f);
            if (uiLevelUp != null)
            {
                Destroy(uiLevelUp);
            }
            BGAnimator.SetTrigger("chara_flash");
            setUIFrLevel(fromLevel, i + 1);
            uiLevelUp = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UILevelUp"));
            WhCommon.AddChild(BGPowerup, ResourceUtil.LoadPrefab("Powerup/EfLevelUp"));
            if (this.powerupBeast.Level - (levelupCount - (i + 1)) == powerupBeast.MaxLevel)
            {
                isEndExpGauge = true;
                yield break;
            }
            expGauge.fillAmount = 0.0f;
        }
        if (expGauge.fillAmount < this.powerupBeast.ExpSliderValue)
        {
            WhSingletonMonoBehaviour<AudioManager>.Instance.PlayPowerupSE(AudioManager.POWERUP_SE.Kyoka_03, 1.0f);
        }
        while (expGauge.fillAmount < this.powerupBeast.ExpSliderValue)
        {
            expGauge.fillAmount += Time.deltaTime / (DURATION_EXP_GAUGE * 2);
            yield return null;
        }
        expGauge.fillAmount = powerupBeast.ExpSliderValue;
        isEndExpGauge = true;
    }

    /// <summary>
    /// Fills the evolution gauge once per step gained at half the experience speed, then fills the
    /// last part at a quarter speed, e.g. 1.0 s for a full empty-to-full span. The sound plays once
    /// at the start even when no step was gained.
    /// </summary>
    IEnumerator evolGaugeEffect_Dragon()
    {
        WhSingletonMonoBehaviour<AudioManager>.Instance.PlayPowerupSE(AudioManager.POWERUP_SE.Kyoka_03, 1.0f);
        for (int i = 0; i < dragonEvolCount; i++)
        {

            while (evolGauge.fillAmount < 1.0f)
            {
                evolGauge.fillAmount += Time.deltaTime / (DURATION_EXP_GAUGE * 2);
                yield return null;
            }
            WhCommon.AddChild(BGPowerup, ResourceUtil.LoadPrefab("Powerup/EfEvolGauge"));
            BGAnimator.SetTrigger("chara_flash");
            if (uiDragonEvolUp != null)
            {
                Destroy(uiDragonEvolUp);
            }

            // Evolution step reached after i+1 fills. Example: EvolStep 3 equal to MaxEvolStep
            // with dragonEvolCount 2 gives 3 - 0 = 3 at i=1, so the bar stays full and the flag is
            // set.
            if (this.powerupBeast.EvolStep - (dragonEvolCount - (i + 1)) == powerupBeast.Beast.MaxEvolStep)
            {
                isEndEvolGauge = true;
                yield break;
            }
            evolGauge.fillAmount = 0.0f;
        }
        if (evolGauge.fillAmount < this.powerupBeast.EvolStepExpSliderValue)
        {
            WhSingletonMonoBehaviour<AudioManager>.Instance.PlayPowerupSE(AudioManager.POWERUP_SE.Kyoka_03, 1.0f);
        }
        while (evolGauge.fillAmount < this.powerupBeast.EvolStepExpSliderValue)
        {
            evolGauge.fillAmount += Time.deltaTime / (DURATION_EXP_GAUGE * 4);
            yield return null;
        }
        evolGauge.fillAmount = this.powerupBeast.EvolStepExpSliderValue;
        isEndEvolGauge = true;
    }

    /// <summary>
    /// Destroys every object the dragon gauge phase can create, including the evolution panel and
    /// the evolution banner.
    /// </summary>
    void deletePhaseGauge_Dragon()
    {
        if (uiFrLevel != null)
        {
            Destroy(uiFrLevel);
        }
        if (uiFrExp != null)
        {
            Destroy(uiFrExp);
        }
        if (uiFrEvolEXP != null)
        {
            Destroy(uiFrEvolEXP);
        }
        if (uiFrStatus != null)
        {
            Destroy(uiFrStatus);
        }
        if (uiLevelUp != null)
        {
            Destroy(uiLevelUp);
        }
        if (uiDragonEvolUp != null)
        {
            Destroy(uiDragonEvolUp);
        }
        if (uiSuggestTouch != null)
        {
            Destroy(uiSuggestTouch);
        }
    }

    //ドラゴン進化アニメーション
    IEnumerator phase_EvolDragon()
    {
        yield return new WaitForSeconds(Time_AnimDragonEvol_FromTap);
        BGAnimator.SetTrigger("dragon_evol");
        GameObject efDragonEvol = WhCommon.AddChild(BGPowerup, ResourceUtil.LoadPrefab("Powerup/EfDragonEvol"));
        yield return new WaitForSeconds(Time_EvolUIFlash_FromAnimDragonEvol);
        NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/EvolUIFlash"));
        yield return new WaitForSeconds(Time_EvolAfterDragon_FromEvolUIFlash);
        NGUITools.AddChild(BGPowerup, ResourceUtil.LoadPrefab("Powerup/EvolAfterDragon"));
        Destroy(efDragonEvol);
        yield return new WaitForSeconds(Time_UIFrDragonAfter_FromEvolAfterDragon);
        uiFrDragonAfter = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UIFrDragonAfter"));
        // The evolution label is indexed by EvolStep - 1, so EvolStep 2 reads entry 1; the new
        // level cap comes from the beast's current MaxLevel.
        string messate = string.Format("{0}は{1}に進化\nレベル上限が{2}にアップ",
                                            beastAfter.Origin.Label,
                                            WhStrings.GACHA_EFFECT_EVOL_LABELS[this.beastAfter.EvolStep - 1],
                                            powerupBeast.MaxLevel);
        setLabelDragonAfter(messate, this.stBefore, this.stAfter);
        yield return new WaitForSeconds(Time_SuggestTouch_FromUIFrDragonAfter);
        uiSuggestTouch = WhCommon.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UISuggestTouch"));
    }

    void deletePhaseEvolDragon()
    {
        if (uiFrDragonAfter != null)
        {
            Destroy(uiFrDragonAfter);
        }
        if (uiSuggestTouch != null)
        {
            Destroy(uiSuggestTouch);
        }
    }

    //ハートアップ
    IEnumerator phaseHeartUp()
    {
        yield return new WaitForSeconds(Time_UISkillLvUp_FromTap);
        uiSkillLevelup = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UISkillLevelUp"));
        uiFrSkill = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UIFrSkill"));
        uiFrSkill.GetComponent<Animator>().SetInteger("skillup_count", 1);
        WhSingletonMonoBehaviour<AudioManager>.Instance.PlayPowerupSE(AudioManager.POWERUP_SE.Kyoka_05, 1.0f);
        setFrHeart();
        yield return new WaitForSeconds(Time_EfSkillLvUp_FromUISkillLvUp);
        efSkillLevelup = NGUITools.AddChild(BGPowerup, ResourceUtil.LoadPrefab("Powerup/EfSkillLevelUp"));
        BGAnimator.SetTrigger("chara_flash");
        yield return new WaitForSeconds(Time_SuggestTouch_FromUILabelSkill);
        uiSuggestTouch = NGUITools.AddChild(Root, ResourceUtil.LoadPrefab("Powerup/UISuggestTouch"));
    }

    void setFrHeart()
    {
        uiFrSkill.transform.Find("Skill1/Icon").GetComponent<UISprite>().spriteName = "icon_heart";
        uiFrSkill.transform.Find("Skill1/Tx_Skill").GetComponent<UILabel>().text = heartUp.UserBeastHeart.Heart.Label;
        // The skill-name label of the single row is placed at a fixed position.
        Vector2 position = new Vector2(-74.0f, -1.0f); //絆レベル固定のため
        uiFrSkill.transform.Find("Skill1/Tx_Skill").transform.localPosition = position;
        uiFrSkill.transform.Find("Skill1/Tx_After").GetComponent<UILabel>().text = heartUp.UserBeastHeart.Level.ToString();
        uiFrSkill.transform.Find("Skill1/Tx_Diff").GetComponent<UILabel>().text = "(+" + heartUp.LevelUp.ToString() + ")";
    }

    /// <summary>
    /// Same four-stat before, after and gain layout as setLabelStatus, plus the evolution message
    /// in the top label.
    /// </summary>
    void setLabelDragonAfter(string text, PowerupStatus before, PowerupStatus after)
    {
        uiFrDragonAfter.transform.Find("Label").GetComponent<UILabel>().text = text;
        uiFrDragonAfter.transform.Find("RootAT/Tx_Before").GetComponent<UILabel>().text = before.AT.ToString();
        uiFrDragonAfter.transform.Find("RootDF/Tx_Before").GetComponent<UILabel>().text = before.DF.ToString();
        uiFrDragonAfter.transform.Find("RootMA/Tx_Before").GetComponent<UILabel>().text = before.MA.ToString();
        uiFrDragonAfter.transform.Find("RootMD/Tx_Before").GetComponent<UILabel>().text = before.MD.ToString();
        uiFrDragonAfter.transform.Find("RootAT/Tx_After").GetComponent<UILabel>().text = after.AT.ToString();
        uiFrDragonAfter.transform.Find("RootDF/Tx_After").GetComponent<UILabel>().text = after.DF.ToString();
        uiFrDragonAfter.transform.Find("RootMA/Tx_After").GetComponent<UILabel>().text = after.MA.ToString();
        uiFrDragonAfter.transform.Find("RootMD/Tx_After").GetComponent<UILabel>().text = after.MD.ToString();
        uiFrDragonAfter.transform.Find("RootAT/Tx_Diff").GetComponent<UILabel>().text = "(+" + (after.AT - before.AT).ToString() + ")";
        uiFrDragonAfter.transform.Find("RootDF/Tx_Diff").GetComponent<UILabel>().text = "(+" + (after.DF - before.DF).ToString() + ")";
        uiFrDragonAfter.transform.Find("RootMA/Tx_Diff").GetComponent<UILabel>().text = "(+" + (after.MA - before.MA).ToString() + ")";
        uiFrDragonAfter.transform.Find("RootMD/Tx_Diff").GetComponent<UILabel>().text = "(+" + (after.MD - before.MD).ToString() + ")";
    }
}
