/*
 * Runs the shared header. It shows guild name, level, experience, AP, and either a countdown to
 * the next battle or an in-battle button. A coroutine refreshes these once a second from the user
 * data. StopHeader pauses the refresh and StartHeader resumes it. AP changes are animated through
 * an AsyncChanger. The guild name label is made tappable at Start. Static Show, Hide, StopHeader
 * and StartHeader act on the instance stored in Awake and do nothing when none exists.
 */
using System;
using System.Collections;
using UnityEngine;

public class CommonHeaderCtrl : MonoBehaviour
{
  [SerializeField]
  private GameObject battleButton;
  [SerializeField]
  private UILabel battleStartTimeLabel;
  [SerializeField]
  private GameObject battleButtonInBattle;
  [SerializeField]
  private UILabel guildNameLabel;
  [SerializeField]
  private UILabel levelLabel;
  [SerializeField]
  private UIProgressBar levelProgressBar;
  [SerializeField]
  private UILabel apLabel;
  [SerializeField]
  private AsyncChanger apBarAsyncChanger;
  [SerializeField]
  private Transform guildIcon;
  [SerializeField]
  private UISprite inBattleSprite;
  [SerializeField]
  private GameObject battleButtonEffectNormal;
  [SerializeField]
  private GameObject battleButtonEffectEvent;
  private bool stopHeader;
  private static CommonHeaderCtrl INSTANCE;

  private void Awake()
  {
    // The AP bar starts at the current AP and animates over 0.5 seconds. Each step writes the
    // label and sets the progress bar to ap / MaxAp, for example 30 / 60 gives 0.5.
    this.apBarAsyncChanger.InitInt(User.Me.Ap, 0.5f, (System.Action<GameObject, int>) ((_self, ap) =>
    {
      this.apLabel.text = ap.ToString();
      _self.GetComponent<UIProgressBar>().value = (float) ap / (float) User.Me.MaxAp;
    }), (System.Action) null);
    // During a tutorial only the level is written, once, and the periodic refresh is not started.
    if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
      this.levelLabel.text = User.Me.Level.ToString();
    else
      this.StartCoroutine(this.UpdateBattleStartTimeLabel());
    CommonHeaderCtrl.INSTANCE = this;
    this.stopHeader = false;
  }

  private void Start()
  {
    this.AttachToGuildButton();
  }

  /// <summary>
  /// Turns the guild name label into a button that opens the guild page. It adds a 340 by 90
  /// collider shifted 20 units left, and sets every button state to white so taps do not tint the
  /// label.
  /// </summary>
  private void AttachToGuildButton()
  {
    UnityEngine.BoxCollider collider = this.guildNameLabel.gameObject.AddComponent<UnityEngine.BoxCollider>();
    collider.center = this.guildNameLabel.localCenter + new Vector3(-20f, 0.0f);
    collider.size = new Vector3(340f, 90f);
    UIButton uiButton = this.guildNameLabel.gameObject.AddComponent<UIButton>();
    uiButton.defaultColor = uiButton.disabledColor = uiButton.hover = uiButton.pressed = Color.white;
    EventDelegate.Add(uiButton.onClick, (EventDelegate.Callback) (() => this.OnClickToGuild()));
  }

  private IEnumerator UpdateBattleStartTimeLabel()
  {
    CommonHeaderCtrl commonHeaderCtrl = this;
    while (true)
    {
      // While stopped the loop keeps waiting instead of ending, so StartHeader resumes it without
      // restarting the coroutine.
      if (commonHeaderCtrl.stopHeader)
      {
        yield return (object) new WaitForSeconds(1f);
      }
      else
      {
        commonHeaderCtrl.updateRemainTimeToNextBattle();
        commonHeaderCtrl.guildNameLabel.text = User.Me.GuildUser.Guild.Label;
        // Places the guild icon 20 units left of the centered label's left edge, for example width
        // 200 gives x = -120.
        commonHeaderCtrl.guildIcon.SetLocalX((float) -(double) commonHeaderCtrl.guildNameLabel.width / 2f - 20f);
        commonHeaderCtrl.levelLabel.text = User.Me.Level.ToString();
        commonHeaderCtrl.levelProgressBar.value = User.Me.ExpProgressValue();
        // Assigning the goal only starts an animation when AP has changed.
        commonHeaderCtrl.apBarAsyncChanger.ValueInt = User.Me.Ap;
        yield return (object) new WaitForSeconds(1f);
      }
    }
  }

  private void updateRemainTimeToNextBattle()
  {
    if (User.Me.InBattle)
    {
      this.battleButton.SetActive(false);
      this.battleButtonInBattle.SetActive(true);
      this.battleStartTimeLabel.text = string.Empty;
      // Any one of these event terms switches the in-battle button to the reward variant and its
      // effect.
      if (SpecialRewardGuildBattleTerm.InTerm() || GuildBattleEvent.InTerm() || GuildRankingBattle.InTerm() || GuildBattleEventKing.InTerm())
      {
        this.inBattleSprite.spriteName = "header_btn_reward_battle_now";
        this.battleButtonEffectNormal.SetActive(false);
        this.battleButtonEffectEvent.SetActive(true);
      }
      else
      {
        this.inBattleSprite.spriteName = "header_btn_battle_now";
        this.battleButtonEffectNormal.SetActive(true);
        this.battleButtonEffectEvent.SetActive(false);
      }
    }
    else
    {
      this.battleButton.SetActive(true);
      this.battleButtonInBattle.SetActive(false);
      DateTime now = Times.Now;
      DateTime time = User.Me.BattleStartAtWithNext;
      // Only times of day are compared. If the battle time has already passed today it counts to
      // tomorrow: now 23:00 and battle 01:00 give 2:00:00.
      if (time.TimeOfDay < now.TimeOfDay)
        time = time.AddDays(1.0);
      TimeSpan timeSpan = time.Subtract(now);
      this.battleStartTimeLabel.text = WhCommon.RemainTimeFormatHMS(timeSpan);
    }
  }

  /// <summary>
  /// During the king event, users in battle go to its page and others to a web view of its index.
  /// Outside that event the battle preparation page opens.
  /// </summary>
  public void OnClickMenuGuildBattle()
  {
    if (GuildBattleEventKing.InTerm())
    {
      if (User.Me.InBattle)
      {
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("GuildBattleEventKing", "Prefab/Page/GuildBattleEventKingPage", (Hashtable) null, PageManager.REFRESH_TYPE.Force, false, true);
      }
      else
      {
        Hashtable hashtable = new Hashtable();
        // The web view page receives its address under the "UrlString" key.
        hashtable.Add((object) "UrlString", (object) WhConst.WEB_PAGE_URL_GUILD_BATTLE_EVENT_KING_INDEX);
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/WebViewPage", hashtable, PageManager.REFRESH_TYPE.ForcePage, false, true);
      }
    }
    else
      WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/GuildBattlePreparePage", (Hashtable) null, PageManager.REFRESH_TYPE.ForcePage, false, true);
  }

  public void OnClickToGuild()
  {
    WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/GuildPage", (Hashtable) null, PageManager.REFRESH_TYPE.Force, true, true);
  }

  public static void Show()
  {
    if ((UnityEngine.Object) CommonHeaderCtrl.INSTANCE == (UnityEngine.Object) null)
      return;
    // Deactivating the object stops its coroutines, so showing it again starts the refresh loop
    // anew.
    CommonHeaderCtrl.INSTANCE.gameObject.SetActive(true);
    CommonHeaderCtrl.INSTANCE.StartCoroutine(CommonHeaderCtrl.INSTANCE.UpdateBattleStartTimeLabel());
  }

  public static void Hide()
  {
    if ((UnityEngine.Object) CommonHeaderCtrl.INSTANCE == (UnityEngine.Object) null)
      return;
    CommonHeaderCtrl.INSTANCE.gameObject.SetActive(false);
  }

  public void OnClickMenu()
  {
    WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/HomeQuest/Popup/HomeMenuPopup", (Hashtable) null, (System.Action) null);
  }

  public static void StopHeader()
  {
    if ((UnityEngine.Object) CommonHeaderCtrl.INSTANCE == (UnityEngine.Object) null)
      return;
    CommonHeaderCtrl.INSTANCE.stopHeader = true;
  }

  public static void StartHeader()
  {
    if ((UnityEngine.Object) CommonHeaderCtrl.INSTANCE == (UnityEngine.Object) null)
      return;
    CommonHeaderCtrl.INSTANCE.stopHeader = false;
  }
}
