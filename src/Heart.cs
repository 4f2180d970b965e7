/*
 * Describes one heart record: its texts, timings, attack kind, targeting flags and factor ranges,
 * plus links to three heart effects and its beast hearts. A static table of instances is built
 * from a two-dimensional object array through the delegate that Creator returns. That delegate
 * maps each column onto a property by the hash of its name, and Reload swaps in a new table built
 * the same way. The relation getters resolve through the current HeartEffect and BeastHeart
 * tables, so those must hold data before the relations are read. Equality and hashing go by
 * runtime type and Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public class Heart : IModel
{
	// ========================================================================
	// enum
	// ========================================================================
	public enum ATTACK_KIND {
		None        = 0, // 攻撃しない
		Assault     = 1, // 物理攻撃
		Magic       = 2, // 魔法攻撃
		AssaultMagic= 3, // 物理攻撃 + 魔法攻撃
	}

	
	// ========================================================================
	// has_many
	// ========================================================================
	private List<BeastHeart> _BeastHearts;

	// ========================================================================
	// belongs_to(many)
	// ========================================================================
	private HeartEffect _HeartEffect1;
	/// <summary>
	/// Static selectors returning each effect id as int?, in the same form as the
	/// BeastHeart._ByHeartId selector that BeastHearts passes to _Many below.
	/// </summary>
	public static Func<Heart,int?> _ByHeartEffect1Id = a => a.HeartEffect1Id;
	
	private HeartEffect _HeartEffect2;
	public static Func<Heart,int?> _ByHeartEffect2Id = a => a.HeartEffect2Id;
	
	private HeartEffect _HeartEffect3;
	public static Func<Heart,int?> _ByHeartEffect3Id = a => a.HeartEffect3Id;
	
	
	/// <summary>
	/// True only when ReactionSecs is exactly 0; a negative value gives false.
	/// </summary>
	public bool IsImmidiate()
	{
		return this.ReactionSecs == 0;
	}

	// 公開中（公開日時以降の場合true）
	public bool IsPublishing
	{
		// A PublishAt of null means there is no start limit, so the heart counts as published.
		// Otherwise it is published from the instant Times.Now reaches PublishAt, inclusive.
		get
		{
			// 公開日時がない場合
			if(this.PublishAt == null) {
				return true;
			}
			return Times.Now >= this.PublishAt;
		}
	}
	
	/// <summary>
	/// These tests compare the raw AttackKind integer, so a stored 7 makes every one of them false,
	/// while AttackKindEnum reports None for it.
	/// </summary>
	public bool IsNone {
		get { return this.AttackKind == (int)ATTACK_KIND.None;}
	}
	public bool IsAssault {
		get { return this.AttackKind == (int)ATTACK_KIND.Assault;}
	}
	public bool IsMagic {
		get { return this.AttackKind == (int)ATTACK_KIND.Magic;}
	}
	public bool IsAssaultMagic {
		get { return this.AttackKind == (int)ATTACK_KIND.AssaultMagic;}
	}

	/// <summary>
	/// 王に向けられたメッセージ
	/// </summary>
	public string TextForKing {get; protected set;}
	
	public int WaitSecForKing {get; protected set;}
	
	public int Id { get; protected set; }
	
	public string Label {get; protected set;}
	
	public string Text {get; protected set;}
	
	/// <summary>
	/// 下段のメッセージ
	/// </summary>
	public string FlavorText2 {get; protected set;}
	
	public string FlavorText {get; protected set;}
	
	/// <summary>
	/// 宣言の音が鳴っている間の字幕
	/// </summary>
	public string FlavorTextBoot {get; protected set;}
	
	/// <summary>
	/// 宣言の音が終わったあと発射するまでの字幕
	/// </summary>
	public string FlavorTextFire {get; protected set;}
	
	public string Tag {get; protected set;}
	
	public string FlavorTextFinish {get; protected set;}
	public string FlavorTextPopup {get; protected set;}
	
	public int MaxLevel {get; protected set;}
	
	public int LatencySecs {get; protected set;}
	
	public int ReactionSecs {get; protected set;}

	/// <summary>
	/// Raw integer as loaded by the creator delegate; outside this class it is visible only through
	/// AttackKindEnum and the Is properties.
	/// </summary>
	protected int AttackKind {get; set;}

	public ATTACK_KIND AttackKindEnum {get{
		// Maps 0 to 3 onto the matching member and any other value, such as -1 or 4, onto None.
		switch(AttackKind) {
			case 0: return ATTACK_KIND.None;
			case 1: return ATTACK_KIND.Assault;
			case 2: return ATTACK_KIND.Magic;
			case 3: return ATTACK_KIND.AssaultMagic;
		}
		
		return ATTACK_KIND.None;
	}}

	public int HeartEffect1Id {get; protected set;}
	
	public int HeartEffect2Id {get; protected set;}
	
	public int HeartEffect3Id {get; protected set;}
	
	public string Marquee {get; protected set;}
	
	public int IconId {get; protected set;}
	
	public int LabelTextureVersionNumber {get; protected set;}
	
	/// <summary>
	/// 公開開始日時
	/// </summary>
	public DateTime? PublishAt {get; protected set;}
	
	/// <summary>
	/// Targeting flags held as integers, filled from bool-typed columns by the creator delegate.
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
	
	/// <summary>
	/// Unlike the other flag columns, this one is a real bool and is read with Convert.ToBoolean.
	/// </summary>
	public bool TargetCanExtend {get; protected set;}
	
	/// <summary>
	/// 0を含めないフラグ
	/// </summary>
	public int SelfFlag {get; protected set;}
	
	/// <summary>
	/// フィーバー時のメインターゲットと同じ
	/// </summary>
	public int SameTargetAsMain {get; protected set;}
	
	public List<BeastHeart> BeastHearts {
		get {
			// A list assigned through the setter takes precedence. Otherwise the beast hearts
			// whose heart id equals Id are fetched from the BeastHeart table on every read, since
			// that result is not stored.
			return this._BeastHearts ??
			BeastHeart.Models._Many(BeastHeart._ByHeartId, Id);
		}
		protected set {
			_BeastHearts	=	value;
			// Looks up a property named Heart on BeastHeart and, when it exists, points every
			// assigned beast heart back at this heart, so the relation reads the same from both
			// ends. The list must not be null when that property exists, since the loop enumerates
			// it.
			var prop = PropertyCache.GetProperty(typeof(BeastHeart), "Heart");
			if(prop != null) {
				foreach(var r in value) {
					prop.SetValue(r, this, null);
				}
			}
		}
	}
	
	public HeartEffect HeartEffect1 {
		get {
			// Same lazy pattern for each of the three effects: an assigned effect wins; otherwise
			// HeartEffect1Id is looked up in the HeartEffect table anew on each read.
			return _HeartEffect1 ??
			HeartEffect.Models.Find(HeartEffect1Id);
		}
		protected set { _HeartEffect1 = value; }
	}
	
	public HeartEffect HeartEffect2 {
		get {
			return _HeartEffect2 ??
			HeartEffect.Models.Find(HeartEffect2Id);
		}
		protected set { _HeartEffect2 = value; }
	}
	
	public HeartEffect HeartEffect3 {
		get {
			return _HeartEffect3 ??
			HeartEffect.Models.Find(HeartEffect3Id);
		}
		protected set { _HeartEffect3 = value; }
	}

	
	/// <summary>
	/// These query helpers all read through Models, so after Reload they see only the new table;
	/// First and Last give null when it is empty.
	/// </summary>
	public static IEnumerable<Heart> Where(Func<Heart,bool> func) {
		return Models.Where(func);
	}
	public static Heart Find(int? id) {
		return Models.Find(id);
	}
	public static Heart First() {
		return Models.FirstOrDefault();
	}
	public static Heart Last() {
		return Models.LastOrDefault();
	}
	
	/// <summary>
	/// Starting table built from a single row that holds only the column name id, until Reload
	/// supplies real data.
	/// </summary>
	private static Models<Heart> _models	=	new Models<Heart>
	(
		new[,]{
		 {"id"}
		}
	 ,
		Creator() // +++# Not Remove This Line ! ! !
	);
	
	public static Models<Heart> Models { get { return _models; } }
	/// <summary>
	/// Replaces the whole table with one built from data through a fresh Creator delegate;
	/// references already taken from the old table keep their instances.
	/// </summary>
	public static void Reload(object[,] data) {
		_models = new Models<Heart>(data, Creator());
	}
	
	public static Models<Heart>.Creator Creator()
	{
		// Each column name is hashed once here, when the delegate is created, rather than once per
		// record.
		var text_for_king	=	"text_for_king".GetHashCode();
		var wait_sec_for_king	=	"wait_sec_for_king".GetHashCode();
		var id	=	"id".GetHashCode();
		var label	=	"label".GetHashCode();
		var text	=	"text".GetHashCode();
		var flavor_text2	=	"flavor_text2".GetHashCode();
		var flavor_text	=	"flavor_text".GetHashCode();
		var flavor_text_boot	=	"flavor_text_boot".GetHashCode();
		var flavor_text_fire	=	"flavor_text_fire".GetHashCode();
		var tag	=	"tag".GetHashCode();
		var flavor_text_finish	=	"flavor_text_finish".GetHashCode();
		var flavor_text_popup	=	"flavor_text_popup".GetHashCode();
		var max_level	=	"max_level".GetHashCode();
		var latency_secs	=	"latency_secs".GetHashCode();
		var reaction_secs	=	"reaction_secs".GetHashCode();
		var attack_kind	=	"attack_kind".GetHashCode();
		var heart_effect1_id	=	"heart_effect1_id".GetHashCode();
		var heart_effect2_id	=	"heart_effect2_id".GetHashCode();
		var heart_effect3_id	=	"heart_effect3_id".GetHashCode();
		var marquee	=	"marquee".GetHashCode();
		var icon_id	=	"icon_id".GetHashCode();
		var label_texture_version_number	=	"label_texture_version_number".GetHashCode();
		var publish_at	=	"publish_at".GetHashCode();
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

		// The returned delegate builds one Heart per record. For each index i it compares
		// columns[i] against the hashes above and converts record[i] into the matching property,
		// so columns[i] must be the hash of a header name computed the same way in this process. A
		// null cell leaves the property at its default (0, null or false), an unmatched column is
		// ignored, and a repeated column overwrites the earlier value.
		return (columns, record) => {
			var r = new Heart();
			for(var i = 0; i < columns.Length; i++) {
				var c = columns[i];

				if			(c == text_for_king) {	// type: : string
					if(record[i] != null) r.TextForKing	=	Convert.ToString(record[i]);
					continue;
				} else if	(c == wait_sec_for_king) {	// type: : int
					if(record[i] != null) r.WaitSecForKing	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == id) {	// type: : int
					// Convert.ToInt32 accepts numeric cells and numeric strings, so both 3 and "3"
					// give 3; other strings throw FormatException.
					if(record[i] != null) r.Id	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == label) {	// type: : string
					if(record[i] != null) r.Label	=	Convert.ToString(record[i]);
					continue;
				} else if	(c == text) {	// type: : string
					if(record[i] != null) r.Text	=	Convert.ToString(record[i]);
					continue;
				} else if	(c == flavor_text2) {	// type: : string
					if(record[i] != null) r.FlavorText2	=	Convert.ToString(record[i]);
					continue;
				} else if	(c == flavor_text) {	// type: : string
					if(record[i] != null) r.FlavorText	=	Convert.ToString(record[i]);
					continue;
				} else if	(c == flavor_text_boot) {	// type: : string
					if(record[i] != null) r.FlavorTextBoot	=	Convert.ToString(record[i]);
					continue;
				} else if	(c == flavor_text_fire) {	// type: : string
					if(record[i] != null) r.FlavorTextFire	=	Convert.ToString(record[i]);
					continue;
				} else if	(c == tag) {	// type: : string
					if(record[i] != null) r.Tag	=	Convert.ToString(record[i]);
					continue;
				} else if	(c == flavor_text_finish) {	// type: : string
					if(record[i] != null) r.FlavorTextFinish	=	Convert.ToString(record[i]);
					continue;
				} else if	(c == flavor_text_popup) {	// type: : string
					if(record[i] != null) r.FlavorTextPopup	=	Convert.ToString(record[i]);
					continue;
				} else if	(c == max_level) {	// type: : int
					if(record[i] != null) r.MaxLevel	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == latency_secs) {	// type: : int
					if(record[i] != null) r.LatencySecs	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == reaction_secs) {	// type: : int
					if(record[i] != null) r.ReactionSecs	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == attack_kind) {	// type: : int
					if(record[i] != null) r.AttackKind	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == heart_effect1_id) {	// type: : int
					if(record[i] != null) r.HeartEffect1Id	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == heart_effect2_id) {	// type: : int
					if(record[i] != null) r.HeartEffect2Id	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == heart_effect3_id) {	// type: : int
					if(record[i] != null) r.HeartEffect3Id	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == marquee) {	// type: : string
					if(record[i] != null) r.Marquee	=	Convert.ToString(record[i]);
					continue;
				} else if	(c == icon_id) {	// type: : int
					if(record[i] != null) r.IconId	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == label_texture_version_number) {	// type: : int
					if(record[i] != null) r.LabelTextureVersionNumber	=	Convert.ToInt32(record[i]);
					continue;
				} else if	(c == publish_at) {	// type: : datetime
					// PublishAt stays null when the cell is null, which IsPublishing treats as
					// already published.
					if(record[i] != null) r.PublishAt	=	Data.ToDateTime(record[i]);
					continue;
				} else if	(c == target_ally) {	// type: : bool
					// Columns typed bool land in int properties here: a true cell gives 1 and a
					// false cell gives 0.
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
					// Convert.ToBoolean takes true, false, numbers (non-zero is true) and the
					// strings True or False in any case; a string such as "1" throws
					// FormatException.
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
			// Properties with no column in the data keep their defaults, so Id stays 0 when the id
			// column is absent.
			return r;
		};
	}
	
	// ========================================================================
	// Equalable
	// ========================================================================
	public override bool Equals(object obj)
	{
		// The base here is object, so this is a reference check. The rest treats any two instances
		// of exactly the same type with equal Id as equal, whatever their other columns hold.
		if(base.Equals(obj)) {
			return true;
		}
		
		return
		obj != null &&
		this.GetType() == obj.GetType() &&
		((Heart)obj).Id == this.Id;
	}

	public override int GetHashCode() {
		// Multiplies the type hash by Id, so every Id of 0 hashes to 0; the product wraps on
		// overflow in the default unchecked context.
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString ()
	{
		// Prints AttackKind as its raw integer and a null PublishAt as empty text.
		return string.Format ("[Heart: TextForKing={0}, WaitSecForKing={1}, Id={2}, Label={3}, Text={4}, FlavorText2={5}, FlavorText={6}, FlavorTextBoot={7}, FlavorTextFire={8}, Tag={9}, FlavorTextFinish={10}, FlavorTextPopup={11}, MaxLevel={12}, LatencySecs={13}, ReactionSecs={14}, AttackKind={15}, HeartEffect1Id={16}, HeartEffect2Id={17}, HeartEffect3Id={18}, Marquee={19}, IconId={20}, LabelTextureVersionNumber={21}, PublishAt={22}, TargetAlly={23}, TargetEnemy={24}, TargetFront={25}, TargetBack={26}, TargetAlive={27}, TargetStun={28}, LevelFactorMin={29}, LevelFactorMax={30}, RaceFactorMin={31}, RaceFactorMax={32}, FireRateMin={33}, FireRateMax={34}, TargetFrom={35}, TargetTo={36}, TargetCanExtend={37}, SelfFlag={38}, SameTargetAsMain={39}]", TextForKing, WaitSecForKing, Id, Label, Text, FlavorText2, FlavorText, FlavorTextBoot, FlavorTextFire, Tag, FlavorTextFinish, FlavorTextPopup, MaxLevel, LatencySecs, ReactionSecs, AttackKind, HeartEffect1Id, HeartEffect2Id, HeartEffect3Id, Marquee, IconId, LabelTextureVersionNumber, PublishAt, TargetAlly, TargetEnemy, TargetFront, TargetBack, TargetAlive, TargetStun, LevelFactorMin, LevelFactorMax, RaceFactorMin, RaceFactorMax, FireRateMin, FireRateMax, TargetFrom, TargetTo, TargetCanExtend, SelfFlag, SameTargetAsMain);
	}

}
