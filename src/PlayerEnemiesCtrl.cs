/*
 * Drives the front-line portrait row of the guild battle screen: five ally and five enemy slots,
 * each with three face textures, an HP bar, a knocked-out marker and a balloon anchor. BeforeInit,
 * or BeforeInitForTutorial, loads the faces and waits until every download finishes. Init then
 * sets up the HP bar tweens and their starting ratios. Outside the tutorial, SyncUpdate refreshes
 * HP, fainted state and the additional-attack prompt from GuildDataManager. ShowActionBalloon pops
 * a skill-name balloon over the acting member, or into one of three shared back-row anchors for
 * members whose DisplayNo is 5 or more and who therefore have no portrait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;

public class PlayerEnemiesCtrl : GuildBattleCtrlBase
{
    /// <summary>
    /// Balloon panel depths count up from 300 so that newer balloons draw above older ones. Once
    /// the counter passes 1000 it wraps back to 300.
    /// </summary>
    const int initBalloonDepth = 300;
    const int maxBalloonDepth = 1000;

    /// <summary>
    /// Init copies these into static BlinkCtrl fields, so they apply to every BlinkCtrl and not
    /// only to this row.
    /// </summary>
    public float MinWaitSecs;
    public float MaxWaitSecs;

    /// <summary>
    /// Passed as the tween duration to every HP bar's AsyncChanger in Init.
    /// </summary>
    [SerializeField]
    float HPGaugeDuration;
    /// <summary>
    /// Every per-slot array here is indexed by DisplayNo 0 to 4. The tutorial paths index 0 to 4
    /// directly, so each array needs five entries.
    /// </summary>
    [SerializeField]
    GameObject[] Players;
    [SerializeField]
    GameObject[] PlayersKnocked;
    [SerializeField]
    AsyncChanger[] PlayerHpBars;
    [SerializeField]
    SpriteLabel[] PlayerDamages;
    /// <summary>
    /// Front anchors hold one balloon per slot. The three back anchors are shared by members shown
    /// at slot 5 or above, and a back anchor counts as free only while it has no children.
    /// </summary>
    [SerializeField]
    GameObject[] PlayerBalloonGenes;
    [SerializeField]
    GameObject[] PlayerBalloonBackGenes;
    [SerializeField]
    GameObject[] Enemies;
    [SerializeField]
    GameObject[] EnemiesKnocked;
    [SerializeField]
    AsyncChanger[] EnemyHpBars;
    [SerializeField]
    SpriteLabel[] EnemyDamages;
    [SerializeField]
    GameObject[] EnemyBalloonGenes;
    [SerializeField]
    GameObject[] EnemyBalloonBackGenes;
    [SerializeField]
    GameObject BalloonFrontPrefab;
    [SerializeField]
    GameObject BalloonBackPrefab;
    [SerializeField]
    GameObject YouMark;
    [SerializeField]
    GameObject AdditionalAttackInfo;

    /// <summary>
    /// Stays at default(DateTime) until the first tap, so the 30-second check in SyncUpdate passes
    /// from the start.
    /// </summary>
    DateTime lastCloseAdditionalAttackInfo;

    int balloonDepth = initBalloonDepth;

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary> 更新前に呼ばれる </summary>
    public IEnumerator BeforeInit()
    {
        // Every texture request is collected so the final yield lasts until all of them have
        // ended.
        var coroutines = new List<Coroutine>();

        foreach (var gu in GuildDataManager.Instance.AllyFrontGuildUsers) {
            // 敵味方全員になる場合
            {
                // Members with a DisplayNo of 5 or more have no portrait slot and are skipped.
                var no = GuildDataManager.Instance.DisplayNo(gu);
                if (no >= 5) {
                    continue;
                }

                // プレイヤー側
                var tex = Players[no].transform.Find("Face").GetComponent<UITexture>();
                var tex1 = Players[no].transform.Find("Face1").GetComponent<UITexture>();
                var tex2 = Players[no].transform.Find("Face2").GetComponent<UITexture>();
                coroutines.Add(StartCoroutine(ImageDownloadManager.Instance.LoadTexture(gu.LeaderCard, CARD_PING_TYPE.Face256, tex)));
                coroutines.Add(StartCoroutine(ImageDownloadManager.Instance.LoadTexture(gu.LeaderCard, CARD_PING_TYPE.FaceHalfBlink, tex1)));
                coroutines.Add(StartCoroutine(ImageDownloadManager.Instance.LoadTexture(gu.LeaderCard, CARD_PING_TYPE.FaceBlink, tex2)));
            }
        }

        // The "you" marker is shown only when the local player is on the front line.
        YouMark.SetActive(GuildDataManager.Instance.IsFront());

        foreach (var gu in GuildDataManager.Instance.EnemyFrontGuildUsers) {
            // 敵側
            {
                var no = GuildDataManager.Instance.DisplayNo(gu);
                if (no >= 5) {
                    continue;
                }

                var tex = Enemies[no].transform.Find("Face").GetComponent<UITexture>();
                var tex1 = Enemies[no].transform.Find("Face1").GetComponent<UITexture>();
                var tex2 = Enemies[no].transform.Find("Face2").GetComponent<UITexture>();
                coroutines.Add(StartCoroutine(ImageDownloadManager.Instance.LoadTexture(gu.LeaderCard, CARD_PING_TYPE.Face256, tex)));
                coroutines.Add(StartCoroutine(ImageDownloadManager.Instance.LoadTexture(gu.LeaderCard, CARD_PING_TYPE.FaceHalfBlink, tex1)));
                coroutines.Add(StartCoroutine(ImageDownloadManager.Instance.LoadTexture(gu.LeaderCard, CARD_PING_TYPE.FaceBlink, tex2)));
            }
        }
        
        // Returns only after all face downloads, for both sides, have completed.
        yield return AsyncManager.Instance.StartWaitCoroutines(coroutines);
    }

    public IEnumerator BeforeInitForTutorial()
    {
        var coroutines = new List<Coroutine>();

        // 味方はNPC固定
        for (var no = 0; no < 5; ++no) {
            // プレイヤー側
            var tex = Players[no].transform.Find("Face").GetComponent<UITexture>();
            var tex1 = Players[no].transform.Find("Face1").GetComponent<UITexture>();
            var tex2 = Players[no].transform.Find("Face2").GetComponent<UITexture>();

            // The tutorial ignores guild data and takes a fixed card ID for each slot.
            var card = Card.Find(TutorialManager.FORWARD_PLAYER_CARD_IDS[no]);

            coroutines.Add(StartCoroutine(ImageDownloadManager.Instance.LoadTexture(card, CARD_PING_TYPE.Face256, tex)));
            coroutines.Add(StartCoroutine(ImageDownloadManager.Instance.LoadTexture(card, CARD_PING_TYPE.FaceHalfBlink, tex1)));
            coroutines.Add(StartCoroutine(ImageDownloadManager.Instance.LoadTexture(card, CARD_PING_TYPE.FaceBlink, tex2)));
        }

        YouMark.SetActive(true);

        for (var no = 0; no < 5; ++no) {
            // 敵側
            var tex = Enemies[no].transform.Find("Face").GetComponent<UITexture>();
            var tex1 = Enemies[no].transform.Find("Face1").GetComponent<UITexture>();
            var tex2 = Enemies[no].transform.Find("Face2").GetComponent<UITexture>();

            var card = Card.Find(TutorialManager.FORWARD_ENEMY_CARD_IDS[no]);

            coroutines.Add(StartCoroutine(ImageDownloadManager.Instance.LoadTexture(card, CARD_PING_TYPE.Face256, tex)));
            coroutines.Add(StartCoroutine(ImageDownloadManager.Instance.LoadTexture(card, CARD_PING_TYPE.FaceHalfBlink, tex1)));
            coroutines.Add(StartCoroutine(ImageDownloadManager.Instance.LoadTexture(card, CARD_PING_TYPE.FaceBlink, tex2)));
        }
        
        yield return AsyncManager.Instance.StartWaitCoroutines(coroutines);
    }

    /// <summary>
    /// enemyHpRatios must hold at least five values. A ratio of exactly 0 triggers Faint, and
    /// nothing here calls Reborn, so a fainted enemy stays fainted.
    /// </summary>
    public void ManualUpdateForTutorial(float[] enemyHpRatios /*味方はnpcなので扱わない */)
    {
        for (var i = 0; i < 5; ++i) {
            EnemyHpBars[i].ValueFloat = enemyHpRatios[i];

            // 頭文字と敵情報が同じバトルでしか使用しないので死亡アニメーションは全員分にしておく
            if (enemyHpRatios[i] == 0) {
                Enemies[i].GetComponent<BlinkCtrl>().Faint();
            }
        }
    }

    /// <summary> 初期化処理 </summary>
    public override void Init()
    {
        BlinkCtrl.MinWaitSecs = MinWaitSecs;
        BlinkCtrl.MaxWaitSecs = MaxWaitSecs;

        foreach (var hpBar in PlayerHpBars) {
            // Each bar starts at 1 (full). The callback writes the tweened ratio into the bar's
            // UIProgressBar.
            hpBar.InitFloat(1f, HPGaugeDuration, (_self, ratio) => { _self.GetComponent<UIProgressBar>().value = ratio; });
        }

        foreach (var hpBar in EnemyHpBars) {
            hpBar.InitFloat(1f, HPGaugeDuration, (_self, ratio) => { _self.GetComponent<UIProgressBar>().value = ratio; });
        }

        // In the tutorial all ten gauges are shown and filled, regardless of guild data.
        if (TutorialManager.Instance.NowTutorial) {
            // 倒れているキャラはいないはずなので全員普通に表示する

            for (var i = 0; i < 5; ++i) {
                Players[i].transform.Find("GaugeFrame").gameObject.SetActive(true);
                PlayerHpBars[i].ValueFloat = 1.0f;

                Enemies[i].transform.Find("GaugeFrame").gameObject.SetActive(true);
                EnemyHpBars[i].ValueFloat = 1.0f;
            }
        }
        else {

            // Only members with a slot below 5 get their gauge frame shown. Other frames keep
            // whatever state the prefab gives them.
            foreach (var gu in GuildDataManager.Instance.AllyFrontGuildUsers) {
                // 敵味方全員になる場合
                var no = GuildDataManager.Instance.DisplayNo(gu);
                if (no >= 5) {
                    continue;
                }

                Players[no].transform.Find("GaugeFrame").gameObject.SetActive(true);
                // The starting ratio comes from the battle status, so members who are already
                // damaged begin partly empty.
                PlayerHpBars[no].ValueFloat = GuildDataManager.Instance.GuildBattle.Status.HpRatio(gu);
            }

            foreach (var gu in GuildDataManager.Instance.EnemyFrontGuildUsers) {
                // 敵側
                var no = GuildDataManager.Instance.DisplayNo(gu);
                if (no >= 5) {
                    continue;
                }

                Enemies[no].transform.Find("GaugeFrame").gameObject.SetActive(true);
                EnemyHpBars[no].ValueFloat = GuildDataManager.Instance.GuildBattle.EnemyStatus.HpRatio(gu);
            }
        }
    }

    /// <summary> 毎回自信の更新後に呼ばれる(if(GuildDataManager.IsNewFrontCard)の前) </summary>
    public override void AlwaysUpdate()
    {
    }

    /// <summary> 更新後に呼ばれる </summary>
    public override void SyncUpdate()
    {
        // Returning here also leaves the additional-attack prompt untouched during the tutorial.
        if (TutorialManager.Instance.NowTutorial) {
            // チュートリアルはTime.deltaTimeを使っている為処理を行わない
            return;
        }

        updateAllyHp();
        updateEnemyHp();

        // The prompt is only re-evaluated more than 30 seconds after the last tap. If it was
        // tapped at time t, it stays hidden until after t+30s, and after that its visibility
        // follows CanAdditionalAttack.
        if (Times.Now.Subtract(lastCloseAdditionalAttackInfo).TotalSeconds > 30.0) {
            AdditionalAttackInfo.SetActive(GuildDataManager.Instance.CanAdditionalAttack());
        }
    }

    private void updateAllyHp()
    {
        foreach (var gu in GuildDataManager.Instance.AllyFrontGuildUsers) {
            var displayNo = GuildDataManager.Instance.DisplayNo(gu);
            if (displayNo >= 5) {
                continue;
            }

            // HP of exactly 0 faints the portrait and shows the knocked marker. Any other HP calls
            // Reborn and hides the marker, so a revived member recovers on the next sync.
            PlayerHpBars[displayNo].ValueFloat = GuildDataManager.Instance.GuildBattle.Status.HpRatio(gu);

            // HP0ならactive化
            if (GuildDataManager.Instance.GuildBattle.Status.HP(gu) == 0) {
                Players[displayNo].GetComponent<BlinkCtrl>().Faint();
                PlayersKnocked[displayNo].gameObject.SetActive(true);
            }
            else {
                Players[displayNo].GetComponent<BlinkCtrl>().Reborn();
                PlayersKnocked[displayNo].gameObject.SetActive(false);
            }
        }
    }

    private void updateEnemyHp()
    {
        foreach (var gu in GuildDataManager.Instance.EnemyFrontGuildUsers) {
            var displayNo = GuildDataManager.Instance.DisplayNo(gu);
            if (displayNo >= 5) {
                continue;
            }

            // Same as the ally side, but read from EnemyStatus.
            EnemyHpBars[displayNo].ValueFloat = GuildDataManager.Instance.GuildBattle.EnemyStatus.HpRatio(gu);

            if (GuildDataManager.Instance.GuildBattle.EnemyStatus.HP(gu) == 0) {
                Enemies[displayNo].GetComponent<BlinkCtrl>().Faint();
                EnemiesKnocked[displayNo].gameObject.SetActive(true);
            }
            else {
                Enemies[displayNo].GetComponent<BlinkCtrl>().Reborn();
                EnemiesKnocked[displayNo].gameObject.SetActive(false);
            }
        }
    }

    public void ShowActionBalloon(GuildBattleLog log)
    {
        // Logs without a skill show no balloon.
        if (!log.SkillId.HasValue) {
            return;
        }

        var no = GuildDataManager.Instance.DisplayNo(log.GuildUser());
        GameObject balloon = null;
        // Padding added to the label width to size the balloon sprite: 65 for front balloons, 60
        // for back ones. A label 120 wide gives a sprite of 185 in front or 180 at the back.
        var addWidth = 65;

        // Logs for the local player fail both branches, leave balloon null and return at the null
        // check below.
        if (log.isFriend() && !log.isSelf()) {
            // 味方の場合
            if (no < 5) {
                balloon = NGUITools.AddChild(PlayerBalloonGenes[no], BalloonFrontPrefab);
            }
            else {
                addWidth = 60;
                // Takes the first empty back anchor. When all three are occupied the balloon is
                // dropped.
                if (PlayerBalloonBackGenes[0].transform.childCount == 0) {
                    balloon = NGUITools.AddChild(PlayerBalloonBackGenes[0], BalloonBackPrefab);
                }
                else if (PlayerBalloonBackGenes[1].transform.childCount == 0) {
                    balloon = NGUITools.AddChild(PlayerBalloonBackGenes[1], BalloonBackPrefab);
                }
                else if (PlayerBalloonBackGenes[2].transform.childCount == 0) {
                    balloon = NGUITools.AddChild(PlayerBalloonBackGenes[2], BalloonBackPrefab);
                }
                else {
                    return;
                }
            }
        }
        else if (log.IsEnemy()) {
            // 敵の場合
            if (no < 5) {
                balloon = NGUITools.AddChild(EnemyBalloonGenes[no], BalloonFrontPrefab);
            }
            else {
                addWidth = 60;
                if (EnemyBalloonBackGenes[0].transform.childCount == 0) {
                    balloon = NGUITools.AddChild(EnemyBalloonBackGenes[0], BalloonBackPrefab);
                }
                else if (EnemyBalloonBackGenes[1].transform.childCount == 0) {
                    balloon = NGUITools.AddChild(EnemyBalloonBackGenes[1], BalloonBackPrefab);
                }
                else if (EnemyBalloonBackGenes[2].transform.childCount == 0) {
                    balloon = NGUITools.AddChild(EnemyBalloonBackGenes[2], BalloonBackPrefab);
                }
                else {
                    return;
                }
            }
        }
        if (balloon == null) {
            return;
        }

        var panel = balloon.GetComponent<UIPanel>();
        // Post-increment: when the counter is 1000 this balloon gets depth 1000, the counter
        // becomes 1001, and it is reset to 300.
        panel.depth = balloonDepth++;
        if (balloonDepth > maxBalloonDepth) {
            balloonDepth = initBalloonDepth;
        }

        // The balloon prefab must contain children named Label, Sprite and Texture.
        var label = balloon.transform.Find("Label").GetComponent<UILabel>();
        label.text = log.Skill.Label;

        var sprite = balloon.transform.Find("Sprite").GetComponent<UISprite>();
        sprite.width = label.width + addWidth;

        // Enemy back-row balloons are mirrored horizontally. The label and the Texture get their
        // own -1 scale so they read the right way again. The label is pivoted right and shifted
        // left by its width to keep the text inside the flipped frame.
        if (log.IsEnemy() && no >= 5) {
            balloon.transform.SetLocalScaleX(-1);
            label.pivot = UIWidget.Pivot.Right;
            label.transform.SetLocalX(label.transform.localPosition.x - label.width);
            label.transform.SetLocalScaleX(-1);
            balloon.transform.Find("Texture").SetLocalScaleX(-1);
        }

        // Back-row balloons carry the member's face because no portrait shows it. Front balloons
        // rely on the portrait next to them.
        if (no >= 5) {
            StartCoroutine(ImageDownloadManager.Instance.LoadTexture(log.GuildUser().LeaderCard, CARD_PING_TYPE.FaceUp, balloon.transform.Find("Texture").GetComponent<UITexture>()));
        }

        AudioManager.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 17);
    }

    /// <summary>
    /// A tap stamps the time, which hides the prompt for 30 seconds. The assault popup opens only
    /// when the player is on the front line, and it needs a PopupCtrl on this same GameObject.
    /// </summary>
    public void OnTapAdditionalAttackInfo()
    {
        lastCloseAdditionalAttackInfo = Times.Now;
        AdditionalAttackInfo.SetActive(false);
        if (GuildDataManager.Instance.IsFront()) {
            this.GetComponent<PopupCtrl>().ShowAssaultPopup();
        }
    }
}
