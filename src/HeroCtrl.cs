/*
 * Shows how long until the hero's special can be used, and plays the special whenever
 * GuildDataManager reports that it can.
 */
using System;
using UnityEngine;

public class HeroCtrl : GuildBattleCtrlBase
{
	[SerializeField]
	GameObject TimeBalloon;

	[SerializeField]
	UILabel TimeToEnable;

	public override void Init()
	{
		UpdateRemainTime();
	}

	public override void AlwaysUpdate()
	{
	}

	public override void SyncUpdate()
	{
		UpdateRemainTime();

		if (GuildDataManager.Instance.CanSpecialEffect())
		{
			GetComponent<PopupCtrlForGuildBattleEventKing>().AllPopupClose();
			// The last-invoked time is stored as one past SpecialInvokedAt before the special
			// plays with the last damage and the battle's special.
			GuildDataManager.Instance.UpdateLastSpecialInvokedUnixTime(GuildDataManager.Instance.GuildBattleKing.SpecialInvokedAt.Value.UnixTime() + 1);
			GetComponent<PopupCtrlForGuildBattleEventKing>().InvokeSpecial(false, GuildDataManager.Instance.GuildBattleKing.SpecialLastDamage.Value, Special.Find(GuildDataManager.Instance.GuildBattle.SpecialId));
		}
	}

	/// <summary>
	/// ヒーローの特技が使用可能になるまでの残り時間を更新する
	/// </summary>
	void UpdateRemainTime() 
	{
		var enabledTime = GuildDataManager.Instance.GuildBattleKing.SpecialEnabledAt;
		// With no enabled time, the balloon is hidden.
		if (enabledTime == null) 
		{
			TimeBalloon.SetActive(false);
			return;
		}

		var remainTime = (TimeSpan)(enabledTime - Times.Now);
		// Only positive remaining time is shown, using the minutes and seconds parts, so 90
		// seconds reads "1:30".
		if (remainTime.TotalSeconds > 0)
		{
			string time = string.Format("{0}:{1:00}", remainTime.Minutes, remainTime.Seconds);
			TimeToEnable.text = time;
			TimeBalloon.SetActive(true);
		}
		else 
		{
			TimeBalloon.SetActive(false);
		}
	}
}
