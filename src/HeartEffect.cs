/*
 * Describes one heart effect: when it fires, its support kind, text and icon, and the same
 * targeting flags and factor ranges that a heart carries. Instances live in a static table that
 * Heart resolves its three effect ids against. The table is built from a two-dimensional object
 * array by the delegate that Creator returns, which matches each column by the hash of its name,
 * and Reload swaps in a new table. Equality and hashing go by runtime type and Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class HeartEffect : IModel
{
	// ========================================================================
	// enum
	// ========================================================================
	public enum TIMING {
		Boot        = 1, // 発出時
		Flush       = 2, // 着弾時
		Term        = 3, // 死亡時
	}

	// ========================================================================
	// Enum comparer
	// ========================================================================
	public bool IsBoot {
		// Each test compares the raw Timing integer with one member, so a Timing outside 1 to 3
		// matches none of them.
		get { return this.Timing == (int)TIMING.Boot;}
	}
	public bool IsFlush {
		get { return this.Timing == (int)TIMING.Flush;}
	}
	public bool IsTerm {
		get { return this.Timing == (int)TIMING.Term;}
	}

	// ========================================================================
	// columns
	// ========================================================================
	public int Id { get; protected set; }

	/// <summary>
	/// Raw timing as loaded; outside this class it is read through TimingEnum and the Is
	/// properties.
	/// </summary>
	protected int Timing {get; set;}

	public TIMING TimingEnum {get{
		// Values 1 to 3 map to their member. Anything else, such as 0 or 5, returns
		// default(TIMING), which is 0 and names no member of TIMING.
		switch(Timing) {
			case 1: return TIMING.Boot;
			case 2: return TIMING.Flush;
			case 3: return TIMING.Term;
		}
		
		return default(TIMING);
	}}

	public int SupportKind {get; protected set;}

	public string Text {get; protected set;}

	public int IconId {get; protected set;}

	/// <summary>
	/// Targeting flags held as integers; the creator delegate fills them from bool-typed columns
	/// through Convert.ToInt32.
	/// </summary>
	public int TargetAlly {get; protected set;}

	public int TargetEnemy {get; protected set;}

	public int TargetFront {get; protected set;}

	public int TargetBack {get; protected set;}

	public int TargetAlive {get; protected set;}

	public int TargetStun {get; protected set;}

	public float LevelFactorMin {get; protected set;}

	public float LevelFactorMax {get; protected set;}

	public float RaceFactorMin {get; protected set;}

	public float RaceFactorMax {get; protected set;}

	public float FireRateMin {get; protected set;}

	public float FireRateMax {get; protected set;}

	public int TargetFrom {get; protected set;}

	public int TargetTo {get; protected set;}

	public bool TargetCanExtend {get; protected set;}

	/// <summary>
	/// 0を含めないフラグ
	/// </summary>
	public int SelfFlag {get; protected set;}

	/// <summary>
	/// フィーバー時のメインターゲットと同じ
	/// </summary>
	public int SameTargetAsMain {get; protected set;}


	/// <summary>
	/// These query helpers read whatever table Models holds at the moment, so results follow the
	/// latest Reload; First and Last give null on an empty table.
	/// </summary>
	public static IEnumerable<HeartEffect> Where(Func<HeartEffect,bool> func) {
		return Models.Where(func);
	}
	public static HeartEffect Find(int? id) {
		return Models.Find(id);
	}
	public static HeartEffect First() {
		return Models.FirstOrDefault();
	}
	public static HeartEffect Last() {
		return Models.LastOrDefault();
	}
	
	/// <summary>
	/// Starting table made from a single row that holds only the column name id, until Reload
	/// replaces it.
	/// </summary>
	private static Models<HeartEffect> _models	=	new Models<HeartEffect>
	(
		new[,]{
		 {"id"}
		}
	 ,
		Creator() // +++# Not Remove This Line ! ! !
	);
	public static Models<HeartEffect> Models { get { return _models; } }
	/// <summary>
	/// Builds a new table from data with a fresh delegate and swaps it in. From then on, Heart's
	/// effect getters resolve against it, while instances already fetched from the old table stay
	/// with whoever holds them.
	/// </summary>
	public static void Reload(object[,] data) {
		_models = new Models<HeartEffect>(data, Creator());
	}
	
	public static Models<HeartEffect>.Creator Creator()
	{
		// Column names are hashed once per Creator call. The delegate then compares these integers
		// against the hashed headers in columns, which must come from the same string hashing in
		// the same process.
		var id	=	"id".GetHashCode();
		var timing	=	"timing".GetHashCode();
		var support_kind	=	"support_kind".GetHashCode();
		var text	=	"text".GetHashCode();
		var icon_id	=	"icon_id".GetHashCode();
		var target_ally	=	"target_ally".GetHashCode();
		var target_enemy	=	"target_enemy".GetHashCode();
		var target_front	=	"target_front".GetHashCode();
		var target_back	=	"target_back".GetHashCode();
		var target_alive	=	"target_alive".GetHashCode();
		var target_stun	=	"target_stun".GetHashCode();
		var level_factor_min	=	"level_factor_min".GetHashCode();
		var level_factor_max	=	"level_factor_max".GetHashCode();
		var race_factor_min	=	"race_factor_min".GetHashCode();
		var race_factor_max	=	"race_factor_max".GetHashCode();
		var fire_rate_min	=	"fire_rate_min".GetHashCode();
		var fire_rate_max	=	"fire_rate_max".GetHashCode();
		var target_from	=	"target_from".GetHashCode();
		var target_to	=	"target_to".GetHashCode();
		var target_can_extend	=	"target_can_extend".GetHashCode();
		var self_flag	=	"self_flag".GetHashCode();
		var same_target_as_main	=	"same_target_as_main".GetHashCode();

		// Builds one HeartEffect per record by walking the columns in order. A null cell keeps the
		// property's default, an unknown column is skipped, and a repeated column overwrites the
		// earlier value. For example, a record with timing 2 and no id column yields Id 0 and
		// IsFlush true.
		return (columns, record) => {
			var r = new HeartEffect();
			for(var i = 0; i < columns.Length; i++) {
				var c = columns[i];

				if			(c == id) {	// type: : int
					if(record[i] != null) r.Id	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == timing) {	// type: : int
					if(record[i] != null) r.Timing	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == support_kind) {	// type: : int
					if(record[i] != null) r.SupportKind	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == text) {	// type: : string
					if(record[i] != null) r.Text	=	Convert.ToString(record[i]);
					continue;
				} else if	(c == icon_id) {	// type: : int
					if(record[i] != null) r.IconId	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == target_ally) {	// type: : bool
					if(record[i] != null) r.TargetAlly	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == target_enemy) {	// type: : bool
					if(record[i] != null) r.TargetEnemy	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == target_front) {	// type: : bool
					if(record[i] != null) r.TargetFront	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == target_back) {	// type: : bool
					if(record[i] != null) r.TargetBack	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == target_alive) {	// type: : bool
					if(record[i] != null) r.TargetAlive	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == target_stun) {	// type: : bool
					if(record[i] != null) r.TargetStun	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == level_factor_min) {	// type: : float
					if(record[i] != null) r.LevelFactorMin	=	Convert.ToSingle(record[i]);
					continue;
				} else if	(c == level_factor_max) {	// type: : float
					if(record[i] != null) r.LevelFactorMax	=	Convert.ToSingle(record[i]);
					continue;
				} else if	(c == race_factor_min) {	// type: : float
					if(record[i] != null) r.RaceFactorMin	=	Convert.ToSingle(record[i]);
					continue;
				} else if	(c == race_factor_max) {	// type: : float
					if(record[i] != null) r.RaceFactorMax	=	Convert.ToSingle(record[i]);
					continue;
				} else if	(c == fire_rate_min) {	// type: : float
					if(record[i] != null) r.FireRateMin	=	Convert.ToSingle(record[i]);
					continue;
				} else if	(c == fire_rate_max) {	// type: : float
					if(record[i] != null) r.FireRateMax	=	Convert.ToSingle(record[i]);
					continue;
				} else if	(c == target_from) {	// type: : int
					if(record[i] != null) r.TargetFrom	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == target_to) {	// type: : int
					if(record[i] != null) r.TargetTo	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == target_can_extend) {	// type: : bool
					// Only this flag is read as a bool; Convert.ToBoolean turns non-zero numbers
					// into true and throws on strings other than True or False.
					if(record[i] != null) r.TargetCanExtend	=	Convert.ToBoolean(record[i]);
					continue;
				} else if	(c == self_flag) {	// type: : bool
					if(record[i] != null) r.SelfFlag	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == same_target_as_main) {	// type: : bool
					if(record[i] != null) r.SameTargetAsMain	=	Convert.ToInt32(record[i]);
					continue;
				}
			}
			return r;
		};
	}
	
	// ========================================================================
	// Equalable
	// ========================================================================
	public override bool Equals(object obj)
	{
		// Reference equality comes first; otherwise the same exact runtime type and an equal Id
		// count as equal, whatever the other columns hold.
		if(base.Equals(obj)) {
			return true;
		}
		
		return
		obj != null &&
		this.GetType() == obj.GetType() &&
		((HeartEffect)obj).Id == this.Id;
	}

	public override int GetHashCode() {
		// Type hash times Id: an Id of 0 always hashes to 0, and large products wrap in the
		// default unchecked context.
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString ()
	{
		// Timing is printed as its raw integer, not as its TIMING name.
		return string.Format ("[HeartEffect: Id={0}, Timing={1}, SupportKind={2}, Text={3}, IconId={4}, TargetAlly={5}, TargetEnemy={6}, TargetFront={7}, TargetBack={8}, TargetAlive={9}, TargetStun={10}, LevelFactorMin={11}, LevelFactorMax={12}, RaceFactorMin={13}, RaceFactorMax={14}, FireRateMin={15}, FireRateMax={16}, TargetFrom={17}, TargetTo={18}, TargetCanExtend={19}, SelfFlag={20}, SameTargetAsMain={21}]", Id, Timing, SupportKind, Text, IconId, TargetAlly, TargetEnemy, TargetFront, TargetBack, TargetAlive, TargetStun, LevelFactorMin, LevelFactorMax, RaceFactorMin, RaceFactorMax, FireRateMin, FireRateMax, TargetFrom, TargetTo, TargetCanExtend, SelfFlag, SameTargetAsMain);
	}

}
