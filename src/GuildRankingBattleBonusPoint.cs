using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// ギルド決戦ボーナスポイント用モデル
/// </summary>
public partial class GuildRankingBattleBonusPoint : IModel
{

	//- table columns -----------------------

	/// <summary> id </summary>
	public int Id { get; protected set; }
	/// <summary> オープン日時 </summary>
	public DateTime? OpenAt { get; protected set; }
	/// <summary> 開始日時 </summary>
	public DateTime? StartAt { get; protected set; }
	/// <summary> 終了日時 </summary>
	public DateTime? EndAt { get; protected set; }
	/// <summary> 終了確定日時 </summary>
	public DateTime? CloseAt { get; protected set; }
	/// <summary> ギルド決戦イベントID </summary>
	public int? GuildRankingBattleId { get; protected set; }
	/// <summary> 開始BP </summary>
	public int? BpFrom { get; protected set; }
	/// <summary> 終了BP </summary>
	public int? BpTo { get; protected set; }
	/// <summary> ボーナスポイント </summary>
	public int? Point { get; protected set; }

	//- foreign keys ------------------------

	private GuildRankingBattle _GuildRankingBattle;
	/// <summary> ギルド決戦イベント </summary>
	public GuildRankingBattle GuildRankingBattle {
		// The cached field wins; otherwise the event is found by GuildRankingBattleId, and a null
		// or unknown id gives whatever Find returns for no match.
		get { return _GuildRankingBattle ?? global::GuildRankingBattle.Models.Find(GuildRankingBattleId); }
		protected set { _GuildRankingBattle = value; }
	}

#region === Class features ===

	/// <summary> GuildRankingBattleId を取り出すキー選択関数 </summary>
	public static Func<GuildRankingBattleBonusPoint, int?> _ByGuildRankingBattleId = a => a.GuildRankingBattleId;

	/// <summary> Models that responds to this model </summary>
	private static Models<GuildRankingBattleBonusPoint> _models = new Models<GuildRankingBattleBonusPoint>(new object[,]{ { "id" } }, Creator());

	/// <summary>
	/// 条件を満たすレコードを返す
	/// </summary>
	/// <returns>条件を満たすレコード</returns>
	/// <param name="func">条件を記述したメソッド</param>
	public static IEnumerable<GuildRankingBattleBonusPoint> Where(Func<GuildRankingBattleBonusPoint, bool> func)
	{
		return GuildRankingBattleBonusPoint.Models.Where(func);
	}

	/// <summary>
	/// id からレコードを返す
	/// </summary> 
	/// <returns>見つからない場合はnull</returns>
	/// <param name="id">Id.</param>
	public static GuildRankingBattleBonusPoint Find(int? id)
	{
		return GuildRankingBattleBonusPoint.Models.Find(id);
	}

	/// <summary>
	/// First record
	/// </summary>
	/// <returns>The first record.</returns>
	public static GuildRankingBattleBonusPoint First()
	{
		return GuildRankingBattleBonusPoint.Models.FirstOrDefault();
	}

	/// <summary>
	/// Last record
	/// </summary>
	/// <returns>The last record.</returns>
	public static GuildRankingBattleBonusPoint Last()
	{
		return GuildRankingBattleBonusPoint.Models.LastOrDefault();
	}

	/// <summary>
	/// データベースにあるモデルを全て返す
	/// </summary>
	/// <value>The models.</value>
	public static Models<GuildRankingBattleBonusPoint> Models
	{
		get { return _models; }
	}

	/// <summary>
	/// Reload the specified models.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void Reload(object[,] data)
	{
		// Swaps the whole collection; earlier references to Models keep the old records.
		_models = new Models<GuildRankingBattleBonusPoint>(data, Creator());
	}

	//------------------------------------
	/// <summary>
	/// 必要な列名がすべて揃ったときに呼ばれるモデル生成 Func を返す
	/// </summary>
	/// <returns>The creator function.</returns>
	public static Models<GuildRankingBattleBonusPoint>.Creator Creator()
	{
		// Columns are matched by string hash, so incoming column keys must use the same hashing.
		int id = "id".GetHashCode();
		int open_at = "open_at".GetHashCode();
		int start_at = "start_at".GetHashCode();
		int end_at = "end_at".GetHashCode();
		int close_at = "close_at".GetHashCode();
		int guild_ranking_battle_id = "guild_ranking_battle_id".GetHashCode();
		int bp_from = "bp_from".GetHashCode();
		int bp_to = "bp_to".GetHashCode();
		int point = "point".GetHashCode();
		return new Models<GuildRankingBattleBonusPoint>.Creator((columns, record) => {
			// 引数を元に、多様なレコードを吸収しつつインスタンス化
			GuildRankingBattleBonusPoint model = new GuildRankingBattleBonusPoint();
			// Column order does not matter and unknown columns are skipped; null cells leave the
			// nullable range and point fields null, which callers must handle.
			for (int i = 0; i < columns.Length; ++i) {
				int key = columns[i];
			if (key == id) {
						if (record[i] != null) { model.Id = Convert.ToInt32(record[i]); }
			} else if (key == open_at) {
						if (record[i] != null) { model.OpenAt = Data.ToDateTime(record[i]); }
			} else if (key == start_at) {
						if (record[i] != null) { model.StartAt = Data.ToDateTime(record[i]); }
			} else if (key == end_at) {
						if (record[i] != null) { model.EndAt = Data.ToDateTime(record[i]); }
			} else if (key == close_at) {
						if (record[i] != null) { model.CloseAt = Data.ToDateTime(record[i]); }
			} else if (key == guild_ranking_battle_id) {
						if (record[i] != null) { model.GuildRankingBattleId = Convert.ToInt32(record[i]); }
			} else if (key == bp_from) {
						if (record[i] != null) { model.BpFrom = Convert.ToInt32(record[i]); }
			} else if (key == bp_to) {
						if (record[i] != null) { model.BpTo = Convert.ToInt32(record[i]); }
			} else if (key == point) {
						if (record[i] != null) { model.Point = Convert.ToInt32(record[i]); }
		}
			}
			return model;
		});
	}

#endregion

#region === Instance methods that is overrided) ===

	/// <summary>
	/// Determines whether the specified System.Object is equal to the current GuildRankingBattleBonusPoint.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override bool Equals(System.Object obj)
	{
		// Equal when it is the same reference, or the same exact type with the same Id.
		if (base.Equals(obj)) return true;
		// 同じ型であり、メンバー Id が同じならば true
		return (obj != null && obj.GetType() == this.GetType() && ((GuildRankingBattleBonusPoint)obj).Id == Id);
	}

	/// <summary>
	/// Serves as a hash function for a <see cref="GuildRankingBattleBonusPoint"/> object.
	/// </summary>
	/// <returns>A hash code for this instance that is suitable for use in hashing algorithms and data structures such as a hash table.</returns>
	public override int GetHashCode()
	{
		// Records with Id 0 all hash to 0; overflow of the product wraps silently.
		return GetType().GetHashCode() * Id.GetHashCode();

	}

	/// <summary>
	/// Returns a string that represents the current <see cref="GuildRankingBattleBonusPoint"/>.
	/// </summary>
	/// <returns>A string that represents the current instance.</returns>
	public override string ToString()
	{
		return string.Format("[GuildRankingBattleBonusPoint: Id={0}, OpenAt={1}, StartAt={2}, EndAt={3}, CloseAt={4}, GuildRankingBattleId={5}, BpFrom={6}, BpTo={7}, Point={8}]", Id, OpenAt, StartAt, EndAt, CloseAt, GuildRankingBattleId, BpFrom, BpTo, Point);
	}
	
#endregion
}
