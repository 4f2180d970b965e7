/*
 * Drives the battle header: both guild names, the countdown clock, each side's battle points with
 * animated gauges, and a marquee ticker. Init fills in the guild names (fixed names during the
 * tutorial) and gives each AsyncChanger a callback that writes the animated value into a label, a
 * gauge's x scale or the effect marker. SyncUpdate pushes the current points from GuildDataManager
 * into those changers. AlwaysUpdate refreshes the clock and, whenever the marquee is idle, chooses
 * its next item: the newest unseen member message, otherwise the event schedule label once per
 * cycle, otherwise a skill summary that cycles through Assault, Yell and Shoot. During the
 * tutorial, ManualUpdateForTutorial feeds the same changers with values it is given.
 */
using System;
using System.Linq;
using System.Diagnostics;
using UDebug = UnityEngine.Debug;
using UnityEngine;

public class HeaderCtrl : GuildBattleCtrlBase
{	
	/// <summary>
	/// Duration passed to all four AsyncChangers in Init.
	/// </summary>
	[SerializeField]
	float bpGaugeDuration;

	[SerializeField]
	float maxBpGage;	// 自分のBPゲージの最大値

	/// <summary>
	/// Both limits apply to both gauges, and only while both sides have points.
	/// </summary>
	[SerializeField]
	float minBpGage;	// 自分のBPゲージが0でないとき、この最小値を保つ

	[SerializeField]
	UILabel _GuildNameLabel;

	[SerializeField]
	UILabel _EnemyGuildNameLabel;
	
	[SerializeField]
	GameObject TimeHeadline;

	[SerializeField]
	SpriteLabel TimeMinutes;

	[SerializeField]
	SpriteLabel TimeSeconds;

	[SerializeField]
	GameObject TimeLossTime;

	[SerializeField]
	GameObject PlayerBPGauge;

	[SerializeField]
	GameObject EnemyBPGauge;

	[SerializeField]
	AsyncChanger AsyncPlayerBP;

	[SerializeField]
	AsyncChanger AsyncEnemyBP;

	[SerializeField]
	AsyncChanger AsyncPlayerBPGauge;

	[SerializeField]
	AsyncChanger AsyncEnemyBPGauge;

	[SerializeField]
	Transform BPEffect;

	[SerializeField]
	MarqueeAnimation _MarqueeAnimation;

	/// <summary>
	/// Skill whose summary the marquee shows next; AlwaysUpdate moves it on after each skill
	/// marquee.
	/// </summary>
	private Skill.KIND skillKind = Skill.KIND.Assault;
	/// <summary>
	/// Unix time of the newest message already shown. Init seeds it from GuildDataManager, so no
	/// message at or before that time is ever shown.
	/// </summary>
	private long lastMessageCreatedAt = -1;
	/// <summary>
	/// Set once the schedule label has been shown, and cleared when the skill cycle wraps back to
	/// Assault, so the label appears at most once per cycle.
	/// </summary>
	private bool beforeMarqueeRule = false;

	int currentPlayerBP
	{
		get
		{
			return GuildDataManager.Instance.GuildBattle.Status.BattleP;
		}
	}

	int currentEnemyBP
	{
		get
		{
			return GuildDataManager.Instance.GuildBattle.EnemyStatus.BattleP;
		}
	}

	public override void Init()
	{
        if (WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
        {
            _GuildNameLabel.text = "ぼく団";
            _EnemyGuildNameLabel.text = "ドラゴン団";
        }
        else
        {
            _GuildNameLabel.text = GuildDataManager.Instance.GuildBattle.Guild.Label;
            _EnemyGuildNameLabel.text = GuildDataManager.Instance.GuildBattle.Enemy.AsMatch().Guild.Label;
        }

		// The changers start at 0 points and full gauges (1.0), and they call these lambdas with
		// each animated value.
		AsyncPlayerBP.InitInt(0, bpGaugeDuration, (_self, bp) => {
			_self.GetComponent<SpriteLabel>().text = bp.ToCommaString();
		});

		AsyncEnemyBP.InitInt(0, bpGaugeDuration, (_self, bp) => {
			_self.GetComponent<SpriteLabel>().text = bp.ToCommaString();
		});

		AsyncPlayerBPGauge.InitFloat(1.0f, bpGaugeDuration, (_self, size) => {
			_self.transform.SetLocalScaleX(size);
            // The effect marker moves by 348 times the gauge's change from 1. A size of 1.5 puts
            // it at 174 and a size of 0.5 puts it at -174.
            BPEffect.SetLocalX(348f*(size-1f));
		});

		AsyncEnemyBPGauge.InitFloat(1.0f, bpGaugeDuration, (_self, size) => {
			_self.transform.SetLocalScaleX(size);
		});

		lastMessageCreatedAt = GuildDataManager.Instance.LastMessageUnixTime;

        // Outside the tutorial the gauges are set from live data at once. In the tutorial they
        // stay at 1.0 until ManualUpdateForTutorial sets them.
        if (!WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
        {
            updateBPGauge();
        }
	}

	public override void AlwaysUpdate()
	{
		timeUpdate();

		// The clock above updates on every call, but no new marquee item starts while one is still
		// moving.
		if (_MarqueeAnimation.isMoving) return;

		var messages = GuildDataManager.Instance.Messages;

		// A message is shown only if it is the last in the list, newer than the stored time and
		// has a GuildUser. A newest message without a GuildUser never advances the stored time, so
		// the branches below run instead.
		if (messages.Count > 0 && messages[messages.Count-1].CreatedAt.UnixTime() > lastMessageCreatedAt && messages[messages.Count-1].GuildUser != null)
		{
			lastMessageCreatedAt = messages[messages.Count-1].CreatedAt.UnixTime();
			_MarqueeAnimation.StartAnimation(messages[messages.Count-1]);
		} 
		else if (GuildBattleEvent.InTerm() && !beforeMarqueeRule && GuildDataManager.Instance.GuildBattleEventSchedule != null)
		{
			// ShortLabel is preferred, and Label is used when ShortLabel is null or empty.
			if (string.IsNullOrEmpty(GuildDataManager.Instance.GuildBattleEventSchedule.ShortLabel))
			{
				_MarqueeAnimation.StartAnimation(GuildDataManager.Instance.GuildBattleEventSchedule.Label);
			}
			else 
			{
				_MarqueeAnimation.StartAnimation(GuildDataManager.Instance.GuildBattleEventSchedule.ShortLabel);
			}
			beforeMarqueeRule = true;
		} 
		else 
		{
			_MarqueeAnimation.StartAnimation(skillKind, GuildDataManager.Instance.GuildBattle.Status, GuildDataManager.Instance.GuildBattle.EnemyStatus);

			// When IsAllFront holds, the cycle stays on Assault and the rule flag is cleared each
			// time. Otherwise the cycle runs Assault, Yell, Shoot and back to Assault, and any
			// other kind also returns to Assault and clears the flag.
			if (GuildDataManager.Instance.IsAllFront())
			{
				skillKind = Skill.KIND.Assault;
				beforeMarqueeRule = false;
			} 
			else 
			{
				if (skillKind == Skill.KIND.Assault)
				{
					skillKind = Skill.KIND.Yell;
				} 
				else if (skillKind == Skill.KIND.Yell)
				{
					skillKind = Skill.KIND.Shoot;
				}
				else 
				{
					skillKind = Skill.KIND.Assault;
					beforeMarqueeRule = false;
				}
			}
		}
	}

	public override void SyncUpdate()
	{
		battlePointUpdate();		
		updateBPGauge();

		if (LocalSetting.GetNotExitAtBattleEnd())
		{
			return;
		}
	}

    //　チュートリアル中に使用する、バトルポイントの手動アップデート
    public void ManualUpdateForTutorial(int playerBp, int enemyBp)
    {
		// The clock is hidden and the loss-time object shown, as timeUpdate does once EndAt has
		// passed.
		TimeHeadline.SetActive(false);
        TimeMinutes.gameObject.SetActive(false);
        TimeSeconds.gameObject.SetActive(false);
        TimeLossTime.SetActive(true);

        AsyncPlayerBP.ValueInt = playerBp;
        AsyncEnemyBP.ValueInt = enemyBp;

        // Each gauge is twice its side's share of the total, so equal points give 1.0 each; 300
        // against 100 gives 1.5 and 0.5 before clamping.
        float newPlayerBPGauge = 2f * playerBp / (playerBp + enemyBp);
        float newEnemyBPGauge = 2f * enemyBp / (playerBp + enemyBp);

        // When one side has 0 points the clamp is skipped, so the gauges are exactly 0 and 2.
        if (playerBp > 0 && enemyBp > 0)
        {
            newPlayerBPGauge = Math.Max(minBpGage, Math.Min(maxBpGage, newPlayerBPGauge));
            newEnemyBPGauge = Math.Max(minBpGage, Math.Min(maxBpGage, newEnemyBPGauge));
        }
        AsyncPlayerBPGauge.ValueFloat = newPlayerBPGauge;
        AsyncEnemyBPGauge.ValueFloat = newEnemyBPGauge;
    }

	private void timeUpdate()
	{
		var battle = GuildDataManager.Instance.GuildBattle;

		var now = Times.Now;

		// Once EndAt has passed, the countdown is replaced by the loss-time object.
		if (now > battle.EndAt)
		{
			TimeHeadline.SetActive(false);
			TimeMinutes.gameObject.SetActive(false);
			TimeSeconds.gameObject.SetActive(false);
			TimeLossTime.SetActive(true);
		}
		else
		{
			TimeHeadline.SetActive(true);
			TimeMinutes.gameObject.SetActive(true);
			TimeSeconds.gameObject.SetActive(true);
			TimeLossTime.SetActive(false);
			// Total minutes are shown, so hours fold into minutes; 1h05m12s left displays 65:12.
			int minutes = (int)(battle.EndAt - now).TotalMinutes;
			int seconds = (battle.EndAt - now).Seconds;
			TimeMinutes.text = string.Format("{0:00}:", Mathf.Abs(minutes));
			TimeSeconds.text = string.Format("{0:00}", Mathf.Abs(seconds));
		}
	}

	private void battlePointUpdate()
	{
		AsyncPlayerBP.ValueInt = currentPlayerBP;
		AsyncEnemyBP.ValueInt = currentEnemyBP;
	}

	private void updateBPGauge()
	{
		// Returns before the ratio divides by a zero total, which leaves the gauges as they were
		// (1.0 right after Init).
		if(currentPlayerBP == 0 && currentEnemyBP == 0)
		{
			return;
		}

		float newPlayerBPGauge = 2f * currentPlayerBP / (currentPlayerBP + currentEnemyBP);
		float newEnemyBPGauge = 2f * currentEnemyBP / (currentPlayerBP + currentEnemyBP);

		// Clamping applies only when both sides have points. With 0 against 50 the gauges stay at
		// 0 and 2, and with 300 against 100 the raw 1.5 and 0.5 are kept within minBpGage and
		// maxBpGage.
		if(currentPlayerBP > 0 && currentEnemyBP > 0)
		{
			newPlayerBPGauge = Math.Max(minBpGage, Math.Min(maxBpGage, newPlayerBPGauge));
			newEnemyBPGauge = Math.Max(minBpGage, Math.Min(maxBpGage, newEnemyBPGauge));
		}

		AsyncPlayerBPGauge.ValueFloat = newPlayerBPGauge;
		AsyncEnemyBPGauge.ValueFloat = newEnemyBPGauge;
	}
}
