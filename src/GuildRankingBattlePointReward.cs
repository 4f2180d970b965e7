using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// ギルド決戦報酬用モデル
/// </summary>
public partial class GuildRankingBattlePointReward : IModel
{

	//- table columns -----------------------

	/// <summary> id </summary>
	public int Id { get; protected set; }
	/// <summary> ポイント </summary>
	public int Point { get; protected set; }
	/// <summary> アイテムID </summary>
	public int? ItemId { get; protected set; }
	/// <summary> 称号ID </summary>
	public int? TitleId { get; protected set; }
	/// <summary> トロフィーID </summary>
	public int? TrophyId { get; protected set; }
	/// <summary> 役職ID </summary>
	public int? PositionId { get; protected set; }
	/// <summary> アイテム数 </summary>
	public int? Amount { get; protected set; }

	//- foreign keys ------------------------

	private Title _Title;
	/// <summary> 称号 </summary>
	public Title Title {
		// The cached field wins; otherwise the title is found by TitleId, which may be null when
		// this reward grants no title.
		get { return _Title ?? global::Title.Models.Find(TitleId); }
		protected set { _Title = value; }
	}

	/// <summary>
	/// ItemId has no matching navigation property here, only the raw id.
	/// </summary>
	private Trophy _Trophy;
	/// <summary> トロフィー </summary>
	public Trophy Trophy {
		// The cached field wins; otherwise the trophy is found by TrophyId, which may be null when
		// this reward grants no trophy.
		get { return _Trophy ?? global::Trophy.Models.Find(TrophyId); }
		protected set { _Trophy = value; }
	}

	private Position _Position;
	/// <summary> 役職 </summary>
	public Position Position {
		// The cached field wins; otherwise the position is found by PositionId, which may be null
		// when this reward grants no position.
		get { return _Position ?? global::Position.Models.Find(PositionId); }
		protected set { _Position = value; }
	}

#region === Class features ===

	/// <summary> TitleId を取り出すキー選択関数 </summary>
	public static Func<GuildRankingBattlePointReward, int?> _ByTitleId = a => a.TitleId;
	/// <summary> TrophyId を取り出すキー選択関数 </summary>
	public static Func<GuildRankingBattlePointReward, int?> _ByTrophyId = a => a.TrophyId;
	/// <summary> PositionId を取り出すキー選択関数 </summary>
	public static Func<GuildRankingBattlePointReward, int?> _ByPositionId = a => a.PositionId;

	/// <summary> Models that responds to this model </summary>
	private static Models<GuildRankingBattlePointReward> _models = new Models<GuildRankingBattlePointReward>(new object[,]{ { "id" } }, Creator());

	/// <summary>
	/// 条件を満たすレコードを返す
	/// </summary>
	/// <returns>条件を満たすレコード</returns>
	/// <param name="func">条件を記述したメソッド</param>
	public static IEnumerable<GuildRankingBattlePointReward> Where(Func<GuildRankingBattlePointReward, bool> func)
	{
		return GuildRankingBattlePointReward.Models.Where(func);
	}

	/// <summary>
	/// id からレコードを返す
	/// </summary> 
	/// <returns>見つからない場合はnull</returns>
	/// <param name="id">Id.</param>
	public static GuildRankingBattlePointReward Find(int? id)
	{
		return GuildRankingBattlePointReward.Models.Find(id);
	}

	/// <summary>
	/// First record
	/// </summary>
	/// <returns>The first record.</returns>
	public static GuildRankingBattlePointReward First()
	{
		return GuildRankingBattlePointReward.Models.FirstOrDefault();
	}

	/// <summary>
	/// Last record
	/// </summary>
	/// <returns>The last record.</returns>
	public static GuildRankingBattlePointReward Last()
	{
		return GuildRankingBattlePointReward.Models.LastOrDefault();
	}

	/// <summary>
	/// データベースにあるモデルを全て返す
	/// </summary>
	/// <value>The models.</value>
	public static Models<GuildRankingBattlePointReward> Models
	{
		get { return _models; }
	}

	/// <summary>
	/// Reload the specified models.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void Reload(object[,] data)
	{
		// Swaps the whole collection; earlier references keep the old records.
		_models = new Models<GuildRankingBattlePointReward>(data, Creator());
	}

	//------------------------------------
	/// <summary>
	/// 必要な列名がすべて揃ったときに呼ばれるモデル生成 Func を返す
	/// </summary>
	/// <returns>The creator function.</returns>
	public static Models<GuildRankingBattlePointReward>.Creator Creator()
	{
		// Columns are matched by string hash, so incoming keys must be hashed the same way.
		int id = "id".GetHashCode();
		int point = "point".GetHashCode();
		int item_id = "item_id".GetHashCode();
		int title_id = "title_id".GetHashCode();
		int trophy_id = "trophy_id".GetHashCode();
		int position_id = "position_id".GetHashCode();
		int amount = "amount".GetHashCode();
		return new Models<GuildRankingBattlePointReward>.Creator((columns, record) => {
			// 引数を元に、多様なレコードを吸収しつつインスタンス化
			GuildRankingBattlePointReward model = new GuildRankingBattlePointReward();
			// Any column order is accepted and unknown columns are skipped; a null point cell
			// leaves the non-nullable Point at 0, and null id cells leave the reward ids null.
			for (int i = 0; i < columns.Length; ++i) {
				int key = columns[i];
			if (key == id) {
						if (record[i] != null) { model.Id = Convert.ToInt32(record[i]); }
			} else if (key == point) {
						if (record[i] != null) { model.Point = Convert.ToInt32(record[i]); }
			} else if (key == item_id) {
						if (record[i] != null) { model.ItemId = Convert.ToInt32(record[i]); }
			} else if (key == title_id) {
						if (record[i] != null) { model.TitleId = Convert.ToInt32(record[i]); }
			} else if (key == trophy_id) {
						if (record[i] != null) { model.TrophyId = Convert.ToInt32(record[i]); }
			} else if (key == position_id) {
						if (record[i] != null) { model.PositionId = Convert.ToInt32(record[i]); }
			} else if (key == amount) {
						if (record[i] != null) { model.Amount = Convert.ToInt32(record[i]); }
		}
			}
			return model;
		});
	}

#endregion

#region === Instance methods that is overrided) ===

	/// <summary>
	/// Determines whether the specified System.Object is equal to the current GuildRankingBattlePointReward.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override bool Equals(System.Object obj)
	{
		// Same reference, or same exact type with the same Id.
		if (base.Equals(obj)) return true;
		// 同じ型であり、メンバー Id が同じならば true
		return (obj != null && obj.GetType() == this.GetType() && ((GuildRankingBattlePointReward)obj).Id == Id);
	}

	/// <summary>
	/// Serves as a hash function for a <see cref="GuildRankingBattlePointReward"/> object.
	/// </summary>
	/// <returns>A hash code for this instance that is suitable for use in hashing algorithms and data structures such as a hash table.</returns>
	public override int GetHashCode()
	{
		// Records with Id 0 all hash to 0; overflow wraps silently.
		return GetType().GetHashCode() * Id.GetHashCode();

	}

	/// <summary>
	/// Returns a string that represents the current <see cref="GuildRankingBattlePointReward"/>.
	/// </summary>
	/// <returns>A string that represents the current instance.</returns>
	public override string ToString()
	{
		return string.Format("[GuildRankingBattlePointReward: Id={0}, Point={1}, ItemId={2}, TitleId={3}, TrophyId={4}, PositionId={5}, Amount={6}]", Id, Point, ItemId, TitleId, TrophyId, PositionId, Amount);
	}
	
#endregion
}
