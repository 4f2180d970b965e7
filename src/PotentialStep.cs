/*
 * Holds master-data rows for the individual steps of a potential, loaded and queried through a
 * static Models<PotentialStep> collection in the same way as Potential. Each step points back to
 * its parent through a nullable PotentialId, and Potential.PotentialSteps finds a potential's
 * steps through the _ByPotentialId selector. The Potential property resolves the parent from
 * Potential.Models on each read unless a value was assigned. Kind is kept as a raw int with the
 * same codes, labels and flags as Potential.
 */
using System;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// ポテンシャル
/// </summary>
public class PotentialStep : IModel
{
    /// <summary>
    /// Key selector used by Potential.PotentialSteps to group steps by parent. It yields null for
    /// steps that have no PotentialId.
    /// </summary>
    public static Func<PotentialStep, int?> _ByPotentialId = a => a.PotentialId;
	
	#region モデル定義
	
	/// <summary>
	/// Seeds an initial collection from a one-cell "id" table; Reload replaces it.
	/// </summary>
	private static Models<PotentialStep> _models = new Models<PotentialStep>(
		new object[,] { { "id" } },
		Creator());

	/// <summary>ポテンシャルの種類</summary>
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
	
	
	#region ゲッター
	
	/// <summary>ステップ名</summary>
	public string KindLabel
	{
		get 
		{
			// Uses the same codes and labels as Potential.KindLabel, so the two must change
			// together. An unknown Kind gives an empty string.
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
		// Flags compare the raw Kind, so an unknown code leaves all of them false.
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
	
	/// <summary>ポテンシャルステップID</summary>
	public int Id { get; protected set; }
	/// <summary>ポテンシャルID</summary>
	public int? PotentialId { get; protected set; }
	/// <summary>ポテンシャル値</summary>
	public int Point { get; protected set; }
	/// <summary>種類</summary>
	protected int Kind { get; set; }
	/// <summary>
	/// Unmapped codes give default(KIND), which is 0 and is not a declared member.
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

	/// <summary>potential</summary>
	public Potential Potential 
	{
		// Nothing is stored, so each read without an assigned value searches Potential.Models
		// again.
		get { return _Potential ?? global::Potential.Models.Find(this.PotentialId); }
		protected set { _Potential = value; }
	}
    private Potential _Potential;

	#endregion

	#region アクセサ
	
	public static IEnumerable<PotentialStep> Where(Func<PotentialStep, bool> func) 
	{
		return Models.Where(func);
	}
	
	public static PotentialStep Find(int? id)
	{
		return Models.Find(id);
	}
	
	public static PotentialStep First()
	{
		return Models.FirstOrDefault();
	}
	
	public static PotentialStep Last()
	{
		return Models.LastOrDefault();
	}
	
	public static Models<PotentialStep> Models {
		get {
			return _models;
		}
	}
	
	/// <summary>
	/// Potential.PotentialSteps reads PotentialStep.Models each time it is called, so steps loaded
	/// here are seen by later reads.
	/// </summary>
	public static void Reload(object[,] data)
	{
		_models = new Models<PotentialStep>(data, Creator());
	}
	
	public static Models<PotentialStep>.Creator Creator()
	{
		// These hashes must match the hashed column keys passed to the delegate, or the fields
		// stay at their defaults.
		int id = "id".GetHashCode();
		int potential_id = "potential_id".GetHashCode();
		int point = "point".GetHashCode();
		int kind = "kind".GetHashCode();
		int value = "value".GetHashCode();
		
		return delegate(int[] columns, object[] record)
		{
			var _model = new PotentialStep();

			// Unknown columns are ignored, and a null cell keeps the default value.
			for (int i = 0; i < columns.Length; ++i)
			{
				var column = columns[i];
			
				if (column == id)
				{
					if (record[i] != null)
						_model.Id = Convert.ToInt32(record[i]); 
				}
				else if (column == potential_id)
				{
					// Unlike the int fields, PotentialId stays null when the cell is null.
					if (record[i] != null)
						_model.PotentialId = Convert.ToInt32(record[i]); 
				}
				else if (column == point)
				{
					if (record[i] != null)
						_model.Point = Convert.ToInt32(record[i]); 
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
			}
			
			return _model;
		};
	}
	
	public override bool Equals(object obj)
	{
		// && binds before ||, so equality means the same reference, or the same runtime type with
		// an equal Id.
		return base.Equals(obj) || (obj != null && this.GetType() == obj.GetType()) && ((PotentialStep)obj).Id == this.Id;
	}
	
	public override int GetHashCode()
	{
		// A step with Id 0 hashes to 0.
		return this.GetType().GetHashCode() * Id.GetHashCode();
	}
	#endregion
	#endregion

	public override string ToString()
	{
		return string.Format("[PotentialStep: Id={0}, PotentialId={1}, Point={2}, Kind={3}, Value={4}]", Id, PotentialId, Point, Kind, Value);
	}
}
