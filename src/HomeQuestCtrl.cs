/*
 * Runs the home field, where slimes spawn into four partitions and the player touches them to
 * queue attacks. StartQuest wires the touch callbacks and starts the per-frame coroutines that
 * move each slime through a pipeline of lists: a per-partition field list, then the lock-on queue,
 * then the attack list, then the dying list until the object is destroyed. Kill rewards build up
 * in the Setting.Home saved counters, capped against item maximums, and UpdateUserParams shows
 * owned plus saved values on the page. Turning the background swaps the active partition, cancels
 * queued attacks and walks the hero off one side and in from the other. Treasure-box, powder and
 * level-up sequences set IsEffectPlaying, IsLevelupAnimating or the block overlay, and these flags
 * hold back spawning, touches and UI actions while a sequence runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class HomeQuestCtrl : MonoBehaviour
{
    /// <summary>
    /// Set true for the length of the treasure-box sequences. While it is set, AddMonster and
    /// initMonster wait, and IsBlock3D and IsUIActionBlock reject touches and turns.
    /// </summary>
    public bool IsEffectPlaying;
    /// <summary>
    /// Read once in Awake to keep this object alive across scene loads.
    /// </summary>
    [SerializeField] bool dontDestoryOnLoad;
    [SerializeField] GameObject rootObject;
    [SerializeField] GameObject slimeRoot0;
    [SerializeField] GameObject slimeRoot1;
    [SerializeField] GameObject slimeRoot2;
    [SerializeField] GameObject slimeRoot3;
    [SerializeField] TouchCtrl touchCtrl;
    [SerializeField] GameObject blackoutPrefab;
    [SerializeField] GameObject powderPrefab2;
    [SerializeField] Camera questCamera;
    Camera uiCamera;
    [SerializeField] GameObject bg;
    [SerializeField] GameObject bgCenter;
    [SerializeField] GameObject cameras;
    [SerializeField] HomeMeCtrl meCtrl;
    [SerializeField] Transform posLeftIn;
    [SerializeField] Transform posLeftOut;
    [SerializeField] Transform posRightIn;
    [SerializeField] Transform posRightOut;
    [SerializeField] Transform cameraRootLevelup;
    [SerializeField] GameObject treasureBoxNormalPrefab;
    [SerializeField] GameObject treasureBoxPremiumPrefab;
    [SerializeField] GameObject treasureBoxEggR;
    [SerializeField] GameObject treasureBoxEggSR;
    STATUS status;
    /// <summary>
    /// Filled in Start from the cameras object.
    /// </summary>
    Vector3 defaultCameraPosition;
    Quaternion defaultCameraRotation;
    /// <summary>
    /// Per-partition lists of slimes that are on the field and not locked on. The index is the
    /// partition id 0–3, the same one SlimeRoot uses.
    /// </summary>
    List<List<HomeMonsterCtrl>> allFieldMonsterCtrls = null;
    /// <summary>
    /// Slimes the player has touched, waiting in touch order. attackPhase takes entries from the
    /// front.
    /// </summary>
    List<HomeMonsterCtrl> lockonMonsterCtrls = new List<HomeMonsterCtrl>();
    public List<HomeMonsterCtrl> LockonMonsterCtrls { get { return lockonMonsterCtrls; } }
    /// <summary>
    /// Slimes taken from the lock-on queue that the hero is attacking now. AttackHit removes the
    /// first one that is not yet damaged.
    /// </summary>
    List<HomeMonsterCtrl> attackMonsters = new List<HomeMonsterCtrl>();
    public List<HomeMonsterCtrl> AttackMonsters { get { return attackMonsters; } }
    /// <summary>
    /// Damaged slimes that are still playing out. dyingMonsterUpdate destroys each one once IsDead
    /// is true, and cancelTouchSlime destroys them all at once.
    /// </summary>
    List<HomeMonsterCtrl> dyingMonsters = new List<HomeMonsterCtrl>();
    /// <summary>
    /// Shared dictionary that createMonsterImpl passes to every HomeMonsterCtrl.Init. The tutorial
    /// slimes use their own dictionary instead.
    /// </summary>
    public Dictionary<int, GameObject> slimeDic = new Dictionary<int, GameObject>();
    HomeQuestPage homeQuestPage = null;
    /// <summary>
    /// Looked up through the object tagged "Home" and then cached. The ?? repeats the lookup only
    /// while the cache is still null.
    /// </summary>
    HomeQuestPage HomeQuestPage
    {
        get
        {
            return homeQuestPage ?? (homeQuestPage = GameObject.FindWithTag("Home").GetComponent<HomeQuestPage>());
        }
    }
    /// <summary>
    /// Built on first access with four empty lists, one for each partition index.
    /// </summary>
    List<List<HomeMonsterCtrl>> AllFieldMonsterCtrls
    {
        get
        {
            if (allFieldMonsterCtrls == null)
            {
                allFieldMonsterCtrls = new List<List<HomeMonsterCtrl>>();

                for (int i = 0; i < 4; i++)
                {
                    allFieldMonsterCtrls.Add(new List<HomeMonsterCtrl>());
                }
            }

            return allFieldMonsterCtrls;
        }
    }
    /// <summary>
    /// Index of the partition being shown. InitHeroAndBg and AddTutorialSlimes restore it from
    /// Setting.Home, and turnBg changes it.
    /// </summary>
    int currentPartitionId = 0;
    /// <summary>
    /// Reward effect objects that are still alive. CreateItem removes its own entry after 4 s, and
    /// turnBg destroys whatever is left when the area changes.
    /// </summary>
    List<GameObject> itemEffects = new List<GameObject>();
    Item penny;
    Item gachap;

    /// <summary>
    /// Raised during the treasure sequences. The Func events return coroutines, and the sequence
    /// waits for them to finish before the hero leaves the win pose.
    /// </summary>
    public event System.Action ShowBossBattleRewardCutin;
    public event System.Action ShowGuildBattleRewardCutin;
    public event System.Func<List<HomeRewardModel>, IEnumerator> PlayGetTreasure;
    public event System.Func<IEnumerator> PlayGetTreasureForTutorial;
    public event System.Func<List<ItemAmount>, IEnumerator> PlayGetTreasureForGuildBattle;
    public Camera QuestCamera { get { return questCamera; } }
    public Camera UiCamera
    {
        get
        {
            return
                uiCamera ??
                GameObject.Find("UIRoot").transform.Find("UIMain2DCamera").GetComponent<Camera>();
        }
    }

    /// <summary>
    /// Set by UpdateUserParams once the saved exp reaches the next level. Cleared by LevelUp,
    /// levelupSlimeSpawn or the failure branch of OnEndExpGaugeChange. While it is set, the exp
    /// gauge is not refreshed and UI actions are blocked.
    /// </summary>
    public bool IsLevelupAnimating { set; get; }

    /// <summary>
    /// Gates TurnBGLeft, TurnBGRight and the field focus in homeUpdate.
    /// </summary>
    public bool IsUIActionBlock
    {
        get { return IsEffectPlaying || meCtrl.IsRun() || IsHeroAttacking || IsLevelupAnimating; }
    }

    public bool IsHeroAttacking
    {
        // True while any slime is queued or under attack, or while the hero is attacking a
        // treasure box.
        get { return lockonMonsterCtrls.Count + AttackMonsters.Count > 0 || meCtrl.IsAttackingTreasure; }
    }

    /// <summary>
    /// Gates touch lock-on. Any popup, alert, dialog, block overlay, running effect or running hero
    /// stops new slimes from being targeted.
    /// </summary>
    bool IsBlock3D
    {
        get {
            return
                WhSingletonMonoBehaviour<PopupManager>.Instance.IsPopupShowing() ||
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.IsAlertShowing() ||
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.IsDialogShowing() ||
                WhSingletonMonoBehaviour<BlockManager>.Instance.IsBlock ||
                IsEffectPlaying ||
                meCtrl.IsRun();
        }
    }

    public HomeMeCtrl MeCtrl { get { return meCtrl; } }

    public GameObject Root3D { get { return rootObject; } }

    /// <summary>
    /// Resolves the item once and caches it. CreateItem uses the cap to clamp the saved amount.
    /// </summary>
    int PennyMaxAmount
    {
        get
        {
            if (penny == null)
            {
                penny = Item.Find(41);
            }

            return penny.MaxAmount;
        }
    }

    int GachapMaxAmount
    {
        get
        {
            if (gachap == null)
            {
                gachap = Item.Find(11);
            }

            return gachap.MaxAmount;
        }
    }

    enum STATUS
    {
        Quest,
        Battle,
        Dictionary,
        Map,
    }

    /// <summary>
    /// Handshake value shared by waitHitOrCancel, which sets Attack and waits; AttackHit, which
    /// sets Hit; and cancelTouchSlime, which sets Cancel.
    /// </summary>
    enum ATTACK_STATUS
    {
        Nothing,
        Attack,
        Hit,
        Cancel
    }

    void Awake()
    {
        if (dontDestoryOnLoad)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Records where the camera rig starts.
        defaultCameraPosition = cameras.transform.position;
        defaultCameraRotation = cameras.transform.rotation;
    }

    /// <summary>
    /// Maps a partition id to its root object. Any id other than 0, 1 or 2 falls through to
    /// slimeRoot3, so both 3 and -1 return slimeRoot3.
    /// </summary>
    GameObject SlimeRoot(int partitionId)
    {
        if (partitionId == 0)
        {
            return slimeRoot0;
        }
        else if (partitionId == 1)
        {
            return slimeRoot1;
        }
        else if (partitionId == 2)
        {
            return slimeRoot2;
        }
        else
        {
            return slimeRoot3;
        }
    }

    public void ShowBattle()
    {
        // Switches to the HomeBoss scene with an empty parameter table and a forced refresh.
        var loadDict = new Hashtable();
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("HomeBoss", "Prefab/Page/HomeBossPage", loadDict,
            PageManager.REFRESH_TYPE.Force, false, true);
    }

    public void GetAp(int ap, Vector3 position)
    {
        StartCoroutine(effectAPImpl(ap, position));
    }

    public void PostUseSlimePowder()
    {
        // Refreshes the counters first so the lower potion count shows, then plays the powder
        // sequence, which spawns the slimes.
        UpdateUserParams();

        ShowPowderEffect();
    }

    public void GetExp(int exp, Vector3 position)
    {
        StartCoroutine(effectEXPImpl(exp, position));
    }

    public void GetCaptureP(int captureP, Vector3 position)
    {
        StartCoroutine(effectCapturePImpl(captureP, position));
    }

    /// <summary>
    /// Shows the quest.
    /// </summary>
    public void StartQuest()
    {
        // The order matters: the root is shown and the touch callbacks are hooked before the loops
        // start. Saved slimes are restored only outside the tutorial, because the tutorial places
        // its own slimes through AddTutorialSlimes.
        rootObject.SetActive(true);

        touchCtrl.OnTouchStart = OnTouchStart;
        touchCtrl.OnTouchMove = OnTouchMoved;
        touchCtrl.OnTouchEnd = OnTouchEnd;

        if (!WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
        {
            StartCoroutine(initMonster());
        }

        UpdateUserParams();

        StartCoroutine(homeUpdate());
        StartCoroutine(heroUpdate());
        StartCoroutine(monsterUpdate());
        StartCoroutine(dyingMonsterUpdate());
        StartCoroutine(MeCtrl.MyUpdate());
    }

    /// <summary>
    /// Runs every frame. It shows the exp frames while the hero is attacking and hides them
    /// otherwise. Field focus is on only when nothing blocks the UI and GetMonsterCount for the
    /// current partition is zero, and that count includes the lock-on and attack lists.
    /// </summary>
    IEnumerator homeUpdate()
    {
        while (true)
        {
            if (IsHeroAttacking)
            {
                ShowFrames();
            }
            else
            {
                HideFrames();
            }

            HomeQuestPage.FieldFocus(!IsUIActionBlock && GetMonsterCount(this.currentPartitionId) == 0);

            yield return null;
        }
    }

    /// <summary>
    /// Speeds the game to 1.5× while two or more slimes are queued or under attack, and resets to
    /// 1× only when none are left. With exactly one left, the last scale stays: after 3 targets
    /// drop to 1, time still runs at 1.5 until that last one is cleared.
    /// </summary>
    IEnumerator heroUpdate()
    {
        while (true)
        {
            if (lockonMonsterCtrls.Count + AttackMonsters.Count > 1)
            {
                Time.timeScale = 1.5f;
            }

            if (lockonMonsterCtrls.Count + AttackMonsters.Count <= 0)
            {
                Time.timeScale = 1f;
            }

            // Starts a new attack phase only when none is running, so a single phase drains the
            // queue even as more slimes are touched.
            if (!isAttachPhase && lockonMonsterCtrls.Count > 0)
            {
                Debug.Log("start attackPhase");
                StartCoroutine(attackPhase());
            }
            yield return null;
        }
    }

    /// <summary>
    /// Outside the tutorial, each frame tries to spawn a slime and to schedule a new spawn. Slime
    /// updates run always, but only for the current partition's field list plus the lock-on and
    /// attack lists.
    /// </summary>
    IEnumerator monsterUpdate()
    {
        while (true)
        {
            if (!WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
            {
                AddMonster();
                AppointMonster();
            }
            UpdateMonsters();
            yield return null;
        }
    }

    /// <summary>
    /// Polls every 0.5 s. Finished slimes are collected first and removed in a second loop, because
    /// removing from dyingMonsters inside its own foreach would throw. The deletes list is reused
    /// and cleared after each pass.
    /// </summary>
    IEnumerator dyingMonsterUpdate()
    {
        List<HomeMonsterCtrl> deletes = new List<HomeMonsterCtrl>();
        while (true)
        {
            if (dyingMonsters.Count > 0)
            {
                foreach (HomeMonsterCtrl monster in dyingMonsters)
                {
                    if (monster.IsDead)
                    {
                        deletes.Add(monster);
                    }
                }

                foreach (HomeMonsterCtrl monster in deletes)
                {
                    dyingMonsters.Remove(monster);
                    Destroy(monster.gameObject);
                }
                deletes.Clear();
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void PlayHeroWalkAround()
    {
        meCtrl.PlayWalkAround();
    }

    public void InitHeroAndBg()
    {
        // Places the hero, loads one map effect prefab under each partition root, then restores
        // the saved partition and shows only that one.
        meCtrl.transform.localPosition = WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.ME_POSITION;

        // Load Slime Partition
        {
            var prefab = ResourceUtil.LoadPrefab("HomeQuest/HomeCtrl_MapEffect/EfRoot1_Bush");
            WhCommon.AddChild(SlimeRoot(0), prefab, prefab.transform.localPosition);
        }
        {
            var prefab = ResourceUtil.LoadPrefab("HomeQuest/HomeCtrl_MapEffect/EfRoot4_Foorest");
            WhCommon.AddChild(SlimeRoot(1), prefab, prefab.transform.localPosition);
        }
        {
            var prefab = ResourceUtil.LoadPrefab("HomeQuest/HomeCtrl_MapEffect/EfRoot2_Lake");
            WhCommon.AddChild(SlimeRoot(2), prefab, prefab.transform.localPosition);
        }
        {
            var prefab = ResourceUtil.LoadPrefab("HomeQuest/HomeCtrl_MapEffect/EfRoot3_Wasteland");
            WhCommon.AddChild(SlimeRoot(3), prefab, prefab.transform.localPosition);
        }

        currentPartitionId = Setting.Home.CurrentPartitionId;
        focusActivePart();
    }

    /// <summary>
    /// Waits for any running effect to end, then rebuilds the saved slimes partition by partition.
    /// Ids whose slime can't be rebuilt are collected, and only after enumeration ends are they
    /// removed from SlimePrefs. Partitions with no failures keep a null entry, which the second
    /// loop skips.
    /// </summary>
    IEnumerator initMonster()
    {
        while (IsEffectPlaying)
        {
            yield return null;
        }

        var destroyedSlimeIds = new List<int>[WhConst.HOME_PARTITION_COUNT];
        for (int partitionId = 0; partitionId < WhConst.HOME_PARTITION_COUNT; partitionId++)
        {
            foreach (var slimeId in SlimePrefs.PartitionSlimeIds[partitionId])
            {
                bool success = RecreateMonster(partitionId, false, Slime.Find(slimeId));
                if (!success)
                {
                    if (destroyedSlimeIds[partitionId] == null)
                    {
                        destroyedSlimeIds[partitionId] = new List<int>();
                    }

                    destroyedSlimeIds[partitionId].Add(slimeId);
                }
            }
        }

        for (int partitionId = 0; partitionId < WhConst.HOME_PARTITION_COUNT; partitionId++)
        {
            if (destroyedSlimeIds[partitionId] == null)
            {
                continue;
            }

            foreach (var slimeId in destroyedSlimeIds[partitionId])
            {
                var destroyedSlime = Slime.Find(slimeId);

                // マスターにないスライムは削除
                SlimePrefs.RemoveSlime(destroyedSlime, partitionId);
            }
        }
    }

    /// <summary>
    /// Adds the field count of one partition to the lock-on and attack counts, which are shared by
    /// all partitions. With 5 field slimes in partition 2, 2 locked on and 1 attacking,
    /// GetMonsterCount(2) is 8.
    /// </summary>
    public int GetMonsterCount(int partitionId)
    {
        return AllFieldMonsterCtrls[partitionId].Count + lockonMonsterCtrls.Count + AttackMonsters.Count; ;
    }

    /// <summary>
    /// Spawns one slime at a time with a random 0–0.1 s gap, then saves SlimePrefs once at the end.
    /// A count of zero or less only saves.
    /// </summary>
    public IEnumerator AddMonsters(int partitionId, int addCount)
    {
        while (addCount > 0)
        {
            CreateMonster(partitionId, true);
            addCount--;
            yield return new WaitForSeconds(UnityEngine.Random.value * 0.1f);
        }
        SlimePrefs.Save();
    }

    /// <summary>
    /// isAttachPhase keeps attackPhase from running twice at once. _unloadTimingCounter counts
    /// attacked slimes across phases.
    /// </summary>
    bool isAttachPhase = false;
    int _unloadTimingCounter = 0;
    /// <summary>
    /// Moves the front lock-on slime into the attack list and waits until it is hit or the attack
    /// is cancelled, repeating while the queue has entries, including slimes added during a wait.
    /// Once the phase drains, it unloads unused assets if more than 30 slimes have been attacked
    /// since the last unload, so the 31st triggers it, and then resets the counter.
    /// </summary>
    IEnumerator attackPhase()
    {
        isAttachPhase = true;
        while (lockonMonsterCtrls.Count > 0)
        {
            AttackMonsters.Add(lockonMonsterCtrls[0]);
            _unloadTimingCounter++;
            lockonMonsterCtrls.RemoveAt(0);
            yield return StartCoroutine(waitHitOrCancel());
        }

        if (_unloadTimingCounter > 30)
        {
            WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("HomeQuestCtrl", "unload assets");
            Resources.UnloadUnusedAssets();
            _unloadTimingCounter = 0;
        }
        isAttachPhase = false;
    }

    ATTACK_STATUS attackStatus;
    /// <summary>
    /// Yields each frame until AttackHit or cancelTouchSlime changes the status away from Attack.
    /// </summary>
    IEnumerator waitHitOrCancel()
    {
        attackStatus = ATTACK_STATUS.Attack;
        while (attackStatus == ATTACK_STATUS.Attack)
        {
            yield return null;
        }
    }

    /// <summary>
    /// When the hero is waiting on a treasure attack, ClearWaitForAttackTresure returning true uses
    /// up the hit here. Otherwise the hit counts only while the status is Attack, so a second hit
    /// for the same attack is ignored. Setting Hit releases waitHitOrCancel even when no undamaged
    /// target is found.
    /// </summary>
    public void AttackHit()
    {
        if (meCtrl.ClearWaitForAttackTresure())
        {
            return;
        }

        if (attackStatus != ATTACK_STATUS.Attack)
        {
            return;
        }
        attackStatus = ATTACK_STATUS.Hit;
        HomeMonsterCtrl attackMonster = null;
        foreach (HomeMonsterCtrl monster in AttackMonsters)
        {
            if (!monster.IsDamaged)
            {
                attackMonster = monster;
                break;
            }
        }
        if (attackMonster == null)
        {
            Debug.Log("AttackHit 攻撃対象スライムなし");
            return;
        }

        // The target moves from the attack list to the dying list and is destroyed later by
        // dyingMonsterUpdate.
        attackMonster.setDamaged();
        AttackMonsters.Remove(attackMonster);
        dyingMonsters.Add(attackMonster);

        // The tutorial resumes after the 1st kill with a 2 s delay and after the 16th with none.
        // Other kill counts don't resume it.
        if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
        {
            destroyCountForTutorial++;

            if (destroyCountForTutorial == 1)
            {
                WhSingletonMonoBehaviour<TutorialManager>.Instance.Resume(2.0f);
            }
            else if (destroyCountForTutorial == 16)
            {
                WhSingletonMonoBehaviour<TutorialManager>.Instance.Resume(0.0f);
            }
        }

        // HUNT
        Setting.Home.SavedSlimeHuntCount += 1;

        // 経験値＆キャプテンP
        if (attackMonster.UserSlime is EventSlime) {
            // レアなら FEVER CHAIN
            if ((attackMonster.UserSlime as EventSlime).IsRare) {
                var component = GameObject.FindObjectOfType<CaptureEventComponent>();
                if (component != null) {
                    component.ShowFeverChainEffect();
                }
            }

            Setting.Home.SavedExp += attackMonster.Exp;
            GetCaptureP(MathUtil.Ceil(attackMonster.ItemAmount * User.Me.UserCapture.ActualPointScale(), 0.01f), attackMonster.transform.position);
        } else {
            // Other slimes show the exp label only when they give exp.
            if (attackMonster.Exp > 0) {
                Setting.Home.SavedExp += attackMonster.Exp;
                GetExp(attackMonster.Exp, attackMonster.transform.position);
            }
        }

        // The reward runs as its own coroutine, so the hit handling does not wait for the 4 s
        // effect.
        StartCoroutine(CreateItem(attackMonster));

        // Group id 5 slimes are not removed from SlimePrefs when killed. Every other group is.
        if (attackMonster.UserSlime.Slime.SlimeGroupId != 5) {
            SlimePrefs.RemoveSlime(attackMonster.UserSlime.Slime, attackMonster.partitionId);
        }

        // The partition count has dropped, so the powder button state is checked again.
        checkCanUsePowder();

        if (attackMonster.UserSlime.Slime.SlimeGroupId == 5)
        {
            // HACK ロックオンのイベントスライム含む。
            if (LockonMonsterCtrls.Count + AttackMonsters.Count == 0)
            {
                var beginScout = Setting.ScoutEvent.JustEncounted
                    && !User.Me.InBattle
                    && ScoutEvent.InTerm();
                if (beginScout)
                {
                    Setting.ScoutEvent.JustEncounted = false;
                    StartCoroutine(HomeQuestPage.ScoutEventComponent.GoEventSceneForSlime());
                }
            }
        }
    }

    /// <summary>
    /// At or over MaxSlimeCount, all pending reservations are dropped. Otherwise, when a
    /// reservation is due, up to 50 random partition picks look for one below MaxSlimeCountArea.
    /// That uses one reservation, spawns there and plays the distance-scaled sound. If all 50 picks
    /// land on full partitions, nothing spawns this frame.
    /// </summary>
    void AddMonster()
    {
        if (IsEffectPlaying)
        {
            return;
        }

        if (SlimePrefs.AllCount() >= HomeSetting.instance.MaxSlimeCount)
        {
            SlimePrefs.RemoveAllReserve();
        }
        else if (SlimePrefs.IsBornTime())
        {
            int tryCount = 0;
            for (bool created = false; !created && tryCount < 50; tryCount++)
            {
                int partitionId = UnityEngine.Random.Range(0, WhConst.HOME_PARTITION_COUNT);
                if (SlimePrefs.PartitionSlimeIds[partitionId].Count < HomeSetting.instance.MaxSlimeCountArea)
                {
                    created = true;
                    // 湧き処理（DB、モンスターデータ削除とモンスター湧き）
                    // スライムは予約数含め、DBデータに保存の為、ここでは削除しません。
                    SlimePrefs.RemoveReserve();
                    CreateMonster(partitionId, true);
                    anothorPartSpawnSE(partitionId);
                }
            }
        }
    }

    /// <summary>
    /// Adds one reservation per frame while reservations plus saved slimes stay under the maximum.
    /// With a maximum of 30, 25 slimes and 4 reservations, 29 &lt; 30 adds one, and on the next
    /// frame 30 stops it.
    /// </summary>
    void AppointMonster()
    {
        // 最大値を超えているなら予約をしない
        if (SlimePrefs.Reserves.Count + SlimePrefs.AllCount() >= HomeSetting.instance.MaxSlimeCount)
        {
            return;
        }

        float appointTime = HomeSetting.instance.MakeSlimeBornTime();

        Debug.Log("スライム出現を予約：" + appointTime + "秒後");

        SlimePrefs.AddReserve(appointTime);
    }

    /// <summary>
    /// Picks which slime appears, builds its object, then records it in SlimePrefs under that
    /// partition.
    /// </summary>
    void CreateMonster(int partitionId, bool isSpawn)
    {
        MySlime userSlime = UserSlime.SelectAppearSlime();
        createMonsterImpl(partitionId, isSpawn, userSlime);
        SlimePrefs.AddSlime(userSlime.Slime, partitionId);
    }

    /// <summary>
    /// Returns false when the saved slime can't be rebuilt or its controller fails to initialize.
    /// initMonster then removes that id from the saved data.
    /// </summary>
    bool RecreateMonster(int partitionId, bool isSpawn, Slime slime)
    {
        var userSlime = UserSlime.ReCreateSlime(slime);
        return userSlime != null && createMonsterImpl(partitionId, isSpawn, userSlime);
    }

    /// <summary>
    /// Instantiates the controller prefab under the partition root at a free position and
    /// initializes it. A controller that reports not initialized is destroyed and never added to
    /// any list. A successful one joins the field list, and the powder button is checked again.
    /// </summary>
    bool createMonsterImpl(int partitionId, bool isSpawn, MySlime userSlime)
    {
        Vector3 position = CreateMonsterPosition(partitionId);
        GameObject monsterPrefab = (GameObject)UnityEngine.Resources.Load("Prefab/HomeQuest/HomeMonsterCtrl");
        GameObject monster = WhCommon.AddChild(SlimeRoot(partitionId), monsterPrefab, position);
        var monsterCtrl = monster.GetComponent<HomeMonsterCtrl>();
        monsterCtrl.Init(partitionId, userSlime, isSpawn, slimeDic);

        if (!monsterCtrl.IsInitialized)
        {
            Destroy(monster);
            return false;
        }

        AllFieldMonsterCtrls[partitionId].Add(monster.GetComponent<HomeMonsterCtrl>());
        checkCanUsePowder();

        return true;
    }

    /// <summary>
    /// Field slimes of other partitions are not updated, because their roots are inactive while
    /// another partition is shown.
    /// </summary>
    void UpdateMonsters()
    {
        foreach (HomeMonsterCtrl component in AllFieldMonsterCtrls[currentPartitionId])
        {
            component.UpdateMonster(meCtrl);
        }
        foreach (HomeMonsterCtrl component in lockonMonsterCtrls)
        {
            component.UpdateMonster(meCtrl);
        }
        foreach (HomeMonsterCtrl component in AttackMonsters)
        {
            component.UpdateMonster(meCtrl);
        }
    }

    /// <summary>
    /// AP drops go through the server and return without a world effect. Every other type adds its
    /// amount to a saved counter, then clamps so owned plus saved never passes the item cap. With a
    /// cap of 9999, 9990 owned, 5 saved and a drop of 10, saved becomes 15, the sum 10005 is over
    /// the cap, and saved is set to 9.
    /// </summary>
    IEnumerator CreateItem(HomeMonsterCtrl monsterCtrl)
    {
        if (monsterCtrl.ItemType == HOME_ITEM_TYPE.AP)
        {
            apRegain(monsterCtrl);
            yield break;
        }

        string prefabPath = string.Empty;
        switch (monsterCtrl.ItemType)
        {
            case HOME_ITEM_TYPE.PENNY:
                prefabPath = "HomeQuest/Effect/EfCoin/EfCoin";
                Setting.Home.SavedPenny += monsterCtrl.ItemAmount;
                if (User.Me.Amount(Item.Types.Penny) + Setting.Home.SavedPenny > PennyMaxAmount)
                {
                    Setting.Home.SavedPenny = PennyMaxAmount - User.Me.Amount(Item.Types.Penny);
                }
                break;
            case HOME_ITEM_TYPE.GACHA_P:
                prefabPath = "HomeQuest/Effect/EfGachaP/EfGachaP2";
                Setting.Home.SavedGachaP += monsterCtrl.ItemAmount;
                if (User.Me.Amount(Item.Types.Gachap) + Setting.Home.SavedGachaP > GachapMaxAmount)
                {
                    Setting.Home.SavedGachaP = GachapMaxAmount - User.Me.Amount(Item.Types.Gachap);
                }
                break;
            // Capture points are scaled by the user's point scale. A rare event slime records the
            // rare token, and any other one adds to the slashed count. Gacha points from the slime
            // are then added and clamped like the other counters.
            case HOME_ITEM_TYPE.CAPTURE_P:
                prefabPath = "HomeQuest/Effect/EfGachaP/EfMedalP";
                Setting.Home.SavedCaptureP += MathUtil.Ceil(monsterCtrl.ItemAmount * User.Me.UserCapture.ActualPointScale(), 0.01f);

                // レアスライムを倒したら今日はもう出現しない。
                if (monsterCtrl.UserSlime is EventSlime && (monsterCtrl.UserSlime as EventSlime).IsRare)
                {
                    Setting.Home.SavedRareToken = EventSlime.AppearedRareSlimeToken;
                }
                else
                {
                    // 通常枠スライムのみ
                    Setting.Home.SavedSlashedEventSlimeCount += 1;
                }
                
                Setting.Home.SavedGachaP += (monsterCtrl.UserSlime as EventSlime).GachaP;
                if (User.Me.Amount(Item.Types.Gachap) + Setting.Home.SavedGachaP > GachapMaxAmount)
                {
                    Setting.Home.SavedGachaP = GachapMaxAmount - User.Me.Amount(Item.Types.Gachap);
                }
                break;
            // Gives gacha points like GACHA_P, and also raises the gate counter and refreshes the
            // scout component.
            case HOME_ITEM_TYPE.SCOUT_P:
                prefabPath = "HomeQuest/Effect/EfGachaP/EfGachaP2";
                Setting.Home.SavedGachaP += monsterCtrl.ItemAmount;
                if (User.Me.Amount(Item.Types.Gachap) + Setting.Home.SavedGachaP > GachapMaxAmount)
                {
                    Setting.Home.SavedGachaP = GachapMaxAmount - User.Me.Amount(Item.Types.Gachap);
                }
                // スカウトイベント
                Setting.ScoutEvent.ViewGateP += 1;
                this.HomeQuestPage.ScoutEventComponent.AlwaysUpdate();
                break;
        }

        // The effect spawns at the slime's local position under its partition root and is removed
        // after 4 s unless turnBg has already destroyed it.
        GameObject itemPrefab = (GameObject)UnityEngine.Resources.Load(prefabPath);
        GameObject itemObj = WhCommon.AddChild(SlimeRoot(monsterCtrl.partitionId), itemPrefab, monsterCtrl.transform.localPosition);
        UpdateUserParams();
        itemEffects.Add(itemObj);

        yield return new WaitForSeconds(4);
        itemEffects.Remove(itemObj);
        Destroy(itemObj);
    }

    /// <summary>
    /// The amount and world position are copied before the request, so the callback does not read
    /// the slime, which may be destroyed by then. On success the counters refresh and the AP label
    /// appears at the copied position.
    /// </summary>
    void apRegain(HomeMonsterCtrl monsterCtrl)
    {
        int ap = monsterCtrl.UserSlime.Ap;
        var pos = monsterCtrl.transform.position;
        HomeApi.RecoverAp(ap,
            delegate (Data data)
        {
            UpdateUserParams();
            GetAp(ap, pos);
            return null;
        },
            delegate (Data data, Exception e)
            {
                // 通信エラーした機能は隠す仕様になったので
                // 通信エラーは無視して渡そう。
                return null;
            }
        );
    }

    /// <summary>
    /// Takes a snapshot of the alert state and the connectivity once per touch. The move and end
    /// handlers use this snapshot instead of checking again.
    /// </summary>
    void OnTouchStart(Vector2 position)
    {
        Debug.Log("Application.internetReachability" + Application.internetReachability);

        isAlertShowing = WhSingletonMonoBehaviour<WhDialogManager>.Instance.IsAlertShowing();
        isConnected = ApplicationUtil.IsNetworkConnected();

        Debug.Log("isConnected " + isConnected);
    }

    /// <summary>
    /// Casts a ray up to 100 units from the quest camera through the touch point. A spawned slime
    /// under it is locked on, queued and taken off its partition's field list. While offline it
    /// only raises the alert. Because this runs on every move, dragging across several slimes
    /// queues each one.
    /// </summary>
    void OnTouchMoved(Vector2 position)
    {
        if (IsBlock3D)
        {
            return;
        }

        if (Physics.Raycast(QuestCamera.ScreenPointToRay(position), out hit, 100.0f))
        {
            GameObject go = hit.collider.gameObject;
            var component = go.GetComponent<HomeMonsterCtrl>();
            if (component != null && component.IsSpawned)
            {
                if (!isConnected)
                {
                    ShowNotConnectedAlert();
                    return;
                }
                WhSingletonMonoBehaviour<AudioManager>.Instance.ShotSE<AudioManager.HOME_SE>(AudioManager.HOME_SE.Slime_001, 1.0f);
                component.Lockon();
                lockonMonsterCtrls.Add(component);
                AllFieldMonsterCtrls[component.partitionId].Remove(component);
            }
        }
    }

    HomeMonsterCtrl searchCtrlInParent(GameObject go)
    {
        HomeMonsterCtrl ctrl = go.GetComponent<HomeMonsterCtrl>();
        if (ctrl != null)
        {
            return ctrl;
        }
        GameObject parent = go.transform.parent.gameObject;
        if (parent != null)
        {
            return searchCtrlInParent(parent);
        }
        return null;
    }

    /// <summary>
    /// Runs the same lock-on as OnTouchMoved, so a tap without any movement also targets a slime.
    /// </summary>
    void OnTouchEnd(Vector2 position)
    {
        if (IsBlock3D)
        {
            return;
        }

        if (Physics.Raycast(QuestCamera.ScreenPointToRay(position), out hit, 100.0f))
        {
            GameObject go = hit.collider.gameObject;
            var component = go.GetComponent<HomeMonsterCtrl>();
            if (component != null && component.IsSpawned)
            {
                if (!isConnected)
                {
                    ShowNotConnectedAlert();
                    return;
                }
                WhSingletonMonoBehaviour<AudioManager>.Instance.ShotSE<AudioManager.HOME_SE>(AudioManager.HOME_SE.Slime_001, 1.0f);
                component.Lockon();
                lockonMonsterCtrls.Add(component);
                AllFieldMonsterCtrls[component.partitionId].Remove(component);
            }
        }
    }

    /// <summary>
    /// Raycast result shared by both touch handlers.
    /// </summary>
    RaycastHit hit;
    bool isConnected;
    bool isAlertShowing;
    /// <summary>
    /// Counts area turns so the banner can change every CHANGE_AREA_COUNT_FOR_CHANGE_BANNER turns.
    /// </summary>
    int turnBgCount = 0;
    int destroyCountForTutorial = 0;

    /// <summary>
    /// isAlertShowing is reloaded from the dialog manager at each touch start, so a gesture raises
    /// at most one alert even though move events repeat.
    /// </summary>
    void ShowNotConnectedAlert()
    {
        if (!isAlertShowing)
        {
            isAlertShowing = true;
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("通信エラーが発生しました。\n通信環境の良い場所で再度お試しください。");
        }
    }

    /// <summary>
    /// Cancels the hero's attack, returns attacking and locked-on slimes to their partitions' field
    /// lists with the lock-on cleared, and destroys dying slimes at once. A waiting attack is
    /// released with Cancel. With the queue now empty, attackPhase ends after that wait.
    /// </summary>
    void cancelTouchSlime()
    {
        meCtrl.AttackCancel();
        if (AttackMonsters.Count > 0)
        {
            foreach (HomeMonsterCtrl component in AttackMonsters)
            {
                component.ClearLockon();
                AllFieldMonsterCtrls[component.partitionId].Add(component);
            }
            AttackMonsters.Clear();
        }

        if (dyingMonsters.Count > 0)
        {
            foreach (HomeMonsterCtrl component in dyingMonsters)
            {
                Debug.Log("destroy dyingMonsters:" + component.name);
                Destroy(component.gameObject);
            }
            dyingMonsters.Clear();
        }

        foreach (HomeMonsterCtrl component in lockonMonsterCtrls)
        {
            component.ClearLockon();
            AllFieldMonsterCtrls[component.partitionId].Add(component);
        }
        lockonMonsterCtrls.Clear();
        if (attackStatus == ATTACK_STATUS.Attack)
        {
            attackStatus = ATTACK_STATUS.Cancel;
        }
    }

    /// <summary>
    /// Draws x and z uniformly in 0–1. z maps to a depth between MONSTER_MIN_Z and MONSTER_MAX_Z,
    /// and x maps to ±MONSTER_FRONT_X_RANGE, widened by 1 + z × MONSTER_BACK_X_RATE. With a range
    /// of 2, a rate of 0.5, x = 0.75 and z = 1, that gives 0.75 × 4 − 2 = 1, then 1 × 1.5 = 1.5. It
    /// retries until CanAddMonster accepts or EXEC_LOOP_COUNT_MAX tries are used, and then returns
    /// the last candidate either way.
    /// </summary>
    Vector3 CreateMonsterPosition(int partitionId)
    {
        float x, z, xRange, r;
        Vector3 vector = new Vector3();
        int execCount = 0;
        do
        {
            execCount++;
            x = UnityEngine.Random.value;
            z = UnityEngine.Random.value;
            r = z * (WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_MAX_Z - WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_MIN_Z) + WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_MIN_Z;
            xRange = x * WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_FRONT_X_RANGE * 2 - WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_FRONT_X_RANGE;
            xRange *= 1 + z * WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_BACK_X_RATE;

            vector.Set(xRange, WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_Y, r);
        } while (!CanAddMonster(partitionId, vector, execCount) && execCount < WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.EXEC_LOOP_COUNT_MAX);

        return vector;
    }

    /// <summary>
    /// Uses the same shape as the generator in reverse. Depth is normalized into t in 0–1, and |x|
    /// may be at most (1 + t × MONSTER_BACK_X_RATE) × MONSTER_FRONT_X_RANGE.
    /// </summary>
    public bool IsInArea(Vector3 v)
    {
        if (v.z < WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_MIN_Z || v.z > WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_MAX_Z)
        {
            return false;
        }
        float xRange = (v.z - WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_MIN_Z) / (WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_MAX_Z - WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_MIN_Z);
        if (v.x < -(1 + xRange * WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_BACK_X_RATE) * WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_FRONT_X_RANGE)
        {
            return false;
        }
        if (v.x > (1 + xRange * WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_BACK_X_RATE) * WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_FRONT_X_RANGE)
        {
            return false;
        }

        return true;
    }

    public bool CanAddMonster(int partitionId, Vector3 position, int execCount)
    {
        // Once execCount passes EXEC_HARD_LOOP_COUNT, spacing relaxes from the MAX distances to
        // the MIN distances, so crowded fields still find a spot.
        float distance = execCount > WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.EXEC_HARD_LOOP_COUNT ?
            WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_MONSTER_DISTANCE_MIN :
            WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_MONSTER_DISTANCE_MAX;
        float meToMonsterDistance = execCount > WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.EXEC_HARD_LOOP_COUNT ?
            WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_ME_DISTANCE_MIN :
            WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.MONSTER_ME_DISTANCE_MAX;

        if (!IsInArea(position))
        {
            return false;
        }
        foreach (HomeMonsterCtrl component in AllFieldMonsterCtrls[partitionId])
        {
            if (Vector3.Distance(component.CenterPosition, position) < distance)
            {
                return false;
            }
        }
        foreach (HomeMonsterCtrl component in lockonMonsterCtrls)
        {
            if (Vector3.Distance(component.CenterPosition, position) < distance)
            {
                return false;
            }
        }
        if (Vector3.Distance(MeCtrl.gameObject.transform.localPosition, position) < meToMonsterDistance)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// In the tutorial a left turn resumes the tutorial and then turns, while TurnBGRight ignores
    /// the request.
    /// </summary>
    public void TurnBGLeft()
    {
        if (IsUIActionBlock)
        {
            return;
        }

        if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
        {
            WhSingletonMonoBehaviour<TutorialManager>.Instance.Resume(0.0f);
        }

        StartCoroutine(turnBg(false));
    }

    public void TurnBGRight()
    {
        if (IsUIActionBlock)
        {
            return;
        }

        if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
        {
            return;
        }

        StartCoroutine(turnBg(true));
    }

    /// <summary>
    /// Shows only the current partition's root, switches the background to match and checks the
    /// powder button again.
    /// </summary>
    void focusActivePart()
    {
        SlimeRoot(0).SetActive(currentPartitionId == 0);
        SlimeRoot(1).SetActive(currentPartitionId == 1);
        SlimeRoot(2).SetActive(currentPartitionId == 2);
        SlimeRoot(3).SetActive(currentPartitionId == 3);
        ChangeBg(currentPartitionId);
        checkCanUsePowder();
    }

    /// <summary>
    /// Releases the field-change trigger, changes the banner every N turns, saves the slimes and
    /// stores the next partition before the hero walks out. With N = 3, turns 3, 6 and 9 change the
    /// banner. Attacks are cancelled and the partition swapped while the hero is off screen,
    /// effects from the old area are destroyed, and then the hero walks back in.
    /// </summary>
    IEnumerator turnBg(bool isRight)
    {
        GetComponent<HomeTouchCtrl>().OnReleaseFieldChangeTrigger();

        if ((turnBgCount += 1) % WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.CHANGE_AREA_COUNT_FOR_CHANGE_BANNER == 0)
        {
            ChangeBanner();
        }

        SlimePrefs.Save();

        Setting.Home.CurrentPartitionId = HomeQuestSetting.NextPartId(isRight, currentPartitionId);
        currentPartitionId = Setting.Home.CurrentPartitionId;

        yield return StartCoroutine(moveHeroStart(isRight));

        cancelTouchSlime();
        focusActivePart();

        foreach (GameObject item in itemEffects)
        {
            Destroy(item);
        }
        itemEffects.Clear();

        yield return StartCoroutine(moveHeroEnd(isRight));
    }

    /// <summary>
    /// Walks toward the out marker on the chosen side until within 5 units. The turn step uses
    /// deltaTime from the first frame only, while the move step uses each frame's deltaTime.
    /// </summary>
    IEnumerator moveHeroStart(bool isRight)
    {
        Transform target = (!isRight) ? posLeftOut : posRightOut;
        meCtrl.RunStart();
        Vector3 targetDir = target.localPosition - meCtrl.transform.localPosition;
        float rotateStep = WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.ME_AREA_MOVE_TURN_SEED * Time.deltaTime;
        float moveStep = WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.ME_AREA_MOVE_SEED;
        while (targetDir.magnitude > 5.0f)
        {
            meCtrl.transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(meCtrl.transform.forward, targetDir, rotateStep, 0.0f));
            meCtrl.transform.localPosition = Vector3.MoveTowards(meCtrl.transform.localPosition, target.localPosition, moveStep * Time.deltaTime);
            targetDir = target.localPosition - meCtrl.transform.localPosition;
            yield return null;
        }
    }

    /// <summary>
    /// Enters from the opposite side: a left turn exits at posLeftOut and enters from posRightIn.
    /// Only x and y are copied from the marker and z is kept. The hero faces ME_POSITION and walks
    /// until within 0.1 units, then RunEnd ends the run.
    /// </summary>
    IEnumerator moveHeroEnd(bool isRight)
    {
        Transform fromPos = (!isRight) ? posRightIn : posLeftIn;
        meCtrl.transform.SetLocalX(fromPos.localPosition.x);
        meCtrl.transform.SetLocalY(fromPos.localPosition.y);
        meCtrl.transform.rotation = Quaternion.LookRotation(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.ME_POSITION - meCtrl.transform.localPosition);
        Vector3 targetDir = WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.ME_POSITION - meCtrl.transform.localPosition;
        float moveStep = WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.ME_AREA_MOVE_SEED;
        while (targetDir.magnitude > 0.1f)
        {
            meCtrl.transform.localPosition = Vector3.MoveTowards(meCtrl.transform.localPosition, WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.ME_POSITION, moveStep * Time.deltaTime);
            targetDir = WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.ME_POSITION - meCtrl.transform.localPosition;
            yield return null;
        }
        meCtrl.RunEnd();
    }

    void checkCanUsePowder()
    {
        // Powder is usable while the current partition's count is at or below MaxSlimeCountArea,
        // and that count includes the lock-on and attack lists.
        SetPowderButtonStatus(GetMonsterCount(currentPartitionId) <= HomeSetting.instance.MaxSlimeCountArea);
    }

    /// <summary>
    /// Changes only when Show or Hide reports success, so a failed call is tried again on the next
    /// homeUpdate frame.
    /// </summary>
    bool isShowFrames;

    public void ShowPowderEffect()
    {
        StartCoroutine(powderEffectImpl());
    }

    /// <summary>
    /// Blocks input and fades to a blackout. After the hero's throw and the powder effect, it
    /// spawns SlimeCountByPowder slimes in the current partition without waiting for them, fades
    /// back, unblocks and cleans up. The waits between steps come from HomeQuestSetting.
    /// </summary>
    IEnumerator powderEffectImpl()
    {
        WhSingletonMonoBehaviour<BlockManager>.Instance.Show();
        yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.POWDER_FADE_IN_TIME);
        GameObject blackout = WhCommon.AddChild(rootObject, blackoutPrefab);
        yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.FADE_IN_AFTER_POWDER_THROW_TIME);
        yield return StartCoroutine(meCtrl.ThrowPowder());
        GameObject powderEffect = null;
        {
            powderEffect = WhCommon.AddChild(rootObject, powderPrefab2, new Vector3(0, 0, -2));
        }

        // スライムが出現
        yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.POWDER_THROW_AFTER_SLIME_SPAWN_TIME);

        StartCoroutine(AddMonsters(currentPartitionId, HomeSetting.instance.SlimeCountByPowder));

        yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.SLIME_SPAWN_AFTER_FADE_OUT_TIME);
        blackout.transform.Find("Blackout").GetComponent<Animator>().Play("FadeGloomyToBright");
        WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();
        yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.FADE_OUT_AFTER_DESTROY_TIME);
        Destroy(blackout);
        Destroy(powderEffect);
        meCtrl.OnEndPowder();
    }

    /// <summary>
    /// Tick timestamp of the last off-area spawn sound.
    /// </summary>
    long lastAnothorPartSpawnSEAt = 0;
    /// <summary>
    /// Plays at most once every 2 s as measured by WhCommon.FromNow. The timestamp is updated even
    /// when the spawn is in the current partition, which stays silent. An id difference of 1 plays
    /// at volume 0.7 and larger differences at 0.3, so spawning in 3 while viewing 0 plays at 0.3.
    /// </summary>
    void anothorPartSpawnSE(int partitionId)
    {
        if (WhCommon.FromNow(lastAnothorPartSpawnSEAt) > 2.0f)
        {
            lastAnothorPartSpawnSEAt = Times.Now.Ticks;
            float scale = 1.0f;
            if (partitionId == currentPartitionId)
            {
                return;
            }

            if (Mathf.Abs(partitionId - currentPartitionId) < 2)
            {
                scale = 0.7f;
            }
            else
            {
                scale = 0.3f;
            }

            WhSingletonMonoBehaviour<AudioManager>.Instance.ShotSE<AudioManager.HOME_SE>(AudioManager.HOME_SE.Slime_003, scale);
        }
    }

    /// <summary>
    /// Puts the user's slime matching Slime.Find(1) at a fixed position in the current partition
    /// with its own prefab dictionary, then adds 15 copies to the partition on the left. None of
    /// these is recorded in SlimePrefs.
    /// </summary>
    public void AddTutorialSlimes()
    {
        var bubble = UserSlime.Where(a => a.Slime == Slime.Find(1)).FirstOrDefaultSafe();

        currentPartitionId = Setting.Home.CurrentPartitionId;

        GameObject monsterPrefab = (GameObject)UnityEngine.Resources.Load("Prefab/HomeQuest/HomeMonsterCtrl");
        GameObject monster = WhCommon.AddChild(SlimeRoot(currentPartitionId), monsterPrefab, new Vector3(0.5f, 0, -2.5f));
        var monsterCtrl = monster.GetComponent<HomeMonsterCtrl>();
        var aaa = new Dictionary<int, GameObject>();
        aaa[1] = ResourceUtil.LoadPrefab(string.Format("HomeQuest/Enemy/EnSlime{0:00}", 1));
        monsterCtrl.Init(currentPartitionId, bubble,false, aaa);

        AllFieldMonsterCtrls[currentPartitionId].Add(monster.GetComponent<HomeMonsterCtrl>());

        for (int i = 0; i < 15; i++)
        {
            createMonsterImpl(HomeQuestSetting.NextPartId(false, currentPartitionId), false, bubble);
        }
    }

    public void EnableTouchCtrl()
    {
        touchCtrl.enabled = true;
    }

    public void DisableTouchCtrl()
    {
        touchCtrl.enabled = false;
    }

    /// <summary>
    /// The tutorial always uses the R egg. A type not in the switch gets the normal box.
    /// </summary>
    GameObject SelectTresure(HomeTreasureType type)
    {
        if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
        {
            return treasureBoxEggR;
        }

        switch (type)
        {
            case HomeTreasureType.Box:
                return treasureBoxNormalPrefab;
            case HomeTreasureType.EggR:
                return treasureBoxEggR;
            case HomeTreasureType.EggSR:
                return treasureBoxEggSR;
        }

        return treasureBoxNormalPrefab;
    }

    /// <summary>
    /// Puts the hero at a fixed pose and spawns the box. Outside the tutorial a normal box waits
    /// for the hero to attack it, while eggs open on their own. Then the cut-in, the delete
    /// trigger, the win pose and the reward coroutine play in order. IsEffectPlaying clears before
    /// the exp label and level-up run, and the box is destroyed 1 s later.
    /// </summary>
    public IEnumerator AppearTreasureBox(HomeReward homeReward)
    {
        IsEffectPlaying = true;
        meCtrl.transform.localPosition = new Vector3(1, 0, -1);
        meCtrl.transform.localEulerAngles = new Vector3(0, -170, 0);
        yield return new WaitForSeconds(1.0f);
        GameObject boxPrefab = SelectTresure(homeReward.type);
        GameObject box = WhCommon.AddChild(rootObject, boxPrefab, new Vector3(0, 0, -2));

        box.transform.localEulerAngles = new Vector3(0, -135, 0);

        if (!WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
        {
            if (homeReward.type == HomeTreasureType.Box)
            {
                yield return StartCoroutine(meCtrl.WaitForAttackedTreasure(box.transform));
            }
        }

        box.GetComponent<Animator>().SetTrigger("attack");

        ShowBossBattleRewardCutin();

        yield return new WaitForSeconds(2.3f);
        box.GetComponent<Animator>().SetTrigger("delete");
        meCtrl.WinStart();

        if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
        {
            yield return StartCoroutine(PlayGetTreasureForTutorial());
        }
        else
        {
            yield return StartCoroutine(PlayGetTreasure(homeReward.rewardModels));
        }

        meCtrl.WinEnd();

        IsEffectPlaying = false;
        if (homeReward.exp != null && homeReward.exp > 0)
        {
            StartCoroutine(effectEXPImpl((int)homeReward.exp, MeCtrl.transform.position));
        }

        if (homeReward.isLevelup)
        {
            LevelUp();
        }

        yield return new WaitForSeconds(1.0f);
        Destroy(box);
    }

    /// <summary>
    /// Follows the AppearTreasureBox sequence, but always with the normal box, always waiting for
    /// the hero's attack, and with guild rewards.
    /// </summary>
    public IEnumerator GuildBattleRewards(List<ItemAmount> rewards)
    {
        IsEffectPlaying = true;
        meCtrl.transform.localPosition = new Vector3(1, 0, -1);
        meCtrl.transform.localEulerAngles = new Vector3(0, -170, 0);
        yield return new WaitForSeconds(1.0f);
        GameObject boxPrefab = treasureBoxNormalPrefab;
        GameObject box = WhCommon.AddChild(rootObject, boxPrefab, new Vector3(0, 0, -2));

        box.transform.localEulerAngles = new Vector3(0, -135, 0);

        yield return StartCoroutine(meCtrl.WaitForAttackedTreasure(box.transform));

        box.GetComponent<Animator>().SetTrigger("attack");

        ShowGuildBattleRewardCutin();

        yield return new WaitForSeconds(2.3f);
        box.GetComponent<Animator>().SetTrigger("delete");
        meCtrl.WinStart();
        yield return StartCoroutine(PlayGetTreasureForGuildBattle(rewards));
        meCtrl.WinEnd();

        IsEffectPlaying = false;

        yield return new WaitForSeconds(1.0f);
        Destroy(box);
    }

    public void ShotSE(AudioManager.HOME_SE se)
    {
        WhSingletonMonoBehaviour<AudioManager>.Instance.ShotSE<AudioManager.HOME_SE>(se, 1.0f);
    }

    /// <summary>
    /// Converts the enemy camera's screen point into UI units of 720 × 1280 centered on zero,
    /// shifting 100 toward the center and 60 up. With a screen 1080 wide, x = 810 gives 0.75 × 720
    /// − 360 = 180, which is right of center, so it becomes 80. With a screen 1920 high, y = 960
    /// gives 0 + 60 = 60.
    /// </summary>
    Vector3 SlimePosToUIPos(Vector3 pos)
    {
        Vector3 position = this.HomeQuestPage.EnemyCamera.WorldToScreenPoint(pos);

        var wposxthing = ((((position.x / (float)Screen.width)) - 0.5f) * 720);

        float value = wposxthing > 0 ? -100f : 100f;

        position.x = (((position.x / (float)Screen.width) * 720) - 360) + value;
        position.y = (((position.y / (float)Screen.height) * 1280) - (1280 / 2)) + 60;
        position.z = 0;

        return position;
    }

    /// <summary>
    /// Waits for the AP delay, plays the sound and shows the AP label 40 units higher than the
    /// other labels, then removes it after 1 s.
    /// </summary>
    IEnumerator effectAPImpl(int ap, Vector3 pos)
    {
        yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.AP_2D_EFFECT_DELAY);
        ShotSE(AudioManager.HOME_SE.Item_005);
        GameObject prefab = ResourceUtil.LoadPrefab("HomeQuest/Effect/EfAP/AP_2D");
        GameObject apEffect = WhCommon.AddChild(this.HomeQuestPage.Root, prefab, SlimePosToUIPos(pos) + new Vector3(0, 40, 0));
        apEffect.transform.Find("Number").GetComponent<SpriteLabel>().text = "#" + ap;
        apEffect.GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(1.0f);
        Destroy(apEffect);
    }

    IEnumerator effectCapturePImpl(int captureP, Vector3 pos)
    {
        yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.EXP_2D_EFFECT_DELAY);
        GameObject prefab = ResourceUtil.LoadPrefab("CaptureEvent/MedalP_2D");
        GameObject effect = WhCommon.AddChild(this.HomeQuestPage.Root, prefab, SlimePosToUIPos(pos));
        effect.transform.Find("Number").GetComponent<SpriteLabel>().text = "$" + captureP;
        effect.GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(1.0f);
        Destroy(effect);
    }

    IEnumerator effectEXPImpl(int exp, Vector3 pos)
    {
        yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.EXP_2D_EFFECT_DELAY);
        GameObject prefab = ResourceUtil.LoadPrefab("HomeQuest/Effect/EfEXP/EXP_2D");
        GameObject effect = WhCommon.AddChild(this.HomeQuestPage.Root, prefab, SlimePosToUIPos(pos));
        effect.transform.Find("Number").GetComponent<SpriteLabel>().text = "+" + exp;
        effect.GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(1.0f);
        Destroy(effect);
    }

    public void ExtensionFrames()
    {
        // Shows the frames only when the frame controller is visible and they are not already
        // shown.
        if (isShowFrames || !HomeQuestPage.expFrameCtrl.IsVisible)
        {
            return;
        }

        if (HomeQuestPage.expFrameCtrl.Show())
        {
            isShowFrames = true;
        }
    }

    public void ShowFrames()
    {
        if (isShowFrames)
        {
            return;
        }

        if (HomeQuestPage.expFrameCtrl.Show())
        {
            isShowFrames = true;
        }
    }

    public void HideFrames()
    {
        if (!isShowFrames)
        {
            return;
        }

        if (HomeQuestPage.expFrameCtrl.Hide())
        {
            isShowFrames = false;
        }
    }

    public void ChangeBg(int partitionId)
    {
        // Turns on only the background whose index equals the partition.
        for (int i = 0; i < 4; ++i)
        {
            HomeQuestPage.HomeBgs[i].SetActive(i == partitionId);
        }
    }

    /// <summary>
    /// In the tutorial the button is hidden. Otherwise the click handler is cleared before one is
    /// added, so only one listener exists at a time. Full alpha opens the powder flow, and half
    /// alpha replays the max-count balloon.
    /// </summary>
    public void SetPowderButtonStatus(bool canUse)
    {
        if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial) {
            HomeQuestPage.PowderButton.SetActive(false);
            return;
        }

        if (canUse)
        {
            HomeQuestPage.PowderButton.GetComponent<UISprite>().alpha = 1.0f;
            HomeQuestPage.PowderButton.GetComponent<UIEventTrigger>().onClick.Clear();
            HomeQuestPage.PowderButton.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate ()
            {
                HomeQuestPage.OnClickPowder();
            }));
        }
        else
        {
            HomeQuestPage.PowderButton.GetComponent<UISprite>().alpha = 0.5f;
            HomeQuestPage.PowderButton.GetComponent<UIEventTrigger>().onClick.Clear();
            HomeQuestPage.PowderButton.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate ()
            {
                HomeQuestPage.MaxSlimeCountBalloon.GetComponent<TweenAlpha>().ResetToBeginning();
                HomeQuestPage.MaxSlimeCountBalloon.GetComponent<TweenAlpha>().Play();
            }));
        }
    }

    /// <summary>
    /// Resets LastLevelup when the user changes, so another account gets its own spawn bonus. The
    /// bonus spawn runs only once per level reached, and otherwise the animating flag is cleared at
    /// once. The cut-in, notification cancel and reward banner run every time.
    /// </summary>
    public void LevelUp()
    {
        if (User.Me.Id != Setting.Home.BeforeUserId)
        {
            Setting.Home.BeforeUserId = User.Me.Id;
            Setting.Home.LastLevelup = 0;
        }

        if (Setting.Home.LastLevelup < User.Me.Level)
        {
            Setting.Home.LastLevelup = User.Me.Level;
            StartCoroutine(levelupSlimeSpawn());
        }
        else
        {
            IsLevelupAnimating = false;
        }

        WhSingletonMonoBehaviour<NotificationManager>.Instance.CancelLocalNotification(NotificationManager.LOCAL_NOTIFICATION_TYPE.MaxMP);

        // レベルアップカットイン
        StartCoroutine(this.HomeQuestPage.HomeLiminaCtrl.LevelupCutin());

        //　新報酬
        Present present = (Present)WhSingletonMonoBehaviour<DataManager>.Instance.PopStoredData("home_levelup_reward");
        StartCoroutine(this.HomeQuestPage.HomeLiminaCtrl.LevelupLimina(present));

        ShowFrames();
    }

    /// <summary>
    /// Clears the animating flag 0.5 s after the spawn coroutine starts, not after it finishes.
    /// </summary>
    IEnumerator levelupSlimeSpawn()
    {
        yield return new WaitForSeconds(WhSingletonMonoBehaviour<HomeQuestSetting>.Instance.LEVELUP_SLIME_SPAWN_DELEY);

        StartCoroutine(AddMonsters(Setting.Home.CurrentPartitionId, HomeSetting.instance.SlimeCountByLevelup));
        yield return new WaitForSeconds(0.5f);
        IsLevelupAnimating = false;
        ShowFrames();
    }

    /// <summary>
    /// Skipped during a scout encounter. When saved exp reaches the next level, the tutorial levels
    /// up locally. Otherwise the gauges are zeroed, the items are sent, and then LevelUp runs and
    /// the gauges are restored. On failure only the animating flag is cleared. Without a level-up,
    /// items are sent only while the hero isn't attacking.
    /// </summary>
    public void OnEndExpGaugeChange()
    {
        if (ScoutEventComponent.IsEncounted())
        {
            // 置き換え中はゲージアニメーション許可しない
            return;
        }

        bool isLevelup = User.Me.Exp + Setting.Home.SavedExp >= User.Me.NextLevelExp;

        if (isLevelup)
        {
            if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
            {
                LevelUp();
            }
            else
            {
                HomeQuestPage.ExpAsyncChanger.ChangeNow(0);
                HomeQuestPage.ExpBarAsyncChanger.ChangeNow(0f);

                var finallyCallback = OnTrySendItemsToServer();
                StartCoroutine(WhSingletonMonoBehaviour<ApplicationManager>.Instance.TrySendItemsToServerWaitEndPreConnect(() =>
                {
                    LevelUp();

                    HomeQuestPage.ExpAsyncChanger.ChangeNow(Mathf.RoundToInt(User.Me.ExpProgressValue() * 100));
                    HomeQuestPage.ExpBarAsyncChanger.ChangeNow(User.Me.ExpProgressValue());

                    finallyCallback();
                }, () =>
                {
               // レベルアップアニメーション中失敗したときは、オンラインレイヤーの無限ロックを防ぐ。ここに入るのはレアケース
               IsLevelupAnimating = false;

                    finallyCallback();
                }));
            }
        }
        else
        {
            if (!IsHeroAttacking)
            {
                Action finallyCallback = OnTrySendItemsToServer();
                ApplicationManager.TrySendItemsToServer(finallyCallback);
            }
        }
    }

    /// <summary>
    /// Starts a delayed loading indicator and returns a callback that stops it and hides the
    /// loader. The indicator therefore appears only if the send takes more than 4 s.
    /// </summary>
    System.Action OnTrySendItemsToServer()
    {
        System.Action finallyCallback = null;

        System.Collections.IEnumerator trySend = OnTrySendItemsToServerImpl();
        this.StartCoroutine(trySend);

        finallyCallback = new System.Action(() =>
        {
            this.StopCoroutine(trySend);

            WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
        });


        return finallyCallback;
    }

    System.Collections.IEnumerator OnTrySendItemsToServerImpl()
    {
        WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();

        yield return new WaitForSeconds(4);

        WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Show(WhLoading.LoadingType.Loading, false);
    }

    /// <summary>
    /// Shows the potion count. The exp gauge refreshes only while no level-up is pending, and the
    /// first time the threshold is reached it sets IsLevelupAnimating, which freezes the gauge
    /// until the level-up flow clears it. Penny and gacha points show owned plus saved, and then
    /// every page component is synced.
    /// </summary>
    public void UpdateUserParams()
    {
        HomeQuestPage.powderCountLabel.text = "x" + User.Me.Amount(Item.Types.Potion);

        if (!IsLevelupAnimating)
        {
            if (User.Me.Exp + Setting.Home.SavedExp >= User.Me.NextLevelExp)
            {
                IsLevelupAnimating = true;
            }

            HomeQuestPage.ExpAsyncChanger.ValueInt = Mathf.FloorToInt(User.Me.ExpProgressValue() * 100);
            HomeQuestPage.ExpBarAsyncChanger.ValueFloat = User.Me.ExpProgressValue();
        }

        HomeQuestPage.PennyAsyncChanger.ValueInt = User.Me.Amount(Item.Types.Penny) + Setting.Home.SavedPenny;
        HomeQuestPage.GachaPAsyncChanger.ValueInt = User.Me.Amount(Item.Types.Gachap) + Setting.Home.SavedGachaP;
        SyncComponents();
    }

    public void SyncComponents()
    {
        foreach (HomeQuestComponentBase component in HomeQuestPage.Components)
        {
            component.Sync();
        }
    }

    /// <summary>
    /// Holds the block overlay for the whole box sequence. The scout reward banner starts without
    /// being awaited, then the block is lifted, the next reward shows during the event term and the
    /// hero walks again.
    /// </summary>
    public IEnumerator OpenTreasureBoxForScout(HomeReward homeReward, ScoutReward scoutReward)
    {
        WhSingletonMonoBehaviour<BlockManager>.Instance.Show();

        // 宝箱出現。
        yield return StartCoroutine(AppearTreasureBox(homeReward));

        if (scoutReward != null)
        {
            // 右側の報酬
            StartCoroutine(this.HomeQuestPage.HomeLiminaCtrl.ScoutRewardLimina(scoutReward));
        }


        WhSingletonMonoBehaviour<BlockManager>.Instance.Hide();

        if (ScoutEvent.InTerm())
        {
            HomeQuestPage.ScoutEventComponent.ShowScoutNextReward();
        }

        PlayHeroWalkAround();
    }

    public void ChangeBanner()
    {
        // Leaves the banner unchanged when no published banner is sampled.
        var nextBanner = HomeBanner.SamplePublished();
        if (nextBanner != null)
        {
            HomeQuestPage.HomeBannerControl.ChangeBanner(nextBanner);
        }
    }

    void OnEnable()
    {
    }

    /// <summary>
    /// Sends the saved items with no callback and resets the time scale that heroUpdate may have
    /// left at 1.5.
    /// </summary>
    void OnDisable()
    {
        ApplicationManager.TrySendItemsToServer(null);

        Time.timeScale = 1f;
    }

    /// <summary>
    /// The returned Coroutine finishes once the popup object is destroyed. The action passed in
    /// sets the page's resign-and-go-to-guild flag.
    /// </summary>
    public Coroutine ShowResignPopup()
    {
        return StartCoroutine(showResignPopupImpl());
    }

    IEnumerator showResignPopupImpl()
    {
        var param = new System.Collections.Hashtable();
        param.Add("SetIsResiginAndGOtoGuildPageToTrue", new System.Action(() =>
        {
            this.HomeQuestPage.IsResignAndGotoGuildPage = true;
        }));

        GameObject popup = WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Resign/ResignPopup", param);
        while (popup != null)
        {
            yield return null;
        }
    }
}
