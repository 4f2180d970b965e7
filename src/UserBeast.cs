/*
 * Models one creature owned by a player. Reload turns a table of rows into a static Models store,
 * using the delegate returned by Creator, and every lookup (Find, Where, FindByIds and the static
 * lists) reads whichever store was loaded last. Related records (Beast, User, deck entries, heart)
 * are looked up in their own stores unless a setter has attached one. Derived properties combine
 * the loaded stats with Beast data to show level and evolution progress, pick usable items from
 * the user's inventory, and list the creatures that are free to feed or sell.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.Reflection;
using System.Linq;
public class UserBeast : IModel, IUserUnit {
	private Beast _Beast;
	/// <summary>
	/// Key selector that returns the BeastId foreign key as a nullable int, the same shape as the
	/// selectors other models pass to Models._Many and _One.
	/// </summary>
	public static Func<UserBeast, int?> _ByBeastId = (a) => a.BeastId;
	private User _User;
	public static Func<UserBeast, int?> _ByUserId = (a) => a.UserId;
	private List<UserDeckBeast> _UserDeckBeasts;
	private UserBeastHeart _UserBeastHeart;

	/// <summary>
	/// Starts with a store built from a one-cell table holding only "id", so any read before the
	/// first Reload sees only that table.
	/// </summary>
	static Models<UserBeast> _models = new Models<UserBeast>(new[,] { {"id"} }, Creator());

	/// <summary>
	/// The numeric values match the codes stored in DeletedReason; no member exists for 2 or for
	/// null.
	/// </summary>
	public enum DELETED_REASON { Powerup=1,Sell=3 }

	// Constructors
	public UserBeast() {
	}

	// Properties
	public int           Id {get; protected set;}
	public int        Level {get; protected set;}
	public int     AddonLevel {get; protected set;}
	public int          Exp {get; protected set;}
	public int EvolStepExp {get; protected set;}
	public int   AssaultAtk {get; protected set;}
	public int   AssaultDfn {get; protected set;}
	public int    MagicAtk {get; protected set;}
	public int    MagicDfn {get; protected set;}
	public int       Rarity {get; protected set;}
	public int     EvolStep {get; protected set;}
	public int PrevLevelExp {get; protected set;}
	public int NextLevelExp {get; protected set;}
	public int  MaxLevelExp {get; protected set;}
	public int PrevEvolStepExp {get; protected set;}
	public int NextEvolStepExp {get; protected set;}
	public int  PowerupExp {get; protected set;}
	public int PowerupPenny {get; protected set;}
	public int    EvolExp {get; protected set;}
	public int  EvolPenny {get; protected set;}
	public int  BurstPenny {get; protected set;}
	public int  BurstPotential {get; protected set;}
	public int   SellPenny {get; protected set;}
	public int     UserId {get; protected set;}
	public int     BeastId {get; protected set;}
	public bool HasBurstBonus {get; protected set;}
	public bool    Deleted {get; protected set;}
	protected int? DeletedReason {get; set;}
	public DELETED_REASON DeletedReasonEnum {
		get {
			// Any code other than 1 or 3, including null, falls through to (DELETED_REASON)0,
			// which is not a declared member, so comparing it against Powerup or Sell gives false.
			switch(DeletedReason) {
			case 1: return DELETED_REASON.Powerup;
			case 3: return DELETED_REASON.Sell;
			}
			return 0;
		}
	}

	/// <summary>
	/// The getter never stores what it looks up, so unless the setter has attached a Beast, every
	/// read runs a new Find by BeastId.
	/// </summary>
	public Beast Beast {get {return _Beast ?? Beast.Models.Find(BeastId);} protected set {
		_Beast = value;
	}}
	public User User {get {return _User ?? User.Models.Find(UserId);} protected set {
		_User = value;
	}}

	/// <summary>
	/// Unless a list has been attached, every read runs _Many on UserDeckBeast, keyed by this Id.
	/// </summary>
	public List<UserDeckBeast> UserDeckBeasts {get {return _UserDeckBeasts ?? UserDeckBeast.Models._Many(UserDeckBeast._ByUserBeastId, Id);} protected set {
		_UserDeckBeasts = value;
		// Setting the list links each element back to this creature through a reflected UserBeast
		// property; if PropertyCache finds no such property, the link is skipped.
		var p = PropertyCache.GetProperty(typeof(UserDeckBeast), "UserBeast");
		if(p != null)
			foreach(var a in value) p.SetValue(a, this, null);
	}}
	public UserBeastHeart UserBeastHeart {get {return _UserBeastHeart ?? UserBeastHeart.Models._One(UserBeastHeart._ByUserBeastId, Id);} protected set {
		_UserBeastHeart = value;
		var p = PropertyCache.GetProperty(typeof(UserBeastHeart), "UserBeast");
		// Unlike the list setter, a null heart is accepted and simply stored.
		if(p != null && value != null) p.SetValue(value, this, null);
	}}

	public bool IsBeast { get { return true; } }

	// IUserUnit Implementations
	public IUnit Unit { get { return Beast; } }

	/// <summary>
	/// True when the Beast has at least one BeastHeart, whether or not a UserBeastHeart row exists.
	/// </summary>
	public bool HasSkill { get { return Beast.BeastHearts.Count > 0; } }
	
	/// <summary>
	/// Sum of the four combat stats; for example 10 + 8 + 12 + 6 = 36.
	/// </summary>
	public int TotalStrength { get {
			return AssaultAtk + AssaultDfn + MagicAtk + MagicDfn;
	}}
	
	/// <summary>
	/// Candidates come from the logged-in user, not from this creature's owner; != is a reference
	/// comparison because the class overloads no operators, so only this exact instance is dropped.
	/// </summary>
	public List<UserBeast> PowerupFeeds() {
		return User.Me.UserBeastsNotInDeck().Where(a => a != this).ToList();
	}
	
	/// <summary>
	/// Scans the whole store and keeps records whose Id appears in ids; repeated ids do not repeat
	/// results, and the order follows the store.
	/// </summary>
	public static List<UserBeast> FindByIds(List<int> ids) {
		return Models.Where(a=> ids.Contains(a.Id)).ToList();
	}
	
	/// <summary>
	/// Every creature of the current user, with no deck or level filter.
	/// </summary>
	public static List<UserBeast> PowerupableUserBeasts() {
		return User.Me.UserBeasts.ToList();
	}
	
	/// <summary>
	/// For example, PreMaxLevel 50 with AddonLevel 5 gives 55.
	/// </summary>
	public  int MaxLevel { get {
			return Beast.PreMaxLevel + AddonLevel;
	}}

	/// <summary>
	/// Clamped at zero: MaxLevelExp 1000 with Exp 1200 gives 0, not -200.
	/// </summary>
	public  int NeededMaxExp { get {
		 return Math.Max(MaxLevelExp - Exp, 0); 
	}}

	public float ExpSliderValue { get {
		// Fraction of the way through the current level: Exp 150 between PrevLevelExp 100 and
		// NextLevelExp 200 gives 0.5; when Level equals MaxLevel exactly, the value is fixed at 1.
		return MaxLevel == Level ? 1f: (float)(Exp - PrevLevelExp) / (NextLevelExp - PrevLevelExp);
	}}

	public float EvolStepExpSliderValue { get {
		// Same interpolation for evolution steps, fixed at 1 once EvolStep reaches
		// Beast.MaxEvolStep.
		return EvolStep < Beast.MaxEvolStep ? (float)(EvolStepExp - PrevEvolStepExp) / (NextEvolStepExp - PrevEvolStepExp) : 1F;
	}}

	public List<UserItem> BeastupItems() {
		// The tests run in order and the first true one keeps the item: level-up items until
		// MaxLevel, skill items while the heart is below its max, evolution items until the last
		// step, and burst items only when their rarity equals Rarity. Only burst items need a
		// positive Amount.
		return User.UserItems.Where(a => {
			if(a.Item.IsBeastup() && Level != MaxLevel) return true;
			if(a.Item.IsSkillupBeast() || a.Item.IsSkillupAll()) {
				// A creature with no heart is not offered skill items.
				if(UserBeastHeart != null && UserBeastHeart.Level != UserBeastHeart.Heart.MaxLevel)
					return true;
			}
			if(a.Item.IsEvolup() && EvolStep != Beast.MaxEvolStep) return true;
			return a.Item.IsBurstBeast() && a.Item.BurstRarity() == Rarity && a.Amount > 0;
		}).ToList().SortBy(a => a.Item.Id);
	}
	/// <summary>
	/// Same item kinds without checking this creature's state; burst items still need a positive
	/// Amount, but their rarity is ignored.
	/// </summary>
	public List<UserItem> BeastupAllItems() {
		return (User.UserItems.Where(a => 
				a.Item.IsBeastup() ||
				a.Item.IsSkillupBeast() ||
				a.Item.IsSkillupAll() ||
				a.Item.IsEvolup() ||
				(a.Item.IsBurstBeast() && a.Amount > 0)
		)).ToList().SortBy(a => a.Item.Id);
	}
	
	public static List<UserBeast> AllUserBeastsInDeck() {
		// A creature placed in several decks appears once for each deck.
		return User.Me.UserDecks.SelectMany(x => x.UserBeasts).ToList();
	}
	
	public static List<UserBeast> SellableUserBeasts() {
		var allUserBeasts = User.Me.UserBeasts;
		var inDeckList = AllUserBeastsInDeck();
		// Removes by Id every creature found in any deck, so the repeats from AllUserBeastsInDeck
		// do no harm.
		return allUserBeasts.ExceptBy(inDeckList, x => x.Id).ToList();
	}
	
	/// <summary>
	/// Uses &gt;= rather than the == in ExpSliderValue, so a level above MaxLevel still counts as
	/// maxed.
	/// </summary>
	public bool IsMaxLevel { get { return Level >= MaxLevel; } }
	/// <summary>
	/// A creature without a heart counts as fully levelled.
	/// </summary>
	public bool IsMaxAllSkillLevel { get { return UserBeastHeart == null || UserBeastHeart.IsMaxLevel; } }
	public bool IsMaxEvol() { return EvolStep >= Beast.MaxEvolStep; }
	/// <summary>
	/// Reads the raw code directly; 1 and 3 match the DELETED_REASON values.
	/// </summary>
	public bool IsPowerup { get { return DeletedReason == 1; } }
	public bool IsSell { get { return DeletedReason == 3; } }

	#region Static Accessors
    /// <summary>
    /// Each accessor reads the current store, so after a Reload it sees the new data.
    /// </summary>
    public static IEnumerable<UserBeast> Where(Func<UserBeast, bool> func) {return Models.Where(func);} 
    public static UserBeast Find(int? id) {return Models.Find(id);} 
    public static UserBeast First() {return Models.FirstOrDefault();} 
    public static UserBeast Last() {return Models.LastOrDefault();} 

	// Connectors
	public static Models<UserBeast> Models {
		get {
			return _models;
		}
	}

	/// <summary>
	/// Replaces the whole store; UserBeast objects fetched earlier keep their old values and are
	/// not part of the new store.
	/// </summary>
	public static void Reload(object[,] data) {
		_models = new Models<UserBeast>(data, Creator());
	}

	public static Models<UserBeast>.Creator Creator() {
			// The name hashes are computed once per Creator call and captured by the returned
			// delegate; a field is filled only if its entry in columns holds the same GetHashCode
			// value of its column name.
			var ID = "id".GetHashCode();
			var LEVEL = "level".GetHashCode();
			var ADDON_LEVEL = "addon_level".GetHashCode();
			var EXP = "exp".GetHashCode();
			var EVOL_STEP_EXP = "evol_step_exp".GetHashCode();
			var ASSAULT_ATK = "assault_atk".GetHashCode();
			var ASSAULT_DFN = "assault_dfn".GetHashCode();
			var MAGIC_ATK = "magic_atk".GetHashCode();
			var MAGIC_DFN = "magic_dfn".GetHashCode();
			var RARITY = "rarity".GetHashCode();
			var EVOL_STEP = "evol_step".GetHashCode();
			var PREV_LEVEL_EXP = "prev_level_exp".GetHashCode();
			var NEXT_LEVEL_EXP = "next_level_exp".GetHashCode();
			var MAX_LEVEL_EXP = "max_level_exp".GetHashCode();
			var PREV_EVOL_STEP_EXP = "prev_evol_step_exp".GetHashCode();
			var NEXT_EVOL_STEP_EXP = "next_evol_step_exp".GetHashCode();
			var POWERUP_EXP = "powerup_exp".GetHashCode();
			var POWERUP_PENNY = "powerup_penny".GetHashCode();
			var EVOL_EXP = "evol_exp".GetHashCode();
			var EVOL_PENNY = "evol_penny".GetHashCode();
			var BURST_PENNY = "burst_penny".GetHashCode();
			var BURST_POTENTIAL = "burst_potential".GetHashCode();
			var SELL_PENNY = "sell_penny".GetHashCode();
			var USER_ID = "user_id".GetHashCode();
			var BEAST_ID = "beast_id".GetHashCode();
			var HAS_BURST_BONUS = "has_burst_bonus".GetHashCode();
			var DELETED = "deleted".GetHashCode();
			var DELETED_REASON = "deleted_reason".GetHashCode();
				return (int[] columns, object[] record) => {
					var v = new UserBeast();
					// Unknown columns are skipped, null cells leave the field at its default (0,
					// false or null), and values pass through Convert, so numeric strings are
					// parsed and out-of-range numbers throw; if two names ever shared a hash, the
					// earlier branch would win.
					for(int i = 0, max = columns.Length; i < max; i++) {var c = columns[i];if (c == ID) { if(record[i] != null) {v.Id  = Convert.ToInt32(record[i]);}} else if (c == LEVEL) { if(record[i] != null) {v.Level  = Convert.ToInt32(record[i]);}} else if (c == ADDON_LEVEL) { if(record[i] != null) {v.AddonLevel  = Convert.ToInt32(record[i]);}} else if (c == EXP) { if(record[i] != null) {v.Exp  = Convert.ToInt32(record[i]);}} else if (c == EVOL_STEP_EXP) { if(record[i] != null) {v.EvolStepExp  = Convert.ToInt32(record[i]);}} else if (c == ASSAULT_ATK) { if(record[i] != null) {v.AssaultAtk  = Convert.ToInt32(record[i]);}} else if (c == ASSAULT_DFN) { if(record[i] != null) {v.AssaultDfn  = Convert.ToInt32(record[i]);}} else if (c == MAGIC_ATK) { if(record[i] != null) {v.MagicAtk  = Convert.ToInt32(record[i]);}} else if (c == MAGIC_DFN) { if(record[i] != null) {v.MagicDfn  = Convert.ToInt32(record[i]);}} else if (c == RARITY) { if(record[i] != null) {v.Rarity  = Convert.ToInt32(record[i]);}} else if (c == EVOL_STEP) { if(record[i] != null) {v.EvolStep  = Convert.ToInt32(record[i]);}} else if (c == PREV_LEVEL_EXP) { if(record[i] != null) {v.PrevLevelExp  = Convert.ToInt32(record[i]);}} else if (c == NEXT_LEVEL_EXP) { if(record[i] != null) {v.NextLevelExp  = Convert.ToInt32(record[i]);}} else if (c == MAX_LEVEL_EXP) { if(record[i] != null) {v.MaxLevelExp  = Convert.ToInt32(record[i]);}} else if (c == PREV_EVOL_STEP_EXP) { if(record[i] != null) {v.PrevEvolStepExp  = Convert.ToInt32(record[i]);}} else if (c == NEXT_EVOL_STEP_EXP) { if(record[i] != null) {v.NextEvolStepExp  = Convert.ToInt32(record[i]);}} else if (c == POWERUP_EXP) { if(record[i] != null) {v.PowerupExp  = Convert.ToInt32(record[i]);}} else if (c == POWERUP_PENNY) { if(record[i] != null) {v.PowerupPenny  = Convert.ToInt32(record[i]);}} else if (c == EVOL_EXP) { if(record[i] != null) {v.EvolExp  = Convert.ToInt32(record[i]);}} else if (c == EVOL_PENNY) { if(record[i] != null) {v.EvolPenny  = Convert.ToInt32(record[i]);}} else if (c == BURST_PENNY) { if(record[i] != null) {v.BurstPenny  = Convert.ToInt32(record[i]);}} else if (c == BURST_POTENTIAL) { if(record[i] != null) {v.BurstPotential  = Convert.ToInt32(record[i]);}} else if (c == SELL_PENNY) { if(record[i] != null) {v.SellPenny  = Convert.ToInt32(record[i]);}} else if (c == USER_ID) { if(record[i] != null) {v.UserId  = Convert.ToInt32(record[i]);}} else if (c == BEAST_ID) { if(record[i] != null) {v.BeastId  = Convert.ToInt32(record[i]);}} else if (c == HAS_BURST_BONUS) { if(record[i] != null) {v.HasBurstBonus  = Convert.ToBoolean(record[i]);}} else if (c == DELETED) { if(record[i] != null) {v.Deleted  = Convert.ToBoolean(record[i]);}} else if (c == DELETED_REASON) { if(record[i] != null) {v.DeletedReason  = Convert.ToInt32(record[i]);}}}

					return v;
				};
		}
	#endregion
	
	public override bool Equals(object obj) {
		// Equal when it is the same reference, or when the runtime types match exactly and the Ids
		// match; an instance of a subclass never equals a plain UserBeast.
		if(base.Equals(obj)) {return true;}
		return obj != null && obj.GetType() == this.GetType() ? ((UserBeast)obj).Id == Id: false;
	}

	public override int GetHashCode() {
		// Uses only the type and Id, so it agrees with Equals; every record with Id 0 hashes to 0.
		return GetType().GetHashCode() * Id.GetHashCode();
	}
	
	public override string ToString() {
		return string.Format("[UserBeast: Id={0}, Level={1}, AddonLevel={2}, Exp={3}, EvolStepExp={4}, AssaultAtk={5}, AssaultDfn={6}, MagicAtk={7}, MagicDfn={8}, Rarity={9}, EvolStep={10}, PrevLevelExp={11}, NextLevelExp={12}, MaxLevelExp={13}, PrevEvolStepExp={14}, NextEvolStepExp={15}, PowerupExp={16}, PowerupPenny={17}, EvolExp={18}, EvolPenny={19}, BurstPenny={20}, BurstPotential={21}, SellPenny={22}, UserId={23}, BeastId={24}, HasBurstBonus={25}, Deleted={26}, DeletedReason={27}]", Id, Level, AddonLevel, Exp, EvolStepExp, AssaultAtk, AssaultDfn, MagicAtk, MagicDfn, Rarity, EvolStep, PrevLevelExp, NextLevelExp, MaxLevelExp, PrevEvolStepExp, NextEvolStepExp, PowerupExp, PowerupPenny, EvolExp, EvolPenny, BurstPenny, BurstPotential, SellPenny, UserId, BeastId, HasBurstBonus, Deleted, DeletedReason);
	}
}
