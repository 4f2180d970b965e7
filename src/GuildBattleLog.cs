/*
 * Holds the client-side model of one guild battle log entry (GuildBattleLog), the container for a
 * battle's logs, messages, enemy and status objects (GuildBattle), and a helper that splits a
 * member rank into front and back rows (GuildBattleRank). A log stores its kind, heart timing and
 * king command as raw ints and exposes them through enum mappers and one boolean per value. Its
 * damage, recovery and AP-recovery maps arrive keyed by id strings, and protected setters resolve
 * each id to a GuildUser, trying GuildUser.Models first and then EnemyGuildUser.Models.
 * GuildBattle's status setters point each status object back at the match it belongs to.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Related objects (user, card, heart, skill, special) are looked up by id on each access unless a
/// value was assigned through the protected setter.
/// </summary>
public class GuildBattleLog : IModel {
	/// <summary>
	/// The values are not contiguous, so raw ints outside this set map to (KIND)0 in KindEnum,
	/// which is not a named member.
	/// </summary>
	public enum KIND {
		Assault = 1,
		Magic = 2,
		Heal = 3,
		Backup = 4,
		Shoot = 5,
		Yell = 6,
		Reactive = 10,
		FrontReactive = 11,
		BackReactive = 12,
		Heart = 100,
		Limit = 200,
		Special = 300, // スペシャルスキル
		ApRecover = 400, // apリジェネ
		Other = 999,
	}

	public enum HEART_TIMING {
		Boot = 1,
		Fire = 2,
		Finish = 3,
	}

	/// killがlift-timingの場合のking commands
	public enum KING_COMMANDS {
		Revive = 10, // 蘇生!!
		AttackA = 20, // 先制攻撃
		AttackB = 21, // 追撃
		BeforeAngry = 30, // 総攻撃までのカウント 
		BeforeStrongAttack = 31, // 総攻撃が発動済みの時 
		AssaultBarrier = 50, // 脳筋バリア
		MagicBarrier = 51, // 術バリア
		GetBroken = 60, // ブロークン状態になる
		AssaultBarrierBreak = 61, // 脳筋バリア消え
		MagicBarrierBreak = 62, // 術バリア消え
		ExtendBrokenTime = 70, // ブロークン時間延長
		GetAngry = 100, // 総攻撃
		Angry = 101,// 総攻撃
		AngryInfinity = 102, // 超総攻撃
		RecoverAp = 200,
	}


	/// <summary>
	/// GuildUserId here is a guild-user id, whereas the outer log resolves its GuildUser by UserId.
	/// </summary>
	public class ReactiveSkill {
		public int GuildUserId { get; protected set; }
	  public int Level { get; protected set; }
	  public int SkillId { get; protected set; }

		private Skill _Skill = null;
		public Skill Skill {
			// Only a value given to the protected setter is kept; otherwise Skill.Models is
			// searched on every read and the result is not stored.
			get { return this._Skill ?? Skill.Models.Find(this.SkillId); }
			protected set { this._Skill = value; }
	  }
	
		public GuildUser GuildUser() {
			// Looks up the id among own-guild members first and falls back to enemy members when
			// the first search gives null.
			return global::GuildUser.Models.Find(this.GuildUserId) ?? EnemyGuildUser.Models.Find(this.GuildUserId);
		}
		
		Dictionary<GuildUser, int> _damages;
		public Dictionary<GuildUser, int> Damages {
			// When the map was never set, each read returns a new empty dictionary, so entries
			// added to it by a caller are lost.
			get { return this._damages ?? new Dictionary<GuildUser, int>(0); }
		}
		protected Dictionary<string, string> damages {
			set {
				// Each key is an id string and each value a numeric string: for example {"12":
				// "300"} becomes the user found for id 12 mapped to 300. A non-numeric string
				// makes Convert.ToInt32 throw FormatException.
				this._damages = new Dictionary<GuildUser, int>(value.Count);
				foreach (var kv in value) {
					var id = Convert.ToInt32(kv.Key);
					var a = global::GuildUser.Models.Find(id) ?? EnemyGuildUser.Models.Find(id);
					// Add throws if two ids resolve to the same user. It also throws if neither
					// collection finds the id and the key is null.
					this._damages.Add(a, Convert.ToInt32(kv.Value));
				}
			}
		}
	}
	
	#region 関連 GuildMessage
	public bool isSelf() {
		// Compares against the logged-in user's Id, so it is true only for entries that user
		// produced.
		return User.Me.Id == this.UserId;
	}

	public bool isFriend() {
		// Compares guild ids rather than user ids, so a log by any member of the current user's
		// guild counts as friendly.
		return this.GuildId == User.Me.GuildUser.GuildId;
	}

	public bool IsEnemy() {
		// True when no member of the current user's joined guild has this UserId. This is not
		// always the opposite of isFriend, because membership and GuildId are checked differently.
		return User.Me.JoinedGuild().GuildUsers.Where(a => a.UserId == this.UserId ).Count() == 0;
	}

	public GuildUser GuildUser() {
		// Returns the first GuildUser with a matching UserId, or the first matching enemy guild
		// user, or null if neither list has one.
		return global::GuildUser.Models.Where(gu => (gu.UserId == this.UserId)).FirstOrDefault() ??
			EnemyGuildUser.Models.Where(gu => (gu.UserId == this.UserId)).FirstOrDefault();
	}
	
	Dictionary<GuildUser, int> _damages;
	public Dictionary<GuildUser, int> Damages {
    // Same fallback as ReactiveSkill.Damages: an unset map reads as a fresh empty dictionary.
    get { return this._damages ?? new Dictionary<GuildUser, int>(0); }
	}
	protected Dictionary<string, object> damages {
	  set {
	    // Unlike ReactiveSkill's setter, the values here are objects. Convert.ToInt32 accepts
	    // boxed numbers as well as numeric strings, and a fractional double rounds to the nearest
	    // even integer.
	    this._damages = new Dictionary<GuildUser, int>(value.Count);
	    foreach (var kv in value) {
	    	var id = Convert.ToInt32(kv.Key);
	      var a = global::GuildUser.Models.Find(id) ?? EnemyGuildUser.Models.Find(id);
	      this._damages.Add(a, Convert.ToInt32(kv.Value));
	    }
	  }
	}

	Dictionary<GuildUser, int> _recovers;
	public Dictionary<GuildUser, int> Recovers {
    get { return this._recovers ?? new Dictionary<GuildUser, int>(0); }
	}
	protected Dictionary<string, object> recovers {
	  set {
	    // Uses the same id-to-user resolution and the same duplicate and null-key behaviour as the
	    // damages setter.
	    this._recovers = new Dictionary<GuildUser, int>(value.Count);
	    foreach (var kv in value) {
	    	var id = Convert.ToInt32(kv.Key);
	      var a = global::GuildUser.Models.Find(id) ?? EnemyGuildUser.Models.Find(id);
	      this._recovers.Add(a, Convert.ToInt32(kv.Value));
	    }
	  }
	}

	Dictionary<GuildUser, int> _apRecovers;
	public Dictionary<GuildUser, int> ApRecovers {
    get { return this._apRecovers ?? new Dictionary<GuildUser, int>(0); }
	}
	protected Dictionary<string, object> ap_recovers {
	  set {
	    // Same resolution as the other maps, stored separately for AP recovery amounts.
	    this._apRecovers = new Dictionary<GuildUser, int>(value.Count);
	    foreach (var kv in value) {
	    	var id = Convert.ToInt32(kv.Key);
	      var a = global::GuildUser.Models.Find(id) ?? EnemyGuildUser.Models.Find(id);
	      this._apRecovers.Add(a, Convert.ToInt32(kv.Value));
	    }
	  }
	}

	/// <summary>
	/// GuildUserGainVolumes and the buff/debuff methods iterate this list directly, so they throw
	/// if it was never assigned.
	/// </summary>
	public List<Gain> Gains { get; protected set; }

	/// <summary>
	/// ログからGuuildUserのゲイン量を計算
	/// </summary>
	/// <returns>The guild user gain volumes.</returns>
	public Dictionary<GuildUser, int> GuildUserGainVolumes() {
		// Sums the values per user: gains of +30 and -10 for the same user give 20, so buffs and
		// debuffs can cancel to zero.
		var results = new Dictionary<GuildUser, int>();
		foreach (var g in Gains) {
			if (results.ContainsKey(g.GuildUser)) {
				results[g.GuildUser] += g.Value;
			} else {
				results.Add(g.GuildUser, g.Value);
			}
		}
		return results;
	}

	/// <summary>
	/// ログからGuildUserの効いたバフの種類を計算
	/// </summary>
	/// <returns>The guild user gain volumes.</returns>
	public Dictionary<GuildUser, List<int>> GuildUserBuffKinds() {
		var results = new Dictionary<GuildUser, List<int>>();
		foreach (var g in Gains) {
			// Only strictly positive gains count as buffs. Zero-valued gains appear in neither the
			// buff nor the debuff result.
			if (0 < g.Value) {
					if (results.ContainsKey(g.GuildUser)) {
						// The same kind can appear more than once in a user's list if several
						// gains of that kind were logged.
						results[g.GuildUser].Add(g.Kind2Int());
					} else {
						var l = new List<int>();
						l.Add(g.Kind2Int());
						results.Add(g.GuildUser, l);
					}
			}
		}
		return results;
	}

	/// <summary>
	/// ログからGuildUserの効いたデバフの種類を計算
	/// </summary>
	/// <returns>The guild user gain volumes.</returns>
	public Dictionary<GuildUser, List<int>> GuildUserDebuffKinds() {
		var results = new Dictionary<GuildUser, List<int>>();
		foreach (var g in Gains) {
			// Mirrors GuildUserBuffKinds but keeps only negative values, so a user with only buffs
			// has no entry here.
			if (g.Value < 0) {
				if (results.ContainsKey(g.GuildUser)) {
					results[g.GuildUser].Add(g.Kind2Int());
				} else {
					var l = new List<int>();
					l.Add(g.Kind2Int());
					results.Add(g.GuildUser, l);
				}
			}
		}
		return results;
	}

	public List<int> Defeated { get; protected set; }
	public List<MainEffect> MainEffects { get; protected set; }
	public List<ReactiveSkill> ReactiveSkills { get; protected set; }

	#endregion

	#region 種別

	public List<int> ComboCardIds { get; protected set; }

	/// <summary>
	/// Each predicate compares the raw Kind int with one enum value, so an unknown code makes all
	/// of them false.
	/// </summary>
	public bool IsAssault { get { return this.Kind == (int)KIND.Assault; } }
	public bool IsMagic { get { return this.Kind == (int)KIND.Magic; } }
	public bool IsHeal { get { return this.Kind == (int)KIND.Heal; } }
	public bool IsBackup { get { return this.Kind == (int)KIND.Backup; } }
	public bool IsShoot { get { return this.Kind == (int)KIND.Shoot; } }
	public bool IsYell { get { return this.Kind == (int)KIND.Yell; } }
	public bool IsReactive { get { return this.Kind == (int)KIND.Reactive; } }
	public bool IsFrontReactive { get { return this.Kind == (int)KIND.FrontReactive; } }
	public bool IsBackReactive { get { return this.Kind == (int)KIND.BackReactive; } }
	public bool IsHeart { get { return this.Kind == (int)KIND.Heart; } }
	public bool IsLimit { get { return this.Kind == (int)KIND.Limit; } }
	public bool IsSpecial { get { return this.Kind == (int)KIND.Special; } }
	public bool IsApRecover { get { return this.Kind == (int)KIND.ApRecover; } }
	public bool IsOther { get { return this.Kind == (int)KIND.Other; } }

	/// <summary>
	/// HeartTiming is nullable. A null timing compares unequal to every value, so IsBoot, IsFire
	/// and IsFinish are all false.
	/// </summary>
	public bool IsBoot {
		get { return this.HeartTiming == (int)HEART_TIMING.Boot; }
	}

	public bool IsFire {
		get { return this.HeartTiming == (int)HEART_TIMING.Fire; }
	}

	public bool IsFinish {
		get { return this.HeartTiming == (int)HEART_TIMING.Finish; }
	}

	/// <summary>
	/// A null KingCommands makes every king-command predicate false.
	/// </summary>
	public bool IsRevive {
		get { return this.KingCommands == (int)KING_COMMANDS.Revive; }
	}

	public bool IsAttackA {
		get { return this.KingCommands == (int)KING_COMMANDS.AttackA; }
	}

	public bool IsAttackB {
		get { return this.KingCommands == (int)KING_COMMANDS.AttackB; }
	}
	
	public bool IsBeforeAngry {
		get { return this.KingCommands == (int)KING_COMMANDS.BeforeAngry; }
	}

	public bool IsBeforeStrongAttack {
		get { return this.KingCommands == (int)KING_COMMANDS.BeforeStrongAttack; }
	}

	public bool IsAssaultBarrier {
		get { return this.KingCommands == (int)KING_COMMANDS.AssaultBarrier; }
	}

	public bool IsMagicBarrier {
		get { return this.KingCommands == (int)KING_COMMANDS.MagicBarrier; }
	}

	public bool IsGetBroken {
		get { return this.KingCommands == (int)KING_COMMANDS.GetBroken; }
	}

	public bool IsAssaultBarrierBreak {
		get { return this.KingCommands == (int)KING_COMMANDS.AssaultBarrierBreak; }
	}

	public bool IsMagicBarrierBreak {
		get { return this.KingCommands == (int)KING_COMMANDS.MagicBarrierBreak; }
	}

	public bool IsExtendBrokenTime {
		get { return this.KingCommands == (int)KING_COMMANDS.ExtendBrokenTime; }
	}

	public bool IsGetAngry {
		get { return this.KingCommands == (int)KING_COMMANDS.GetAngry; }
	}

	public bool IsAngry {
		get { return this.KingCommands == (int)KING_COMMANDS.Angry; }
	}

	public bool IsAngryInfinity {
		get { return this.KingCommands == (int)KING_COMMANDS.AngryInfinity; }
	}

	public bool IsRecoverAp {
		get { return this.KingCommands == (int)KING_COMMANDS.RecoverAp; }
	}
	
	#endregion 種別
	
	public DateTime CreatedAt { get; protected set; }

	/// <summary>
	/// 前衛最大ダメージを出したユーザ
	/// </summary>
	public bool MaxDamage { get; protected set; }

	/// <summary>
	/// 最大咆哮ユーザ
	/// </summary>
	public bool MaxYell { get; protected set; }

	public int Id { get; protected set; }
	protected int Kind { get; set; }
	public KIND KindEnum {
		get {
			// Maps the raw code to the matching named member one case at a time. A new KIND value
			// needs its own case here as well as its predicate.
			switch (this.Kind) {
				case (int)KIND.Assault:
					return KIND.Assault;
				case (int)KIND.Magic:
					return KIND.Magic;
				case (int)KIND.Heal:
					return KIND.Heal;
				case (int)KIND.Backup:
					return KIND.Backup;
				case (int)KIND.Shoot:
					return KIND.Shoot;
				case (int)KIND.Yell:
					return KIND.Yell;
				case (int)KIND.Reactive:
					return KIND.Reactive;
				case (int)KIND.FrontReactive:
					return KIND.FrontReactive;
				case (int)KIND.BackReactive:
					return KIND.BackReactive;
				case (int)KIND.Heart:
					return KIND.Heart;
				case (int)KIND.Limit:
					return KIND.Limit;
				case (int)KIND.Special:
					return KIND.Special;
				case (int)KIND.ApRecover:
					return KIND.ApRecover;
				case (int)KIND.Other:
					return KIND.Other;
			}
			// Unmatched codes return (KIND)0, which callers cannot tell apart from "no kind" by
			// name.
			return 0;
		}
	}

	/// combos != nullならコンボログ
	public string ShortText { get; protected set; }
	public string Text { get; protected set; }
	public int? Combos { get; protected set; }
	public int? Level { get; protected set; }
	public bool? Revival { get; protected set; }
	public int CardId { get; protected set; }
	public int? HeartId { get; protected set; }
	public int? SkillId { get; protected set; }
	public int GuildBattleId { get; protected set; }

	/// <summary>
	/// Special Skill 等
	/// </summary>
	protected int? HeartTiming { get; set; }

  public HEART_TIMING HeartTimingEnum  {
    get { 
    // Switching on the nullable int sends null to the default branch, so a missing timing reads as
    // (HEART_TIMING)0.
    switch (this.HeartTiming) {
      case (int)HEART_TIMING.Boot:
      	return HEART_TIMING.Boot;
      case (int)HEART_TIMING.Fire:
      	return HEART_TIMING.Fire;
      case (int)HEART_TIMING.Finish:
      	return HEART_TIMING.Finish;
      default:
        return 0;
    }
    }
  }

	public bool HasCombo { get; protected set; }
	public int? LimitRate { get; protected set; } // 発動率
	public int? LimitId { get; protected set; } // リーチ
	public int? LimitLevel { get; protected set; }
	public int UserId { get; protected set; }
	public int GuildId { get; protected set; }
	public int? SpecialId { get; protected set; }

	/// killがlift-timingの場合のking commands
	protected int? KingCommands { get; set; }

  public KING_COMMANDS KingCommandsEnum  {
    get { 
    // Null and unknown codes both fall to default and read as (KING_COMMANDS)0. New commands need
    // a case added here and a predicate above.
    switch (this.KingCommands) {
      case (int)KING_COMMANDS.Revive:
      	return KING_COMMANDS.Revive;
      case (int)KING_COMMANDS.AttackA:
      	return KING_COMMANDS.AttackA;
      case (int)KING_COMMANDS.AttackB:
      	return KING_COMMANDS.AttackB;
      case (int)KING_COMMANDS.BeforeAngry:
      	return KING_COMMANDS.BeforeAngry;
      case (int)KING_COMMANDS.BeforeStrongAttack:
      	return KING_COMMANDS.BeforeStrongAttack;
      case (int)KING_COMMANDS.AssaultBarrier:
      	return KING_COMMANDS.AssaultBarrier;
      case (int)KING_COMMANDS.MagicBarrier:
      	return KING_COMMANDS.MagicBarrier;
      case (int)KING_COMMANDS.GetBroken:
      	return KING_COMMANDS.GetBroken;
      case (int)KING_COMMANDS.AssaultBarrierBreak:
      	return KING_COMMANDS.AssaultBarrierBreak;
      case (int)KING_COMMANDS.MagicBarrierBreak:
      	return KING_COMMANDS.MagicBarrierBreak;
      case (int)KING_COMMANDS.ExtendBrokenTime:
      	return KING_COMMANDS.ExtendBrokenTime;
      case (int)KING_COMMANDS.GetAngry:
      	return KING_COMMANDS.GetAngry;
      case (int)KING_COMMANDS.Angry:
      	return KING_COMMANDS.Angry;
      case (int)KING_COMMANDS.AngryInfinity:
      	return KING_COMMANDS.AngryInfinity;
      case (int)KING_COMMANDS.RecoverAp:
      	return KING_COMMANDS.RecoverAp;
      default:
        return 0;
    }
    }
  }

	public int? KingLevel { get; protected set; }
	public int MagicChainCount { get; protected set; }

	#region cached refs

	private User _User = null;
	/// <summary>
	/// Static key selectors that expose each foreign id as int? so non-nullable and nullable ids
	/// can be handled alike.
	/// </summary>
	public static Func<GuildBattleLog, int?> _ByUserId = a => a.UserId;
	public User User {
		// The cached field wins once set. Otherwise User.Models is searched on every access and
		// the result is not stored back.
		get { return this._User ?? User.Models.Find(this.UserId); }
		protected set { this._User = value; }
	}

	private Card _Card = null;
	public static Func<GuildBattleLog, int?> _ByCardId = a => a.CardId;
	public Card Card {
		get { return this._Card ?? Card.Models.Find(this.CardId); }
		protected set { this._Card = value; }
	}

	private Heart _Heart = null;
	public static Func<GuildBattleLog, int?> _ByHeartId = a => a.HeartId;
	public Heart Heart {
		get { return this._Heart ?? Heart.Models.Find(this.HeartId); }
		protected set { this._Heart = value; }
	}

	private Skill _Skill = null;
	public static Func<GuildBattleLog, int?> _BySkillId = a => a.SkillId;
	public Skill Skill {
		get { return this._Skill ?? Skill.Models.Find(this.SkillId); }
		protected set { this._Skill = value; }
	}

	private Special _Special = null;
	public static Func<GuildBattleLog, int?> _BySpecialId = a => a.SpecialId;
	public Special Special {
		get { return this._Special ?? Special.Models.Find(this.SpecialId); }
		protected set { this._Special = value; }
	}

	#endregion cached refs

	/// <summary>
	/// Reference equality short-circuits first. Otherwise two logs are equal only when their
	/// runtime types match exactly and their Ids match, so a subclass instance never equals a base
	/// instance with the same Id.
	/// </summary>
	public override bool Equals(object obj) {
		if (base.Equals (obj))
			return true;

		return obj != null && obj.GetType() == this.GetType() && ((GuildBattleLog) obj).Id == this.Id;
	}

	public override int GetHashCode () {
		// Consistent with Equals because equal logs share type and Id. Every log with Id 0 hashes
		// to 0 regardless of type.
		return this.GetType().GetHashCode() * this.Id.GetHashCode();
	}

	public override string ToString() {
		// The placeholders run from 0 to 23 and match the 24 arguments in order. Adding a field
		// needs both a new index and a new argument, or string.Format throws. Null nullable values
		// print as empty text.
		const string fmt =
			"[GuildBattleLog: MaxDamage={0}, MaxYell={1}, Id={2}, Kind={3}, ShortText={4}, Text={5}, Combos={6}, Level={7}, Revival={8}, CardId={9}, HeartId={10}, SkillId={11}, GuildBattleId={12}, HeartTiming={13}, HasCombo={14}, LimitRate={15}, LimitId={16}, LimitLevel={17}, UserId={18}, GuildId={19}, SpecialId={20}, KingCommands={21}, KingLevel={22}, MagicChainCount={23}]";
		return string.Format(
			fmt, 
			this.MaxDamage, 
			this.MaxYell, 
			this.Id, 
			this.Kind, 
			this.ShortText, 
			this.Text, 
			this.Combos, 
			this.Level, 
			this.Revival, 
			this.CardId, 
			this.HeartId, 
			this.SkillId, 
			this.GuildBattleId, 
			this.HeartTiming, 
			this.HasCombo, 
			this.LimitRate, 
			this.LimitId, 
			this.LimitLevel, 
			this.UserId, 
			this.GuildId, 
			this.SpecialId, 
			this.KingCommands, 
			this.KingLevel, 
			this.MagicChainCount
		);
	}
}

# region 本体

/// <summary>
/// Holds one battle's logs and messages together with own and enemy status. The status setters keep
/// each status object's GuildBattleMatch pointing at the right side.
/// </summary>
public class GuildBattle : GuildBattleMatch {
	public enum Kind {
		FRONT = 0,
		BACK = 1,
	}

	/// <summary>
	/// Ranks 1 to FRONT_COUNT are front-row positions in GuildBattleRank; higher ranks are back-row
	/// positions.
	/// </summary>
	public const int FRONT_COUNT = 5;

	#region match
	public List<GuildBattleLog> Logs { get; set; }
	public List<GuildBattleLog> HeartLogs { get; set; }
	public List<GuildMessage> Messages { get; set; }
	public GuildBattleEnemy Enemy { get; set; }

	/// <summary>
	/// Assigning the enemy match after EnemyStatus repoints the existing enemy status here.
	/// Assigning EnemyStatus later is handled by its own setter, so either order links them.
	/// </summary>
	protected GuildBattleMatch EnemyMatch { 
		set {
			this.Enemy = value;
			if (this._enemyStatus != null) {
				this._enemyStatus.GuildBattleMatch = value;
			}
		}
	}
	
	/// <summary>
	/// Unlike EnemyMatch, this leaves any existing enemy status pointing at its previous match.
	/// </summary>
	protected GuildBattleKing EnemyKing { 
		set {
			this.Enemy = value;
		}
	}
	#endregion
	
	#region status
	GuildBattleStatus _status = null;
	public GuildBattleStatus Status {
		get { return this._status; }
		set {
			this._status = value;
			// Links the status back to this battle. Assigning null throws NullReferenceException
			// on this line.
			this._status.GuildBattleMatch = this;
		}
	}

	GuildBattleStatus _enemyStatus = null;
	public GuildBattleStatus EnemyStatus {
		get { return this._enemyStatus; }
		set {
			this._enemyStatus = value;
			// The link is made only when the enemy is a GuildBattleMatch, so with a king enemy, or
			// before any enemy is set, the status keeps whatever match it already had.
			if (this.Enemy is GuildBattleMatch) {
				this._enemyStatus.GuildBattleMatch = this.Enemy as GuildBattleMatch;
			}
		}
	}
	#endregion
}

#endregion

/// <summary>
/// Wraps one overall rank number and splits it into a row and a position within that row.
/// </summary>
public class GuildBattleRank {
	int real;
	
	public GuildBattleRank(int rank) { real = rank; }

	public bool IsFront() {
		// Ranks up to 5 are front, including 0 and negative values, since only the upper bound is
		// checked.
		return real <= GuildBattle.FRONT_COUNT;
	}

	public bool IsBack() {
		return !IsFront();
	}

	public int Rank() {
		// Front ranks are returned unchanged. Back ranks are renumbered from 1: overall rank 7
		// gives 7 - 5 = 2, the second back-row slot.
		return IsFront() ? real : real - GuildBattle.FRONT_COUNT;
	}
}
