/*
 * Holds one row of card data in a static Models<Card> collection and derives evolution-chain views
 * from NextCardId links. Creator builds the delegate that maps hashed column names onto
 * properties, and Reload swaps in a new collection built with it. Navigation properties return an
 * assigned backing field, or else they query the current collections on each read. PrevCards and
 * NextCards walk those links, and CardsInEvol, SkillsInCurrentEvol and EvolutionUpSum build on the
 * walks. Equality by runtime type and Id is what stops a walk at a repeated card.
 */
using System;
using System.Collections.Generic;
using UniLinq;


#pragma warning disable 1591

public class Card : IModel, IUnit
{
	/// <summary>
	/// IsNpc treats ids from this value upward as NPC cards: 990000 is one, 989999 is not.
	/// </summary>
	const int NPC_ID_FROM = 990000;
	
	public bool IsNpc { get { return Id >= NPC_ID_FROM; } }

	/// <summary>
	/// Walks PrevCard links backward and inserts each predecessor at the front, so the list runs
	/// oldest first and ends with this card: for A to B to C, calling on C gives [A, B, C]. The
	/// walk stops when no predecessor resolves or when one already in the list comes up again, so a
	/// cyclic chain still ends.
	/// </summary>
	public List<Card> PrevCards()
	{
		var result = new List<Card>(4);
		result.Add(this);
		var current = this;
		while (current.PrevCard != null && !result.Contains(current.PrevCard)) {
			current = current.PrevCard;
			result.Insert(0, current);
		}
		return result;
	}

	/// <summary>
	/// Mirror of PrevCards that follows NextCard and appends, so calling on A gives [A, B, C]; the
	/// same repeat check ends a cycle.
	/// </summary>
	public List<Card> NextCards()
	{
		var result = new List<Card>(4);
		result.Add(this);
		var current = this;
		while (current.NextCard != null && !result.Contains(current.NextCard)) {
			current = current.NextCard;
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Calling on B: PrevCards gives [A, B], removing this card leaves [A], and appending NextCards
	/// [B, C] yields the whole chain [A, B, C] with B once.
	/// </summary>
	public List<Card> CardsInEvol()
	{
		var result = this.PrevCards();
		result.Remove(this);
		result.AddRange(this.NextCards());
		return result;
	}

	/// <summary>
	/// Gathers the skills of this card and its predecessors, oldest first, and keeps one entry per
	/// SkillId, so a skill listed at several steps appears once; steps after this card are not
	/// included.
	/// </summary>
	public List<CardSkill> SkillsInCurrentEvol()
	{
		var cardSkills = this.PrevCards().SelectMany(x => x.CardSkills);
		return cardSkills.DistinctBy(x => x.SkillId).ToList();
	}

	/// <summary>
	/// Rarity 2 and above, which is R or higher in the RarityEnum mapping.
	/// </summary>
	public bool IsGERare { get { return Rarity >= 2; } }

	/// <summary>
	/// Tests the rarity of the evolution origin card, not this card's own.
	/// </summary>
	public bool IsGetableMedal { get { return Origin.Rarity >= 2; } }

	#region

	/// <summary>
	/// Values outside 1 to 5 give default(RARITY), which is 0 and no named member, so IsNormal
	/// through IsLegend are all false and RarityDisplayName returns an empty string.
	/// </summary>
	public RARITY RarityEnum {
		get {
			switch (Rarity) {
			case  1: return RARITY.N;
			case  2: return RARITY.R;
			case  3: return RARITY.SR;
			case  4: return RARITY.UR;
			case  5: return RARITY.LG;
			default: return default(RARITY);
			}
		}
	}

	public bool IsNormal    { get { return this.RarityEnum == RARITY.N; } }

	public bool IsRare      { get { return this.RarityEnum == RARITY.R; } }

	public bool IsSuperRare { get { return this.RarityEnum == RARITY.SR; } }

	public bool IsUltraRare { get { return this.RarityEnum == RARITY.UR; } }
    
    public bool IsLegend { get { return this.RarityEnum == RARITY.LG; } }

    public static string RarityDisplayName(RARITY rarity)
	{
		switch (rarity) {
		case RARITY.N:  return "N";
		case RARITY.R:  return "R";
		case RARITY.SR: return "SR";
		case RARITY.UR: return "UR";
        case RARITY.LG: return "LG";
		default: return String.Empty;
		}
	}

	/// <summary>
	/// Unmapped values, including the (KIND)0 that KindEnum returns for unknown codes, yield
	/// String.Empty.
	/// </summary>
	public static string KindDisplayName(KIND kind)
	{
		switch (kind) {
		case KIND.Human: return "人";
		case KIND.God:   return "神";
		case KIND.Daemon:       return "魔";
		default: return String.Empty;
		}
	}

	/// <summary>
	/// Cards without PublishAt are always included; the others are included once Times.Now reaches
	/// PublishAt, inclusive.
	/// </summary>
	public static IEnumerable<Card> PublishingCards()
	{
		return Models.Where(x => !x.PublishAt.HasValue || Times.Now >= x.PublishAt.Value);
	}

	public bool IsBeast {
		get { return false; }
	}

	public Unit.UnitStandViewScale StandViewScale {
		get { return Unit.UnitStandViewScale.Normal; }
	}

	#endregion
	

	public RARITY EvolOriginRarity { get { return Find(EvolOrigin).RarityEnum; } }

	/// <summary>
	/// Each base stat plus EvolutionUpSum: with EvolutionUp 0, 5 and 10 along A to B to C, a
	/// BaseAssaultAtk of 100 on C becomes 115.
	/// </summary>
	public int BaseEvolAssaultAtk { get { return BaseAssaultAtk + EvolutionUpSum; } }
	public int BaseEvolAssaultDfn { get { return BaseAssaultDfn + EvolutionUpSum; } }
	public int BaseEvolMagicAtk { get { return BaseMagicAtk + EvolutionUpSum; } }
	public int BaseEvolMagicDfn { get { return BaseMagicDfn + EvolutionUpSum; } }

	public bool CanEvolution { get { return NextCard != null; } }

	/// <summary>
	/// Cache for EvolutionUpSum, null until the first read and never cleared, so an instance kept
	/// across a Reload keeps its old sum.
	/// </summary>
	int? _evolutionUpSum = null;
	int EvolutionUpSum {
		get {
			// Sums EvolutionUp over this card and every predecessor. The assignment in parentheses
			// stores the result and yields the int? whose Value is returned, and later reads stop
			// at ??.
			return _evolutionUpSum ?? (_evolutionUpSum = this.PrevCards().Sum(x => x.EvolutionUp)).Value;
		}
	}

	public IUnit EvolOriginUnit { get { return Find(this.EvolOrigin); } }

	public bool IsHuman  { get { return Kind == (int)KIND.Human; } }
	public bool IsGod    { get { return Kind == (int)KIND.God; } }
	public bool IsDaemon { get { return Kind == (int)KIND.Daemon; } }
	
	
	// Properties
	public int Id { get; protected set; }
	
	public string Name { get; protected set; }
	
	public string Label { get; protected set; }
	
	public string FlavorText { get; protected set; }
	
	protected int Kind { get; set; }
	
	/// <summary>
	/// Codes 1 to 3 map to the named kinds; any other code gives (KIND)0, which has no name.
	/// </summary>
	public KIND KindEnum {
		get {
			switch (Kind) {
			case  1: return KIND.Human;
			case  2: return KIND.God;
			case  3: return KIND.Daemon;
			default: return (KIND)0;
			}
		}
	}
	
	public int Cost { get; protected set; }
	
	public int Rarity { get; protected set; }
	
	public int EvolOrigin { get; protected set; }
	
	public int EvolStep { get; protected set; }
	
	public int MaxEvolStep { get; protected set; }
	
	public int PreMaxLevel { get; protected set; }
	
	public int BaseAssaultAtk { get; protected set; }
	
	public int BaseAssaultDfn { get; protected set; }
	
	public int BaseMagicAtk { get; protected set; }
	
	public int BaseMagicDfn { get; protected set; }
	
	public float Up1AssaultAtk { get; protected set; }
	
	public float Up1AssaultDfn { get; protected set; }
	
	public float Up1MagicAtk { get; protected set; }
	
	public float Up1MagicDfn { get; protected set; }
	
	public float Up2AssaultAtk { get; protected set; }
	
	public float Up2AssaultDfn { get; protected set; }
	
	public float Up2MagicAtk { get; protected set; }
	
	public float Up2MagicDfn { get; protected set; }
	
	public float Up3AssaultAtk { get; protected set; }
	
	public float Up3AssaultDfn { get; protected set; }
	
	public float Up3MagicAtk { get; protected set; }
	
	public float Up3MagicDfn { get; protected set; }
	
	public int EvolutionUp { get; protected set; }
	
	public int BurstUp { get; protected set; }
	
	/// <summary>
	/// Id of the next evolution step. NextCard resolves it, and PrevCard finds the card whose value
	/// here equals its own Id.
	/// </summary>
	public int NextCardId { get; protected set; }
	
	public int ImageNumber { get; protected set; }

	public int VersionNumber { get; protected set; }

	public string TalkAppear { get; protected set; }
	
	public int? ImageEvolStep { get; protected set; }
	
	public DateTime? PublishAt { get; protected set; }
	

	/// <summary>
	/// Assigned only through the CardSkills setter; while it is null, each read queries
	/// CardSkill.Models again.
	/// </summary>
	List<CardSkill> _CardSkills;
	public List<CardSkill> CardSkills {
		get {
			return _CardSkills ?? CardSkill.Models._Many(CardSkill._ByCardId, Id);
		}
		
		protected set {
			_CardSkills = value;
			// Finds CardSkill.Card by reflection and points each item's Card at this instance, so
			// their getter skips the lookup; if the property is not found, the items are left as
			// they are.
			var p = global::PropertyCache.GetProperty(typeof(CardSkill), "Card");
			if (p != null) {
				foreach (var item in value) {
					p.SetValue(item, this, null);
				}
			}
		}
	}
	
	Card _NextCard;
	public static Func<Card, int?> _ByNextCardId = card => card.NextCardId;
	public Card NextCard {
		get {
			return _NextCard ?? Models.Find(NextCardId);
		}
		
		protected set {
			_NextCard = value;
		}
	}

	Card _PrevCard;
	public Card PrevCard {
		get {
			// The card whose NextCardId equals this Id, that is, the previous step that PrevCards
			// walks through.
			return _PrevCard ?? Models._One(_ByNextCardId, Id);
		}
		
		protected set {
			_PrevCard = value;
		}
	}

	Card _Origin;
	public static Func<Card, int?> _ByEvolOrigin = card => card.EvolOrigin;
	public Card Origin {
		get {
			return _Origin ?? Models.Find(EvolOrigin);
		}
		
		protected set {
			_Origin = value;
		}
	}
	
	List<Card> _EvolCards;
	public List<Card> EvolCards {
		get {
			// Cards that name this card's Id as their EvolOrigin.
			return _EvolCards ?? Models._Many(_ByEvolOrigin, Id);
		}
		
		protected set {
			_EvolCards = value;
		}
	}
	
	
	/// <summary>
	/// Built at type initialisation from a one-cell array holding "id", so Models is non-null
	/// before the first Reload.
	/// </summary>
	static Models<Card> _models = new Models<Card>(new object[,]{{"id"}}, Creator());
	#region find methods
	
	public static IEnumerable<Card> Where(Func<Card, bool> func)
	{
		return Models.Where(func);
	}
	
	public static Card Find(int? id)
	{
		return Models.Find(id);
	}
	
	public static Card First()
	{
		return Models.FirstOrDefault();
	}
	
	public static Card Last()
	{
		return Models.LastOrDefault();
	}
	#endregion

	#region instance methods
	public static Models<Card> Models {
		get { return _models; }
	}

	/// <summary>
	/// Replaces the whole collection; Card instances taken from the previous one are not updated
	/// and keep any cached or assigned values.
	/// </summary>
	public static void Reload(object[,] data)
	{
		_models = new Models<Card>(data, Creator());
	}
	
	/// <summary>
	/// Hashes each column name once, then returns a delegate that turns one record into a Card. The
	/// columns array must carry the same string hash codes as computed here, and each value is read
	/// at the index of its column.
	/// </summary>
	public static Models<Card>.Creator Creator()
	{
		var id_ = "id".GetHashCode();
		var name_ = "name".GetHashCode();
		var label_ = "label".GetHashCode();
		var flavor_text_ = "flavor_text".GetHashCode();
		var kind_ = "kind".GetHashCode();
		var cost_ = "cost".GetHashCode();
		var rarity_ = "rarity".GetHashCode();
		var evol_origin_ = "evol_origin".GetHashCode();
		var evol_step_ = "evol_step".GetHashCode();
		var max_evol_step_ = "max_evol_step".GetHashCode();
		var pre_max_level_ = "pre_max_level".GetHashCode();
		var base_assault_atk_ = "base_assault_atk".GetHashCode();
		var base_assault_dfn_ = "base_assault_dfn".GetHashCode();
		var base_magic_atk_ = "base_magic_atk".GetHashCode();
		var base_magic_dfn_ = "base_magic_dfn".GetHashCode();
		var up1_assault_atk_ = "up1_assault_atk".GetHashCode();
		var up1_assault_dfn_ = "up1_assault_dfn".GetHashCode();
		var up1_magic_atk_ = "up1_magic_atk".GetHashCode();
		var up1_magic_dfn_ = "up1_magic_dfn".GetHashCode();
		var up2_assault_atk_ = "up2_assault_atk".GetHashCode();
		var up2_assault_dfn_ = "up2_assault_dfn".GetHashCode();
		var up2_magic_atk_ = "up2_magic_atk".GetHashCode();
		var up2_magic_dfn_ = "up2_magic_dfn".GetHashCode();
		var up3_assault_atk_ = "up3_assault_atk".GetHashCode();
		var up3_assault_dfn_ = "up3_assault_dfn".GetHashCode();
		var up3_magic_atk_ = "up3_magic_atk".GetHashCode();
		var up3_magic_dfn_ = "up3_magic_dfn".GetHashCode();
		var evolution_up_ = "evolution_up".GetHashCode();
		var burst_up_ = "burst_up".GetHashCode();
		var next_card_id_ = "next_card_id".GetHashCode();
		var image_number_ = "image_number".GetHashCode();
		var version_number_ = "version_number".GetHashCode();
		var talk_appear_ = "talk_appear".GetHashCode();
		var image_evol_step_ = "image_evol_step".GetHashCode();
		var publish_at_ = "publish_at".GetHashCode();
		
		return new Models<Card>.Creator((columns, record) => {
			var model = new Card();
			
			// Each column matches at most one property. Unmatched columns are skipped, null cells
			// leave the property at its default, and a repeated column overwrites the earlier
			// value.
			for (var j_ = 0; j_ < columns.Length; ++j_) {
				var c = columns[j_];
				
				if (c == id_) {
					if (record[j_] != null) model.Id = Convert.ToInt32(record[j_]);
				}
				else if (c == name_) {
					if (record[j_] != null) model.Name = Convert.ToString(record[j_]);
				}
				else if (c == label_) {
					if (record[j_] != null) model.Label = Convert.ToString(record[j_]);
				}
				else if (c == flavor_text_) {
					if (record[j_] != null) model.FlavorText = Convert.ToString(record[j_]);
				}
				else if (c == kind_) {
					if (record[j_] != null) model.Kind = Convert.ToInt32(record[j_]);
				}
				else if (c == cost_) {
					if (record[j_] != null) model.Cost = Convert.ToInt32(record[j_]);
				}
				else if (c == rarity_) {
					if (record[j_] != null) model.Rarity = Convert.ToInt32(record[j_]);
				}
				else if (c == evol_origin_) {
					if (record[j_] != null) model.EvolOrigin = Convert.ToInt32(record[j_]);
				}
				else if (c == evol_step_) {
					if (record[j_] != null) model.EvolStep = Convert.ToInt32(record[j_]);
				}
				else if (c == max_evol_step_) {
					if (record[j_] != null) model.MaxEvolStep = Convert.ToInt32(record[j_]);
				}
				else if (c == pre_max_level_) {
					if (record[j_] != null) model.PreMaxLevel = Convert.ToInt32(record[j_]);
				}
				else if (c == base_assault_atk_) {
					if (record[j_] != null) model.BaseAssaultAtk = Convert.ToInt32(record[j_]);
				}
				else if (c == base_assault_dfn_) {
					if (record[j_] != null) model.BaseAssaultDfn = Convert.ToInt32(record[j_]);
				}
				else if (c == base_magic_atk_) {
					if (record[j_] != null) model.BaseMagicAtk = Convert.ToInt32(record[j_]);
				}
				else if (c == base_magic_dfn_) {
					if (record[j_] != null) model.BaseMagicDfn = Convert.ToInt32(record[j_]);
				}
				else if (c == up1_assault_atk_) {
					if (record[j_] != null) model.Up1AssaultAtk = Convert.ToSingle(record[j_]);
				}
				else if (c == up1_assault_dfn_) {
					if (record[j_] != null) model.Up1AssaultDfn = Convert.ToSingle(record[j_]);
				}
				else if (c == up1_magic_atk_) {
					if (record[j_] != null) model.Up1MagicAtk = Convert.ToSingle(record[j_]);
				}
				else if (c == up1_magic_dfn_) {
					if (record[j_] != null) model.Up1MagicDfn = Convert.ToSingle(record[j_]);
				}
				else if (c == up2_assault_atk_) {
					if (record[j_] != null) model.Up2AssaultAtk = Convert.ToSingle(record[j_]);
				}
				else if (c == up2_assault_dfn_) {
					if (record[j_] != null) model.Up2AssaultDfn = Convert.ToSingle(record[j_]);
				}
				else if (c == up2_magic_atk_) {
					if (record[j_] != null) model.Up2MagicAtk = Convert.ToSingle(record[j_]);
				}
				else if (c == up2_magic_dfn_) {
					if (record[j_] != null) model.Up2MagicDfn = Convert.ToSingle(record[j_]);
				}
				else if (c == up3_assault_atk_) {
					if (record[j_] != null) model.Up3AssaultAtk = Convert.ToSingle(record[j_]);
				}
				else if (c == up3_assault_dfn_) {
					if (record[j_] != null) model.Up3AssaultDfn = Convert.ToSingle(record[j_]);
				}
				else if (c == up3_magic_atk_) {
					if (record[j_] != null) model.Up3MagicAtk = Convert.ToSingle(record[j_]);
				}
				else if (c == up3_magic_dfn_) {
					if (record[j_] != null) model.Up3MagicDfn = Convert.ToSingle(record[j_]);
				}
				else if (c == evolution_up_) {
					if (record[j_] != null) model.EvolutionUp = Convert.ToInt32(record[j_]);
				}
				else if (c == burst_up_) {
					if (record[j_] != null) model.BurstUp = Convert.ToInt32(record[j_]);
				}
				else if (c == next_card_id_) {
					if (record[j_] != null) model.NextCardId = Convert.ToInt32(record[j_]);
				}
				else if (c == image_number_) {
					if (record[j_] != null) model.ImageNumber = Convert.ToInt32(record[j_]);
				}
				else if (c == version_number_) {
					if (record[j_] != null) model.VersionNumber = Convert.ToInt32(record[j_]);
				}
				else if (c == talk_appear_) {
					if (record[j_] != null) model.TalkAppear = Convert.ToString(record[j_]);
				}
				else if (c == image_evol_step_) {
					if (record[j_] != null) model.ImageEvolStep = Convert.ToInt32(record[j_]);
				}
				else if (c == publish_at_) {
					if (record[j_] != null) model.PublishAt = Data.ToDateTime(record[j_]);
				}
			}
			
			return model;
		});
	}
	#endregion
	

	#region enum static methods
	public enum KIND { Human = 1, God, Daemon }
	#endregion
	
	#region Object Overrides
	/// <summary>
	/// Reference equality short-circuits; otherwise two objects are equal only with the same
	/// runtime type and the same Id, which List.Contains in PrevCards and NextCards relies on.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (base.Equals(obj)) return true;
		
		return (obj != null && obj.GetType() == this.GetType())
			? ((Card)obj).Id == Id
			: false;
	}

	/// <summary>
	/// N=1 through LG=5, matching the switch in RarityEnum and the Rarity &gt;= 2 test in IsGERare.
	/// </summary>
	public enum RARITY { N = 1, R, SR, UR, LG }
	
	/// <summary>
	/// Agrees with Equals, since equal cards share type and Id and so hash alike; any card with Id
	/// 0 hashes to 0.
	/// </summary>
	public override int GetHashCode()
	{
		return this.GetType().GetHashCode() * Id.GetHashCode();
	}
	
	public override string ToString()
	{
		return string.Format("[Card: Id={0}, Name={1}, Label={2}, FlavorText={3}, Kind={4}, Cost={5}, Rarity={6}, EvolOrigin={7}, EvolStep={8}, MaxEvolStep={9}, PreMaxLevel={10}, BaseAssaultAtk={11}, BaseAssaultDfn={12}, BaseMagicAtk={13}, BaseMagicDfn={14}, Up1AssaultAtk={15}, Up1AssaultDfn={16}, Up1MagicAtk={17}, Up1MagicDfn={18}, Up2AssaultAtk={19}, Up2AssaultDfn={20}, Up2MagicAtk={21}, Up2MagicDfn={22}, Up3AssaultAtk={23}, Up3AssaultDfn={24}, Up3MagicAtk={25}, Up3MagicDfn={26}, EvolutionUp={27}, BurstUp={28}, NextCardId={29}, ImageNumber={30}, VersionNumber={31}, TalkAppear={32}, ImageEvolStep={33}, PublishAt={34}]", Id, Name, Label, FlavorText, Kind, Cost, Rarity, EvolOrigin, EvolStep, MaxEvolStep, PreMaxLevel, BaseAssaultAtk, BaseAssaultDfn, BaseMagicAtk, BaseMagicDfn, Up1AssaultAtk, Up1AssaultDfn, Up1MagicAtk, Up1MagicDfn, Up2AssaultAtk, Up2AssaultDfn, Up2MagicAtk, Up2MagicDfn, Up3AssaultAtk, Up3AssaultDfn, Up3MagicAtk, Up3MagicDfn, EvolutionUp, BurstUp, NextCardId, ImageNumber, VersionNumber, TalkAppear, ImageEvolStep, PublishAt);
	}
	#endregion
}
