/*
 * Drives the guild battle event screen by loading battle data, initialising every enabled
 * GuildBattleCtrlBase on the object and running two polling loops until the battle ends or is
 * cancelled. BeforeInit fetches the battle state and redirects on an error when the title flag is
 * set or when no battle is active; otherwise it stores the data under ParamKeyBeforeInitValue for
 * Init. AfterInit sends a once-per-match analytics event and starts AlwaysUpdates and SyncUpdates,
 * which check every 0.3 seconds for a cancel or end and then call the controllers. The shared
 * ended flag stops both loops after any exit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GuildBattleEventKingPage : BasePage {
    /// <summary>
    /// Debug object, shown only when the local setting enables the battle debug button.
    /// </summary>
    public GameObject _Debug;
    
    [SerializeField]
    private GameObject ScrollView;

    /// <summary>
    /// Enabled controller components found in Init; both loops iterate this list, so it must exist
    /// before AfterInit.
    /// </summary>
    List<GuildBattleCtrlBase> ctrls;
    
    /// <summary>
    /// Set by ExitBattle, CancelBattle and Reload; once it is true, the loops stop at their next
    /// check.
    /// </summary>
    bool ended;

    private IEnumerator Start ()
    {
        if (LocalSetting.GetIsShowBattleDebugButton()) {
            _Debug.SetActive(true);
        }
    
        // With the battle-start setting on, the page runs data reload, BeforeInit, Init and
        // AfterInit itself. A missing ParamKeyBeforeInitValue means BeforeInit redirected or
        // failed, so Init is skipped.
        if (LocalSetting.GetIsBattleStart()) {
            var param = new Hashtable();
            yield return WhSingletonMonoBehaviour<DataManager>.Instance.RequestReloadData();
            yield return StartCoroutine(BeforeInit(param));
            if (!param.ContainsKey("ParamKeyBeforeInitValue")) {
                yield break;
            }
            yield return StartCoroutine(Init(param));
            StartCoroutine(AfterInit(param));
        }
        yield return null;
    }
    
    protected override AudioManager.BGM bgm {
        get { return AudioManager.BGM.GuildBattleEventKingPage; }
    }

    protected override BG_KIND GetBgKind()
    {
        return BG_KIND.None;
    }
    
    public override IEnumerator BeforeInit(Hashtable param)
    {
        var co = GuildBattlesApi.Init();
        yield return co.Wait;
        var data = co.Value;
        if (ApiCommon.HasError(data))
        {
            // Only callers that set ParamGoToTitleOnError, such as Reload, go to the title on
            // error; otherwise BeforeInit just yields false.
            if (param.ContainsKey("ParamGoToTitleOnError") && (bool)param["ParamGoToTitleOnError"])
            {
                param["ParamKeyIsRedirect"] = true;
                yield return PageManager.Instance.GoScene(
                    "Title",
                    "Prefab/Page/TitlePage",
                    null,
                    PageManager.REFRESH_TYPE.Force
                    );
            }
            yield return false;
            yield break;
        }
        if (data ["guild_battle"] == null)
        {
            //戦闘が終了している
            param["ParamKeyIsRedirect"] = true;
            yield return PageManager.Instance.GoScene(
                "01_Home",
                "Prefab/Page/GuildBattlePreparePage",
                null,
                PageManager.REFRESH_TYPE.ForcePage
                );
            yield return false;
            yield break;
        }
        // On success, Init reads this data, and Start uses the presence of this key to decide
        // whether to continue.
        param["ParamKeyBeforeInitValue"] = data;
        yield return true;
    }
    
    private bool IsHurry()
    {
        if (GuildDataManager.Instance.GuildBattle == null)
        {
            return false;
        }
        return GuildDataManager.Instance.GuildBattle.IsHurrying();
    }
    
    public GameObject HeroInvokePlayer
    {
        get;
        protected set;
    }
    
    private void initResource(AssetBundle assetBundle)
    {
        HeroInvokePlayer = (GameObject)assetBundle.Load("HeroInvokePlayer");
        assetBundle.Unload(false);
    }
    
    
    public override IEnumerator Init(Hashtable param)
    {
    
        yield return null;
        
        _Debug.SetActive(LocalSetting.GetIsShowBattleDebugButton());
        
        WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Show(WhLoading.LoadingType.LoadingSmall, false);
        Data data = (Data)param["ParamKeyBeforeInitValue"];
        // Enemy users are reloaded before GuildDataManager.Init, and the controllers are
        // initialised after both, while the loading indicator is shown.
        EnemyGuildUser.Reload(data["enemy_guild_users"].To2DArray());
        GuildDataManager.Instance.Init(data, true);
        
        //Find Ctrl
        ctrls = new List<GuildBattleCtrlBase>(gameObject.GetComponents<GuildBattleCtrlBase>().Where(a => a.enabled).ToList());
        
        //init
        foreach (var ctrl in ctrls) {
            ctrl.Init();
        }
        WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
    }
    
    private void SendToMetaps() {
        //送信ずみである場合は送信しない
        var sentDate = Setting.GuildBattleMetaps.LastSentDate;
        var matches = User.Me.MatchOnlyTimes();
        // Skips when the current match started before the last send date; sending stamps the date
        // with now, so the event fires at most once per match.
        if (matches.StartAt < sentDate) {
            return;
        }

        //ゲームイベント送信
        WhSingletonMonoBehaviour<AnalyticsManager>.Instance.TrackEvent(AnalyticsManager.AnalyticsType.GuildBattle, "join");

        //日付更新
        Setting.GuildBattleMetaps.LastSentDate = Times.Now;
    }

    public override IEnumerator AfterInit(Hashtable param)
    {
        yield return StartCoroutine(base.AfterInit(param));
        SendToMetaps();
        StartCoroutine(AlwaysUpdates());
        StartCoroutine(SyncUpdates());
    }

    private IEnumerator AlwaysUpdates() {
        while (true) {
            // Cancel is checked before the ended test, so a cancel detected this tick sets ended
            // and stops the loop right away.
            AlwaysUpdate();

            if (ended) {
                yield break;
            }

            foreach (var ctrl in ctrls) {
                ctrl.AlwaysUpdate();
            }

            yield return new WaitForSeconds(0.3f);
        }
    }

    private IEnumerator SyncUpdates() {
        while (true) {
            // The exit check comes first; while UI updates are disabled, the loop polls every
            // frame instead of every 0.3 seconds.
            if (IsNeedExitBattle()) {
                ExitBattle();
                yield break;
            }
            
            if (ended) {
                yield break;
            }

            if (!GuildDataManager.Instance.EnableUIUpdate) {
                yield return null;
                continue;
            }

            foreach (var ctrl in ctrls) {
                if (GuildDataManager.Instance.EnableUIUpdate){
                    ctrl.SyncUpdate();    
                }
            }

            yield return new WaitForSeconds(0.3f);
        }
    }
    
    private void AlwaysUpdate() {
        if (IsNeedCancelBattle()) {
            CancelBattle();
            return;
        }
    }
    
    public bool IsNeedExitBattle() {
        return !ended && GuildDataManager.Instance.GuildBattle.IsBattleEnd();
    }

    public Coroutine ExitBattle() {
        // ended is set before navigating, so both loops stop at their next check.
        ended = true;
        WhSingletonMonoBehaviour<BlockManager>.Instance.HideAll();
        var param = new Hashtable();
        return PageManager.Instance.GoScene(
            "01_Home",
            "Prefab/Page/GuildBattlePreparePage",
            param,
            PageManager.REFRESH_TYPE.Force,
            true,
			true);
    }
    
    private bool IsNeedCancelBattle()
    {
        return !ended && GuildDataManager.Instance.IsCanceled;
    }

    public Coroutine CancelBattle() {
        ended = true;
        WhSingletonMonoBehaviour<BlockManager>.Instance.HideAll();
        var param = new Hashtable();
        // Cancel leads to a web-view page showing the cancel URL rather than the prepare page.
        param.Add("UrlString", WhConst.WEB_PAGE_URL_CANCEL_GUILD_BATTLE);
        return WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
            "01_Home",
            "Prefab/Page/WebViewPage",
            param,
            PageManager.REFRESH_TYPE.Force,
            true,
            false);
    }
    
    public void GoHome() {
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
            "HomeQuest", 
            "Prefab/Page/HomeQuestPage", 
            null, 
            PageManager.REFRESH_TYPE.Force
        );
    }
    
    public void Reload() {
        // Restarts this page with ParamGoToTitleOnError set, the flag BeforeInit checks before
        // redirecting to the title on an API error.
        ended = true;
        var param = new Hashtable();
        param["ParamGoToTitleOnError"] = true;
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
            "GuildBattleEventKing",
            "Prefab/Page/GuildBattleEventKingPage",
            param,
            PageManager.REFRESH_TYPE.Force
            );
    }
    
    public void RequestPublish()
    {
        GuildBattlesApi.RequestPublish();
    }
    
    public void ResetScrollPosition() {
        // Moves the scroll view by the negative of its current y offset, returning it to y 0; for
        // example, at y 120 it moves by -120.
        ScrollView.GetComponent<UIScrollView>().MoveRelative(new Vector3(0, -ScrollView.transform.localPosition.y, 0));
    }
}
