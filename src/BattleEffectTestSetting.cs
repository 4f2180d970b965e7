/*
 * Inspector-driven harness that replays battle effects without a live battle. Each public method
 * is an entry point. The skill tests build an EffectParameterForTest from the inspector fields and
 * hand it to a BattleEffectCtrl or BattleEffectCtrlForGuildBattleEventKing on the same GameObject.
 * The other tests call the heart, dragon, balloon and special popups directly. The only state kept
 * between calls is the balloon depth counter, which FriendAttackTest cycles through a fixed range.
 */
using UnityEngine;
using System.Collections;

public class BattleEffectTestSetting : MonoBehaviour
{
    /// <summary>
    /// これにチェックを入れるとバフ、デバフエフェクトも表示される
    /// </summary>
    [Header("これにチェックを入れるとバフ、デバフエフェクトも表示される")]
    public bool ShowBuffAndDebuffEffect;

    /// <summary>
    /// スキルID
    /// </summary>
    [Header("スキルID")]
    public int EffectId;

    [Header("ドラゴンID")]
    public int BeastId;

    /// <summary>
    /// 敵ターゲットの数
    /// </summary>
    [Header("敵ターゲットの数")]
    public int TargetCount = 1;

    /// <summary>
    /// 敵の表示に使うカード画像ID
    /// </summary>
    [Header("敵の表示に使うカード画像ID(敵ターゲット数と数を合わせること！！)")]
    public int[] TargetCardIds;

    /// <summary>
    /// ダメージ数（応援や回復スキルの場合は0をセットする）
    /// </summary>
    [Header("ダメージ数（応援や回復スキルの場合は0をセットする）")]
    public int DamageCount;

    /// <summary>
    /// コンボ数
    /// </summary>
    [Header("コンボ数")]
    public int ComboCount;

    /// <summary>
    /// コンボカットイン数
    /// </summary>
    [Header("コンボカットイン数")]
    public int CutinComboCount;

    /// <summary>
    /// Switched on while a skill effect plays and switched off from the effect's completion
    /// callback. It stays active if the effect never calls back.
    /// </summary>
    public GameObject DisplayBlock;

    [Header("他人の行動演出テスト用")]
    [SerializeField]
    private GameObject BalloonBackPrefab;
    [SerializeField]
    private GameObject PAttackPrefab;
    [SerializeField]
    private GameObject[] PlayerBalloonBackGenes;
    [SerializeField]
    private GameObject[] EnemyBalloonBackGenes;
    [SerializeField]
    private GameObject EffectRoot;

    [Header("ドラゴンの攻撃演出テスト")]
    [SerializeField]
    private GameObject Dragon3D;
    [SerializeField]
    private GameObject DAttackPrefab;

    /// <summary>
    /// Balloon panel depths run from initBalloonDepth to maxBalloonDepth inclusive, then wrap back
    /// to the start.
    /// </summary>
    private const int initBalloonDepth = 300;
    private const int maxBalloonDepth = 1000;

    private int balloonDepth = initBalloonDepth;

    /// <summary>
    /// FriendAttackTest picks one of these at random as the balloon caption.
    /// </summary>
    private string[] skillNamesForTest = new string[3] {
        "カオスゲート",
        "ヴィクトリーライジング",
        "高速スラッシュ"
    };

    public void SkillEffectTest()
    {
        // Wrapped in a coroutine so the manager calls and the effect start run through Unity's
        // coroutine scheduler.
        StartCoroutine(SkillEffectTestImpl());
    }

    private IEnumerator SkillEffectTestImpl()
    {
        BlockManager.Instance.Show();
        // The loading overlay is shown and hidden in the same frame, and UI updates from the guild
        // data manager are switched off before the effect runs.
        WhLoadingManager.Instance.Show();
        GuildDataManager.Instance.EnableUIUpdate = false;
        WhLoadingManager.Instance.Hide();

        GuildBattleLog log = new GuildBattleLog();

        // Passes no prefab, so the effect prefab comes from the skill's asset path. Five damage
        // values of 100 are supplied, so TargetCount must not exceed 5, or DamageTargetList
        // indexes past the array.
        EffectParameter ep = new EffectParameterForTest(log, null, EffectId, TargetCount, TargetCardIds, new int[5] { 100, 100, 100, 100, 100 }, ShowBuffAndDebuffEffect, DamageCount, ComboCount, CutinComboCount);
        // Requires a BattleEffectCtrl on this same GameObject.
        BattleEffectCtrl battleEffectCtrl = this.GetComponent<BattleEffectCtrl>();

        BlockManager.Instance.Hide();
        DisplayBlock.SetActive(true);

        // startEffect runs on its own. The callback only hides DisplayBlock again.
        battleEffectCtrl.startEffect(ep, () =>
        {
            DisplayBlock.SetActive(false);
        });

        // Nothing waits for the effect. The coroutine ends after one frame.
        yield return null;
    }

    public void HeartReadyEffectTest()
    {
        BattleEffectCtrlForGuildBattleEventKing battleEffectCtrlForGuildBattleEventKing = this.GetComponent<BattleEffectCtrlForGuildBattleEventKing>();
        // The literal arguments are passed through unchanged, with no completion callback.
        StartCoroutine(battleEffectCtrlForGuildBattleEventKing.InvokeHeartReadyImpl(1, true, null));
    }

    public void HeartEffectTest()
    {
        BattleEffectCtrlForGuildBattleEventKing battleEffectCtrlForGuildBattleEventKing = this.GetComponent<BattleEffectCtrlForGuildBattleEventKing>();
        Beast beast = Beast.Find(BeastId);
        // Takes the first heart of the beast found by BeastId, so that beast must exist and have
        // at least one heart. The numeric literals are passed as given.
        StartCoroutine(battleEffectCtrlForGuildBattleEventKing.heartEffectImpl(beast.BeastHearts[0].Heart, BeastId, 12345, 1, true, null));
    }

    public void SkillEffectTestForKouryuusen()
    {
        StartCoroutine(SkillEffectTestImplForKouryuusen());
    }

    private IEnumerator SkillEffectTestImplForKouryuusen()
    {
        BlockManager.Instance.Show();
        WhLoadingManager.Instance.Show();
        GuildDataManager.Instance.EnableUIUpdate = false;
        WhLoadingManager.Instance.Hide();

        GuildBattleLog log = new GuildBattleLog();

        // Same parameter set as SkillEffectTestImpl, including the limit of 5 targets from the
        // damage array.
        EffectParameter ep = new EffectParameterForTest(log, null, EffectId, TargetCount, TargetCardIds, new int[5] { 100, 100, 100, 100, 100 }, ShowBuffAndDebuffEffect, DamageCount, ComboCount, CutinComboCount);
        BattleEffectCtrlForGuildBattleEventKing battleEffectCtrl = this.GetComponent<BattleEffectCtrlForGuildBattleEventKing>();

        BlockManager.Instance.Hide();
        DisplayBlock.SetActive(true);

        // Unlike SkillEffectTestImpl, this uses the event-king controller and passes the two extra
        // flags true and false.
        battleEffectCtrl.startEffect(ep, () =>
        {
            DisplayBlock.SetActive(false);
        }
        , true, false);

        yield return null;
    }

    public void FriendAttackTest()
    {
        GameObject go = null;
        var bgName = 60;
        bool isEnemy = false;

        // Fills the first empty slot in order: player slots 0 to 2, then enemy slots 0 to 2. Both
        // arrays therefore need at least three entries. Once all six slots hold a child, the
        // method returns without spawning anything.
        if (PlayerBalloonBackGenes[0].transform.childCount == 0)
        {
            go = NGUITools.AddChild(PlayerBalloonBackGenes[0], BalloonBackPrefab);
        }
        else if (PlayerBalloonBackGenes[1].transform.childCount == 0)
        {
            go = NGUITools.AddChild(PlayerBalloonBackGenes[1], BalloonBackPrefab);
        }
        else if (PlayerBalloonBackGenes[2].transform.childCount == 0)
        {
            go = NGUITools.AddChild(PlayerBalloonBackGenes[2], BalloonBackPrefab);
        }
        else if (EnemyBalloonBackGenes[0].transform.childCount == 0)
        {
            go = NGUITools.AddChild(EnemyBalloonBackGenes[0], BalloonBackPrefab);
            isEnemy = true;
        }
        else if (EnemyBalloonBackGenes[1].transform.childCount == 0)
        {
            go = NGUITools.AddChild(EnemyBalloonBackGenes[1], BalloonBackPrefab);
            isEnemy = true;
        }
        else if (EnemyBalloonBackGenes[2].transform.childCount == 0)
        {
            go = NGUITools.AddChild(EnemyBalloonBackGenes[2], BalloonBackPrefab);
            isEnemy = true;
        }
        else
        {
            return;
        }

        if (go == null)
        {
            return;
        }

        // The depth is assigned before the increment. After depth 1000 is assigned, the counter
        // becomes 1001, exceeds the maximum, and resets to 300.
        go.GetComponent<UIPanel>().depth = balloonDepth++;
        if (balloonDepth > maxBalloonDepth)
        {
            balloonDepth = initBalloonDepth;
        }
        var skillNameLabel = go.transform.Find("Label").GetComponent<UILabel>();
        skillNameLabel.text = skillNamesForTest[Random.Range(0, skillNamesForTest.Length)];
        // The background sprite is sized to the label plus a fixed margin. For example, a label
        // 120 wide gives a sprite 180 wide.
        go.transform.Find("Sprite").GetComponent<UISprite>().width = skillNameLabel.width + bgName;
        if (isEnemy)
        {
            // Enemy balloons mirror the whole object on X. The label is re-pivoted to the right,
            // moved left by its own width and mirrored again. With two -1 scales the net scale is
            // +1, so the text reads normally. The texture is flipped the same way.
            go.transform.SetLocalScaleX(-1);
            skillNameLabel.pivot = UIWidget.Pivot.Right;
            skillNameLabel.transform.SetLocalX(skillNameLabel.transform.localPosition.x - skillNameLabel.width);
            skillNameLabel.transform.SetLocalScaleX(-1);
            go.transform.Find("Texture").SetLocalScaleX(-1);
        }
        // Always shows card 1 face-up, whatever skill name was chosen.
        StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(Card.Find(1), CARD_PING_TYPE.FaceUp, go.transform.Find("Texture").GetComponent<UITexture>()));

        WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 17);
        // The attack effect is spawned under EffectRoot on every successful call, separately from
        // the balloon slot.
        NGUITools.AddChild(EffectRoot, PAttackPrefab);
    }

    public void DragonAttackTest()
    {
        // Only starts the animation state. The effect prefab is spawned by DragonAttackEnd, which
        // must be called separately.
        Dragon3D.GetComponent<Animator>().Play("AttackA");
    }

    public void DragonAttackEnd()
    {
        NGUITools.AddChild(EffectRoot, DAttackPrefab);
    }

    public void TestHeroEffect()
    {
        // Uses the first PopupCtrlForGuildBattleEventKing found in the scene and the special of
        // the current guild battle. Both must exist.
        FindObjectOfType<PopupCtrlForGuildBattleEventKing>().InvokeSpecial(false, 100, Special.Find(GuildDataManager.Instance.GuildBattle.SpecialId));
    }
}
