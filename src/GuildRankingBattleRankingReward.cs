/*
 * Holds guild ranking battle reward rows, each linking a rank range to optional item, title,
 * trophy and position ids and an amount, and keeps them in one static Models collection. Creator
 * builds a delegate that fills one instance from one column-coded record, and every collection
 * here is built from a table together with that delegate. Reload swaps the whole collection, and
 * the static Where, Find, First and Last always read whichever collection is current. The Title,
 * Trophy and Position properties resolve their ids against those types' own collections when they
 * are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ギルド対抗戦ランキング報酬
/// </summary>
public class GuildRankingBattleRankingReward : IModel
{
	/// <summary>
	/// Backing field for Title; only the protected setter fills it, and while it stays null the
	/// getter looks the title up again on every read.
	/// </summary>
	private Title _Title;
	/// <summary>
	/// Key selector returning the title id of a row, which is null when the record had no title_id
	/// value.
	/// </summary>
	public static Func<GuildRankingBattleRankingReward, int?> _ByTitleId = a => a.TitleId;
	private Trophy _Trophy;
	public static Func<GuildRankingBattleRankingReward, int?> _ByTrophyId = a => a.TrophyId;
	private Position _Position;
	public static Func<GuildRankingBattleRankingReward, int?> _ByPositionId = a => a.PositionId;

	/// <summary>
	/// ID
	/// </summary>
	public int Id { get; protected set; }

	/// <summary>
	/// 下限
	/// </summary>
	public int RankFrom { get; protected set; }

	/// <summary>
	/// 上限
	/// </summary>
	public int RankTo { get; protected set; }

	/// <summary>
	/// 報酬アイテムID
	/// </summary>
	public int? ItemId { get; protected set; }

	/// <summary>
	/// 称号ID
	/// </summary>
	public int? TitleId { get; protected set; }

	/// <summary>
	/// トロフィーID
	/// </summary>
	public int? TrophyId { get; protected set; }

	/// <summary>
	/// 役職ID
	/// </summary>
	public int? PositionId { get; protected set; }

	/// <summary>
	/// 数量
	/// </summary>
	public int? Amount { get; protected set; }


	/// <summary>
	/// 称号
	/// </summary>
	public Title Title
	{
		// Returns the stored title if one was set, otherwise calls Title.Models.Find with TitleId,
		// which may be null; the found value is not stored.
		get { return this._Title ?? global::Title.Models.Find(this.TitleId); }
		protected set { this._Title = value; }
	}

	/// <summary>
	/// トロフィー
	/// </summary>
	public Trophy Trophy
	{
		get { return this._Trophy ?? global::Trophy.Models.Find(this.TrophyId); }
		protected set { this._Trophy = value; }
	}

	/// <summary>
	/// 役職
	/// </summary>
	public Position Position
	{
		get { return this._Position ?? global::Position.Models.Find(this.PositionId); }
		protected set { this._Position = value; }
	}

	/// <summary>
	/// Where
	/// </summary>
	public static IEnumerable<GuildRankingBattleRankingReward> Where(Func<GuildRankingBattleRankingReward, bool> func)
	{
		// Runs the predicate over the collection current at the time of the call, so rows added by
		// a later Reload are not included.
		return GuildRankingBattleRankingReward.Models.Where(func);
	}

	/// <summary>
	/// Find
	/// </summary>
	public static GuildRankingBattleRankingReward Find(int? id)
	{
		// Delegates the id lookup to the current collection.
		return GuildRankingBattleRankingReward.Models.Find(id);
	}

	/// <summary>
	/// First
	/// </summary>
	public static GuildRankingBattleRankingReward First()
	{
		// Returns null when the collection holds no rows.
		return GuildRankingBattleRankingReward.Models.FirstOrDefault();
	}

	/// <summary>
	/// Last
	/// </summary>
	public static GuildRankingBattleRankingReward Last()
	{
		return GuildRankingBattleRankingReward.Models.LastOrDefault();
	}

	/// <summary>
	/// The first collection is built from a one-row table holding only the text "id", before any
	/// Reload runs.
	/// </summary>
	static Models<GuildRankingBattleRankingReward> _models = new Models<GuildRankingBattleRankingReward>(new object[,] {
		{ "id" }
	}, Creator());

	/// <summary>
	/// Models
	/// </summary>
	public static Models<GuildRankingBattleRankingReward> Models { get { return _models; } }

	/// <summary>
	/// Reload
	/// </summary>
	public static void Reload(object[,] data)
	{
		// Replaces the reference to the whole collection and calls Creator again; any code still
		// holding the old Models keeps the old rows.
		_models = new Models<GuildRankingBattleRankingReward>(data, Creator());
	}

	/// <summary>
	/// Creator
	/// </summary>
	public static Models<GuildRankingBattleRankingReward>.Creator Creator()
	{
		// Each name becomes its string hash code once, so a record column is recognized only when
		// its code equals one of these values.
		int id = "id".GetHashCode();
		int rank_from = "rank_from".GetHashCode();
		int rank_to = "rank_to".GetHashCode();
		int item_id = "item_id".GetHashCode();
		int title_id = "title_id".GetHashCode();
		int trophy_id = "trophy_id".GetHashCode();
		int position_id = "position_id".GetHashCode();
		int amount = "amount".GetHashCode();

		// For each position i, columns[i] names the field and record[i] holds its value, so both
		// arrays are read by the same index. An unknown code is skipped, and if a code appears
		// twice the later value overwrites the earlier one.
		return (int[] columns, object[] record) => {
			var m = new GuildRankingBattleRankingReward();

			for (int i = 0; i < columns.Length; i++) {
				int column = columns[i];
				if (column == id) {
					// A null cell leaves the default, so Id stays 0 and the nullable ids stay
					// null.
					if (record[i] != null) {
						m.Id = Convert.ToInt32(record[i]);
					}
				}
				else if (column == rank_from) {
					if (record[i] != null) {
						m.RankFrom = Convert.ToInt32(record[i]);
					}
				}
				else if (column == rank_to) {
					if (record[i] != null) {
						m.RankTo = Convert.ToInt32(record[i]);
					}
				}
				else if (column == item_id) {
					if (record[i] != null) {
						// Convert.ToInt32 accepts numbers and numeric strings and throws on text
						// it cannot parse; RankFrom and RankTo are copied as given, without being
						// compared.
						m.ItemId = Convert.ToInt32(record[i]);
					}
				}
				else if (column == title_id) {
					if (record[i] != null) {
						m.TitleId = Convert.ToInt32(record[i]);
					}
				}
				else if (column == trophy_id) {
					if (record[i] != null) {
						m.TrophyId = Convert.ToInt32(record[i]);
					}
				}
				else if (column == position_id) {
					if (record[i] != null) {
						m.PositionId = Convert.ToInt32(record[i]);
					}
				}
				else if (column == amount) {
					if (record[i] != null) {
						m.Amount = Convert.ToInt32(record[i]);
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
		// Two distinct objects are equal only when their runtime types match exactly and their Ids
		// match, so a subclass instance never equals a base instance.
		return obj != null && obj.GetType() == this.GetType() && ((GuildRankingBattleRankingReward)obj).Id == this.Id;
	}

	/// <summary>
	/// GetHashCode
	/// </summary>
	public override int GetHashCode()
	{
		// int.GetHashCode returns the value itself, so Id 5 gives the type hash times 5, and every
		// row with Id 0 hashes to 0.
		return this.GetType().GetHashCode() * this.Id.GetHashCode();
	}

	/// <summary>
	/// ToString
	/// </summary>
	public override string ToString()
	{
		// Null nullable values format as empty text, so a row with no title prints "TitleId=,".
		return string.Format("[GuildRankingBattleRankingReward: Id={0}, RankFrom={1}, RankTo={2}, ItemId={3}, TitleId={4}, TrophyId={5}, PositionId={6}, Amount={7}]", Id, RankFrom, RankTo, ItemId, TitleId, TrophyId, PositionId, Amount);
	}
}
