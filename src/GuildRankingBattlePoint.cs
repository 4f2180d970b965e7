using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// ギルド決戦ポイント用モデル
/// </summary>
public partial class GuildRankingBattlePoint : IModel
{

	//- table columns -----------------------

	/// <summary> id </summary>
	public int Id { get; protected set; }
	/// <summary> ギルド決戦イベントID </summary>
	public int? GuildRankingBattleId { get; protected set; }
	/// <summary> 種別 </summary>
	public int? Kind { get; protected set; }
	/// <summary> ポイント </summary>
	public int? Point { get; protected set; }

	//- foreign keys ------------------------

	private GuildRankingBattle _GuildRankingBattle;
	/// <summary> ギルド決戦イベント </summary>
	public GuildRankingBattle GuildRankingBattle {
		// The cached field wins; otherwise the event is found by GuildRankingBattleId, and a
		// missing id gives whatever Find returns for no match.
		get { return _GuildRankingBattle ?? global::GuildRankingBattle.Models.Find(GuildRankingBattleId); }
		protected set { _GuildRankingBattle = value; }
	}

#region === Class features ===

	/// <summary> GuildRankingBattleId を取り出すキー選択関数 </summary>
	public static Func<GuildRankingBattlePoint, int?> _ByGuildRankingBattleId = a => a.GuildRankingBattleId;

	/// <summary> Models that responds to this model </summary>
	private static Models<GuildRankingBattlePoint> _models = new Models<GuildRankingBattlePoint>(new object[,]{ { "id" } }, Creator());

	/// <summary>
	/// 条件を満たすレコードを返す
	/// </summary>
	/// <returns>条件を満たすレコード</returns>
	/// <param name="func">条件を記述したメソッド</param>
	public static IEnumerable<GuildRankingBattlePoint> Where(Func<GuildRankingBattlePoint, bool> func)
	{
		return GuildRankingBattlePoint.Models.Where(func);
	}

	/// <summary>
	/// id からレコードを返す
	/// </summary> 
	/// <returns>見つからない場合はnull</returns>
	/// <param name="id">Id.</param>
	public static GuildRankingBattlePoint Find(int? id)
	{
		return GuildRankingBattlePoint.Models.Find(id);
	}

	/// <summary>
	/// First record
	/// </summary>
	/// <returns>The first record.</returns>
	public static GuildRankingBattlePoint First()
	{
		return GuildRankingBattlePoint.Models.FirstOrDefault();
	}

	/// <summary>
	/// Last record
	/// </summary>
	/// <returns>The last record.</returns>
	public static GuildRankingBattlePoint Last()
	{
		return GuildRankingBattlePoint.Models.LastOrDefault();
	}

	/// <summary>
	/// データベースにあるモデルを全て返す
	/// </summary>
	/// <value>The models.</value>
	public static Models<GuildRankingBattlePoint> Models
	{
		get { return _models; }
	}

	/// <summary>
	/// Reload the specified models.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void Reload(object[,] data)
	{
		// Swaps the whole collection; references taken before keep the old records.
		_models = new Models<GuildRankingBattlePoint>(data, Creator());
	}

	//------------------------------------
	/// <summary>
	/// 必要な列名がすべて揃ったときに呼ばれるモデル生成 Func を返す
	/// </summary>
	/// <returns>The creator function.</returns>
	public static Models<GuildRankingBattlePoint>.Creator Creator()
	{
		// Columns are matched by string hash, so incoming keys must be hashed the same way.
		int id = "id".GetHashCode();
		int guild_ranking_battle_id = "guild_ranking_battle_id".GetHashCode();
		int kind = "kind".GetHashCode();
		int point = "point".GetHashCode();
		return new Models<GuildRankingBattlePoint>.Creator((columns, record) => {
			// 引数を元に、多様なレコードを吸収しつつインスタンス化
			GuildRankingBattlePoint model = new GuildRankingBattlePoint();
			// Any column order is accepted and unknown columns are skipped; null cells leave Kind
			// and Point null.
			for (int i = 0; i < columns.Length; ++i) {
				int key = columns[i];
			if (key == id) {
						if (record[i] != null) { model.Id = Convert.ToInt32(record[i]); }
			} else if (key == guild_ranking_battle_id) {
						if (record[i] != null) { model.GuildRankingBattleId = Convert.ToInt32(record[i]); }
			} else if (key == kind) {
						if (record[i] != null) { model.Kind = Convert.ToInt32(record[i]); }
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
	/// Determines whether the specified System.Object is equal to the current GuildRankingBattlePoint.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override bool Equals(System.Object obj)
	{
		// Same reference, or same exact type with the same Id.
		if (base.Equals(obj)) return true;
		// 同じ型であり、メンバー Id が同じならば true
		return (obj != null && obj.GetType() == this.GetType() && ((GuildRankingBattlePoint)obj).Id == Id);
	}

	/// <summary>
	/// Serves as a hash function for a <see cref="GuildRankingBattlePoint"/> object.
	/// </summary>
	/// <returns>A hash code for this instance that is suitable for use in hashing algorithms and data structures such as a hash table.</returns>
	public override int GetHashCode()
	{
		// Records with Id 0 all hash to 0; overflow wraps silently.
		return GetType().GetHashCode() * Id.GetHashCode();

	}

	/// <summary>
	/// Returns a string that represents the current <see cref="GuildRankingBattlePoint"/>.
	/// </summary>
	/// <returns>A string that represents the current instance.</returns>
	public override string ToString()
	{
		return string.Format("[GuildRankingBattlePoint: Id={0}, GuildRankingBattleId={1}, Kind={2}, Point={3}]", Id, GuildRankingBattleId, Kind, Point);
	}
	
#endregion
}
