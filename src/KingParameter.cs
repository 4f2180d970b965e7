/*
 * Holds rows of Level, Hp and assault and magic attack and defence values for a King, in a static
 * Models collection that Creator fills and Reload replaces. King.KingParameters gathers these rows
 * through _ByKingId, and each row's King property resolves the owner back through King.Models. The
 * two classes therefore refer to each other by id only, never by stored reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class KingParameter : IModel
{
	
	
	public int Id { get; protected set; }
	public int KingId { get; protected set; }
	public int Level { get; protected set; }
	public int Hp { get; protected set; }
	public int AssaultAtk { get; protected set; }
	public int AssaultDfn { get; protected set; }
	public int MagicAtk { get; protected set; }
	public int MagicDfn { get; protected set; }

	private King _King;
	public King King { 
		// No King reference is kept; each read runs King.Models.Find again unless a subclass has
		// set _King.
		get { return _King ?? King.Models.Find(KingId); } 
		protected set { _King = value; } 
	}

	/// <summary>
	/// King.KingParameters passes this selector, so changing it changes which rows a king gets.
	/// </summary>
	public static Func<KingParameter, int?> _ByKingId = a => a.KingId;
	public static IEnumerable<KingParameter> Where(Func<KingParameter, bool> func)
	{
		return Models.Where(func);
	}
	public static KingParameter Find(int? id)
	{
		return Models.Find(id);
	}
	public static KingParameter First()
	{
		return Models.FirstOrDefault();
	}
	public static KingParameter Last()
	{
		return Models.LastOrDefault();
	}

	/// <summary>
	/// Until Reload is called, the collection is built from a table with only the "id" cell.
	/// </summary>
	private static Models<KingParameter> _models = new Models<KingParameter>(new object[,]{{"id"}}, Creator());
	public static Models<KingParameter> Models
	{
		get
		{
			return _models;
		}

	}

	public static void Reload(object[,] data)
	{
		_models = new Models<KingParameter>(data, Creator());
	}


	public static Models<KingParameter>.Creator Creator()
	{
		// Computed once per Creator call and captured by the lambda, so each cell test is an int
		// comparison rather than a string comparison.
		int _idHash = "id".GetHashCode();
		int _king_idHash = "king_id".GetHashCode();
		int _levelHash = "level".GetHashCode();
		int _hpHash = "hp".GetHashCode();
		int _assault_atkHash = "assault_atk".GetHashCode();
		int _assault_dfnHash = "assault_dfn".GetHashCode();
		int _magic_atkHash = "magic_atk".GetHashCode();
		int _magic_dfnHash = "magic_dfn".GetHashCode();
		return new Models<KingParameter>.Creator(
			(int[] columns, object[] record) => {
				var m = new KingParameter();
				for (var i = 0; i < columns.Length; i++) {
					var column = columns[i];
					if (column == _idHash) {
						// A null cell skips the assignment and leaves the int default 0; for
						// example, a row with a null hp gets Hp 0.
						if (record[i] != null) m.Id = Convert.ToInt32(record[i]);
					} else if (column == _king_idHash) {
						if (record[i] != null) m.KingId = Convert.ToInt32(record[i]);
					} else if (column == _levelHash) {
						if (record[i] != null) m.Level = Convert.ToInt32(record[i]);
					} else if (column == _hpHash) {
						if (record[i] != null) m.Hp = Convert.ToInt32(record[i]);
					} else if (column == _assault_atkHash) {
						if (record[i] != null) m.AssaultAtk = Convert.ToInt32(record[i]);
					} else if (column == _assault_dfnHash) {
						if (record[i] != null) m.AssaultDfn = Convert.ToInt32(record[i]);
					} else if (column == _magic_atkHash) {
						if (record[i] != null) m.MagicAtk = Convert.ToInt32(record[i]);
					} else if (column == _magic_dfnHash) {
						if (record[i] != null) m.MagicDfn = Convert.ToInt32(record[i]);
					}
				}
				return m;
			});
	}

	public override bool Equals(object obj)
	{
		if (base.Equals(obj))
			return true;

		return obj != null
			&& obj.GetType() == GetType()
			&& ((KingParameter)obj).Id == Id;
	}
	
	public override int GetHashCode()
	{
		// Id hashes to itself, so Id 5 gives GetType().GetHashCode() * 5, which wraps on overflow
		// in unchecked code.
		return GetType().GetHashCode() * Id.GetHashCode();
	}
	
	public override string ToString()
	{
		return string.Format("[KingParameter: Id={0}, KingId={1}, Level={2}, Hp={3}, AssaultAtk={4}, AssaultDfn={5}, MagicAtk={6}, MagicDfn={7}]", Id, KingId, Level, Hp, AssaultAtk, AssaultDfn, MagicAtk, MagicDfn);
	
	}
}
