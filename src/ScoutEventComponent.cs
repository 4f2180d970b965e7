/*
 * Drives the scout event panel on the home quest page. Init pulls prefabs out of the asset bundle
 * given earlier through SetAssetBundle; the caller creates instances of them and hands them back
 * through SetInfoRootUi and SetBonusTimer, which subscribe the UI handlers to this component's
 * events. Each AlwaysUpdate reads the user's scout data and pushes scout points, gate count, the
 * recovery countdown, and the fever and power-up timers to those subscribers, or hides everything
 * once no event is current. Init must come after SetAssetBundle and before the Set* calls, and
 * AlwaysUpdate reads the UI fields those calls fill. Entering the gate plays a wipe animation and
 * then switches scene, and a separate coroutine pair shows the next-reward banner.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Overrides Init, Sync and AlwaysUpdate from HomeQuestComponentBase.
/// </summary>
public class ScoutEventComponent : HomeQuestComponentBase
{
    /// <summary>
    /// Prefab names passed to AssetBundle.Load in Init.
    /// </summary>
    public readonly string m_PfbNameSlime          = "EnSlime95";
    public readonly string m_PfbNameUi             = "ScoutInfoRoot";
    /// <summary>
    /// Looked up in the scene with GameObject.Find rather than in the bundle; the home wipe is
    /// created under this panel.
    /// </summary>
    public readonly string m_NameBlackoutPanel     = "40_BlackoutPanel";
    public readonly string m_PfbNameSlimeHomeWipe  = "SlimeWipeHome";
    public readonly string m_PfbNameBonusTimer     = "ScoutBonusTimer";
    public readonly string m_PfbNamePopupFailed    = "ScoutPopupFailed";
    public readonly string m_PfbNameHomeBlocker    = "ScoutHomeBlocker";
    public readonly string PREFAB_ASSETS_PATH      = "Assets/Tornevel/ResourcesStatic/EventScout/Prefab/";
    public readonly string TEMP_PREFAB_ASSETS_PATH = "Assets/Tornevel/ResourcesStatic/EventScout/TempAssets/Prefab/";
    public readonly string PREFAB_EXTENTION        = ".prefab";

    /// <summary>
    /// Animator state played on the wipe instance in GoEventScene.
    /// </summary>
    private readonly string ANIME_SLIME_FADEIN = "ScoutWipeIn";

    public static readonly string PARAM_HOME_REWARD_KEY = "ParamScoutEventHomeReward";
    public static readonly string PARAM_HOME_SCOUTREWARD_KEY = "ParamScoutEventHomeScoutReward";
    public static readonly string PARAM_HOME_SCOUT_FAILED_KEY = "ParamScoutEventFailed";
    public static readonly string PARAM_FROM_EVENTSCOUT_SCENE_KEY = "ParamFromEventScoutScene";
    public static readonly string PARAM_ASSETBUNDLE_KEY = "param_event_scout_assetbundle_key";
    public AssetBundle m_AssetBundle;
    private GameObject m_SlimeGameObject;
    private GameObject m_UiGameObject;
    private GameObject m_SlimeWipeHomeGameObject;
    private GameObject m_BlackoutPanelGameObject;
    private GameObject m_BonusTimerGameObject;
    private GameObject m_PopupFailedGameObject;

    /// <summary>
    /// Set when the reward banner's exit animation starts; RewardAnimCompleted returns false until
    /// then.
    /// </summary>
    private bool m_firstAnimCompleted;
    private ScoutInfoRootUI m_InfoRootUI;
    private ScoutVariousGaugeHeader m_VariousGaugeHeader;
    private HomeQuestPage m_HomeQuestPage;
    /// <summary>
    /// Copied once in Init from ScoutDataBridge, and CalcCloseGateTime counts down to it; nothing
    /// in this class refreshes it afterwards.
    /// </summary>
    private DateTime m_escapeAt;

    #region callback
    /// <summary>
    /// Each event wraps a private delegate field, so Init can replace the field with a no-op lambda
    /// and AlwaysUpdate can invoke it without a null check.
    /// </summary>
    public delegate void ScoutP_delegate(int scoutP, int scoutP_full);
    private ScoutP_delegate m_scoutPHandler;
    public event ScoutP_delegate m_scoutP_delegate {
      add    { this.m_scoutPHandler += value; }
      remove { this.m_scoutPHandler -= value; }
    }

    public delegate void ScoutPCountTime_delegate(DateTime time);
    private ScoutPCountTime_delegate m_scoutPCountTimeHandler;
    public event ScoutPCountTime_delegate m_scoutPCountTime_delegate {
      add    { this.m_scoutPCountTimeHandler += value; }
      remove { this.m_scoutPCountTimeHandler -= value; }
    }

    public delegate void GateP_delegate(int gateP);
    private GateP_delegate m_gatePHandler;
    public event GateP_delegate m_gateP_delegate {
      add    { this.m_gatePHandler += value; }
      remove { this.m_gatePHandler -= value; }
    }

    public delegate void FeverTime_delegate(DateTime time, DateTime time_full);
    private FeverTime_delegate m_feverTimeHandler;
    public event FeverTime_delegate m_feverTime_delegate {
      add    { this.m_feverTimeHandler += value; }
      remove { this.m_feverTimeHandler -= value; }
    }

    public delegate void ScoutPowerupTime_delegate(DateTime time, DateTime time_full, string userLabel);
    private ScoutPowerupTime_delegate m_scoutPowerupTimeHandler;
    public event ScoutPowerupTime_delegate m_scoutPowerupTime_delegate {
      add    { this.m_scoutPowerupTimeHandler += value; }
      remove { this.m_scoutPowerupTimeHandler -= value; }
    }
    #endregion

    public ScoutInfoRootUI InfoRootUI {
      get { return this.m_InfoRootUI; }
    }

    // 最後にTopで出現したイベントか
    public static bool VerifyAppearedAt() {
      return Setting.ScoutEvent.LastAppearedAt.Equals(User.Me.UserScout.LastAppearedAt);
    }

    // Topで出現したイベントを控える(リロードしても出現したイベントの表示を出す)
    public static void UpdateLastAppearedAt() {
      Setting.ScoutEvent.LastAppearedAt = User.Me.UserScout.LastAppearedAt;
    }

    /// <summary>
    /// Asks Unity's Caching whether the current event's bundle, keyed by file name with extension
    /// and version, is already stored; the result of CurrentEvent is used without a null check.
    /// </summary>
    public static bool IsCached {
      get {
        var currentScoutEvent = ScoutEvent.CurrentEvent();
        var unityAsset = currentScoutEvent.GetUnityAsset();

        return Caching.IsVersionCached(unityAsset.FileNameWithExtension, unityAsset.Version);
      }
    }

    #region アセットバンドルロード
    /// <summary>
    /// The values this coroutine yields double as its result: on success the last value yielded is
    /// the AssetBundle, which can then go to SetAssetBundle before Init; on error an alert is shown
    /// and null is yielded instead.
    /// </summary>
    public static IEnumerator LoadAssetBundle() {
      Debug.Log(" ================= Event Scout AssetBundle Load Start ================= ");

      var currentScoutEvent = ScoutEvent.CurrentEvent();
      var unityAsset = currentScoutEvent.GetUnityAsset();
      var coroutineAb = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.RequestAssetBundle(unityAsset.FileName, unityAsset.Version);
      // Waits for the request to finish before its Value is read.
      yield return coroutineAb.Wait;

      var ab = coroutineAb.Value;
      // エラー
      if (ab.Error != null) {
        WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(ab.Error);
        Debug.LogWarning(" ================= Event Scout AssetBundle Load Error ================= ");
        yield return null;
        yield break;
      }

      var assetBundle = ab.AssetBundle;
      yield return assetBundle;
      yield break;
    }

    public void SetAssetBundle(AssetBundle assetBundle) {
      m_AssetBundle = assetBundle;
    }
    #endregion

    #region インフォUIロード
    /// <summary>
    /// Picks the download variant by icon kind: combined images for card and beast, small icons for
    /// item and position, and a bare null for any other kind. Yielding the download lets a caller
    /// that starts this as a coroutine wait for it.
    /// </summary>
    public static IEnumerator loadRewardTexture(ScoutReward reward)
    {
      switch(reward.IconKind) {
        case ScoutReward.ICON_KIND.Card:     yield return WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.DownloadTexture(reward.Card,  CARD_PING_TYPE.Combined); break;
        case ScoutReward.ICON_KIND.Beast:    yield return WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.DownloadTexture(reward.Beast, BEAST_PING_TYPE.Combined); break;
        case ScoutReward.ICON_KIND.Item:     yield return WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.DownloadTexture(reward.Item,     ICON_PING_TYPE.Small);  break;
        case ScoutReward.ICON_KIND.Position: yield return WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.DownloadTexture(reward.Position, ICON_PING_TYPE.Small);  break;
        default:                             yield return null; break;
      }
    }
    #endregion

    public override void Init()
    {
      m_HomeQuestPage = GameObject.FindObjectOfType<HomeQuestPage>();
      // Lifts the item frame to y 172 to make room for the scout panel; AlwaysUpdate moves it back
      // to 270 once the event ends.
      var expFrame = m_HomeQuestPage.GetComponent<ExpFrameCtrl>().ItemFrame.transform;
      expFrame.SetLocalY(172.0f);

      // Overwrites every handler, which drops any subscriber added earlier, so SetInfoRootUi and
      // SetBonusTimer have to run after Init.
      m_scoutPHandler           = (_, __) => { };
      m_scoutPCountTimeHandler  = (_) => { };
      m_gatePHandler            = (_) => { };
      m_feverTimeHandler        = (_, __) => { };
      m_scoutPowerupTimeHandler = (_, __, ___) => { };

      m_BlackoutPanelGameObject = GameObject.Find(m_NameBlackoutPanel);

      // Without a bundle Init stops here, and no prefab field is filled.
      if (m_AssetBundle == null) {
        Debug.LogError("ScoutEventComponent.Init m_AssetBundle is null.");
        return;
      }
      m_SlimeGameObject          = (GameObject)m_AssetBundle.Load(m_PfbNameSlime         , typeof(GameObject));
      m_UiGameObject             = (GameObject)m_AssetBundle.Load(m_PfbNameUi            , typeof(GameObject));
      m_SlimeWipeHomeGameObject  = (GameObject)m_AssetBundle.Load(m_PfbNameSlimeHomeWipe , typeof(GameObject));
      m_BonusTimerGameObject     = (GameObject)m_AssetBundle.Load(m_PfbNameBonusTimer    , typeof(GameObject));
      m_PopupFailedGameObject    = (GameObject)m_AssetBundle.Load(m_PfbNamePopupFailed   , typeof(GameObject));
      // Unload(false) frees the bundle but keeps the objects already loaded from it, so every Load
      // has to come before this line.
      m_AssetBundle.Unload(false); // ダウンロードで保持していたAssetBundleのメモリを解放

      // この表示時点でのゲート数を表示する
      Setting.ScoutEvent.ViewGateP = Setting.ScoutEvent.DataGateP;

      m_escapeAt = Setting.ScoutDataBridge.EscapeAt;
    }

    public override void Sync()
    {
      // nothing
    }

    public override void AlwaysUpdate()
    {
      // With no current event the panel is torn down and the method returns before any user scout
      // data is read.
      if(ScoutEvent.CurrentEvent() == null)
      {
        var expFrame = m_HomeQuestPage.GetComponent<ExpFrameCtrl>().ItemFrame.transform;
        expFrame.SetLocalY(270.0f);

        m_InfoRootUI.gameObject.SetActive(false);
        m_VariousGaugeHeader.gameObject.SetActive(false);
        // Deactivates this component's own GameObject as well as the two UI roots.
        gameObject.SetActive(false);

        return;
      }

      DateTime closeGateTime;
      // The countdown runs only between an encounter and the scout. The remaining span sits on a
      // zero DateTime, so 95 seconds left shows as "1:35".
      if(Setting.ScoutEvent.BetweenEncountAndScout) {
        closeGateTime = CalcCloseGateTime();
        m_InfoRootUI.m_ToGateCloseTime.text = closeGateTime.ToString("m:ss");
        // CalcCloseGateTime returns DateTime.MinValue (0 ticks) once m_escapeAt has passed, so the
        // encounter state is reset and the panel falls back to slime info.
        if(closeGateTime.Ticks <= 0 /*0秒以下*/) {
          Setting.ScoutEvent.Reset();
          m_InfoRootUI.ShowSlimeInfo();
        }
      }

      // The info button is hidden while the user is in battle.
      m_InfoRootUI.m_ShowInfoButton.SetActive(User.Me.InBattle == false);

      // UIに現在値を送る
      m_scoutPHandler          (GetScoutP(), GetScoutPMax());
      m_gatePHandler           (CalcGateP());
      m_scoutPCountTimeHandler (CalcScoutPCountTime());

      var us = User.Me.UserScout;
      DateTime time, time_full;
      if(us.IsFever) {
        // The remaining fever time is added onto a zero DateTime; for example, 30 seconds left
        // gives 00:00:30. The full length comes from CriticalFeverSecs.
        time      = (new DateTime()).Add(us.CriticalFeverEndAt.Value - Times.Now); // limit
        time_full = (new DateTime()).AddSeconds(us.CriticalFeverSecs);              // full
        m_feverTimeHandler(time, time_full);
      }else{
        var full   = (new DateTime()).AddSeconds(us.CriticalFeverSecs); // full
        // Outside fever the remaining time is sent as zero (MinValue), but the full length is
        // still sent so the gauge can be drawn.
        m_feverTimeHandler(DateTime.MinValue, full);
      }

      DateTime time_powerup, time_powerup_full;
      string userLabel;
      if(us.IsSpecial) {
        time_powerup       = (new DateTime()).Add(us.SpecialEndAt.Value - Times.Now);
      }else{
        time_powerup       = DateTime.MinValue;
      }

      // A label is sent only when a power-up is active and another user granted it; otherwise it
      // is null.
      userLabel = us.IsSpecial && !us.SpecialUserMyself ? us.SpecialUserName : null;
      { // full
        // The full power-up length is sent whether or not a power-up is active.
        time_powerup_full  = (new DateTime()).AddSeconds(us.SpecialSecs);
      }

      m_scoutPowerupTimeHandler (time_powerup, time_powerup_full, userLabel);
    }

    public static bool IsEncounted()
    {
      // Outside the event term this returns false; inside it, it returns true when a fresh
      // encounter is flagged and the user is not in battle.
      if(!ScoutEvent.InTerm())
      {
        return false;
      }
      return Setting.ScoutEvent.JustEncounted && !User.Me.InBattle;
    }

    public GameObject GetSlimeGameObject()
    {
      return m_SlimeGameObject;
    }

    public GameObject GetUiGameObject()
    {
      return m_UiGameObject;
    }

    /// <summary>
    /// Binds the instantiated info UI and subscribes its gate, scout point and countdown handlers.
    /// It then picks the starting state: the gate button if an encounter is pending or flagged,
    /// slime info otherwise.
    /// </summary>
    public void SetInfoRootUi(GameObject ui)
    {
      m_InfoRootUI = ui.GetComponent<ScoutInfoRootUI>();
      m_InfoRootUI.Init(this);
      m_gateP_delegate    += m_InfoRootUI.GateP_delegate;
      m_scoutP_delegate   += m_InfoRootUI.ScoutP_Delegate;
      m_scoutPCountTime_delegate += m_InfoRootUI.ScoutPCountTime_Delegate;

      if(Setting.ScoutEvent.BetweenEncountAndScout || Setting.ScoutEvent.IsEncouted) {
        m_InfoRootUI.ShowToGateButton();
      }else{
        m_InfoRootUI.ShowSlimeInfo();
      }
    }

    public GameObject GetBonusTimerGameObject()
    {
      return m_BonusTimerGameObject;
    }

    public void SetBonusTimer(GameObject timer)
    {
      // Subscribes the header's critical and power-up gauges to the fever and power-up events, and
      // pins the header at a fixed local position.
      m_VariousGaugeHeader = timer.GetComponent<ScoutVariousGaugeHeader>();
      m_feverTime_delegate += m_VariousGaugeHeader.OnUpdateCriticalGauge;
      m_scoutPowerupTime_delegate += m_VariousGaugeHeader.OnUpdateScoutPowGauge;
      m_VariousGaugeHeader.transform.localPosition = new Vector3(-280.0f, 312.0f, 0.0f);
    }

    public GameObject GetPopupFailedGameObject()
    {
      return m_PopupFailedGameObject;
    }

    private int GetScoutP()
    {
      return User.Me.UserScout.SpNow;
    }

    private int GetScoutPMax()
    {
      return User.Me.UserScout.MaxSp;
    }

    private int CalcGateP()
    {
      // Counts gates left out of 5 from the count snapshotted in Init, floored at zero: ViewGateP
      // 2 gives 3, and 7 gives 0.
      int gateP = 5 - Setting.ScoutEvent.ViewGateP;
      return Math.Max(gateP, 0); // 最小値0
    }

    // ユーザが遭遇してゲートまで行くまでの時間
    private DateTime CalcCloseGateTime()
    {
      DateTime closeTime;
      // Returns the time left until escape as an offset from a zero DateTime, or MinValue once the
      // escape time has passed.
      if( m_escapeAt > Times.Now ) {
        closeTime = new DateTime().Add( m_escapeAt - Times.Now );
        return closeTime;
      }
      return DateTime.MinValue;
    }

    // スカウトPが回復する時間
    private DateTime CalcScoutPCountTime()
    {
      var us = User.Me.UserScout;
      // A countdown exists only while scout points are zero; with any points left the result is
      // zero.
      if( us.SpNow > 0) {
        return DateTime.MinValue;
      }

      // The interval in seconds is turned into ticks through a zero DateTime and added to
      // SpUpdatedAt. For example, updated at 10:00:00 with an interval of 300 gives 10:05:00; at
      // 10:03:20 the result is 00:01:40.
      var sp_max_timespan = new DateTime().AddSeconds( us.SpRecoverInterval );
      var max = us.SpUpdatedAt.Value.AddTicks( sp_max_timespan.Ticks ); // 回復完了
      if( max > Times.Now ) {
        DateTime timeOver = new DateTime().Add( max - Times.Now ); // 完了までの時間
        return timeOver;
      }
      else
      {
        return DateTime.MinValue;
      }
    }

    public void OnToGateButton()
    {
      // バトル中は遷移を許可しない
      if(User.Me.InBattle)
      {
        WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("召喚バトル中のためスカウトできません。");
        return;
      }
      StartCoroutine(this.GoEventScene());
    }

    public IEnumerator GoEventSceneForSlime()
    {
      // バトル中は遷移を許可しない
      if(User.Me.InBattle) { yield break; }

      // アニメーション待ち
      yield return new WaitForSeconds(1.0f);

      yield return StartCoroutine(this.GoEventScene());
      yield break;
    }

    public IEnumerator GoEventScene()
    {
      // The blocker stays up through the wipe and comes down just before the scene change.
      WhSingletonMonoBehaviour<BlockManager>.Instance.Show();

      // Unsubscribed first because GateP_delegate re-activates the slime count on every push,
      // which would undo HideGateInfo.
      m_gateP_delegate -= m_InfoRootUI.GateP_delegate;
      m_InfoRootUI.HideGateInfo();

      // A new wipe instance is made under the blackout panel on each call and destroyed 0.5 s
      // after GoScene.
      var slimeWipeHome = WhCommon.AddChild(m_BlackoutPanelGameObject, m_SlimeWipeHomeGameObject);
      var slimeWipeAnimator = slimeWipeHome.GetComponent<Animator>();
      slimeWipeAnimator.enabled = true;
      slimeWipeAnimator.Play(ANIME_SLIME_FADEIN);
      yield return new WaitForSeconds(1.33f); // アニメ分待つ

      WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
      WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("EventScout", "Prefab/Page/EventScoutPage", null, PageManager.REFRESH_TYPE.ForcePage);
      yield return new WaitForSeconds(0.5f); // 遷移が終わるまで待つ

      GameObject.Destroy(slimeWipeHome);

      yield break;
    }

    public void GoEventInfoPage()
    {
      Hashtable param = new Hashtable();
      // The web view page reads the scout index URL from the "UrlString" entry of the parameter
      // table.
      param.Add("UrlString", WhConst.WEB_PAGE_URL_SCOUT_INDEX);
      WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/WebViewPage", param, PageManager.REFRESH_TYPE.ForcePage);
    }

    public void ShowScoutNextReward()
    {
      // Starts the banner sequence without waiting for it to finish.
      StartCoroutine(this.AnimStartNextRewardInfo());
    }

    public IEnumerator AnimStartNextRewardInfo()
    {
      // The banner content is filled before the enter animation starts.
      RewardInfoEnter();
      yield return StartCoroutine(this.AnimStartNextRewardInfoImpl());
      yield break;
    }

    /// <summary>
    /// For a fixed reward this is its point minus the user's points. For a looping reward it counts
    /// points beyond the event's LastReward point modulo the loop size: last at 100, loop 30, user
    /// at 175 gives 75 % 30 = 15, so 15 remain. Any other kind gives 0.
    /// </summary>
    private int NextRewardPoint(UserScout us, ScoutReward nextReward)
    {
      if(nextReward.IsUser)
      {
        return nextReward.Point - us.Point;
      }
      else if(nextReward.IsUserLoop)
      {
        var lastReward = ScoutEvent.Find(nextReward.ScoutEventId).LastReward();
        int taken      = us.Point - lastReward.Point;
        int loopTarget = nextReward.Point;
        return loopTarget - taken % loopTarget;
      }
      return 0;
    }

    /// <summary>
    /// Progress is a fraction, matching NextRewardPoint. For a fixed reward it runs from the
    /// previous reward's point, or 0 if there is none: previous 50, next 100, user 80 gives 0.6.
    /// For a loop the same figures as above give 15 / 30 = 0.5.
    /// </summary>
    private float NextRewardProgress(UserScout us, ScoutReward nextReward)
    {
      if(nextReward.IsUser)
      {
        var prev    = us.PrevReward();
        int prevPoint  = prev != null ? prev.Point : 0;
        return ((float)(us.Point - prevPoint) / (float)(nextReward.Point - prevPoint));
      }
      else if(nextReward.IsUserLoop)
      {
        var lastReward = ScoutEvent.Find(nextReward.ScoutEventId).LastReward();
        // Floats here, so % is a float remainder and the division is not truncated.
        float taken    = us.Point - lastReward.Point;
        float loopTarget = nextReward.Point;
        return (taken % loopTarget) / loopTarget;
      }
      return 0.0f;
    }

    private void RewardInfoEnter()
    {
      var us         = User.Me.UserScout;
      var nextReward = us.NextReward();
      var rewardInfo = m_InfoRootUI.m_ScoutRewardInfoCtrl;
      rewardInfo.m_ProgressBar.value = NextRewardProgress(us, nextReward);
      // The remaining count gets the "人" suffix.
      rewardInfo.m_NextNumLabel.text = NextRewardPoint(us, nextReward).ToString() + "人";
      switch(nextReward.IconKind) {
        // Card and beast rewards show a thumbnail prefab added under the thumb root on each call,
        // and hide the flat icon.
        case ScoutReward.ICON_KIND.Card: {
          rewardInfo.m_NextRewardLabel.text = nextReward.Card.Label;
          rewardInfo.m_NextRewardIcon.gameObject.SetActive(false);
          rewardInfo.m_NextRewardThumRoot.SetActive(true);
          var iconPfb = ResourceUtil.LoadPrefab("Prefab/Card/ThumbCardCtrl");
          var iconObj = WhCommon.AddChild(rewardInfo.m_NextRewardThumRoot, iconPfb);
          var thumbCard = iconObj.GetComponent<ThumbCardCtrl>();
          thumbCard.Init(nextReward.Card);
        } break;

        case ScoutReward.ICON_KIND.Beast: {
          rewardInfo.m_NextRewardLabel.text = nextReward.Beast.Label;
          rewardInfo.m_NextRewardIcon.gameObject.SetActive(false);
          rewardInfo.m_NextRewardThumRoot.SetActive(true);
          var iconPfb = ResourceUtil.LoadPrefab("Prefab/Card/ThumbBeastCtrl");
          var iconObj = WhCommon.AddChild(rewardInfo.m_NextRewardThumRoot, iconPfb);
          var thumbBeast = iconObj.GetComponent<ThumbBeastCtrl>();
          thumbBeast.Init(nextReward.Beast);
        } break;

        case ScoutReward.ICON_KIND.Item: {
          rewardInfo.m_NextRewardLabel.text = nextReward.Item.Label;
          // An amount is appended with "個" only when the reward has one.
          if(nextReward.Amount != null)
          {
            rewardInfo.m_NextRewardLabel.text += nextReward.Amount.Value.ToString() + "個";
          }
          rewardInfo.m_NextRewardIcon.gameObject.SetActive(true);
          // The icon texture loads in its own coroutine, which is not awaited.
          StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(nextReward.Item, ICON_PING_TYPE.Small, rewardInfo.m_NextRewardIcon));
          rewardInfo.m_NextRewardThumRoot.SetActive(false);
        } break;

        case ScoutReward.ICON_KIND.Position: {
          rewardInfo.m_NextRewardLabel.text = nextReward.Position.Label;
          rewardInfo.m_NextRewardIcon.gameObject.SetActive(true);
          StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(nextReward.Position, ICON_PING_TYPE.Small, rewardInfo.m_NextRewardIcon));
          rewardInfo.m_NextRewardThumRoot.SetActive(false);
        } break;
      }
    }


    public IEnumerator AnimStartNextRewardInfoImpl()
    {
      ScoutRewardInfoCtrl rewardInfo = m_InfoRootUI.m_ScoutRewardInfoCtrl;
      rewardInfo.gameObject.SetActive(true);
      // The banner is activated, plays its enter animation, is held for 3 s, and then the exit
      // coroutine runs to completion.
      rewardInfo.m_Animator.Play(ScoutRewardInfoCtrl.ANIM_ENTER);

      yield return new WaitForSeconds(3.0f);
      yield return StartCoroutine(this.AnimEndNextRewardInfoImpl());
    }

    public IEnumerator AnimEndNextRewardInfoImpl()
    {
      // Raised when the exit starts, so RewardAnimCompleted then reports on the exit state, not
      // the enter state.
      m_firstAnimCompleted = true;
      ScoutRewardInfoCtrl rewardInfo = m_InfoRootUI.m_ScoutRewardInfoCtrl;
      rewardInfo.m_Animator.Play(ScoutRewardInfoCtrl.ANIM_EXIT);

      // Deactivated after 0.5 s, once the exit animation has had time to play.
      yield return new WaitForSeconds(0.5f);
      rewardInfo.gameObject.SetActive(false);
    }

    public bool RewardAnimCompleted()
    {
      // Before the first exit starts, the animator is not checked at all.
      if(!m_firstAnimCompleted) {
        return false;
      }
      var anim = m_InfoRootUI.m_ScoutRewardInfoCtrl.m_Animator;
      var ret  = false;

      // Returns true once the current state has reached its end, i.e. normalizedTime is at
      // least 1.
      if(anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) {
        ret = true;
      }

      return ret;
    }

}
