/*
 * On each AlwaysUpdate, redraws a minutes:seconds countdown to the guild battle's EndAt and hides
 * both labels once the current time has passed it.
 */
using System;
using UnityEngine;

public class HeaderCtrlForGuildBattleEventKing : GuildBattleCtrlBase
{
	[SerializeField] private SpriteLabel TimeMinutes;
	[SerializeField] private SpriteLabel TimeSeconds;

	public override void AlwaysUpdate()
	{
		timeUpdate ();
	}

	private void timeUpdate()
	{
		DateTime? KingResultEndAt = GuildDataManager.Instance.GuildBattle.EndAt;		// 結果表示終了時刻
		DateTime Now = Times.Now;

		// If EndAt is null, the else branch runs and the null difference falls back to a zero
		// TimeSpan, which displays 00:00.
		if(KingResultEndAt.HasValue && Now > KingResultEndAt.Value) {
			TimeMinutes.gameObject.SetActive (false);
			TimeSeconds.gameObject.SetActive (false);
		} else {
			TimeMinutes.gameObject.SetActive (true);
			TimeSeconds.gameObject.SetActive (true);

			// Total minutes are shown, so hours fold into minutes; 1h05m12s left displays
			// 65:12.
			int Minutes = (int)(KingResultEndAt - Now).GetValueOrDefault ().TotalMinutes;
			// Only the seconds component is used here, because the minutes label already includes
			// whole hours.
			int Seconds = (KingResultEndAt - Now).GetValueOrDefault ().Seconds;

			 this.TimeMinutes.text = string.Format ("{0:00}:", Mathf.Abs (Minutes));
			 this.TimeSeconds.text = string.Format ("{0:00}", Mathf.Abs (Seconds));
		}
	}
}
