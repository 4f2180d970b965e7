/*
 * Defines a record type loaded from tabular data and held in a static set that the query methods
 * read. Creator builds the row-to-object delegate, Reload replaces the whole set, and the
 * association getters look related records up through that set unless a value was assigned to
 * their backing field. Records link into an evolution chain through NextBeastId, and PrevBeast
 * finds the record that points at this one. Derived members read that chain: ranks, evolution
 * state, display scale and stat totals. BeastHeart rows refer back here by BeastId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

public class Beast : IModel, IUnit
{
    /// <summary>
    /// Lazily cached total for EvolutionUpSum, filled on first read and never cleared, so a record
    /// keeps its total even after Reload swaps the set.
    /// </summary>
    private int? _evolutionUpSum;
    private List<BeastHeart> _BeastHearts;
    private Beast _NextBeast;
    /// <summary>
    /// Key selector passed to Models._One by PrevBeast, so lookups match on NextBeastId rather than
    /// Id.
    /// </summary>
    public static Func<Beast, int?> _ByNextBeastId = (a) => a.NextBeastId;
    private Beast _PrevBeast;
    private Beast _Origin;
    /// <summary>
    /// Key selector used by EvolBeasts to gather every record whose EvolOrigin equals a given id.
    /// </summary>
    public static Func<Beast, int?> _ByEvolOrigin = (a) => a.EvolOrigin;
    private List<Beast> _EvolBeasts;

    /// <summary>
    /// Built at type initialisation from a one-cell table holding just "id"; Reload replaces it
    /// with a set built from real data.
    /// </summary>
    static Models<Beast> _models = new Models<Beast>(new object[,]{{"id"}}, Creator());

    public Beast() { }

    /// <summary>
    /// Walks PrevBeast links and inserts each one at the front, so the list runs from the head of
    /// the chain to this record. For A -&gt; B -&gt; C called on C: [C], then [B, C], then [A, B,
    /// C]. The chain must have no cycle, or the loop never ends.
    /// </summary>
    public List<Beast> PrevBeasts()
    {
        var list = new List<Beast>();
        list.Add(this);
        var r = list;
        var b = this;
        while (b.PrevBeast != null) {
            r.Insert(0, b = b.PrevBeast);
        }
        return r;
    }

    /// <summary>
    /// Follows NextBeast links and inserts each one at the front, so the result runs from the last
    /// record reached back to this one. For A -&gt; B -&gt; C called on A: [A], then [B, A], then
    /// [C, B, A]. A cycle in the links keeps the loop running forever.
    /// </summary>
    public List<Beast> NextBeasts()
    {
        var list = new List<Beast>();
        list.Add(this);
        var r = list;
        var b = this;
        while (b.NextBeast != null){
            r.Insert(0, b = b.NextBeast);
        }
        return r;
    }

    /// <summary>
    /// Compares the raw Rarity number, so any value of 2 or more counts, including values outside
    /// the enum.
    /// </summary>
    public bool IsGERare
    {
        get
        {
            return Rarity >= 2;
        }
    }

    /// <summary>
    /// Reads Origin, so EvolOrigin has to resolve to a loaded record or this throws.
    /// </summary>
    public bool IsGetableMedal
    {
        get
        {
            return Origin.Rarity >= 2;
        }
    }

    /// <summary>
    /// Maps the stored number 1 to 5 onto the enum. Any other number falls to default and yields
    /// (RARITY)0, which matches no member, so every IsX rank check is false and RarityDisplayName
    /// returns empty.
    /// </summary>
    public RARITY RarityEnum
    {
        get
        {
            switch (Rarity) {
                case 1:
                    return RARITY.N;
                case 2:
                    return RARITY.R;
                case 3:
                    return RARITY.SR;
                case 4:
                    return RARITY.UR;
                case 5:
                    return RARITY.LG;
                default:
                    return 0;
            }
        }
    }

    public enum RARITY
    {
        N = 1,
        R = 2,
        SR = 3,
        UR = 4,
        LG = 5
    }
    /// <summary>
    /// Child is tested first, so an origin record is Child even when its EvolStep equals
    /// MaxEvolStep. Every other record is Perfect at the top step and Adult otherwise.
    /// </summary>
    public BeastEvolState EvolState
    {
        get
        {
            if (Id == EvolOrigin) {
                return BeastEvolState.Child;
            } else if (EvolStep == MaxEvolStep) {
                return BeastEvolState.Perfect;
            }
            return BeastEvolState.Adult;
        }
    }

    /// <summary>
    /// Display labels differ from some member names: UR shows as "SSR" and LG as "LR".
    /// </summary>
    public static string RarityDisplayName(RARITY rarity)
    {
        switch (rarity) {
            case RARITY.N:
                return "N";
			case RARITY.R:
				return "R";
			case RARITY.SR:
				return "SR";
			case RARITY.UR:
				return "SSR";
			case RARITY.LG:
				return "LR";
		}
        // Reached only for values outside the enum, such as the 0 that RarityEnum returns for
        // unknown ranks.
        return string.Empty;
    }

    public enum BeastEvolState
    {
        Child,
        Adult,
        Perfect,
    }

    /// <summary>
    /// A record with no PublishAt is always included; otherwise it is included once Times.Now
    /// reaches that moment.
    /// </summary>
    public static IEnumerable<Beast> PublishingBeasts()
    {
        return Beast.Models.Where(x => x.PublishAt == null || Times.Now >= x.PublishAt.Value);
    }

    #region IUnit implementation
    public bool IsNormal
    {
        get
        {
            return RarityEnum == RARITY.N;
        }
    }
    public bool IsRare
    {
        get
        {
            return RarityEnum == RARITY.R;
        }
    }
    public bool IsSuperRare
    {
        get
        {
            return RarityEnum == RARITY.SR;
        }
    }
    public bool IsUltraRare
    {
        get
        {
            return RarityEnum == RARITY.UR;
        }
    }
    public bool IsLegend
    {
        get
        {
            return RarityEnum == RARITY.LG;
        }
    }
    /// <summary>
    /// Always true, which lets IUnit consumers tell this type apart from other unit types.
    /// </summary>
    public bool IsBeast
    {
        get
        {
            return true;
        }
    }
    /// <summary>
    /// Adult uses the largest scale and Perfect the next one down, so the scale does not grow with
    /// the evolution step.
    /// </summary>
    public Unit.UnitStandViewScale StandViewScale
    {
        get
        {
            switch(EvolState){
                case BeastEvolState.Adult:
                    return Unit.UnitStandViewScale.ExLarge;
                case BeastEvolState.Perfect:
                    return Unit.UnitStandViewScale.Large;
                case BeastEvolState.Child:
                    return Unit.UnitStandViewScale.Normal;
            }
            return Unit.UnitStandViewScale.Normal;
        }
    }
    #endregion

    /// <summary>
    /// Each of the four BaseEvol stats adds the same EvolutionUpSum to its base stat. For a chain
    /// with EvolutionUp 0, 5 and 10, the third record gets base + 15.
    /// </summary>
    public int BaseEvolAssaultAtk
    {
        get
        {
            return BaseAssaultAtk + EvolutionUpSum;
        }
    }
    public int BaseEvolAssaultDfn
    {
        get
        {
            return BaseAssaultDfn + EvolutionUpSum;
        }
    }
    public int BaseEvolMagicAtk
    {
        get
        {
            return BaseMagicAtk + EvolutionUpSum;
        }
    }
    public int BaseEvolMagicDfn
    {
        get
        {
            return BaseMagicDfn + EvolutionUpSum;
        }
    }
    /// <summary>
    /// Sums EvolutionUp over PrevBeasts, which includes this record, and stores the total in
    /// _evolutionUpSum. The ?? assignment runs the walk only on the first read.
    /// </summary>
    int EvolutionUpSum
    {
        get
        {
            return (_evolutionUpSum ?? (_evolutionUpSum = PrevBeasts().Sum(x => x.EvolutionUp))).Value;
        }
    }

    /// <summary>
    /// True whenever NextBeast resolves, meaning NextBeastId names a record in the current set or a
    /// value was assigned.
    /// </summary>
    public bool CanEvolution
    {
        get{
            return NextBeast != null;
        }
    }

    /// <summary>
    /// Resolves EvolOrigin through the static Find, so the result comes from the set that is
    /// current at call time.
    /// </summary>
    public IUnit EvolOriginUnit
    {
         get
        {
            return Find(EvolOrigin);
        }
    }

	#region Properties
	#region Normal Properties
	public int Id { get; protected set; }
	public string Name { get; protected set; }
	public string Label { get; protected set; }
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
    public int ImageNumber { get; protected set; }
    public int VersionNumber { get; protected set; }
    public int NextBeastId { get; protected set; }

    
	public string FlavorText { get; protected set; }
	public int? ImageEvolStep { get; protected set; }
	public DateTime? PublishAt { get; protected set; }
	#endregion
	
	#region Association Properties
	/// <summary>
	/// Falls back to querying BeastHeart rows by BeastId on every read while no list has been
	/// assigned; the result is not cached.
	/// </summary>
	public List<BeastHeart> BeastHearts
    {
        get
        {
            return _BeastHearts ?? BeastHeart.Models._Many(BeastHeart._ByBeastId, Id);
        }
        // Stores the list, then sets the Beast property of each item to this record through
        // reflection. The reflection step is skipped when PropertyCache returns no such property.
        protected set
        {
            _BeastHearts = value;
            var prop = PropertyCache.GetProperty(typeof(BeastHeart), "Beast");
            if (prop != null) {
				foreach (var item in value) {
					prop.SetValue(item, this, null);
				} 
			}
		}
    }

    /// <summary>
    /// Uses the assigned value when present; otherwise it looks up NextBeastId in the current set
    /// on each call.
    /// </summary>
    public Beast NextBeast
    {
        get
        {
            return _NextBeast ?? Beast.Models.Find(NextBeastId);
        }
        protected set
        {
            _NextBeast = value;
        }
    }

    /// <summary>
    /// No stored back-link exists, so the previous record is found by searching for the one whose
    /// NextBeastId equals this Id.
    /// </summary>
    public Beast PrevBeast
    {
        get
        {
            return _PrevBeast ?? Models._One(_ByNextBeastId, Id);
        }
        protected set
        {
            _PrevBeast = value;
        }
    }

    /// <summary>
    /// Origin is the record named by EvolOrigin; for an origin record that is itself, because Id
    /// equals EvolOrigin.
    /// </summary>
    public Beast Origin
    {
        get
        {
            return _Origin ?? Beast.Models.Find(EvolOrigin);
        }
        protected set
        {
            _Origin = value;
        }
    }

    /// <summary>
    /// Gathers every record sharing this record's Id as EvolOrigin, which includes this record
    /// itself when it is an origin.
    /// </summary>
    public List<Beast> EvolBeasts
    {
        get
        {
            return _EvolBeasts ?? Models._Many(_ByEvolOrigin, Id);
        }
        protected set
        {
            _EvolBeasts = value;
        }
    }
	#endregion
	#endregion

	#region Query Static Methods
	public static IEnumerable<Beast> Where(Func<Beast, bool> func)
	{
		return Models.Where(func);
	}

	public static Beast Find(int? id)
	{
		return Models.Find(id);
	}

	public static Beast First()
	{
		return Models.FirstOrDefault();
	}

	public static Beast Last()
	{
		return Models.LastOrDefault();
	}
	#endregion

	public static Models<Beast> Models
	{
		get {
            return _models;
		}
	}


	/// <summary>
	/// Replaces the whole set in one assignment. Records read earlier keep any cached fields, while
	/// fallback lookups made afterwards see the new set.
	/// </summary>
	public static void Reload(object[,] data)
	{
		_models = new Models<Beast>(data, Creator());
	}

	/// <summary>
	/// Turns every column name into its string hash up front. The returned delegate compares each
	/// column entry against these hashes, so entries must be hashes of the same names computed by
	/// the same runtime.
	/// </summary>
	public static Models<Beast>.Creator Creator()
	{
		var ix_id = "id".GetHashCode();
		var ix_name = "name".GetHashCode();
		var ix_label = "label".GetHashCode();
		var ix_cost = "cost".GetHashCode();
		var ix_rarity = "rarity".GetHashCode();
		var ix_evol_origin = "evol_origin".GetHashCode();
		var ix_evol_step = "evol_step".GetHashCode();
		var ix_max_evol_step = "max_evol_step".GetHashCode();
		var ix_pre_max_level = "pre_max_level".GetHashCode();
		var ix_base_assault_atk = "base_assault_atk".GetHashCode();
		var ix_base_assault_dfn = "base_assault_dfn".GetHashCode();
		var ix_base_magic_atk = "base_magic_atk".GetHashCode();
		var ix_base_magic_dfn = "base_magic_dfn".GetHashCode();
		var ix_up1_assault_atk = "up1_assault_atk".GetHashCode();
		var ix_up1_assault_dfn = "up1_assault_dfn".GetHashCode();
		var ix_up1_magic_atk = "up1_magic_atk".GetHashCode();
		var ix_up1_magic_dfn = "up1_magic_dfn".GetHashCode();
		var ix_up2_assault_atk = "up2_assault_atk".GetHashCode();
		var ix_up2_assault_dfn = "up2_assault_dfn".GetHashCode();
		var ix_up2_magic_atk = "up2_magic_atk".GetHashCode();
		var ix_up2_magic_dfn = "up2_magic_dfn".GetHashCode();
		var ix_up3_assault_atk = "up3_assault_atk".GetHashCode();
		var ix_up3_assault_dfn = "up3_assault_dfn".GetHashCode();
		var ix_up3_magic_atk = "up3_magic_atk".GetHashCode();
		var ix_up3_magic_dfn = "up3_magic_dfn".GetHashCode();
		var ix_evolution_up = "evolution_up".GetHashCode();
		var ix_burst_up = "burst_up".GetHashCode();
        var ix_image_number = "image_number".GetHashCode();
        var ix_version_number = "version_number".GetHashCode();
        var ix_next_beast_id = "next_beast_id".GetHashCode();

        var ix_flavor_text = "flavor_text".GetHashCode();
		var ix_image_evol_step = "image_evol_step".GetHashCode();
		var ix_publish_at = "publish_at".GetHashCode();

		// Builds one record per row. Columns that match no known name are ignored, a null cell
		// leaves the property at its default, and a repeated column overwrites the earlier value.
		return (columns, record) =>
		{
			var model = new Beast();

			for (var i = 0; i < columns.Length; i++)
			{
				var column_index = columns[i];

				if (column_index == ix_id)
				{
					if (record[i] != null) model.Id = Convert.ToInt32(record[i]);
				}
				else if (column_index == ix_name)
				{
					if (record[i] != null) model.Name = Convert.ToString(record[i]);
				}
				else if (column_index == ix_label)
				{
					if (record[i] != null) model.Label = Convert.ToString(record[i]);
				}
				else if (column_index == ix_cost)
				{
					if (record[i] != null) model.Cost = Convert.ToInt32(record[i]);
				}
				else if (column_index == ix_rarity)
				{
					if (record[i] != null) model.Rarity = Convert.ToInt32(record[i]);
				}
				else if (column_index == ix_evol_origin)
				{
					if (record[i] != null) model.EvolOrigin = Convert.ToInt32(record[i]);
				}
				else if (column_index == ix_evol_step)
				{
					if (record[i] != null) model.EvolStep = Convert.ToInt32(record[i]);
				}
				else if (column_index == ix_max_evol_step)
				{
					if (record[i] != null) model.MaxEvolStep = Convert.ToInt32(record[i]);
				}
				else if (column_index == ix_pre_max_level)
				{
					if (record[i] != null) model.PreMaxLevel = Convert.ToInt32(record[i]);
				}
				else if (column_index == ix_base_assault_atk)
				{
					if (record[i] != null) model.BaseAssaultAtk = Convert.ToInt32(record[i]);
				}
				else if (column_index == ix_base_assault_dfn)
				{
					if (record[i] != null) model.BaseAssaultDfn = Convert.ToInt32(record[i]);
				}
				else if (column_index == ix_base_magic_atk)
				{
					if (record[i] != null) model.BaseMagicAtk = Convert.ToInt32(record[i]);
				}
				else if (column_index == ix_base_magic_dfn)
				{
					if (record[i] != null) model.BaseMagicDfn = Convert.ToInt32(record[i]);
				}
				else if (column_index == ix_up1_assault_atk)
				{
					if (record[i] != null) model.Up1AssaultAtk = Convert.ToSingle(record[i]);
				}
				else if (column_index == ix_up1_assault_dfn)
				{
					if (record[i] != null) model.Up1AssaultDfn = Convert.ToSingle(record[i]);
				}
				else if (column_index == ix_up1_magic_atk)
				{
					if (record[i] != null) model.Up1MagicAtk = Convert.ToSingle(record[i]);
				}
				else if (column_index == ix_up1_magic_dfn)
				{
					if (record[i] != null) model.Up1MagicDfn = Convert.ToSingle(record[i]);
				}
				else if (column_index == ix_up2_assault_atk)
				{
					if (record[i] != null) model.Up2AssaultAtk = Convert.ToSingle(record[i]);
				}
				else if (column_index == ix_up2_assault_dfn)
				{
					if (record[i] != null) model.Up2AssaultDfn = Convert.ToSingle(record[i]);
				}
				else if (column_index == ix_up2_magic_atk)
				{
					if (record[i] != null) model.Up2MagicAtk = Convert.ToSingle(record[i]);
				}
				else if (column_index == ix_up2_magic_dfn)
				{
					if (record[i] != null) model.Up2MagicDfn = Convert.ToSingle(record[i]);
				}
				else if (column_index == ix_up3_assault_atk)
				{
					if (record[i] != null) model.Up3AssaultAtk = Convert.ToSingle(record[i]);
				}
				else if (column_index == ix_up3_assault_dfn)
				{
					if (record[i] != null) model.Up3AssaultDfn = Convert.ToSingle(record[i]);
				}
				else if (column_index == ix_up3_magic_atk)
				{
					if (record[i] != null) model.Up3MagicAtk = Convert.ToSingle(record[i]);
				}
				else if (column_index == ix_up3_magic_dfn)
				{
					if (record[i] != null) model.Up3MagicDfn = Convert.ToSingle(record[i]);
				}
				else if (column_index == ix_evolution_up)
				{
					if (record[i] != null) model.EvolutionUp = Convert.ToInt32(record[i]);
				}
				else if (column_index == ix_burst_up)
				{
					if (record[i] != null) model.BurstUp = Convert.ToInt32(record[i]);
				}
				else if (column_index == ix_image_number)
				{
					if (record[i] != null) model.ImageNumber = Convert.ToInt32(record[i]);
				}
				else if (column_index == ix_version_number)
				{
					if (record[i] != null) model.VersionNumber = Convert.ToInt32(record[i]);
				}
				else if (column_index == ix_next_beast_id)
				{
					if (record[i] != null) model.NextBeastId = Convert.ToInt32(record[i]);
				}
				else if (column_index == ix_flavor_text)
				{
					if (record[i] != null) model.FlavorText = Convert.ToString(record[i]);
				}
				else if (column_index == ix_image_evol_step)
				{
					if (record[i] != null) model.ImageEvolStep = Convert.ToInt32(record[i]);
				}
				else if (column_index == ix_publish_at)
				{
					// Converts through the ToDateTime extension instead of Convert, unlike every
					// other column.
					if (record[i] != null) model.PublishAt = record[i].ToDateTime();
				}

			}

			return model;
		};
	}

    /// <summary>
    /// Two records are equal when they are the same reference, or when they share the same concrete
    /// type and the same Id.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (base.Equals(obj)) return true;
        if (obj != null && obj.GetType() == GetType())
            return ((Beast)obj).Id == Id;
        return false;
    }
    /// <summary>
    /// Consistent with Equals because it depends only on the type and Id; every record with Id 0
    /// hashes to 0.
    /// </summary>
    public override int GetHashCode()
    {
        return GetType().GetHashCode() * Id.GetHashCode();
    }

	/// <summary>
	/// Lists every stored column with 33 numbered placeholders, which must stay in step with the
	/// argument list.
	/// </summary>
	public override string ToString()
	{
		var sb = new StringBuilder();
		sb.AppendFormat("[Beast: Id={0}, Name={1}, Label={2}, Cost={3}, Rarity={4}, EvolOrigin={5}, EvolStep={6}, MaxEvolStep={7}, PreMaxLevel={8}, BaseAssaultAtk={9}, BaseAssaultDfn={10}, BaseMagicAtk={11}, BaseMagicDfn={12}, Up1AssaultAtk={13}, Up1AssaultDfn={14}, Up1MagicAtk={15}, Up1MagicDfn={16}, Up2AssaultAtk={17}, Up2AssaultDfn={18}, Up2MagicAtk={19}, Up2MagicDfn={20}, Up3AssaultAtk={21}, Up3AssaultDfn={22}, Up3MagicAtk={23}, Up3MagicDfn={24}, EvolutionUp={25}, BurstUp={26}, ImageNumber={27}, VersionNumber={28}, NextBeastId={29}, FlavorText={30}, ImageEvolStep={31}, PublishAt={32}]", Id, Name, Label, Cost, Rarity, EvolOrigin, EvolStep, MaxEvolStep, PreMaxLevel, BaseAssaultAtk, BaseAssaultDfn, BaseMagicAtk, BaseMagicDfn, Up1AssaultAtk, Up1AssaultDfn, Up1MagicAtk, Up1MagicDfn, Up2AssaultAtk, Up2AssaultDfn, Up2MagicAtk, Up2MagicDfn, Up3AssaultAtk, Up3AssaultDfn, Up3MagicAtk, Up3MagicDfn, EvolutionUp, BurstUp, ImageNumber, VersionNumber, NextBeastId, FlavorText, ImageEvolStep, PublishAt);
		return sb.ToString();
	}
}
