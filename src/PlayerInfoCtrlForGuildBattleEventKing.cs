/*
 * Drives the player's status display for the guild battle event: HP and action-point counters,
 * member count, stun and bonus indicators, the AP-recovery countdown, and skill balloons for other
 * guild members. Init must run first, because it fetches and binds the two AsyncChanger components
 * whose callbacks rewrite the labels and bars. After that, the update methods only assign new
 * ValueInt targets. AlwaysUpdate refreshes AP and the countdown, and SyncUpdate refreshes HP,
 * members, stun and bonus; both read GuildDataManager.Instance. ShowActionBalloon puts each
 * balloon in the first empty slot among three player and three enemy anchors, drawing later
 * balloons on higher panel depths.
 */
using System;
using UnityEngine;

public class PlayerInfoCtrlForGuildBattleEventKing : GuildBattleCtrlBase
{
    [SerializeField]
    private GameObject BalloonBackPrefab;

    [SerializeField]
    private GameObject[] PlayerBalloonBackGenes;

    [SerializeField]
    private GameObject[] EnemyBalloonBackGenes;

    /// <summary>
    /// Passed to both changers' InitInt in Init as their duration.
    /// </summary>
    public float UpdateDuration = 0.5f;

    private const int initBalloonDepth = 300;
    private const int maxBalloonDepth = 1000;
    /// <summary>
    /// Next panel depth for a balloon, cycling through 300..1000: after 1000 is assigned the
    /// counter becomes 1001, exceeds the maximum and resets to 300.
    /// </summary>
    private int balloonDepth = initBalloonDepth;

    #region HPと行動回数

    public SpriteLabel HpValue;
    AsyncChanger hpAsyncChanger;
    public SpriteLabel ApValue;
    AsyncChanger apAsyncChanger;
    public UIProgressBar HpBar;
    public UIProgressBar ApBar;

    #endregion

    #region メンバー数

    public UILabel MemberCountLabel;

    #endregion

    public GameObject StunBalloon;

    public GameObject RecoverApEffectRoot;

    #region AP回復残り時間

    public GameObject TimeToRecoverApBalloon;
    public UILabel TimeToRecoverApLabel;

    #endregion

    public GameObject HeroBonusInfo;
    public SpriteLabel HeroBonusInfoLabel;

    /// <summary>
    /// Sets fixed targets without reading HP or AP from GuildDataManager, but the callbacks still
    /// divide by the manager's maximum values.
    /// </summary>
    public void ManualUpdateForTutorial(int ap)
    {
        hpAsyncChanger.ValueInt = 30000;
        apAsyncChanger.ValueInt = ap;
    }

    public override void Init()
    {
        //HP
        hpAsyncChanger = HpValue.GetComponent<AsyncChanger>();
        // Each value the changer reports is shown as "value/max", and the bar gets the fraction,
        // e.g. 1500 of 3000 gives "1500/3000" and 0.5; the float casts keep the division from
        // truncating to 0.
        hpAsyncChanger.InitInt(UpdateDuration, (_self, value) => {
            HpValue.text = string.Format("{0}/{1}", value, GuildDataManager.Instance.MaxHitPoint);
            HpBar.value = (float)(value) / (float)(GuildDataManager.Instance.MaxHitPoint);
        });
        hpAsyncChanger.ValueInt = GuildDataManager.Instance.HitPoint;

        //行動回数
        apAsyncChanger = ApValue.GetComponent<AsyncChanger>();
        apAsyncChanger.InitInt(UpdateDuration, (_self, value) => {
            ApValue.text = string.Format("{0}/{1}", value, GuildDataManager.Instance.MaxActionPoint);
            ApBar.value = (float)(value) / (float)(GuildDataManager.Instance.MaxActionPoint);
        });
        apAsyncChanger.ValueInt = GuildDataManager.Instance.ActionPoint;

    }

    public override void AlwaysUpdate()
    {
        // Compared before the target is overwritten below, so the sound plays only when AP rose
        // since the last assignment; a drop is silent.
        if (apAsyncChanger.ValueInt < GuildDataManager.Instance.ActionPoint)
        {
            WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 18);
        }
        apAsyncChanger.ValueInt = GuildDataManager.Instance.ActionPoint;


        var timeToRecoverAp = GuildDataManager.Instance.GuildBattleKing.NextApRecoverAt;
        if(timeToRecoverAp.HasValue == false)
        {
            TimeToRecoverApBalloon.SetActive(false);
        } else {
            // Value is safe to read here because this branch runs only when the recovery time
            // exists.
            var remainTime = timeToRecoverAp.HasValue ? (TimeSpan?)(timeToRecoverAp.Value - Times.Now) : null;
            var span = remainTime;

            // A negative span means the recovery time has already passed, so the countdown is
            // hidden rather than shown negative.
            if (span.Value.TotalSeconds < 0) 
            {
                TimeToRecoverApBalloon.SetActive(false);
            } else 
            {
                TimeToRecoverApBalloon.SetActive(true);
                // Only the Minutes and Seconds components are shown, so hours are dropped:
                // 1h05m30s reads "5:30", and 2m5s reads "2:05".
                var seconds = span.Value;
                var label = string.Format("[ea4165]{0}回復[-][451f00]まで[-][ea7900]{1}:{2:00}[-]"
                                          , GuildDataManager.Instance.GuildBattleKing.ApRecoverAmount
                                          , seconds.Minutes
                                          , seconds.Seconds);
                TimeToRecoverApLabel.text = label;
            }

        }
    }

    /// <summary>
    /// A zero or negative HP shows the stun balloon, and the bonus indicator appears only for a
    /// positive count.
    /// </summary>
    public override void SyncUpdate()
    {
        //HP
        hpAsyncChanger.ValueInt = GuildDataManager.Instance.HitPoint;

        //メンバー数
        MemberCountLabel.text = string.Format("{0}/{1}", GuildDataManager.Instance.AliveAllyFrontCount, GuildDataManager.Instance.GuildBattle.UsersCount);

        //スタン
        if (GuildDataManager.Instance.HitPoint <= 0)
        {
            StunBalloon.SetActive(true);
        }
        else
        {
            StunBalloon.SetActive(false);
        }

        int count = GuildDataManager.Instance.HeroBonusCountSelf();
        if (count > 0)
        {
            HeroBonusInfo.SetActive(true);
            HeroBonusInfoLabel.text = string.Format("[{0}]", count);
        }
        else
        {
            HeroBonusInfo.SetActive(false);
        }
    }

    /// <summary>
    /// Writes the count through the first child SpriteLabel rather than HeroBonusInfoLabel, then
    /// enables the Animator before playing the entry state.
    /// </summary>
    public void StartHeroBonusInfo()
    {
        HeroBonusInfo.SetActive(true);
        HeroBonusInfo.GetComponentInChildren<SpriteLabel>().text = string.Format("[{0}]", GuildDataManager.Instance.HeroBonusCountSelf());
        HeroBonusInfo.GetComponent<Animator>().enabled = true;
        HeroBonusInfo.GetComponent<Animator>().Play("HeroBonusInfo_in");
    }

    /// <summary>
    /// Disables the Animator before hiding the object.
    /// </summary>
    public void HideHeroBonusInfo()
    {
        HeroBonusInfo.GetComponent<Animator>().enabled = false;
        HeroBonusInfo.SetActive(false);
    }


    public void ShowRecoverAPEffect()
    {
        // Each call loads the prefab and adds a new child under RecoverApEffectRoot, labelled "#"
        // plus the recovery amount.
        var prefab = ResourceUtil.LoadPrefab("GuildBattleEventKing/AP_2D");
        var go = WhCommon.AddChild(RecoverApEffectRoot, prefab);
        go.GetComponentInChildren<SpriteLabel>().text = string.Format("#{0}", GuildDataManager.Instance.GuildBattleKing.ApRecoverAmount);
    }

    #region Action Balloon
    /// <summary>
    /// Logs without a skill, and logs for self or enemy, produce no balloon.
    /// </summary>
    public void ShowActionBalloon(GuildBattleLog log)
    {
        //スキルを使用していないのは表示しない
        if(!log.SkillId.HasValue)return;
        
        //自分と相手はバルーン表示しない
        if (log.isSelf() || log.IsEnemy())
        {
            return;
        }

        GameObject go = null;
        int margen = 60;
        bool isEnemy = false;

        // A slot counts as free only while its anchor has no children, so a balloon holds its slot
        // until it leaves that anchor. Player slots are tried before enemy ones, and when all six
        // are taken the log is dropped.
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
            //バルーン空きなし
            return;
        }
        
        if (go == null)
        {
            return;
        }

        var panel = go.GetComponent<UIPanel>();
        // Later balloons get higher depths, so they draw over earlier ones until the counter
        // wraps.
        panel.depth = balloonDepth++;
        if (balloonDepth > maxBalloonDepth)
        {
            balloonDepth = initBalloonDepth;
        }

        var label = go.transform.Find("Label").GetComponent<UILabel>();
        label.text = log.Skill.Label;
        var sprite = go.transform.Find("Sprite").GetComponent<UISprite>();
        // The background sprite is 60 wider than the text, e.g. a 140-wide label gives 200.
        sprite.width = label.width + margen;

        //敵は反対向きに
        if (isEnemy)
        {
            // The whole balloon is mirrored. The label's own flip and the texture's own flip
            // cancel the mirroring so text and icon still read normally.
            go.transform.SetLocalScaleX(-1f);
            label.pivot = UIWidget.Pivot.Right;
            // With the pivot moved to the right edge, shifting left by the label width keeps the
            // text in the spot where its left edge used to be.
            label.transform.SetLocalX(label.transform.localPosition.x - label.width);
            label.transform.SetLocalScaleX(-1f);
            go.transform.Find("Texture").SetLocalScaleX(-1f);
        }

        //アイコン
        StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(log.GuildUser().LeaderCard, CARD_PING_TYPE.FaceUp, go.transform.Find("Texture").GetComponent<UITexture>()));

        //SE
        WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 17);
    }
    #endregion
}
