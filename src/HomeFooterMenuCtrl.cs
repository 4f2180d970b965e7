/*
 * Keeps the home footer in step with game state and animates its pop-out menu. A coroutine started
 * in Start polls once a second. Each pass sets the battle button's look and countdown, the boss
 * chase countdown, and the mission button's sprite and two badges. OnClickFooterHomeMenu toggles
 * the devil, boss and mission buttons by playing one tweener on each. It then waits until EndTween
 * clears the shared isTween flag, so a caller yielding on the returned Coroutine resumes only
 * after that call.
 */
using UnityEngine;
using System;
using System.Collections;

public class HomeFooterMenuCtrl : MonoBehaviour
{
    /// <summary>
    /// Indexes into each button's tweener array: the first tweener in component order opens the
    /// menu and the second closes it.
    /// </summary>
    const int VISIBLE = 0;
    const int INVISIBLE = 1;

    [SerializeField] GameObject battleButton;
    [SerializeField] UISprite battleButtonSprite;
    [SerializeField] GameObject battleButtonEffectNormal;
    [SerializeField] GameObject battleButtonEffectEvent;
    [SerializeField] UILabel battleTimeLimitLabel;
    [SerializeField] GameObject mainRoot;
    [SerializeField] GameObject devilButton;
    [SerializeField] GameObject bossButton;
    [SerializeField] GameObject bossChaseTimeLimit;
    [SerializeField] UILabel bossChaseTimeLimitLabel;
    [SerializeField] GameObject missionButton;
    [SerializeField] UISprite missionSprite;
    [SerializeField] BadgeCtrl missionCompletedCountBadgeCtrl;
    [SerializeField] GameObject missionNewBadge;
    [SerializeField] UISprite battleButtonFrontSprite;

    /// <summary>
    /// Each property reads the tweeners from the button's components whenever the backing field is
    /// null. The mission button takes only TweenPosition components, so its TweenScale, which
    /// drives the completed-count pulse, is not in that array.
    /// </summary>
    UITweener[] DevilTweeners { get { return devilTweeners ?? devilButton.GetComponents<UITweener>(); } }
    UITweener[] BossTweeners { get { return bossTweeners ?? bossButton.GetComponents<UITweener>(); } }
    UITweener[] MissionTweeners { get { return missionTweeners ?? missionButton.GetComponents<TweenPosition>(); } }	// 現状Buttonコンポーネントにアタッチされた2つのTweenPositionが配列にセットされる

    UITweener[] devilTweeners;
    UITweener[] bossTweeners;
    UITweener[] missionTweeners;

    void Start()
    {
		StartCoroutine(updateButtons());
	}

    void Update()
    {
    }

    /// <summary>
    /// True while the guild battle event, guild ranking battle, capture event or scout event is
    /// running. It keeps the main root shifted even when no battle button shows.
    /// </summary>
    bool IsEventTerm()
    {
        return GuildBattleEvent.InTerm() || GuildRankingBattle.InTerm() || CaptureEvent.CurrentEvent() != null || ScoutEvent.CurrentEvent() != null;
    }

    IEnumerator updateButtons()
    {
        // During the tutorial the coroutine ends before its first pass, so every footer element
        // keeps its scene state.
        if(WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
        {
            yield break;
        }
        while(true)
        {
            if(User.Me.InBattle)
            {
                battleButton.SetActive(true);
                // Only the first matching branch applies. A guild battle event wins over a special
                // reward term, which wins over the ranking battle. The ranking battle picks one of
                // two front sprites by whether the king event is open, and the king event on its
                // own is checked last.
                if ( GuildBattleEvent.InTerm() )
                {
                    battleButton.SetActive(true);
                    battleButtonSprite.spriteName = "btn_reward_battle";
                    battleButtonFrontSprite.spriteName = "btn_special_rule_battle_sword";
                    battleButtonFrontSprite.width = 178;
                    battleButtonFrontSprite.height = 168;
                    battleButtonEffectNormal.SetActive(false);
                    battleButtonEffectEvent.SetActive(true);
                }
                else if( SpecialRewardGuildBattleTerm.InTerm() )
                {
                    battleButtonSprite.spriteName = "btn_reward_battle";
                    battleButtonFrontSprite.spriteName = "btn_reward_battle_sword";
                    battleButtonEffectNormal.SetActive(false);
                    battleButtonEffectEvent.SetActive(true);
                }
                else if( GuildRankingBattle.InTerm() && !GuildBattleEventKing.IsOpen() )
                {
                    battleButtonSprite.spriteName = "btn_reward_battle";
                    battleButtonFrontSprite.spriteName = "btn_reward_granpri_sword";
                    battleButtonFrontSprite.width = 178;
                    battleButtonFrontSprite.height = 168;
                    battleButtonFrontSprite.transform.SetLocalX(-4f);
                    battleButtonEffectNormal.SetActive(false);
                    battleButtonEffectEvent.SetActive(true);
                }
                else if( GuildRankingBattle.InTerm() && GuildBattleEventKing.IsOpen() )
                {
                    battleButtonSprite.spriteName = "btn_reward_battle";
                    battleButtonFrontSprite.spriteName = "btn_ranking_battle_with_event_king_battling";
                    battleButtonFrontSprite.width = 178;
                    battleButtonFrontSprite.height = 168;
                    battleButtonEffectNormal.SetActive(false);
                    battleButtonEffectEvent.SetActive(true);
                }
                else if( GuildBattleEventKing.InTerm() )
                {
                    battleButtonSprite.spriteName = "btn_reward_battle";
                    battleButtonFrontSprite.spriteName = "btn_guild_battle_event_king_battling";
                    battleButtonFrontSprite.width = 178;
                    battleButtonFrontSprite.height = 168;
                    battleButtonEffectNormal.SetActive(false);
                    battleButtonEffectEvent.SetActive(true);
                }
                else
                {
                    battleButtonSprite.spriteName = "btn_battle";
                    battleButtonFrontSprite.spriteName = "btn_battle_sword";
                    battleButtonEffectNormal.SetActive(true);
                    battleButtonEffectEvent.SetActive(false);
                }
                // The main root moves 85 units left whenever the user is in battle or an event or
                // king term is running. It returns to 0 only in the final branch.
                mainRoot.transform.SetLocalX(-85);
                // Outside loss time the label counts down to the battle end in minutes and
                // seconds; otherwise it shows a fixed text.
                if (User.Me.InBattleWithoutLossTime)
                {
                    battleTimeLimitLabel.text = WhCommon.RemainTimeFormatMS(User.Me.BattleEndAtWithoutLossTime.Subtract(Times.Now));
                }
                else
                {
                    battleTimeLimitLabel.text = "延長中";
                }
            }	// end if - バトル中のボタン表示
            else if( IsEventTerm() )
            {
                // 表示しない
                battleButton.SetActive(false);
                mainRoot.transform.SetLocalX(-85);
            }
            else if( GuildBattleEventKing.InTerm() )
            {
                battleButton.SetActive(false);
                mainRoot.transform.SetLocalX(-85);
            }
            else
            {
				battleButton.SetActive(false);
                mainRoot.transform.SetLocalX(0);
			}
            
            // Only the first marked boss with an encounter time is used. If none qualifies, the
            // chase timer keeps the visibility it had after the previous pass.
            foreach (UserBoss ub in UserBoss.Models)
            {
                if (ub.Marked && ub.EncounteredAt != null)
                {
                    // The shown time is the smaller of the chase time left and the boss's own time
                    // left. Example: an encounter at 10:00 with CombatMin 30, checked at 10:20,
                    // leaves 10 minutes of chase. If the boss ends at 10:25 it has 5 minutes left,
                    // so 5 minutes is shown.
                    TimeSpan remainChaseTime = ((DateTime)ub.EncounteredAt).AddMinutes(ub.Boss.CombatMin).Subtract(Times.Now);
                    TimeSpan remainCurrentBossTime = ((DateTime)ub.Boss.EndAt).Subtract(Times.Now);
                    
                    // 火炎 風切のような他に出現するボスがいて、すでに自分のユーザーボスはそのボスと会敵したあとだった場合の残り時間(走る時間)を表示しないように考慮
                    TimeSpan remainTime;
                    {
                        if( remainChaseTime < remainCurrentBossTime )
                        {
                            remainTime = remainChaseTime;
                        }
                        else
                        {
                            remainTime = remainCurrentBossTime;
                        }
                    }
                    
                    // Once either limit has passed the result is negative, and the timer is
                    // hidden.
                    if(remainTime.TotalSeconds < 0)
                    {
                        bossChaseTimeLimit.SetActive(false);
                    }
                    else
                    {
                        bossChaseTimeLimit.SetActive(true);
                        bossChaseTimeLimitLabel.text = WhCommon.RemainTimeFormatHMS(remainTime);
                    }
                    break;
                }
            }

            // ミッション / ビンゴミッション 切り替え
            if (User.Me.UserBingoMissionBoards.Count > 0)
            {
                missionSprite.spriteName = "btn_bingo_mission";
            }
            else if(UserMission.MyRookieMissions().Count > 0)
            {
                missionSprite.spriteName = "btn_rookie_mission";
            }
            else
            {
                missionSprite.spriteName = "btn_mission";
            }

            // A nonzero count of waiting rewards shows the badge with that number and starts the
            // button's scale tween. Zero hides the badge, then rewinds and disables the tween so
            // the button rests at its starting scale.
            int competedCount = UserMissionReward.FindByUserId(User.Me.Id).Count;
            if (competedCount > 0)
            {
                missionCompletedCountBadgeCtrl.gameObject.SetActive(true);
                missionCompletedCountBadgeCtrl.Init(competedCount);
                missionButton.GetComponent<TweenScale>().enabled = true;
                missionButton.GetComponent<TweenScale>().Play();
            }
            else
            {
                missionCompletedCountBadgeCtrl.gameObject.SetActive(false);
                missionButton.GetComponent<TweenScale>().ResetToBeginning();
                missionButton.GetComponent<TweenScale>().enabled = false;
            }

            // The new badge shows when the user's highest-id mission is newer than the last id
            // recorded in the home settings. It never shows while any bingo board exists.
            var userMission = UserMission.FindByUserId(User.Me.Id).SortByDesc(a => a.Id).FirstOrDefaultSafe();
            if(User.Me.UserBingoMissionBoards.Count == 0 && userMission != null && userMission.Id > Setting.Home.LastCheckedUserMissionId)
            {
                missionNewBadge.SetActive(true);
            }
            else
            {
                missionNewBadge.SetActive(false);
            }

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// isTween is set when a menu animation starts and is cleared only by EndTween. isOpen starts
    /// false, so the first click opens the menu and each later click flips it.
    /// </summary>
    bool isTween;
    bool isOpen;
    public Coroutine OnClickFooterHomeMenu()
    {
        return StartCoroutine(homeMenuTween());
    }

    IEnumerator homeMenuTween()
    {
        isOpen = !isOpen;
        if(isOpen)
        {
            // Resetting before PlayForward restarts the tween from its first frame, even if it was
            // stopped partway.
            DevilTweeners[VISIBLE].ResetToBeginning();
            DevilTweeners[VISIBLE].PlayForward();

            BossTweeners[VISIBLE].ResetToBeginning();
            BossTweeners[VISIBLE].PlayForward();

            MissionTweeners[VISIBLE].ResetToBeginning();
            MissionTweeners[VISIBLE].PlayForward();
        }
        else
        {
            DevilTweeners[INVISIBLE].ResetToBeginning();
            DevilTweeners[INVISIBLE].PlayForward();

            BossTweeners[INVISIBLE].ResetToBeginning();
            BossTweeners[INVISIBLE].PlayForward();

            MissionTweeners[INVISIBLE].ResetToBeginning();
            MissionTweeners[INVISIBLE].PlayForward();
        }
        isTween = true;
        while(isTween)
        {
            yield return null;
        }
    }
    public void EndTween()
    {
        isTween = false;
    }
}
