/*
 * Shows a bingo board of missions as a popup and plays reward effects for anything the server
 * reports as newly achieved. Init registers the eight line effects and starts initImpl, which
 * refreshes bingo state through HomeApi, takes the first entry of the returned board list as the
 * current board and builds one panel per mission. While Block is shown it plays three effects in
 * order: newly cleared panels, completed lines, then board completion. A completed board is
 * dropped from the list and the next one is built and played the same way. Tapping a panel opens
 * the normal or quiz detail view in place of MainRoot until CloseDetailPopup restores it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HomeBingoMissionPopup : BasePopup
{
    private enum PanelStatus
    {
        NotClear,
        ClearNow,
        Cleared,
    }
    
    #region Animation
    /// <summary>
    /// VISIBLE and INVISIBLE index into FadeTweeners: element 0 fades in and element 1 fades out.
    /// The mapping depends on the order GetComponents returns the UITweener components on this
    /// object.
    /// </summary>
    private int VISIBLE = 0;
    private int INVISIBLE = 1;
    private UITweener[] fadeTweeners;
    
    [SerializeField]
    private GameObject Top2nd;
    [SerializeField]
    private GameObject MainRoot;
    [SerializeField]
    private UITexture BG;
    [SerializeField]
    private GameObject Block;
    [SerializeField]
    private BadgeCtrl badgeCtrl;
    [SerializeField]
    private GameObject BingoPanelPrefab;
    [SerializeField]
    private GameObject[] PanelRoots;
    [SerializeField]
    private GameObject DetailPopup;
    [SerializeField]
    private GameObject DetailPopupQuiz;
    private List<GameObject> LineEffects;
    [SerializeField]
    private GameObject HorizontalTop;
    [SerializeField]
    private GameObject HorizontalCenter;
    [SerializeField]
    private GameObject HorizontalBottom;
    [SerializeField]
    private GameObject VerticalLeft;
    [SerializeField]
    private GameObject VerticalCenter;
    [SerializeField]
    private GameObject VerticalRight;
    [SerializeField]
    private GameObject DiagonalLeft;
    [SerializeField]
    private GameObject DiagonalRight;
    [SerializeField]
    private GameObject ItemGetMissionClearBeltPrefab;
    [SerializeField]
    private GameObject ItemGetMissionClearIconPrefab;
    [SerializeField]
    private GameObject ItemGetBingoClearPrefab;
    [SerializeField]
    private GameObject ItemGetBingoCompletePrefab;
    [SerializeField]
    private GameObject Bingo2ndPanelSwitchPrefab;
    [SerializeField]
    private GameObject AllClearText;
    [SerializeField]
    private GameObject Banner;

    [SerializeField] [Header("DetailPopup")]
    private UILabel MissionTitle;
    [SerializeField]
    private UILabel MissionDescription;
    [SerializeField]
    private UITexture MissionReward;
    [SerializeField]
    private UITexture MissionRewardName;
    [SerializeField]
    private UISprite MissionRewardAccept;
    [SerializeField]
    private UILabel MissionStatus;
    [SerializeField]
    private GameObject GotoMissionSceneButton;
    [SerializeField]
    private GameObject GotoMissionSceneButtonDisable;
    
    [SerializeField] [Header("DetailPopupQuiz")]
    private UILabel MissionSubTitle;
    [SerializeField]
    private UITexture MissionQuizReward;
    [SerializeField]
    private UITexture MissionQuizRewardName;
    [SerializeField]
    private UISprite MissionQuizRewardAccept;
    [SerializeField]
    private UILabel MissionQuizStatus;
    [SerializeField]
    private GameObject GotoMissionQuizSceneButton;
    [SerializeField]
    private GameObject BattleLessonBanner;
    
    /// <summary>
    /// True only while Block covers the popup during the clear effects, so OnClickClose knows it
    /// must also hide the BlockManager.
    /// </summary>
    private bool isBloking = false;
    /// <summary>
    /// Boards in server order; index 0 is the board on screen, and showClearEffectImpl removes it
    /// once it reports complete.
    /// </summary>
    private List<Data> boards;
    private Data currentBoard;
    /// <summary>
    /// Parallel lists filled by initBingoPanel for ClearNow panels; the same index pairs a panel
    /// with the reward it shows. Each call to initBingoPanels replaces both lists with new empty
    /// ones.
    /// </summary>
    private List<GameObject> nowClearedPanels;
    private List<MissionReward> nowClearedMissionRewards;

    /// <summary>
    /// These three fields are overwritten by every battle-mission panel that is built, so only the
    /// last one is tracked. They stay null until such a panel exists, which is why
    /// startBattleCountDown checks the label.
    /// </summary>
    private UILabel battleMissionPanelLabel;
    private GameObject battleMissionPanelOpen;
    private GameObject battleMissionPanelClose;
    #endregion

    /// <summary>
    /// Set by initDetailQuizPopup and read by GotoQuizScene; stays null if no quiz detail has been
    /// opened.
    /// </summary>
    private Mission selectedMission;

    /// <summary>
    /// Looked up once and cached, because the tweener order must stay stable between fade-in and
    /// fade-out.
    /// </summary>
    private UITweener[] FadeTweeners
    {
        get
        {
            if (fadeTweeners == null) {
                fadeTweeners = GetComponents<UITweener>();
            }
            return fadeTweeners;
        }
    }

    public override void OnClickClose()
    {
        // If the popup closes in the middle of the clear effects, the BlockManager overlay is
        // hidden first.
        if (isBloking) {
            WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
        }
        base.OnClickClose();
    }
    
    #region GotoPresent
    public void GotoPresent()
    {
        OnClickClose();
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
            "01_Home",
            "Prefab/Page/PresentPage",
            null,
            PageManager.REFRESH_TYPE.ForcePage);
    }
    #endregion

    #region Init
    public override void Init(Hashtable param)
    {
        base.Init(param);
        
        // The order of these Add calls defines the line numbering that showBingoClearEffect relies
        // on.
        LineEffects = new List<GameObject>();
        LineEffects.Add(HorizontalTop);
        LineEffects.Add(HorizontalCenter);
        LineEffects.Add(HorizontalBottom);
        
        LineEffects.Add(VerticalLeft);
        LineEffects.Add(VerticalCenter);
        LineEffects.Add(VerticalRight);
        
        LineEffects.Add(DiagonalLeft);
        LineEffects.Add(DiagonalRight);
        
        // The API call, the board build and the effects run in a coroutine, because they wait on
        // the network and on timers.
        StartCoroutine(initImpl(param));
    }

    #endregion
    
    #region initImpl
    private IEnumerator initImpl(Hashtable param)
    {
        var coroutine = HomeApi.UpdateBingoMission();
        
        // Waits for the API call to finish; the result is read from coroutine.Value afterwards.
        yield return coroutine.Wait;
        
        // On an error the popup closes without building any panels.
        if (ApiCommon.HasError(coroutine.Value)) {
            OnClickClose();
            
            yield break;
        }

        WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(
            WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.
                LoadTexture(BackGroundUtil.HomeHeaderBgKind, 
                    BG));

        // Scales the background texture's colour to 100/255 (about 39%) on each RGB channel at
        // full alpha.
        BG.color = new Vector4(100.0f/255.0f, 100.0f/255.0f, 100.0f/255.0f, 1.0f);
        
        // Assumes the response holds at least one board. The first board is the one shown and
        // checked for effects.
        boards = coroutine.Value["boards"].ToList();
        currentBoard = boards[0];

        // Top2nd is shown only when the current board's id matches the id returned by
        // LastBingoMissionBoard.
        if (BingoMissionBoard.LastBingoMissionBoard().Id == currentBoard["bingo_mission_board_id"].ToInt()) {
            Top2nd.SetActive(true);
        } else {
            Top2nd.SetActive(false);
        }
        
        // The badge shows how many UserMissionReward records exist for the current user.
        badgeCtrl.Init((UserMissionReward.FindByUserId(User.Me.Id)).Count);
            
        initBingoPanels();

        FadeTweeners[VISIBLE].ResetToBeginning();
        FadeTweeners[VISIBLE].PlayForward();

        // Keeps refreshing the battle panel countdown for as long as the coroutine runs on this
        // popup.
        StartCoroutine(startBattleCountDown());
        
        Block.SetActive(true);
        isBloking = true;
        
        // Each panel is built by its own coroutine one frame after it starts. This wait lets them
        // run and fill nowClearedPanels before showClearEffectImpl reads it.
        yield return new WaitForSeconds(0.2f);
        
        yield return StartCoroutine(showClearEffectImpl());
        
        // Input is unblocked only after every chained effect, including those for following
        // boards, has finished.
        Block.SetActive(false);
        isBloking = false;
    }
    
    #endregion
    
    #region initBingoPanels
    private void initBingoPanels()
    {
        nowClearedPanels = new List<GameObject>();
        nowClearedMissionRewards = new List<MissionReward>();
        
        // The server's "panel" list holds 1-based panel numbers. For example, [3] marks mission
        // index 2 as cleared in this update.
        var clearedPanelNumbers = currentBoard["panel"].As<List<int>>();
        var bmb = BingoMissionBoard.Find(currentBoard["bingo_mission_board_id"].ToInt());
        for (var i = 0; i < bmb.Missions.Count; i++) {
            var mission = bmb.Missions[i];
            var clearNow = clearedPanelNumbers.Contains(i + 1);
            // A panel counts as ClearNow only if the server lists it and UserMission also reports
            // it cleared. A listed panel that UserMission does not treat as cleared stays
            // NotClear.
            var panelStatus = getPanelStatus(mission, clearNow);
        
            StartCoroutine(initBingoPanel(bmb, i, panelStatus));
        }
        
        Hashtable param = new Hashtable();
        string pageName = "Prefab/Page/WebViewPage";
        
        // A board with no parent board picks, with equal odds, either the gacha banner (opens
        // GachaPage) or the lesson-1 banner. Any other board picks between the lesson-2 and
        // lesson-1 banners. Random.Range(0, 2) on ints returns 0 or 1.
        if (BingoMissionBoard.Find(bmb.ParentId) == null) {
            if (UnityEngine.Random.Range(0, 2) == 0) {
                Banner.GetComponent<UISprite>().spriteName = "home_bingo_banner_1";
                param.Add("UrlString", WhConst.WEB_PAGE_URL_GACHA_GACHAKEN);
                pageName = "Prefab/Page/GachaPage";
            } else {
                Banner.GetComponent<UISprite>().spriteName = "home_bingo_banner_3";
                param.Add("UrlString", WhConst.WEB_PAGE_URL_BATTLE_LESSON1BASE);
            }
        } else {
            if (UnityEngine.Random.Range(0, 2) == 0) {
                Banner.GetComponent<UISprite>().spriteName = "home_bingo_banner_2";
                param.Add("UrlString", WhConst.WEB_PAGE_URL_BATTLE_LESSON2COM);
            } else {
                Banner.GetComponent<UISprite>().spriteName = "home_bingo_banner_3";
                param.Add("UrlString", WhConst.WEB_PAGE_URL_BATTLE_LESSON1BASE);
            }
        }
        
        //Banner押下処理
        Banner.GetComponent<UIEventTrigger>().onClick.Clear();
        // The delegate captures pageName and param as chosen above. The handlers are cleared first
        // so that a rebuild for the next board does not stack a second handler.
        Banner.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate() {
            WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
                "01_Home",
                pageName,
                param,
                PageManager.REFRESH_TYPE.ForcePage);
        }));
    }
    
    #endregion

    #region initBingoPanel
    /// <summary>
    /// Creates the panel for one mission and sets it to one of three looks. Newly cleared panels
    /// are recorded so the effects can animate them, and the tap handler is attached.
    /// </summary>
    private IEnumerator initBingoPanel(BingoMissionBoard bmb, int panelIndex, PanelStatus panelStatus)
    {
        // Building is deferred one frame, so the cleared-panel lists are empty until the next
        // frame runs these coroutines.
        yield return null;
        
        var mission = bmb.Missions[panelIndex];
        // The panel goes under PanelRoots[panelIndex], so PanelRoots needs an entry for every
        // mission on the board.
        var bingoPanel = NGUITools.AddChild(PanelRoots[panelIndex], BingoPanelPrefab);
        bingoPanel.transform.localPosition = Vector3.zero;
        bingoPanel.transform.localScale = Vector3.one;

        // ClearNow panels start with the not-cleared look as well; showPanelClearEffect switches
        // them to Clear on screen.
        if (panelStatus == PanelStatus.NotClear || panelStatus == PanelStatus.ClearNow) {
            // Battle missions use the NotClearBattle child, which has its own text image and
            // open/closed states driven by updateBattleMissionPanel.
            if (mission.IsBattleMission()) {
                WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.
                    StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.
                        LoadTexture(mission, bmb, BINGO_PING_TYPE.Text, bingoPanel.transform.Find("Clear/Text").GetComponent<UITexture>()));
                WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.
                    StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.
                        LoadTexture(mission, bmb, BINGO_PING_TYPE.Not_Clear_Text_For_Battle, bingoPanel.transform.Find("NotClearBattle/Text").GetComponent<UITexture>()));
                bingoPanel.transform.Find("NotClearBattle").gameObject.SetActive(true);
                bingoPanel.transform.Find("NotClear").gameObject.SetActive(false);
                bingoPanel.transform.Find("Clear").gameObject.SetActive(false);
                
                battleMissionPanelOpen = bingoPanel.transform.Find("NotClearBattle/Open").gameObject;
                battleMissionPanelClose = bingoPanel.transform.Find("NotClearBattle/Close").gameObject;
                battleMissionPanelLabel = bingoPanel.transform.Find("NotClearBattle/Close/Time").GetComponent<UILabel>();
                // Fills in the open/closed state straight away rather than waiting for the next
                // countdown tick.
                updateBattleMissionPanel();
            } else {
                WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.
                    StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.
                        LoadTexture(mission, bmb, BINGO_PING_TYPE.Text, bingoPanel.transform.Find("Clear/Text").GetComponent<UITexture>()));
                WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.
                    StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.
                        LoadTexture(mission, bmb, BINGO_PING_TYPE.Text, bingoPanel.transform.Find("NotClear/Text").GetComponent<UITexture>()));
                bingoPanel.transform.Find("NotClearBattle").gameObject.SetActive(false);
                bingoPanel.transform.Find("NotClear").gameObject.SetActive(true);
                bingoPanel.transform.Find("Clear").gameObject.SetActive(false);
                
                if (mission.IsQuiz) {
                    bingoPanel.transform.Find("NotClear").GetComponent<UISprite>().spriteName = "panel_base_quiz";
                } else {
                    bingoPanel.transform.Find("NotClear").GetComponent<UISprite>().spriteName = "panel_base_normal";
                }
            }

            if (panelStatus == PanelStatus.ClearNow) {
                nowClearedPanels.Add(bingoPanel);
                // The first entry of MissionRewards is the reward shown in the clear effect, so
                // such a mission needs at least one reward.
                nowClearedMissionRewards.Add(mission.MissionRewards[0]);
            }
        } else {
            WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.
                StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.
                    LoadTexture(mission, bmb, BINGO_PING_TYPE.Text, bingoPanel.transform.Find("Clear/Text").GetComponent<UITexture>()));
            bingoPanel.transform.Find("NotClear").gameObject.SetActive(false);
            bingoPanel.transform.Find("Clear").gameObject.SetActive(true);
        }
        
        bingoPanel.GetComponent<UIEventTrigger>().onClick.Clear();
        // The handler captures this panel's mission; quiz missions open the quiz detail view and
        // all others open the normal one.
        bingoPanel.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate() {
            WhSingletonMonoBehaviour<AudioManager>.Instance.PlayUiSE(AudioManager.UI_SE.OK);
            if (mission.IsQuiz) {
                initDetailQuizPopup(mission);
                DetailPopupQuiz.SetActive(true);
            } else {
                initDetailPopup(mission);
                DetailPopup.SetActive(true);
            }
        }));
    }
    #endregion
    
    /// <summary>
    /// While the user is in battle, the panel shows its open state. Otherwise it shows the time
    /// until BattleStartAtWithNext, moved forward one day if its time of day is already past. For
    /// example, at 21:00 with a 20:00 start on the same date, the start moves to the next day and
    /// 23:00:00 remains.
    /// </summary>
    private void updateBattleMissionPanel()
    {
        if (User.Me.InBattle) {
            battleMissionPanelOpen.SetActive(true);
            battleMissionPanelClose.SetActive(false);
        } else {
            battleMissionPanelOpen.SetActive(false);
            battleMissionPanelClose.SetActive(true);
            DateTime now = Times.Now;
            DateTime startAt = User.Me.BattleStartAtWithNext;
            // Only the time of day is compared, not the date.
            if (startAt.TimeOfDay < now.TimeOfDay) {
                startAt = startAt.AddDays(1);
            }
            TimeSpan remain = startAt.Subtract(now);
            battleMissionPanelLabel.text = WhCommon.RemainTimeFormatHMS(remain);
        }
    }
    
    private IEnumerator startBattleCountDown()
    {
        // Refreshes every 0.5 s; the loop has no exit, so it runs until Unity stops the coroutine
        // with the popup.
        while (true) {
            if (battleMissionPanelLabel != null) {
                updateBattleMissionPanel();
            }
            
            yield return new WaitForSeconds(0.5f);
        }
    }

    #region showClearEffectImpl
    /// <summary>
    /// Plays panel, line and completion effects in that order for the current board. After a
    /// completion it moves to the next board and calls itself, so several boards completed in one
    /// update play back to back.
    /// </summary>
    private IEnumerator showClearEffectImpl()
    {
        if (nowClearedPanels.Count > 0) {
            yield return StartCoroutine(showPanelClearEffect());
        }
        
        // "bingo" lists the line numbers achieved in this update; an empty list skips the line
        // effect.
        if (currentBoard["bingo"].As<List<int>>().Count > 0) {
            yield return StartCoroutine(showBingoClearEffect());
        }

        if (currentBoard["complete"].ToBool()) {
            yield return StartCoroutine(showBingoCompleteEffect());

            // The finished board is dropped, so the next remaining board becomes index 0.
            boards.RemoveAt(0);
            if (boards.Count > 0) {
                currentBoard = boards[0];
                
                var bingo2ndPanelSwitch = NGUITools.AddChild(gameObject, Bingo2ndPanelSwitchPrefab);
                bingo2ndPanelSwitch.layer = LayerMask.NameToLayer("UI_3D_OR_Effect_For_Popup_21");
                
                yield return new WaitForSeconds(0.75f);
                
                // Old panels are removed before the next board's panels are added under the same
                // roots.
                foreach (var panelRoot in PanelRoots) {
                    foreach (Transform t in panelRoot.transform) {
                        GameObject.Destroy(t.gameObject);
                    }
                }
                // Top2nd is turned on whenever a following board is shown.
                Top2nd.SetActive(true);
                initBingoPanels();
                
                // Gives the new panel coroutines time to run and refill the cleared-panel lists
                // before the recursive call reads them.
                yield return new WaitForSeconds(0.5f);

                yield return StartCoroutine(showClearEffectImpl());
                          
            } else {
                // Shown only when the completed board was the last entry in the list.
                AllClearText.SetActive(true);
            } 
        }
    }
    #endregion
    
    #region showPanelClearEffect
    /// <summary>
    /// In the first pass, each panel's effect starts, then after 0.5 s its Clear look appears and,
    /// a frame later, the not-cleared looks are hidden. Then a belt appears and one reward icon per
    /// panel plays in turn. With two panels that takes about 0.5 s×2, +0.5 s, two icon loads plus
    /// 0.7 s each, then 0.5 s and 0.5 s.
    /// </summary>
    public IEnumerator showPanelClearEffect()
    {
        foreach (var panel in nowClearedPanels) {
            panel.transform.Find("ClearEffect").gameObject.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            panel.transform.Find("Clear").gameObject.SetActive(true);
            yield return null;
            panel.transform.Find("NotClear").gameObject.SetActive(false);
            panel.transform.Find("NotClearBattle").gameObject.SetActive(false);
        }

        var itemGetMissionClearBelt = NGUITools.AddChild(gameObject, ItemGetMissionClearBeltPrefab);
        itemGetMissionClearBelt.layer = LayerMask.NameToLayer("UI_3D_OR_Effect_For_Popup_21");
        
        yield return new WaitForSeconds(0.5f);

        for (var i = 0; i < nowClearedPanels.Count; i++) {
            var panel = nowClearedPanels[i];
            var missionReward = nowClearedMissionRewards[i];
            var itemGetMissionClearIcon = NGUITools.AddChild(gameObject, ItemGetMissionClearIconPrefab);
            itemGetMissionClearIcon.layer = LayerMask.NameToLayer("UI_3D_OR_Effect_For_Popup_21");
                        
            // Waits for each icon texture to finish loading before its timed display begins.
            yield return StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.
                LoadTexture(missionReward.Item, ICON_PING_TYPE.Small, 
                    itemGetMissionClearIcon.GetComponentInChildren<UITexture>()));
            yield return new WaitForSeconds(0.5f);
            itemGetMissionClearIcon.GetComponent<Animator>().Play("ItemGetMissionClearIcon_end");
            yield return new WaitForSeconds(0.2f);
        }
        
        // Panel effects are turned off only after every reward icon has played.
        foreach (var panel in nowClearedPanels) {
            panel.transform.Find("ClearEffect").gameObject.SetActive(false);
        }
        
        yield return new WaitForSeconds(0.5f);
        
        itemGetMissionClearBelt.GetComponent<Animator>().Play("ItemGetMissionClear_end");
        
        yield return new WaitForSeconds(0.5f);
        
        // The belt is destroyed after its end animation has had 0.5 s to play.
        GameObject.Destroy(itemGetMissionClearBelt);
    }
    #endregion
    
    #region showBingoClearEffect
    /// <summary>
    /// Flashes each achieved line for 0.75 s in turn, then shows the bingo reward. For example, two
    /// lines take 1.5 s before the reward appears.
    /// </summary>
    public IEnumerator showBingoClearEffect()
    {
        var bingo = currentBoard["bingo"].As<List<int>>();
        
        foreach (var i in bingo) {
            // Line numbers are 1-based, so 1 maps to LineEffects[0].
            var lineEffect = LineEffects[i-1];
            lineEffect.SetActive(true);
            
            yield return new WaitForSeconds(0.75f);
            
            lineEffect.SetActive(false);
        }
        
        var itemGetBingoClear = NGUITools.AddChild(gameObject, ItemGetBingoClearPrefab);
        itemGetBingoClear.layer = LayerMask.NameToLayer("UI_3D_OR_Effect_For_Popup_21");
        
        var bmb = BingoMissionBoard.Find(currentBoard["bingo_mission_board_id"].ToInt());
        BingoMissionBoardReward bmbr = null;
        // The first board reward flagged as a bingo reward is used, whatever the number of lines
        // achieved.
        foreach (var reward in bmb.BingoMissionBoardRewards) {
            if (reward.IsBingoReward()) {
                bmbr = reward;
                break;
            }
        }

        StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.
            LoadTexture(
                bmbr.Item,
                ICON_PING_TYPE.Small,
                itemGetBingoClear.transform.Find("ItemThumb").GetComponent<UITexture>()));

        // The line count picks the number sprites; for example, two lines select "icon_number_2".
        itemGetBingoClear.transform.Find("ItemThumb/Num").GetComponent<UISprite>().spriteName =
            string.Format("icon_number_{0}", bingo.Count);
        itemGetBingoClear.transform.Find("Text/Num").GetComponent<UISprite>().spriteName =
            string.Format("home_bingo_beginner_clear_num_{0}", bingo.Count);
        
        // The reward holds for 1 s, plays its end animation for 1 s, then is destroyed.
        yield return new WaitForSeconds(1.0f);
        
        itemGetBingoClear.GetComponent<Animator>().Play("ItemGetBingoClear_end");
        
        yield return new WaitForSeconds(1.0f);
        
        GameObject.Destroy(itemGetBingoClear);
    }
    #endregion
    
    #region showBingoCompleteEffect
    /// <summary>
    /// Shows the board's first completion reward for 3 s, then destroys the effect object.
    /// </summary>
    public IEnumerator showBingoCompleteEffect()
    {
        var itemGetBingoClear = NGUITools.AddChild(gameObject, ItemGetBingoCompletePrefab);
        
        var bmb = BingoMissionBoard.Find(currentBoard["bingo_mission_board_id"].ToInt());
        BingoMissionBoardReward bmbr = null;
        foreach (var reward in bmb.BingoMissionBoardRewards) {
            if (reward.IsCompletedReward()) {
                bmbr = reward;
                break;
            }
        }
        
        StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.
            LoadTexture(
                bmbr.Item,
                ICON_PING_TYPE.Small,
                itemGetBingoClear.transform.Find("Limina/ItemIcon").GetComponent<UITexture>()));
        
        itemGetBingoClear.layer = LayerMask.NameToLayer("UI_3D_OR_Effect_For_Popup_21");
        
        yield return new WaitForSeconds(3.0f);
        
        GameObject.Destroy(itemGetBingoClear);
    }
    #endregion    
    
    #region getPanelStatus
    /// <summary>
    /// Not cleared in UserMission gives NotClear. A cleared mission gives ClearNow if the server
    /// listed it in this update and Cleared otherwise.
    /// </summary>
    private PanelStatus getPanelStatus(Mission mission, bool clearNow)
    {
        if (!UserMission.IsCleared(mission.Id)) {
            return PanelStatus.NotClear;
        } else {
            if (clearNow) {
                return PanelStatus.ClearNow;
            } else {
                return PanelStatus.Cleared;
            }
        }
    }
    #endregion
    
    #region initDetailPopup
    /// <summary>
    /// Hides MainRoot, which CloseDetailPopup restores. Textures are set to null before each load
    /// so the previous mission's images are not shown while the new ones download.
    /// </summary>
    public void initDetailPopup(Mission mission)
    {
        MainRoot.SetActive(false);
        MissionTitle.text = mission.Label;
        MissionDescription.text = mission.Description;

        var item = mission.MissionRewards[0].Item;
        MissionReward.mainTexture = null;
        StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.
            LoadTexture(item, ICON_PING_TYPE.Large, MissionReward));

        var bmb = BingoMissionBoard.Find(currentBoard["bingo_mission_board_id"].ToInt());
        MissionRewardName.mainTexture = null;
        StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.
            LoadTexture(mission, bmb, BINGO_PING_TYPE.Reward, MissionRewardName));

        // An accepted reward shows the achieved state and the disabled button. Otherwise the
        // remaining amount is Goal minus Amount with the mission's unit; for example, goal 10 and
        // amount 7 shows 3.
        if ((UserMissionReward.IsUserMissionRewardAccepted(mission.Id))) {
            MissionRewardAccept.gameObject.SetActive(true);
            MissionStatus.text = "ミッション達成済み！";
            GotoMissionSceneButton.SetActive(false);
            GotoMissionSceneButtonDisable.SetActive(true);
        } else {
            // Relies on a UserMission record existing for any mission whose reward is not yet
            // accepted.
            var um = UserMission.FindByMissionId(mission.Id);
            MissionRewardAccept.gameObject.SetActive(false);
            
            MissionStatus.text = string.Format("達成まであと{0}{1}", 
                (um.Goal - um.Amount), um.Mission.Unit);
            
            GotoMissionSceneButton.SetActive(true);
            GotoMissionSceneButtonDisable.SetActive(false);
            
            // Cleared before adding, since the same button is reused for every mission opened.
            GotoMissionSceneButton.GetComponent<UIEventTrigger>().onClick.Clear();
            GotoMissionSceneButton.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate() {
                PageLinkUtil.Open(mission);
            }));
        }
    }
    #endregion
    
    #region initDetailQuizPopup
    /// <summary>
    /// Fills the quiz detail view and stores the mission for GotoQuizScene. Progress is shown as a
    /// count of correct answers out of the number of questions.
    /// </summary>
    public void initDetailQuizPopup(Mission mission)
    {
        MainRoot.SetActive(false);
        MissionSubTitle.text = mission.MissionQuiz.Panel;
    
        var item = mission.MissionRewards[0].Item;
        MissionQuizReward.mainTexture = null;
        StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.
            LoadTexture(item, ICON_PING_TYPE.Large, MissionQuizReward));
    
        var bmb = BingoMissionBoard.Find(currentBoard["bingo_mission_board_id"].ToInt());
        MissionQuizRewardName.mainTexture = null;
        StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.
            LoadTexture(mission, bmb, BINGO_PING_TYPE.Reward, MissionQuizRewardName));
    
        selectedMission = mission;
        if (UserMissionReward.IsUserMissionRewardAccepted(mission.Id)) {
            MissionQuizRewardAccept.gameObject.SetActive(true);
            MissionQuizStatus.text = "ミッション達成済み！";
        } else {
            MissionQuizRewardAccept.gameObject.SetActive(false);
            
            // Progress defaults to 0 when no stored progression exists; for example, 2 correct out
            // of 5 questions shows "2/5".
            long current = 0;
            if (Setting.HomeMission.IsQuizProgressionExist(mission.Id)) {
                current = Setting.HomeMission.QuizProgression(mission.Id);
            }
            MissionQuizStatus.text = string.Format("{0}/{1}問正解！", 
                current, mission.MissionQuiz.MissionQuizQuestions.Count);
        }

        if (mission.MissionQuiz.IsBattleSecretCom) {
            BattleLessonBanner.GetComponent<UISprite>().spriteName = "home_button_battle_secret";
        } else {
            BattleLessonBanner.GetComponent<UISprite>().spriteName = "home_button_battle_lesson";
        }

        //QuizのBannerが実は、Battleレッスンの案内バナーでもある
        BattleLessonBanner.GetComponent<UIEventTrigger>().onClick.Clear();
        // The first matching lesson flag picks the URL. If none match, WebViewPage opens without a
        // "UrlString" entry.
        BattleLessonBanner.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate() {
            Hashtable param = new Hashtable();
            if (mission.MissionQuiz.IsBattleLessonBase) {
                param.Add("UrlString", WhConst.WEB_PAGE_URL_BATTLE_LESSON1BASE);
            } else if (mission.MissionQuiz.IsBattleLessonVan) {
                param.Add("UrlString", WhConst.WEB_PAGE_URL_BATTLE_LESSON1VAN);
            } else if (mission.MissionQuiz.IsBattleLessonRear) {
                param.Add("UrlString", WhConst.WEB_PAGE_URL_BATTLE_LESSON1REAR);
            } else if (mission.MissionQuiz.IsBattleLessonDragon) {
                param.Add("UrlString", WhConst.WEB_PAGE_URL_BATTLE_LESSON1DRAGON);
            } else if (mission.MissionQuiz.IsBattleSecretCom) {
                param.Add("UrlString", WhConst.WEB_PAGE_URL_BATTLE_LESSON2COM);
            }
            WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
                "01_Home", "Prefab/Page/WebViewPage", param, PageManager.REFRESH_TYPE.ForcePage);
        }));
    }
    
    /// <summary>
    /// Passes the mission from the last opened quiz detail to the quiz scene as "mission".
    /// </summary>
    public void GotoQuizScene()
    {
        OnClickClose();
        
        var param = new Hashtable();
        param["mission"] = selectedMission;
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
            "Quiz", 
            "Prefab/Page/QuizPage", 
            param,
            PageManager.REFRESH_TYPE.Force);
    }
    #endregion
    
    #region OpenNorlamMission
    public void OpenNorlamMission()
    {
        // The bingo popup closes before the mission list popup is created.
        OnClickClose();

        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/HomeQuest/Popup/HomeMissionListPopup", null, null);
    }
    
    /// <summary>
    /// Changes scene with a Force refresh without calling OnClickClose.
    /// </summary>
    public void GoHome() {
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
            "HomeQuest", 
            "Prefab/Page/HomeQuestPage", 
            null, 
            PageManager.REFRESH_TYPE.Force);
    }    
    #endregion
    
    #region CloseDetailPopup
    /// <summary>
    /// Hides both detail views, whichever was open, and shows the board again.
    /// </summary>
    public void CloseDetailPopup()
    {
        DetailPopupQuiz.SetActive(false);
        DetailPopup.SetActive(false);
        MainRoot.SetActive(true);
    }
    #endregion
    
    #region FadeOut
    /// <summary>
    /// Plays the INVISIBLE tweener from its start; the popup itself closes only when EndFadeOut is
    /// called.
    /// </summary>
    public void FadeOut()
    {
        FadeTweeners[INVISIBLE].ResetToBeginning();
        FadeTweeners[INVISIBLE].PlayForward();
    }   
    
    public void EndFadeOut()
    {
        OnClickClose();
    }
    #endregion
}
