/*
 * Models per-guild battle statistics, holding the battle term dates, win, loss, draw and
 * attendance counts in total, current and weekly forms, plus best BP gained and damage. All rows
 * sit in one static Models collection built from a table and the delegate that Creator returns,
 * and Reload replaces it as a whole. The delegate fills each instance by matching column codes
 * against hash codes of the expected names, converting dates through Data.ToDateTime and the other
 * cells through Convert.ToInt32. The Guild property resolves GuildId through the guild collection
 * when read, unless a guild was set directly.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ギルド集計情報(ギルドの Summary になったりギルドランキングの Summary になったり)
/// </summary>
public class GuildSummary : IModel
{
	/// <summary>
	/// Backing field for Guild; only the protected setter fills it.
	/// </summary>
	private Guild _Guild;
	/// <summary>
	/// Key selector that exposes GuildId as a nullable int, even though the property itself is
	/// never null.
	/// </summary>
	public static Func<GuildSummary, int?> _ByGuildId = a => a.GuildId;

	/// <summary>
	/// 集計期間 (from)
	/// </summary>
	public DateTime BattleTermFrom { get; protected set; }

	/// <summary>
	/// 集計期間 (to)
	/// </summary>
	public DateTime BattleTermTo { get; protected set; }

	/// <summary>
	/// ID
	/// </summary>
	public int Id { get; protected set; }

	/// <summary>
	/// 勝利数
	/// </summary>
	public int WinsCount { get; protected set; }

	/// <summary>
	/// 敗北数
	/// </summary>
	public int LosesCount { get; protected set; }

	/// <summary>
	/// 引き分け数
	/// </summary>
	public int DrawsCount { get; protected set; }

	/// <summary>
	/// 現在の勝数
	/// </summary>
	public int CurrentWinsCount { get; protected set; }

	/// <summary>
	/// 現在の負数
	/// </summary>
	public int CurrentLosesCount { get; protected set; }

	/// <summary>
	/// 現在の分数
	/// </summary>
	public int CurrentDrawsCount { get; protected set; }

	/// <summary>
	/// 週間勝利数
	/// </summary>
	public int WeeklyWinsCount { get; protected set; }

	/// <summary>
	/// 週間敗北数
	/// </summary>
	public int WeeklyLosesCount { get; protected set; }

	/// <summary>
	/// 週間引き分け数
	/// </summary>
	public int WeeklyDrawsCount { get; protected set; }

	/// <summary>
	/// 最大獲得BP数
	/// </summary>
	public int MaxGainedBp { get; protected set; }

	/// <summary>
	/// 最大与ダメージ数
	/// </summary>
	public int MaxDamage { get; protected set; }

	/// <summary>
	/// ギルドID
	/// </summary>
	public int GuildId { get; protected set; }

	/// <summary>
	/// 参加回数
	/// </summary>
	public int AttendCount { get; protected set; }

	/// <summary>
	/// 現在の参加回数
	/// </summary>
	public int CurrentAttendCount { get; protected set; }

	/// <summary>
	/// 週間参加回数
	/// </summary>
	public int WeeklyAttendCount { get; protected set; }


	/// <summary>
	/// Guild
	/// </summary>
	public Guild Guild
	{
		// With an empty backing field, every read runs Guild.Models.Find again; a record without
		// guild_id looks up id 0.
		get { return this._Guild ?? global::Guild.Models.Find(this.GuildId); }
		protected set { this._Guild = value; }
	}

	/// <summary>
	/// Where
	/// </summary>
	public static IEnumerable<GuildSummary> Where(Func<GuildSummary, bool> func)
	{
		// Filters the collection that is current when called.
		return GuildSummary.Models.Where(func);
	}

	/// <summary>
	/// Find
	/// </summary>
	public static GuildSummary Find(int? id)
	{
		return GuildSummary.Models.Find(id);
	}

	/// <summary>
	/// First
	/// </summary>
	public static GuildSummary First()
	{
		return GuildSummary.Models.FirstOrDefault();
	}

	/// <summary>
	/// Last
	/// </summary>
	public static GuildSummary Last()
	{
		return GuildSummary.Models.LastOrDefault();
	}

	/// <summary>
	/// The first collection is built from a one-row table whose only cell is "id", together with
	/// the delegate from Creator.
	/// </summary>
	static Models<GuildSummary> _models = new Models<GuildSummary>(new object[,] {
		{ "id" }
	}, Creator());

	/// <summary>
	/// Models
	/// </summary>
	public static Models<GuildSummary> Models { get { return _models; } }

	/// <summary>
	/// Reload
	/// </summary>
	public static void Reload(object[,] data)
	{
		// Builds a new collection with a fresh delegate and replaces the old reference, which
		// stays intact for any code still holding it.
		_models = new Models<GuildSummary>(data, Creator());
	}

	/// <summary>
	/// Creator
	/// </summary>
	public static Models<GuildSummary>.Creator Creator()
	{
		// Hash codes for the eighteen recognized names, captured by the returned delegate.
		int battle_term_from = "battle_term_from".GetHashCode();
		int battle_term_to = "battle_term_to".GetHashCode();
		int id = "id".GetHashCode();
		int wins_count = "wins_count".GetHashCode();
		int loses_count = "loses_count".GetHashCode();
		int draws_count = "draws_count".GetHashCode();
		int current_wins_count = "current_wins_count".GetHashCode();
		int current_loses_count = "current_loses_count".GetHashCode();
		int current_draws_count = "current_draws_count".GetHashCode();
		int weekly_wins_count = "weekly_wins_count".GetHashCode();
		int weekly_loses_count = "weekly_loses_count".GetHashCode();
		int weekly_draws_count = "weekly_draws_count".GetHashCode();
		int max_gained_bp = "max_gained_bp".GetHashCode();
		int max_damage = "max_damage".GetHashCode();
		int guild_id = "guild_id".GetHashCode();
		int attend_count = "attend_count".GetHashCode();
		int current_attend_count = "current_attend_count".GetHashCode();
		int weekly_attend_count = "weekly_attend_count".GetHashCode();

		// Cells are read by the same index as their column codes; a column code that appears twice
		// keeps the later cell.
		return (int[] columns, object[] record) => {
			var m = new GuildSummary();

			for (int i = 0; i < columns.Length; i++) {
				int column = columns[i];
				if (column == battle_term_from) {
					if (record[i] != null) {
						// Dates go through Data.ToDateTime, and a null cell leaves
						// DateTime.MinValue, the default for DateTime.
						m.BattleTermFrom = Data.ToDateTime(record[i]);
					}
				}
				else if (column == battle_term_to) {
					if (record[i] != null) {
						m.BattleTermTo = Data.ToDateTime(record[i]);
					}
				}
				else if (column == id) {
					if (record[i] != null) {
						// Every numeric field is a plain int, so a missing or null cell reads as 0
						// rather than as no value.
						m.Id = Convert.ToInt32(record[i]);
					}
				}
				else if (column == wins_count) {
					if (record[i] != null) {
						m.WinsCount = Convert.ToInt32(record[i]);
					}
				}
				else if (column == loses_count) {
					if (record[i] != null) {
						m.LosesCount = Convert.ToInt32(record[i]);
					}
				}
				else if (column == draws_count) {
					if (record[i] != null) {
						m.DrawsCount = Convert.ToInt32(record[i]);
					}
				}
				else if (column == current_wins_count) {
					if (record[i] != null) {
						// Current and weekly counts are read as separate columns; nothing here
						// derives one from another or from the totals.
						m.CurrentWinsCount = Convert.ToInt32(record[i]);
					}
				}
				else if (column == current_loses_count) {
					if (record[i] != null) {
						m.CurrentLosesCount = Convert.ToInt32(record[i]);
					}
				}
				else if (column == current_draws_count) {
					if (record[i] != null) {
						m.CurrentDrawsCount = Convert.ToInt32(record[i]);
					}
				}
				else if (column == weekly_wins_count) {
					if (record[i] != null) {
						m.WeeklyWinsCount = Convert.ToInt32(record[i]);
					}
				}
				else if (column == weekly_loses_count) {
					if (record[i] != null) {
						m.WeeklyLosesCount = Convert.ToInt32(record[i]);
					}
				}
				else if (column == weekly_draws_count) {
					if (record[i] != null) {
						m.WeeklyDrawsCount = Convert.ToInt32(record[i]);
					}
				}
				else if (column == max_gained_bp) {
					if (record[i] != null) {
						m.MaxGainedBp = Convert.ToInt32(record[i]);
					}
				}
				else if (column == max_damage) {
					if (record[i] != null) {
						m.MaxDamage = Convert.ToInt32(record[i]);
					}
				}
				else if (column == guild_id) {
					if (record[i] != null) {
						// GuildId here also feeds the Guild lookup and the _ByGuildId selector.
						m.GuildId = Convert.ToInt32(record[i]);
					}
				}
				else if (column == attend_count) {
					if (record[i] != null) {
						m.AttendCount = Convert.ToInt32(record[i]);
					}
				}
				else if (column == current_attend_count) {
					if (record[i] != null) {
						m.CurrentAttendCount = Convert.ToInt32(record[i]);
					}
				}
				else if (column == weekly_attend_count) {
					if (record[i] != null) {
						// Convert.ToInt32 throws on text it cannot parse as a number, which stops
						// the whole record.
						m.WeeklyAttendCount = Convert.ToInt32(record[i]);
					}
				}
			}

			return m;
		};
	}

	/// <summary>
	/// Equals
	/// </summary>
	public override bool Equals(object obj)
	{
		// Equality matches the exact runtime type and Id; the statistics and dates are never
		// compared.
		if (base.Equals(obj)) return true;
		return obj != null && obj.GetType() == this.GetType() && ((GuildSummary)obj).Id == this.Id;
	}

	/// <summary>
	/// GetHashCode
	/// </summary>
	public override int GetHashCode()
	{
		// Id 12 gives the type hash times 12, and Id 0 always gives 0.
		return this.GetType().GetHashCode() * this.Id.GetHashCode();
	}

	/// <summary>
	/// ToString
	/// </summary>
	public override string ToString()
	{
		// DateTime values print with the current culture's default format.
		return string.Format("[GuildSummary: BattleTermFrom={0}, BattleTermTo={1}, Id={2}, WinsCount={3}, LosesCount={4}, DrawsCount={5}, CurrentWinsCount={6}, CurrentLosesCount={7}, CurrentDrawsCount={8}, WeeklyWinsCount={9}, WeeklyLosesCount={10}, WeeklyDrawsCount={11}, MaxGainedBp={12}, MaxDamage={13}, GuildId={14}, AttendCount={15}, CurrentAttendCount={16}, WeeklyAttendCount={17}]", BattleTermFrom, BattleTermTo, Id, WinsCount, LosesCount, DrawsCount, CurrentWinsCount, CurrentLosesCount, CurrentDrawsCount, WeeklyWinsCount, WeeklyLosesCount, WeeklyDrawsCount, MaxGainedBp, MaxDamage, GuildId, AttendCount, CurrentAttendCount, WeeklyAttendCount);
	}
}
