/*
 * Fetches the current guild battle and the joined guild's recent battle histories, then lists the
 * match, each schedule slot and each history as rows of one table. BeforeInit stores both results
 * in the param table under two keys that Init casts back, so Init relies on a successful
 * BeforeInit. On an API error it yields false. If the caller asked for it, as OnClickBattle does,
 * it first sends the player to the title scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 血盟バトル準備画面: 決まった対戦、今日と明日のスケジュール（後枠希望）、戦績を並べる。対戦中ならバトル画面へ入れる
/// </summary>
public class GuildBattlePreparePage : GuildBattlePrepareBasePage
{
	const int HISTORY_COUNT = 3;

	[SerializeField] UITable scheduleTable;
	[SerializeField] GameObject listItemBattleScheduleCtrlPrefab;
	[SerializeField] GameObject battleButton;

	GuildBattle guildBattle;

	public override IEnumerator BeforeInit(Hashtable param)
	{
		var init = GuildBattlesApi.Init();
		yield return init.Wait;
		var histories = MyGuildsApi.Histories(1, User.Me.JoinedGuild().Id, HISTORY_COUNT);
		yield return histories.Wait;
		if (ApiCommon.HasError(init.Value) || ApiCommon.HasError(histories.Value))
		{
			if (param.ContainsKey("ParamGoToTitleOnError") && (bool)param["ParamGoToTitleOnError"])
			{
				param["ParamKeyIsRedirect"] = true;
				yield return PageManager.Instance.GoScene("Title", "Prefab/Page/TitlePage", null, PageManager.REFRESH_TYPE.Force, false, true);
			}
			// Yields false instead of true and stops before either result is stored in param.
			yield return false;
			yield break;
		}
		param["ParamKeyBeforeInitValue"] = init.Value;
		param["ParamKeyBeforeInitValue2"] = histories.Value;
		yield return true;
	}

	public override IEnumerator Init(Hashtable param)
	{
		yield return StartCoroutine(base.Init(param));
		var data = (Data)param["ParamKeyBeforeInitValue"];
		// A null guild_battle means no match is listed and the battle button stays hidden.
		guildBattle = data["guild_battle"] == null ? null : data["guild_battle"].As<GuildBattle>();

		if (guildBattle != null)
		{
			AddItem().InitWithMatch(guildBattle);
		}
		// 開始前の回は今日、始まった回は明日の分を出す
		foreach (var schedule in GuildBattleSchedule.Models.ToList().SortBy(s => s.StartAt))
		{
			// Example: a slot starting at 20:00 is shown as Today when seen at 19:00, and as
			// Tomorrow when seen at 21:00.
			var day = schedule.StartAt > Times.Now ? ListItemBattleScheduleCtrl.SCHEDULE_DAY.Today : ListItemBattleScheduleCtrl.SCHEDULE_DAY.Tomorrow;
			AddItem().InitWithSchedule(schedule, day);
		}
		foreach (var history in ((Data)param["ParamKeyBeforeInitValue2"])["histories"].As<Pager<GuildBattleHistory>>().List)
		{
			AddItem().InitWithHistory(history);
		}
		// Lays the rows out once, after all are added, in the order match, slots by start time,
		// histories.
		scheduleTable.Reposition();

		// Shown only while the listed match is in progress.
		battleButton.SetActive(guildBattle != null && guildBattle.IsBattling());
	}

	ListItemBattleScheduleCtrl AddItem()
	{
		return NGUITools.AddChild(scheduleTable.gameObject, listItemBattleScheduleCtrlPrefab).GetComponent<ListItemBattleScheduleCtrl>();
	}

	public void OnClickBattle()
	{
		var param = new Hashtable();
		param["ParamGoToTitleOnError"] = true;
		PageManager.Instance.GoScene("GuildBattle", "Prefab/Page/GuildBattlePage", param, PageManager.REFRESH_TYPE.Force, false, true);
	}

	public void OnClickBattleHistory()
	{
		var param = new Hashtable();
		param["guildId"] = User.Me.JoinedGuild().Id;
		PageManager.Instance.Go("Prefab/Page/GuildBattleHistoryPage", PageManager.ANIME.Black, param);
	}

	public void OnClickHopeBack()
	{
		PageManager.Instance.Go("Prefab/Page/HopeBackPage");
	}
}
