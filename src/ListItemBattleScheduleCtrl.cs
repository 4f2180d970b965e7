/*
 * Controls one row in the guild battle list, used in three modes set by InitWithSchedule,
 * InitWithMatch or InitWithHistory. Each entry point stores its own data object and then calls
 * Init with a TYPE that switches layout groups and fills the labels. The schedule mode also shows
 * the user's back-slot wish and expected rank, and OnClickHomeBack sends a toggle to the server
 * and redraws from User.Me in the callback. The click handlers use the data stored for their mode:
 * the history opens the detail popup, and the match opens the enemy guild page.
 */
using UnityEngine;
using System.Collections;

public class ListItemBattleScheduleCtrl : MonoBehaviour 
{
	public enum SCHEDULE_DAY
	{
		Today,
		Tomorrow
	}

	enum TYPE
	{
		Schedule,// スケジュール一覧
		Match,// 対戦一覧
		History// 戦績一覧
	}

	/// <summary>
	/// Only one of these three data fields is set per row, according to the InitWith method called.
	/// The other two stay null, and each handler reads only its own mode's field.
	/// </summary>
	GuildBattleSchedule guildBattleSchedule;

	GuildBattleHistory guildBattleHistory;
	
	GuildBattle guildBattle;

	/// <summary>
	/// Meaningful only in schedule mode, where it picks today's or tomorrow's data and the date
	/// shown.
	/// </summary>
	SCHEDULE_DAY scheduleDay;

	[SerializeField]
	[Header("【表示情報】")]
	UILabel titleLabel;

	[SerializeField]
	UISprite iconSprite;

	[SerializeField]
	UILabel myBpLabel;

	[SerializeField]
	UILabel enemyBpLabel;

	[SerializeField]
	UILabel enemyNameLabel;

	[SerializeField]
	UILabel rankingLabel;

	[SerializeField]
	UILabel frontLabel;
	
	[SerializeField]
	UILabel backLabel;

	[SerializeField]
	UILabel decideTimeLabel;

	[SerializeField]
	GameObject hopeBackChecked;

	[SerializeField]
	[Header("【レイアウト出し分け】")]
	GameObject lineRnakingLayout;

	[SerializeField]
	GameObject bpLayout;

	public GameObject resultButtons;

	public GameObject enemyButtons;
	
	public GameObject hopeBackButtons;

	[Header("【レイアウト出し分け・究極召喚バトルルール表示】")]
	public GameObject elmRule;
	public UILabel ruleLabel;
	public GameObject ruleTitle;

	[Header("【レイアウト移動・究極召喚バトルルール表示】")]
	public GameObject buttonTopLine;
	public GameObject bg;


	public void InitWithSchedule(GuildBattleSchedule guildBattleSchedule,SCHEDULE_DAY scheduleDay)
	{
		this.guildBattleSchedule = guildBattleSchedule;

		this.scheduleDay = scheduleDay;

		Init(TYPE.Schedule);
	}

	public void InitWithMatch(GuildBattle guildBattle)
	{
		this.guildBattle = guildBattle;
		
		Init(TYPE.Match);
	}

	public void InitWithHistory(GuildBattleHistory guildBattleHistory)
	{
		this.guildBattleHistory = guildBattleHistory;
		
		Init(TYPE.History);
	}

	// 初期化
	void Init(TYPE type)
	{
		// Ranking is shared by schedule and match modes, while every other layout group belongs to
		// a single mode.
		lineRnakingLayout.SetActive(type == TYPE.Schedule || type == TYPE.Match);

		bpLayout.SetActive(type == TYPE.History);

		resultButtons.SetActive(type == TYPE.History);

		enemyButtons.SetActive(type == TYPE.Match);

		hopeBackButtons.SetActive(type == TYPE.Schedule);

		//スケジュール
		if ( type == TYPE.Schedule)
		{
			// The date comes from the current time plus one day for Tomorrow. The start time
			// itself comes from the schedule.
			System.DateTime dt = scheduleDay == SCHEDULE_DAY.Today ? Times.Now : Times.Now.AddDays(1.0f);
			
			titleLabel.text = string.Format("{0}  {1}  {2}",dt.ToString("M/d"),guildBattleSchedule.Label , guildBattleSchedule.StartAt.ToString("H:mm"));
			
			// 未定状態にあるならば
			enemyNameLabel.text = ("未定");
			
			iconSprite.spriteName = "label_enemy_decide";
			
			// The decision time is the start time minus GuildBattlePreSeconds, e.g. a 20:00 start
			// with 1800 seconds shows 19:30.
			decideTimeLabel.text = guildBattleSchedule.StartAt.AddSeconds(-GlobalSetting.instance.GuildBattlePreSeconds).ToString("H:mm");

			// 後枠希望を更新
			UpdateHopeBackViews();
		}

		//対戦状態
		if ( type == TYPE.Match )
		{
			titleLabel.text = string.Format("{0}  {1}  {2}",guildBattle.StartAt.ToString("M/d"),string.Empty , guildBattle.StartAt.ToString("H:mm"));

			GuildUser guildUser = User.Me.GuildUser;
			
			bool isFront = guildBattle.IsFront(guildUser);

			frontLabel.gameObject.SetActive(isFront);
			
			backLabel.gameObject.SetActive(!isFront);
			
			// One is added to the NoInLine value before display, so 0 shows "1位で参加予定".
			rankingLabel.text = string.Format("{0}位で参加予定",guildBattle.NoInLine(guildUser) + 1);
			
			iconSprite.spriteName = "label_soon_battle";
			
			// While the battle is totaling, the ranking group is hidden after this and the
			// totaling icon replaces the soon-battle icon.
			enemyNameLabel.text = guildBattle.Enemy.AsMatch().Guild.Label;

			// 集計中だったら順位を消す
			if (guildBattle.IsTotaling())
			{
				// 集計中のアイコン変更
				iconSprite.spriteName = "label_totaling";
				// 集計中の時は順位表示を消す
				lineRnakingLayout.SetActive(false);
			}
		}

		//戦績状態
		if ( type == TYPE.History )
		{
			titleLabel.text = string.Format("{0}  {1}  {2}",guildBattleHistory.StartAt.ToString("M/d"),guildBattleHistory.Label , guildBattleHistory.StartAt.ToString("H:mm"));
			
			//バトルポイント
			myBpLabel.text = guildBattleHistory.BattleP.ToString();
			enemyBpLabel.text = guildBattleHistory.EnemyBattleP.ToString();

			enemyNameLabel.text = guildBattleHistory.EnemyGuild.Label;

			//結果表示
			if ( guildBattleHistory.IsWin)
			{
				iconSprite.spriteName = "badge_win";
			}
			else if (guildBattleHistory.IsLose)
			{
				iconSprite.spriteName = "badge_lose";
			}
			else
			{
				// Draw is the fallback for any history that is neither a win nor a loss.
				iconSprite.spriteName = "badge_draw";
			}
		}
	}

	// 後枠希望状態を取得
	bool IsHopeBack()
	{
		// 今日か明日かで分岐
		switch(scheduleDay)
		{
		// Six getters cover today and tomorrow for each of the three battles. A schedule flagged
		// as none of them breaks out of the switch and returns false.
		case SCHEDULE_DAY.Today :
			if(guildBattleSchedule.IsFirstBattle)
			{
				return User.Me.GuildUser.IsWantBackToday1();
			}
			else if (guildBattleSchedule.IsSecondBattle)
			{
				return User.Me.GuildUser.IsWantBackToday2();
			}
			else if (guildBattleSchedule.IsThirdBattle)
			{
				return User.Me.GuildUser.IsWantBackToday3();
			}
			break;
		case SCHEDULE_DAY.Tomorrow:
			if (guildBattleSchedule.IsFirstBattle)
			{
				return User.Me.GuildUser.IsWantBackTomorrow1();
			}
			else if (guildBattleSchedule.IsSecondBattle)
			{
				return User.Me.GuildUser.IsWantBackTomorrow2();
			}
			else if (guildBattleSchedule.IsThirdBattle)
			{
				return User.Me.GuildUser.IsWantBackTomorrow3();
			}
			break;
		}
		
		return false;
	}

	/// <summary>
	/// 【参加予定順位】に表示する順位を取得する
	/// </summary>
	void UpdateHopeBackViews()
	{
		// The checkbox shows the wish flags stored on User.Me.GuildUser, not a locally kept
		// toggle.
		hopeBackChecked.SetActive(IsHopeBack());

		// The expected rank is looked up by the schedule's BattleNum for the chosen day, and it
		// decides front or back and the rank text.
		GuildBattleRank after = (scheduleDay == SCHEDULE_DAY.Today) ?
			User.Me.GuildUser.ExpectRankToday(guildBattleSchedule.BattleNum) :
			User.Me.GuildUser.ExpectRankTomorrow(guildBattleSchedule.BattleNum);
		frontLabel.gameObject.SetActive(after.IsFront());
		backLabel.gameObject.SetActive(after.IsBack());
		rankingLabel.text = string.Format("{0}位で参加予定", after.Rank());
	}

	// 戦績表示
	public void OnClickResult()
	{
		Hashtable param = new Hashtable();
		param["GuildBattleHistory"] = guildBattleHistory;
		// The popup reads its history from the "GuildBattleHistory" key.
		PopupManager.Instance.CreatePopup("Prefab/GuildBattlePrepare/BattleResultDetailPopup",param);
	}

	// 対戦相手表示
	public void OnClickEnemy()
	{
		Hashtable param = new Hashtable();
		param.Add("guild_id", guildBattle.Enemy.AsMatch().Guild.Id);
		PageManager.Instance.Go ("Prefab/Page/GuildPage", PageManager.ANIME.Black,param);
	}
	
	// 後枠希望切替
	public void OnClickHomeBack()
	{
		// 0 means today and 1 means tomorrow. The requested state is the opposite of what the
		// checkbox shows now.
		var day = scheduleDay == SCHEDULE_DAY.Today ? 0 : 1;
		var onoff = !hopeBackChecked.activeSelf;
		int battleNum = 0;

		// If the schedule matches none of the three flags, battleNum stays 0 and is sent as is.
		if (guildBattleSchedule.IsFirstBattle) battleNum = 1;
		else if (guildBattleSchedule.IsSecondBattle) battleNum = 2;
		else if (guildBattleSchedule.IsThirdBattle) battleNum = 3;

		MyGuildsApi.RegisterDailyWantBack(day, onoff, battleNum, (data) => {
			// The view is redrawn only in the response callback, so the checkbox changes after the
			// server answers, not on the tap.
			UpdateHopeBackViews();
			return null;
		});
	}
}
