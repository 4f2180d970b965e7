/*
 * Fills one row of the mission list. InitReward shows an already earned reward as fully complete,
 * and InitMission shows a live mission with its own progress, badge and time label. Both paths
 * share the helpers for the mission label, level bars, rarity, rookie styling, first reward and
 * progress bar. CheckAchieveAndEffect reveals the done badge with a sound. EndDoneEffect slides
 * the row up and then destroys it, so the row must not be reused afterwards.
 */
using UnityEngine;
using System.Collections;

public class HomeMissionListItemCtrl : MonoBehaviour {
    [SerializeField] private GameObject badgeDone;
    [SerializeField] private GameObject badgeNew;
    [SerializeField] private UILabel missionLabel;
    [SerializeField] private UILabel rewardLabel;
    [SerializeField] private UIProgressBar progressBar;
    [SerializeField] private UILabel progressLabel;
    [SerializeField] private UILabel timeTitleLabel;
    [SerializeField] private UILabel timeLabel;
    [SerializeField] private UITexture iconTexture;
    [SerializeField] private UILabel itemAmountLabel;
    [SerializeField] private GameObject achieve;
    [SerializeField] private GameObject[] difficultyRanks;
    [SerializeField] private UIProgressBar levelProgressCurrent;
    [SerializeField] private UIProgressBar levelProgressMax;
    [SerializeField] private UITweener[] achieveFadeTweens;

    [Header("【新人用ミッション】")]
    [SerializeField] private GameObject rookieDescriptionButton;
    [SerializeField] private GameObject badgeRookie;
    [SerializeField] private UISprite bgSprite;
    [SerializeField] private GameObject frameLevelAndLimit;

    private Mission mission;
    private bool isCompleted;

    /// <summary>
    /// Reward entries always count as completed, and progress is shown as goal out of goal, so the
    /// achieve marker appears. The time label still shows the mission's limit, not a completion
    /// date.
    /// </summary>
    public void InitReward(UserMissionReward userMissionReward) {
        mission = userMissionReward.Mission;
        isCompleted = true;

        showMission(userMissionReward.Mission);
        showProgress(userMissionReward.Mission.Goal, userMissionReward.Mission.Goal, userMissionReward.Mission.Unit);
        MissionReward mr = userMissionReward.Mission.MissionRewards.FirstOrDefaultSafe();
        showMissionReward(mr);
        showLimitDate(userMissionReward.Mission);
    }

    public void InitMission(UserMission userMission, bool isNew, bool isCompleted) {
        mission = userMission.Mission;
        this.isCompleted = isCompleted;

        // Only one badge shows, in this order: done, then rookie, then new.
        if(isCompleted) {
            badgeDone.SetActive(true);
        } else if(userMission.Mission.IsRookie) {
            badgeRookie.SetActive(true);
        } else if(isNew) {
            badgeNew.SetActive(true);
        }

        showMission(userMission.Mission);
        // Progress uses the user mission's own Goal, not the mission's Goal.
        showProgress(userMission.Amount, userMission.Goal, userMission.Mission.Unit);
        // Only the first reward is shown. With none, showMissionReward returns and the reward
        // widgets keep their prefab state.
        MissionReward mr = userMission.Mission.MissionRewards.FirstOrDefaultSafe();
        showMissionReward(mr);

        if(isCompleted) {
            showCompleteDate(userMission);
        } else {
            showLimitDate(userMission.Mission);
        }
    }

    /// <summary>
    /// The description popup receives this row's mission and completed flag.
    /// </summary>
    public void OnClickRookieMissionDescription() {
        var param = new Hashtable();
        param["mission"] = mission;
        param["isCompleted"] = isCompleted;
        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/RookieMission/RookieMissionDescriptionPopup", param, null);
    }

    private void showMission(Mission mission) {
        missionLabel.text = mission.Label;
        // Steps are scaled against five. For example, MaxStep 3 and Step 2 give bar values 0.6 and
        // 0.4.
        levelProgressMax.value = (float)mission.MaxStep/5;
        levelProgressCurrent.value = (float)mission.Step/5;
        // Rarity is nullable, so the check passes only when it has a value. Rarity 1 enables
        // difficultyRanks[0], so values must stay between 1 and the array length.
        if(mission.Rarity is int) {
            int rankIndex = mission.Rarity.Value - 1;
            difficultyRanks[rankIndex].SetActive(true);
        }

        if(mission.IsRookie) {
            bgSprite.spriteName = "frame_red_outer_shadow";
        } else {
            bgSprite.spriteName = "frame_blue_outer_shadow";
        }
        // Rookie missions get the description button, and the level and limit frame is hidden.
        rookieDescriptionButton.SetActive(mission.IsRookie);
        frameLevelAndLimit.SetActive(!mission.IsRookie);
    }

    private void showMissionReward(MissionReward missionReward) {
        if(missionReward == null) { return; }
        Item item = Item.Find(missionReward.ItemId);
        StartCoroutine(ImageDownloadManager.Instance.LoadTexture(item, ICON_PING_TYPE.Large, iconTexture, -1, -1)); // アイテムの画像は全部Largeで
        // Amount 3 shows as "x3"; the reward text adds the item label and unit.
        itemAmountLabel.text = "x" + missionReward.Amount;
        rewardLabel.text = "報酬：" + item.Label + " " + missionReward.Amount + item.Unit;
    }

    private void showProgress(int amount, int goal, string unit) {
        // goal + 1 steps makes the bar snap to whole counts 0 to goal. For example, goal 4 and
        // amount 1 give 0.25, and the label shows 3 remaining with the unit.
        progressBar.numberOfSteps = goal + 1;
        progressBar.value = (float)amount / goal;
        // Once reached, the remaining-count label is hidden and the achieve marker is shown.
        if(amount >= goal) {
            progressLabel.gameObject.SetActive(false);
            achieve.SetActive(true);
        } else {
            progressLabel.text = string.Format("あと{0}{1}", goal - amount, unit);
        }
    }

    private void showLimitDate(Mission mission) {
        timeTitleLabel.text = "期限：";
        // A mission without an end time leaves timeLabel as the prefab set it.
        if(mission.EndAt is System.DateTime) {
            timeLabel.text = makeTimeLimit(mission.EndAt.Value);
        }
    }

    private void showCompleteDate(UserMission userMission) {
        timeTitleLabel.text = "達成：";
        if(userMission.DeletedAt is System.DateTime) {
            // The month is not padded and the day has two digits, so March 5 gives 3 then 05.
            timeLabel.text = userMission.DeletedAt.Value.ToString("M月dd日");
        }
    }

    /// <summary>
    /// Past end times return the ended text. Otherwise the largest non-zero unit wins: 45 s shows
    /// seconds, 3 min 7 s shows 03:07, 2 h 5 min shows 02:05, and 1 day 5 h shows only 1 day. The
    /// minute and hour cases share the same two-field format.
    /// </summary>
    private string makeTimeLimit(System.DateTime endAt) {
        string time = string.Empty;
        if(endAt < Times.Now) {
            return "期間終了";
        }
        System.TimeSpan ts = endAt.Subtract(Times.Now);
        if(ts.Days == 0 && ts.Hours == 0 && ts.Minutes == 0) {
            time = string.Format("あと{0:D2}秒", ts.Seconds);
        } else if(ts.Days == 0 && ts.Hours == 0 && ts.Minutes > 0) {
            time = string.Format("あと{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
        } else if(ts.Days == 0 && ts.Hours > 0) {
            time = string.Format("あと{0:D2}:{1:D2}", ts.Hours, ts.Minutes);
        } else if(ts.Days > 0) {
            time = string.Format("あと{0}日", ts.Days);
        }
        return time;
    }

    /// <summary>
    /// Run as a coroutine: the done badge appears and tweens after 0.2 s, and the sound follows
    /// 0.25 s later.
    /// </summary>
    public IEnumerator CheckAchieveAndEffect() {
        yield return new WaitForSeconds(0.2f);
        badgeDone.SetActive(true);
        badgeDone.GetComponent<UITweener>().PlayForward();
        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlayHomeSE(AudioManager.HOME_SE.Battle_20, 1);
    }

    public void EndDoneEffect() {
        StartCoroutine(doneFadeEffect());
    }

    /// <summary>
    /// achieveFadeTweens[0] must be a TweenPosition. It moves the row 100 units up from where it is
    /// now, while tween 1 plays alongside it. The row is destroyed after tween 0's duration.
    /// </summary>
    private IEnumerator doneFadeEffect() {
        ((TweenPosition)achieveFadeTweens[0]).from = transform.localPosition;
        ((TweenPosition)achieveFadeTweens[0]).to = new Vector3(transform.localPosition.x, transform.localPosition.y + 100, transform.localPosition.z);
        achieveFadeTweens[0].Play(true);
        achieveFadeTweens[1].Play(true);
        yield return new WaitForSeconds(achieveFadeTweens[0].duration);
        Destroy(gameObject);
    }
}
