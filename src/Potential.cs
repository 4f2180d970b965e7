/*
 * Holds master-data records for stat potentials, each built from a row table into one static
 * Models<Potential> collection that Find, Where, First and Last read from. Creator returns a
 * delegate that maps each row's hashed column names onto properties, and Reload swaps in a freshly
 * built collection. A potential's steps are looked up in PotentialStep.Models by this Id on every
 * read unless a list was assigned, and GetMaxPoint takes the highest step Point. Kind is kept as a
 * raw int and translated on demand into the KIND enum, a display label and one boolean flag per
 * kind.
 */
using System;
using System.Linq;
using System.Collections.Generic;
/// <summary>
/// ポテンシャル
/// </summary>
public class Potential : IModel
{
	/// <summary>
	/// ポテンシャルの種類
	/// </summary>
	public enum KIND
	{
		/// <summary>AP</summary>
        Ap = 1,
		/// <summary>デッキコスト</summary>
        DeckCost = 2,
		/// <summary>スキルコスト</summary>
        SkillCost = 3,
		/// <summary>オーブ所持枠</summary>
        CardCapacity = 4,
		/// <summary>ビーストコスト</summary>
        BeastCost = 5,
		/// <summary>ギルドバトルHP</summary>
        GuildBattleHp = 10,
		/// <summary>レイドバトルHP</summary>
        RaidBattleHp = 11,
	}
	
    public Potential()
	{
	}
	
	/// <summary>
	/// Assigned step list; while it is null, the PotentialSteps getter runs a fresh lookup on each
	/// read.
	/// </summary>
	private List<PotentialStep> _PotentialSteps = null;
	
	#region モデル定義
	
	/// <summary>
	/// Seeds the static collection from a one-cell table holding only "id"; Reload later replaces
	/// the whole collection using the same Creator.
	/// </summary>
	private static Models<Potential> _models = new Models<Potential>(
		new object[,] { { "id" } },
		Creator());

	/// <summary>指定したポテンシャルの最大PotentialStep.Pointを返す</summary>
	public int GetMaxPoint()
	{
		// PotentialSteps is read twice here, so an unassigned list is looked up twice. When there
		// are no steps the result is 0.
		if (PotentialSteps.Count > 0)
		{
			// Steps are sorted by Point in descending order and the first is taken, so points 3, 7
			// and 5 give 7. The list is known to be non-empty at this point.
			return PotentialSteps.SortByDesc(a => a.Point).FirstOrDefault().Point;
		}
		else
		{
			return 0;
		}
	}

	#region ゲッター
	
	/// <summary>ポテンシャル名</summary>
	public string KindLabel
	{
		get 
		{
			// Kind values outside the enum, such as 6, give an empty label.
			switch (Kind)
			{
			case (int)KIND.Ap: return "AP";
			case (int)KIND.DeckCost: return "デッキコスト";
			case (int)KIND.SkillCost: return "スキルコスト";
			case (int)KIND.CardCapacity: return "オーブ所持枠";
			case (int)KIND.BeastCost: return "ドラゴンコスト";
			case (int)KIND.GuildBattleHp: return "ギルドバトルHP";
			case (int)KIND.RaidBattleHp: return "レイドバトルHP";
			default: return string.Empty;
			}
		}
	}

	public bool IsAp 
	{
		// Each flag compares the raw Kind, so a record with an unknown kind has every flag false.
		get { return Kind == (int)KIND.Ap; }
	}

	public bool IsDeckCost 
	{
		get { return Kind == (int)KIND.DeckCost; }
	}

	public bool IsSkillCost 
	{
		get { return Kind == (int)KIND.SkillCost; }
	}

	public bool IsCardCapacity 
	{
		get { return Kind == (int)KIND.CardCapacity; }
	}

	public bool IsBeastCost 
	{
		get { return Kind == (int)KIND.BeastCost; }
	}

	public bool IsGuildBattleHp 
	{
		get { return Kind == (int)KIND.GuildBattleHp; }
	}

	public bool IsRaidBattleHp 
	{
		get { return Kind == (int)KIND.RaidBattleHp; }
	}

	#endregion

	#region プロパティ
	
	/// <summary>ポテンシャルID</summary>
	public int Id { get; protected set; }
	/// <summary>レベル</summary>
	public int Level { get; protected set; }
	/// <summary>親のポテンシャルID</summary>
	public int ParentId { get; protected set; }
	/// <summary>ラベル</summary>
	public string Label { get; protected set; }
	/// <summary>種別</summary>
	protected int Kind { get; set; }
	/// <summary>
	/// Unmapped Kind values give default(KIND), which is 0 and matches no declared member.
	/// </summary>
	public KIND KindEnum
	{
		get
		{
			switch (Kind)
			{
			case (int)KIND.Ap: return KIND.Ap;
			case (int)KIND.DeckCost: return KIND.DeckCost;
			case (int)KIND.SkillCost: return KIND.SkillCost;
			case (int)KIND.CardCapacity: return KIND.CardCapacity;
			case (int)KIND.BeastCost: return KIND.BeastCost;
			case (int)KIND.GuildBattleHp: return KIND.GuildBattleHp;
			case (int)KIND.RaidBattleHp: return KIND.RaidBattleHp;
			default: return default(KIND);
			}
		}
	}
	/// <summary>対象値</summary>
	public int Value { get; protected set; }
	/// <summary>ポテンシャル値</summary>
	public int Point { get; protected set; }

	/// <summary>potential steps</summary>
	public List<PotentialStep> PotentialSteps 
	{
		// The lookup result is not stored, so steps reloaded into PotentialStep.Models show up on
		// the next read.
		get { return _PotentialSteps ?? PotentialStep.Models._Many(PotentialStep._ByPotentialId, this.Id); }
		protected set { _PotentialSteps = value; }
	}

	#endregion

	#region アクセサ
	
	public static IEnumerable<Potential> Where(Func<Potential, bool> func) 
	{
		return Models.Where(func);
	}
	
	public static Potential Find(int? id)
	{
		return Models.Find(id);
	}
	
	public static Potential First()
	{
		return Models.FirstOrDefault();
	}
	
	public static Potential Last()
	{
		return Models.LastOrDefault();
	}
	
	public static Models<Potential> Models {
		get {
			return _models;
		}
	}
	
	/// <summary>
	/// Builds a new collection instead of changing the old one, so instances already held elsewhere
	/// keep their old values.
	/// </summary>
	public static void Reload(object[,] data)
	{
		_models = new Models<Potential>(data, Creator());
	}
	
	public static Models<Potential>.Creator Creator()
	{
		// Column names are hashed once per Creator call. Incoming column keys only match if they
		// were produced by the same string.GetHashCode.
		int id = "id".GetHashCode();
		int level = "level".GetHashCode();
		int parent_id = "parent_id".GetHashCode();
		int label = "label".GetHashCode();
		int kind = "kind".GetHashCode();
		int value = "value".GetHashCode();
		int point = "point".GetHashCode();
		
		return delegate(int[] columns, object[] record)
		{
			var _model = new Potential();

			// Columns that match no known hash are skipped. A null cell leaves the property at its
			// default, and a repeated column overwrites the earlier value.
			for (int i = 0; i < columns.Length; ++i)
			{
				var column = columns[i];
			
				if (column == id)
				{
					// Convert.ToInt32 throws if the cell holds text that is not numeric.
					if (record[i] != null)
						_model.Id = Convert.ToInt32(record[i]); 
				}
				else if (column == level)
				{
					if (record[i] != null)
						_model.Level = Convert.ToInt32(record[i]); 
				}
				else if (column == parent_id)
				{
					if (record[i] != null)
						_model.ParentId = Convert.ToInt32(record[i]); 
				}
				else if (column == label)
				{
					if (record[i] != null)
						_model.Label = Convert.ToString(record[i]); 
				}
				else if (column == kind)
				{
					if (record[i] != null)
						_model.Kind = Convert.ToInt32(record[i]); 
				}
				else if (column == value)
				{
					if (record[i] != null)
						_model.Value = Convert.ToInt32(record[i]); 
				}
				else if (column == point)
				{
					if (record[i] != null)
						_model.Point = Convert.ToInt32(record[i]); 
				}
			}
			
			return _model;
		};
	}
	
	public override bool Equals(object obj)
	{
		// Because && binds tighter than ||, this is true for the same reference, or for an object
		// of the same runtime type with an equal Id.
		return base.Equals(obj) || (obj != null && this.GetType() == obj.GetType()) && ((Potential)obj).Id == this.Id;
	}
	
	public override int GetHashCode()
	{
		// Any Id of 0 hashes to 0, whatever the type.
		return this.GetType().GetHashCode() * Id.GetHashCode();
	}
	#endregion
	#endregion

	public override string ToString()
	{
		// Kind is printed as its raw int, not as the label.
		return string.Format("[Potential: Id={0}, Level={1}, ParentId={2}, Label={3}, Kind={4}, Value={5}, Point={6}]", Id, Level, ParentId, Label, Kind, Value, Point);
	}
}
