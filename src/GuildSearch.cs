/*
 * Models guild search results, one row per listed guild with its level, member count, appeal text,
 * mood ids, approval settings and flags, all kept in one static Models collection. Creator returns
 * a delegate that reads a record column by column into a new instance by matching column codes
 * against hash codes of the expected names. The collection built at load time can later be
 * replaced wholesale by Reload, and the static query helpers read whichever collection is current.
 * The NeededLevel, FirstMood, SecondMood and Guild properties turn stored ids into objects by
 * querying those types' collections on each read unless a value was set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ギルド検索結果
/// </summary>
public class GuildSearch : IModel
{
	/// <summary>
	/// Backing field for NeededLevel; it stays null unless the protected setter fills it.
	/// </summary>
	private NeededLevel _NeededLevel;
	/// <summary>
	/// Key selector for the needed level id, null when the record held no value.
	/// </summary>
	public static Func<GuildSearch, int?> _ByNeededLevelId = a => a.NeededLevelId;
	private Mood _FirstMood;
	public static Func<GuildSearch, int?> _ByFirstMoodId = a => a.FirstMoodId;
	private Mood _SecondMood;
	public static Func<GuildSearch, int?> _BySecondMoodId = a => a.SecondMoodId;
	private Guild _Guild;
	public static Func<GuildSearch, int?> _ByGuildId = a => a.GuildId;

	/// <summary>
	/// ID
	/// </summary>
	public int Id { get; protected set; }

	/// <summary>
	/// ルーキー歓迎設定
	/// </summary>
	public bool Rookie { get; protected set; }

	/// <summary>
	/// 平均レベル
	/// </summary>
	public int AvgLevel { get; protected set; }

	/// <summary>
	/// 現在の人数
	/// </summary>
	public int UsersCount { get; protected set; }

	/// <summary>
	/// アピール
	/// </summary>
	public string Appeal { get; protected set; }

	/// <summary>
	/// ギルドランク
	/// </summary>
	public int GradeId { get; protected set; }

	/// <summary>
	/// 必要レベル
	/// </summary>
	public int? NeededLevelId { get; protected set; }

	/// <summary>
	/// 第1ギルドムード
	/// </summary>
	public int? FirstMoodId { get; protected set; }

	/// <summary>
	/// 第2ギルドムード
	/// </summary>
	public int? SecondMoodId { get; protected set; }

	/// <summary>
	/// 参加自動承認
	/// </summary>
	public bool? AutoApproval { get; protected set; }

	/// <summary>
	/// ギルドID
	/// </summary>
	public int GuildId { get; protected set; }

	/// <summary>
	/// 満員
	/// </summary>
	public bool Full { get; protected set; }

	/// <summary>
	/// 公開・非公開
	/// </summary>
	public bool Hide { get; protected set; }


	/// <summary>
	/// NeededLevel
	/// </summary>
	public NeededLevel NeededLevel
	{
		// Falls back to a lookup in NeededLevel.Models on every read while the backing field is
		// null; the result is never cached.
		get { return this._NeededLevel ?? global::NeededLevel.Models.Find(this.NeededLevelId); }
		protected set { this._NeededLevel = value; }
	}

	/// <summary>
	/// FirstMood
	/// </summary>
	public Mood FirstMood
	{
		get { return this._FirstMood ?? global::Mood.Models.Find(this.FirstMoodId); }
		protected set { this._FirstMood = value; }
	}

	/// <summary>
	/// SecondMood
	/// </summary>
	public Mood SecondMood
	{
		// FirstMood and SecondMood both look up Mood.Models, so two equal mood ids resolve to the
		// same lookup.
		get { return this._SecondMood ?? global::Mood.Models.Find(this.SecondMoodId); }
		protected set { this._SecondMood = value; }
	}

	/// <summary>
	/// Guild
	/// </summary>
	public Guild Guild
	{
		// GuildId is not nullable, so a record without guild_id leads to Find(0) here.
		get { return this._Guild ?? global::Guild.Models.Find(this.GuildId); }
		protected set { this._Guild = value; }
	}

	/// <summary>
	/// Where
	/// </summary>
	public static IEnumerable<GuildSearch> Where(Func<GuildSearch, bool> func)
	{
		return GuildSearch.Models.Where(func);
	}

	/// <summary>
	/// Find
	/// </summary>
	public static GuildSearch Find(int? id)
	{
		return GuildSearch.Models.Find(id);
	}

	/// <summary>
	/// First
	/// </summary>
	public static GuildSearch First()
	{
		return GuildSearch.Models.FirstOrDefault();
	}

	/// <summary>
	/// Last
	/// </summary>
	public static GuildSearch Last()
	{
		return GuildSearch.Models.LastOrDefault();
	}

	/// <summary>
	/// The first collection comes from a one-row table holding only the text "id" and the delegate
	/// from Creator.
	/// </summary>
	static Models<GuildSearch> _models = new Models<GuildSearch>(new object[,] {
		{ "id" }
	}, Creator());

	/// <summary>
	/// Models
	/// </summary>
	public static Models<GuildSearch> Models { get { return _models; } }

	/// <summary>
	/// Reload
	/// </summary>
	public static void Reload(object[,] data)
	{
		// Swaps in a new collection built from the given table and a fresh delegate; earlier
		// references keep the previous rows.
		_models = new Models<GuildSearch>(data, Creator());
	}

	/// <summary>
	/// Creator
	/// </summary>
	public static Models<GuildSearch>.Creator Creator()
	{
		// These hash codes are computed once per Creator call and then captured by the returned
		// delegate.
		int id = "id".GetHashCode();
		int rookie = "rookie".GetHashCode();
		int avg_level = "avg_level".GetHashCode();
		int users_count = "users_count".GetHashCode();
		int appeal = "appeal".GetHashCode();
		int grade_id = "grade_id".GetHashCode();
		int needed_level_id = "needed_level_id".GetHashCode();
		int first_mood_id = "first_mood_id".GetHashCode();
		int second_mood_id = "second_mood_id".GetHashCode();
		int auto_approval = "auto_approval".GetHashCode();
		int guild_id = "guild_id".GetHashCode();
		int full = "full".GetHashCode();
		int hide = "hide".GetHashCode();

		return (int[] columns, object[] record) => {
			var m = new GuildSearch();

			// columns and record are read by the same index; a duplicated column code lets the
			// later cell win, and unknown codes are ignored.
			for (int i = 0; i < columns.Length; i++) {
				int column = columns[i];
				if (column == id) {
					if (record[i] != null) {
						m.Id = Convert.ToInt32(record[i]);
					}
				}
				else if (column == rookie) {
					if (record[i] != null) {
						// Convert.ToBoolean treats any nonzero number as true and accepts "True"
						// or "False" text in any letter case, and other text throws.
						m.Rookie = Convert.ToBoolean(record[i]);
					}
				}
				else if (column == avg_level) {
					if (record[i] != null) {
						m.AvgLevel = Convert.ToInt32(record[i]);
					}
				}
				else if (column == users_count) {
					if (record[i] != null) {
						m.UsersCount = Convert.ToInt32(record[i]);
					}
				}
				else if (column == appeal) {
					if (record[i] != null) {
						// A null cell is skipped, so Appeal stays null rather than becoming empty
						// text.
						m.Appeal = Convert.ToString(record[i]);
					}
				}
				else if (column == grade_id) {
					if (record[i] != null) {
						m.GradeId = Convert.ToInt32(record[i]);
					}
				}
				else if (column == needed_level_id) {
					if (record[i] != null) {
						m.NeededLevelId = Convert.ToInt32(record[i]);
					}
				}
				else if (column == first_mood_id) {
					if (record[i] != null) {
						m.FirstMoodId = Convert.ToInt32(record[i]);
					}
				}
				else if (column == second_mood_id) {
					if (record[i] != null) {
						m.SecondMoodId = Convert.ToInt32(record[i]);
					}
				}
				else if (column == auto_approval) {
					if (record[i] != null) {
						// AutoApproval is the only nullable flag, so a missing value stays null,
						// while Rookie, Full and Hide default to false.
						m.AutoApproval = Convert.ToBoolean(record[i]);
					}
				}
				else if (column == guild_id) {
					if (record[i] != null) {
						m.GuildId = Convert.ToInt32(record[i]);
					}
				}
				else if (column == full) {
					if (record[i] != null) {
						m.Full = Convert.ToBoolean(record[i]);
					}
				}
				else if (column == hide) {
					if (record[i] != null) {
						m.Hide = Convert.ToBoolean(record[i]);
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
		if (base.Equals(obj)) return true;
		// Equality needs either the same reference or the exact same runtime type with the same
		// Id.
		return obj != null && obj.GetType() == this.GetType() && ((GuildSearch)obj).Id == this.Id;
	}

	/// <summary>
	/// GetHashCode
	/// </summary>
	public override int GetHashCode()
	{
		// Uses the Id value directly, so Id 7 gives the type hash times 7 and Id 0 always gives 0.
		return this.GetType().GetHashCode() * this.Id.GetHashCode();
	}

	/// <summary>
	/// ToString
	/// </summary>
	public override string ToString()
	{
		// A null Appeal, NeededLevelId, mood id or AutoApproval prints as empty text after its
		// name.
		return string.Format("[GuildSearch: Id={0}, Rookie={1}, AvgLevel={2}, UsersCount={3}, Appeal={4}, GradeId={5}, NeededLevelId={6}, FirstMoodId={7}, SecondMoodId={8}, AutoApproval={9}, GuildId={10}, Full={11}, Hide={12}]", Id, Rookie, AvgLevel, UsersCount, Appeal, GradeId, NeededLevelId, FirstMoodId, SecondMoodId, AutoApproval, GuildId, Full, Hide);
	}
}
