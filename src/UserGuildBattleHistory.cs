/*
 * Holds one user's statistics for one guild battle, each counted value paired with a rank, and
 * builds instances from tabular rows. Creator reduces each column name to a hash code and returns
 * a lambda. For each row, the lambda walks the columns array in step with the record array and
 * copies each recognised non-null cell into the matching property. The static Models collection is
 * the shared store that the query helpers read. Reload replaces that store with one built from new
 * data, so later queries see the new rows. User and GuildBattleHistory resolve their ids against
 * other models' stores when read.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class UserGuildBattleHistory : IModel {
	/// <summary>
	/// Filled only through the protected setter; while it stays null, the getter looks the user up
	/// again on every access and does not store the result.
	/// </summary>
	private User _User = null;
	public User User {
		get {
			// Inside a property named User, User.Models binds to the User type's static member;
			// the int id is wrapped as int? to match Find's parameter.
			return _User ?? User.Models.Find (new int? (UserId));
		}
		protected set { _User = value; }
	}
	/// <summary>
	/// Key selector that yields UserId as a nullable int, the same key type that Find takes.
	/// </summary>
	public static Func<UserGuildBattleHistory,int?> _ByUserId = t => new int? (t.UserId);
	
	private GuildBattleHistory _GuildBattleHistory = null;
	public GuildBattleHistory GuildBattleHistory {
		get {
			// Same cache-or-lookup rule as User, so each uncached access searches whichever
			// GuildBattleHistory store is current at that moment.
			return _GuildBattleHistory ?? GuildBattleHistory.Models.Find (new int? (GuildBattleHistoryId));
		}
		protected set { _GuildBattleHistory = value; }
	}
	public static Func<UserGuildBattleHistory,int?> _ByGuildBattleHistoryId = t => new int? (t.GuildBattleHistoryId);
	
	// Properties
	public int Id { get; protected set; }
	/// <summary>
	/// Stays 0 when the row has no user_id column or its cell is null, so the User lookup then
	/// searches for id 0.
	/// </summary>
	public int UserId { get; protected set; }
	public int GuildBattleHistoryId { get; protected set; }
	public int GivenDamage { get; protected set; }
	public int GivenDamageRank { get; protected set; }
	public int ReceivedDamage { get; protected set; }
	public int ReceivedDamageRank { get; protected set; }
	public int MaxDamage { get; protected set; }
	public int MaxDamageRank { get; protected set; }
	public int GivenStunCount { get; protected set; }
	public int GivenStunCountRank { get; protected set; }
	public int ReceivedStunCount { get; protected set; }
	public int ReceivedStunCountRank { get; protected set; }
	public int AssaultCount { get; protected set; }
	public int AssaultCountRank { get; protected set; }
	public int MagicCount { get; protected set; }
	public int MagicCountRank { get; protected set; }
	public int YellCount { get; protected set; }
	public int YellCountRank { get; protected set; }
	public int MaxYell { get; protected set; }
	public int MaxYellRank { get; protected set; }
	public int GivenYell { get; protected set; }
	public int GivenYellRank { get; protected set; }
	public int CriticalCount { get; protected set; }
	public int CriticalCountRank { get; protected set; }
	public int HealCount { get; protected set; }
	public int HealCountRank { get; protected set; }
	public int BackupCount { get; protected set; }
	public int BackupCountRank { get; protected set; }
	public int ShootCount { get; protected set; }
	public int ShootCountRank { get; protected set; }
	/// <summary>
	/// Stays null unless a row supplies a non-null joined_at cell; IsJoined reads exactly this.
	/// </summary>
	public DateTime? JoinedAt { get; protected set; }
	/// <summary>
	/// Position tested by IsFront; it is 0 when the row gives no index value.
	/// </summary>
	public int Index { get; protected set; }
	/// <summary>
	/// Nullable, so an absent or null cell leaves it null instead of 0 as with the int counters.
	/// </summary>
	public int? TotalUsedAp { get; protected set; }
	
	// Queries
	public static IEnumerable<UserGuildBattleHistory> Where (Func<UserGuildBattleHistory,bool> func)
	{
		return Models.Where (func);
	}
	public static UserGuildBattleHistory Find (int? id)
	{
		return Models.Find (id);
	}
	public static UserGuildBattleHistory First ()
	{
		// Gives null on an empty store rather than throwing, as FirstOrDefault returns the default
		// for a reference type.
		return Models.FirstOrDefault ();
	}
	public static UserGuildBattleHistory Last ()
	{
		return Models.LastOrDefault ();
	}
	public static Models<UserGuildBattleHistory> Models { get { return _models; } }
	/// <summary>
	/// Starts as a one-cell table holding only "id", so the store exists before any Reload supplies
	/// rows; Creator runs once here during static initialisation.
	/// </summary>
	static Models<UserGuildBattleHistory> _models = new Models<UserGuildBattleHistory> (new object[,] {
		{ "id" }
	}, Creator ());
	
	// Reload Model Data
	public static void Reload (object[,] data)
	{
		// Swaps the reference rather than altering the old store, so code still holding the
		// previous Models object keeps seeing the old rows.
		_models = new Models<UserGuildBattleHistory> (data, Creator ());
	}
	
	public static Models<UserGuildBattleHistory>.Creator Creator ()
	{
		// Each column name is hashed once per Creator call, and the lambda compares only these
		// ints, so the columns array it receives must carry codes made the same way, as
		// "name".GetHashCode().
		int id = "id".GetHashCode();
		int user_id = "user_id".GetHashCode();
		int guild_battle_history_id = "guild_battle_history_id".GetHashCode();
		int given_damage = "given_damage".GetHashCode();
		int given_damage_rank = "given_damage_rank".GetHashCode();
		int received_damage = "received_damage".GetHashCode();
		int received_damage_rank = "received_damage_rank".GetHashCode();
		int max_damage = "max_damage".GetHashCode();
		int max_damage_rank = "max_damage_rank".GetHashCode();
		int given_stun_count = "given_stun_count".GetHashCode();
		int given_stun_count_rank = "given_stun_count_rank".GetHashCode();
		int received_stun_count = "received_stun_count".GetHashCode();
		int received_stun_count_rank = "received_stun_count_rank".GetHashCode();
		int assault_count = "assault_count".GetHashCode();
		int assault_count_rank = "assault_count_rank".GetHashCode();
		int magic_count = "magic_count".GetHashCode();
		int magic_count_rank = "magic_count_rank".GetHashCode();
		int yell_count = "yell_count".GetHashCode();
		int yell_count_rank = "yell_count_rank".GetHashCode();
		int max_yell = "max_yell".GetHashCode();
		int max_yell_rank = "max_yell_rank".GetHashCode();
		int given_yell = "given_yell".GetHashCode();
		int given_yell_rank = "given_yell_rank".GetHashCode();
		int critical_count = "critical_count".GetHashCode();
		int critical_count_rank = "critical_count_rank".GetHashCode();
		int heal_count = "heal_count".GetHashCode();
		int heal_count_rank = "heal_count_rank".GetHashCode();
		int backup_count = "backup_count".GetHashCode();
		int backup_count_rank = "backup_count_rank".GetHashCode();
		int shoot_count = "shoot_count".GetHashCode();
		int shoot_count_rank = "shoot_count_rank".GetHashCode();
		int joined_at = "joined_at".GetHashCode();
		int index = "index".GetHashCode();
		int total_used_ap = "total_used_ap".GetHashCode();

		// columns = sql columns in array index order
		return (int[] columns, object[] record) => {
			// A new instance per row; any property whose column is absent keeps its default, 0 for
			// int properties and null for nullable ones.
			UserGuildBattleHistory instance = new UserGuildBattleHistory();
			// The loop runs to columns.Length, so record needs at least that many cells or
			// indexing throws; extra record cells are ignored, as are column codes that match no
			// name below.
			for (int i = 0; i < columns.Length; ++i) {
				int c = columns[i];
				
				// The first matching branch wins, so each column sets at most one property; a null
				// cell is skipped and leaves that property at its default.
				if (c == id) {
					if (record[i] != null) {
						// Convert.ToInt32 accepts numeric types and numeric strings and rounds
						// fractions to the nearest even integer, so 2.5 becomes 2 and 3.5 becomes
						// 4; out-of-range values or non-numeric strings throw.
						instance.Id = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == user_id) {
					if (record[i] != null) {
						instance.UserId = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == guild_battle_history_id) {
					if (record[i] != null) {
						instance.GuildBattleHistoryId = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == given_damage) {
					if (record[i] != null) {
						instance.GivenDamage = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == given_damage_rank) {
					if (record[i] != null) {
						instance.GivenDamageRank = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == received_damage) {
					if (record[i] != null) {
						instance.ReceivedDamage = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == received_damage_rank) {
					if (record[i] != null) {
						instance.ReceivedDamageRank = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == max_damage) {
					if (record[i] != null) {
						instance.MaxDamage = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == max_damage_rank) {
					if (record[i] != null) {
						instance.MaxDamageRank = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == given_stun_count) {
					if (record[i] != null) {
						instance.GivenStunCount = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == given_stun_count_rank) {
					if (record[i] != null) {
						instance.GivenStunCountRank = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == received_stun_count) {
					if (record[i] != null) {
						instance.ReceivedStunCount = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == received_stun_count_rank) {
					if (record[i] != null) {
						instance.ReceivedStunCountRank = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == assault_count) {
					if (record[i] != null) {
						instance.AssaultCount = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == assault_count_rank) {
					if (record[i] != null) {
						instance.AssaultCountRank = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == magic_count) {
					if (record[i] != null) {
						instance.MagicCount = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == magic_count_rank) {
					if (record[i] != null) {
						instance.MagicCountRank = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == yell_count) {
					if (record[i] != null) {
						instance.YellCount = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == yell_count_rank) {
					if (record[i] != null) {
						instance.YellCountRank = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == max_yell) {
					if (record[i] != null) {
						instance.MaxYell = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == max_yell_rank) {
					if (record[i] != null) {
						instance.MaxYellRank = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == given_yell) {
					if (record[i] != null) {
						instance.GivenYell = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == given_yell_rank) {
					if (record[i] != null) {
						instance.GivenYellRank = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == critical_count) {
					if (record[i] != null) {
						instance.CriticalCount = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == critical_count_rank) {
					if (record[i] != null) {
						instance.CriticalCountRank = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == heal_count) {
					if (record[i] != null) {
						instance.HealCount = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == heal_count_rank) {
					if (record[i] != null) {
						instance.HealCountRank = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == backup_count) {
					if (record[i] != null) {
						instance.BackupCount = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == backup_count_rank) {
					if (record[i] != null) {
						instance.BackupCountRank = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == shoot_count) {
					if (record[i] != null) {
						instance.ShootCount = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == shoot_count_rank) {
					if (record[i] != null) {
						instance.ShootCountRank = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == joined_at) {
					if (record[i] != null) {
						// Dates go through Data.ToDateTime instead of Convert, and only non-null
						// cells reach it.
						instance.JoinedAt = Data.ToDateTime(record[i]);
					}
				}
				else if (c == index) {
					if (record[i] != null) {
						instance.Index = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == total_used_ap) {
					if (record[i] != null) {
						// The converted int is wrapped into the nullable property, so any non-null
						// cell here, even 0, gives a value rather than null.
						instance.TotalUsedAp = Convert.ToInt32 (record[i]);
					}
				}
			}
			
			return instance;
		};
	}
	
	// Methods
	public bool IsFront ()
	{
		// Indexes below 5 count as front: Index 4 gives true and Index 5 gives false, and the
		// default 0 from an absent index also gives true.
		return this.Index < 5;
	}
	
	
	public bool IsJoined()
	{
		// True only when a non-null joined_at value was loaded into this instance.
		return this.JoinedAt != null;
	}
	
	
	// Equality
	// Is equal if Ids match
	public override bool Equals (object obj)
	{
		// A match from the base comparison returns true before the Id test runs.
		if (base.Equals (obj)) {
			return true;
		}

		// Requires the exact same runtime type, so a subclass instance with the same Id is not
		// equal, while two records sharing an Id are equal whatever their other fields hold.
		return obj != null 
			&& obj.GetType () == GetType () 
			&& ((UserGuildBattleHistory)obj).Id == Id;
	}
	
	// Custom Hash
	public override int GetHashCode ()
	{
		// Equal Ids give equal hashes, consistent with Equals; an int hashes to its own value, so
		// Id 0 always yields 0 and large products wrap around in unchecked arithmetic.
		return GetType().GetHashCode() * Id.GetHashCode();
	}
	
	// To string
	public override string ToString ()
	{
		// Lists every property in declaration order; a null JoinedAt or TotalUsedAp prints as
		// empty text after its equals sign.
		return string.Format ("[UserGuildBattleHistory: Id={0}, UserId={1}, GuildBattleHistoryId={2}, GivenDamage={3}, GivenDamageRank={4}, ReceivedDamage={5}, ReceivedDamageRank={6}, MaxDamage={7}, MaxDamageRank={8}, GivenStunCount={9}, GivenStunCountRank={10}, ReceivedStunCount={11}, ReceivedStunCountRank={12}, AssaultCount={13}, AssaultCountRank={14}, MagicCount={15}, MagicCountRank={16}, YellCount={17}, YellCountRank={18}, MaxYell={19}, MaxYellRank={20}, GivenYell={21}, GivenYellRank={22}, CriticalCount={23}, CriticalCountRank={24}, HealCount={25}, HealCountRank={26}, BackupCount={27}, BackupCountRank={28}, ShootCount={29}, ShootCountRank={30}, JoinedAt={31}, Index={32}, TotalUsedAp={33}]",
		                    Id, 
		                    UserId, 
		                    GuildBattleHistoryId, 
		                    GivenDamage, 
		                    GivenDamageRank, 
		                    ReceivedDamage, 
		                    ReceivedDamageRank, 
		                    MaxDamage, 
		                    MaxDamageRank, 
		                    GivenStunCount, 
		                    GivenStunCountRank, 
		                    ReceivedStunCount, 
		                    ReceivedStunCountRank, 
		                    AssaultCount, 
		                    AssaultCountRank, 
		                    MagicCount, 
		                    MagicCountRank, 
		                    YellCount, 
		                    YellCountRank, 
		                    MaxYell, 
		                    MaxYellRank, 
		                    GivenYell, 
		                    GivenYellRank, 
		                    CriticalCount, 
		                    CriticalCountRank, 
		                    HealCount, 
		                    HealCountRank, 
		                    BackupCount, 
		                    BackupCountRank, 
		                    ShootCount, 
		                    ShootCountRank, 
		                    JoinedAt, 
		                    Index, 
		                    TotalUsedAp);
	}
}
