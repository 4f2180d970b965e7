using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ギルド決戦用モデル
/// </summary>
public partial class GuildRankingBattle : IModel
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
	/// <summary> ギルド決戦ボスID </summary>
	public int? GuildBattleEventKingId { get; protected set; }
	/// <summary> ラベル </summary>
	public string Label { get; protected set; }
	/// <summary> 説明 </summary>
	public string Description { get; protected set; }
	/// <summary> 種別 </summary>
	public int? Kind { get; protected set; }
	/// <summary> 倍率 </summary>
	public float? Factor { get; protected set; }

	//- foreign keys ------------------------

	private GuildBattleEventKing _GuildBattleEventKing;
	/// <summary> ギルド決戦ボス </summary>
	public GuildBattleEventKing GuildBattleEventKing {
		// The cached field wins; otherwise the boss is looked up by this event's Id through the
		// boss model's GuildRankingBattleId key, so a missing boss record yields whatever _One
		// returns for no match.
		get { return _GuildBattleEventKing ?? global::GuildBattleEventKing.Models._One(global::GuildBattleEventKing._ByGuildRankingBattleId, Id); }
		protected set { _GuildBattleEventKing = value; }
	}

	//- collections -------------------------

	/// <summary> ストーリー </summary>
	public List<EventStory> Stories {
		// Matches stories whose StoryName equals the lower-cased enum name, so stored names must
		// be lower case; a new list is built and sorted by Id on every read.
		get { return EventStory.Where(s => s.EventId == Id && s.StoryName == EventStory.StoryNameEnum.Guild_Ranking_Battle.ToString().ToLower()).SortBy(s => s.Id).ToList(); }
	}

	//- extended methods --------------------

	/// <summary>
	/// ギルド決戦開催期間かどうか
	/// </summary>
	/// <returns>開催期間中なら <c>true</c>、それ以外は <c>false</c></returns>
	public static bool InTerm() 
	{
		DateTime now = Times.Now;
		foreach (GuildRankingBattle e in GuildRankingBattle.Models) {
			// Both bounds are strict: at exactly StartAt or EndAt the event is not in term, and a
			// record with either bound null is never counted.
			if (e.StartAt != null && e.EndAt != null && e.StartAt < now && now < e.EndAt) {
				return true;
			}
		}
		// Also reached when no records are loaded.
		return false;
	}

	/// <summary>
	/// 現在開催中のギルド決戦
	/// </summary>
	/// <returns>The event.</returns>
	public static GuildRankingBattle CurrentEvent()
	{
		DateTime now = Times.Now;
		foreach (GuildRankingBattle e in GuildRankingBattle.Models) {
			// Uses the same strict window as InTerm; if periods overlap, the first matching record
			// in model order is returned.
			if (e.StartAt != null && e.EndAt != null && e.StartAt < now && now < e.EndAt) {
				return e;
			}
		}
		// Null when no event is running, so callers must check before use.
		return null;
	}

#region === Class features ===

	/// <summary> Models that responds to this model </summary>
	private static Models<GuildRankingBattle> _models = new Models<GuildRankingBattle>(new object[,]{ { "id" } }, Creator());

	/// <summary>
	/// 条件を満たすレコードを返す
	/// </summary>
	/// <returns>条件を満たすレコード</returns>
	/// <param name="func">条件を記述したメソッド</param>
	public static IEnumerable<GuildRankingBattle> Where(Func<GuildRankingBattle, bool> func)
	{
		return GuildRankingBattle.Models.Where(func);
	}

	/// <summary>
	/// id からレコードを返す
	/// </summary> 
	/// <returns>見つからない場合はnull</returns>
	/// <param name="id">Id.</param>
	public static GuildRankingBattle Find(int? id)
	{
		return GuildRankingBattle.Models.Find(id);
	}

	/// <summary>
	/// First record
	/// </summary>
	/// <returns>The first record.</returns>
	public static GuildRankingBattle First()
	{
		return GuildRankingBattle.Models.FirstOrDefault();
	}

	/// <summary>
	/// Last record
	/// </summary>
	/// <returns>The last record.</returns>
	public static GuildRankingBattle Last()
	{
		return GuildRankingBattle.Models.LastOrDefault();
	}

	/// <summary>
	/// データベースにあるモデルを全て返す
	/// </summary>
	/// <value>The models.</value>
	public static Models<GuildRankingBattle> Models
	{
		get { return _models; }
	}

	/// <summary>
	/// Reload the specified models.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void Reload(object[,] data)
	{
		// Replaces the whole collection at once; references taken from Models before the call keep
		// pointing at the old set.
		_models = new Models<GuildRankingBattle>(data, Creator());
	}

	//------------------------------------
	/// <summary>
	/// 必要な列名がすべて揃ったときに呼ばれるモデル生成 Func を返す
	/// </summary>
	/// <returns>The creator function.</returns>
	public static Models<GuildRankingBattle>.Creator Creator()
	{
		// Column names are compared by string hash rather than by text, so the column keys passed
		// to the creator must be hashed the same way.
		int id = "id".GetHashCode();
		int open_at = "open_at".GetHashCode();
		int start_at = "start_at".GetHashCode();
		int end_at = "end_at".GetHashCode();
		int close_at = "close_at".GetHashCode();
		int guild_battle_event_king_id = "guild_battle_event_king_id".GetHashCode();
		int label = "label".GetHashCode();
		int description = "description".GetHashCode();
		int kind = "kind".GetHashCode();
		int factor = "factor".GetHashCode();
		return new Models<GuildRankingBattle>.Creator((columns, record) => {
			// 引数を元に、多様なレコードを吸収しつつインスタンス化
			GuildRankingBattle model = new GuildRankingBattle();
			// Columns may come in any order and unknown columns are ignored; a null cell leaves
			// the property at its default, which is 0 for Id and null for the rest.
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
			} else if (key == guild_battle_event_king_id) {
						if (record[i] != null) { model.GuildBattleEventKingId = Convert.ToInt32(record[i]); }
			} else if (key == label) {
						if (record[i] != null) { model.Label = Convert.ToString(record[i]); }
			} else if (key == description) {
						if (record[i] != null) { model.Description = Convert.ToString(record[i]); }
			} else if (key == kind) {
						if (record[i] != null) { model.Kind = Convert.ToInt32(record[i]); }
			} else if (key == factor) {
						if (record[i] != null) { model.Factor = Convert.ToSingle(record[i]); }
		}
			}
			return model;
		});
	}

#endregion

#region === Instance methods that is overrided) ===

	/// <summary>
	/// Determines whether the specified System.Object is equal to the current GuildRankingBattle.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override bool Equals(System.Object obj)
	{
		// Reference equality first; otherwise two records of the exact same type with the same Id
		// are equal, whatever their other fields.
		if (base.Equals(obj)) return true;
		// 同じ型であり、メンバー Id が同じならば true
		return (obj != null && obj.GetType() == this.GetType() && ((GuildRankingBattle)obj).Id == Id);
	}

	/// <summary>
	/// Serves as a hash function for a <see cref="GuildRankingBattle"/> object.
	/// </summary>
	/// <returns>A hash code for this instance that is suitable for use in hashing algorithms and data structures such as a hash table.</returns>
	public override int GetHashCode()
	{
		// An Id of 0 gives hash 0 for every such record; the product may overflow, which wraps
		// silently in unchecked arithmetic.
		return GetType().GetHashCode() * Id.GetHashCode();

	}

	/// <summary>
	/// Returns a string that represents the current <see cref="GuildRankingBattle"/>.
	/// </summary>
	/// <returns>A string that represents the current instance.</returns>
	public override string ToString()
	{
		return string.Format("[GuildRankingBattle: Id={0}, OpenAt={1}, StartAt={2}, EndAt={3}, CloseAt={4}, GuildBattleEventKingId={5}, Label={6}, Description={7}, Kind={8}, Factor={9}]", Id, OpenAt, StartAt, EndAt, CloseAt, GuildBattleEventKingId, Label, Description, Kind, Factor);
	}
	
#endregion
}
