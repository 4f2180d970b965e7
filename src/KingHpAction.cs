/*
 * Holds rows that tie a King, by KingId, to a PatternKind, an HpRateFrom and HpRateTo pair, and a
 * CommandKind. The rows are kept in a static Models collection that Creator builds and Reload
 * replaces. The King property looks the owner up on each read, and _ByKingId exposes KingId in the
 * same selector form as KingParameter._ByKingId, which King uses to gather its rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class KingHpAction : IModel
{
	
	
	public int Id { get; protected set; }
	public int KingId { get; protected set; }
	public int PatternKind { get; protected set; }
	public int HpRateFrom { get; protected set; }
	public int HpRateTo { get; protected set; }
	public int CommandKind { get; protected set; }

	private King _King;
	public King King { 
		// KingId defaults to 0 when its cell is null, and the lookup then uses King id 0.
		get { return _King ?? King.Models.Find(KingId); } 
		protected set { _King = value; } 
	}

	/// <summary>
	/// Widens the int KingId to int? to fit selectors typed on nullable keys; it never returns
	/// null.
	/// </summary>
	public static Func<KingHpAction, int?> _ByKingId = a => a.KingId;
	public static IEnumerable<KingHpAction> Where(Func<KingHpAction, bool> func)
	{
		return Models.Where(func);
	}
	public static KingHpAction Find(int? id)
	{
		return Models.Find(id);
	}
	public static KingHpAction First()
	{
		return Models.FirstOrDefault();
	}
	public static KingHpAction Last()
	{
		return Models.LastOrDefault();
	}

	private static Models<KingHpAction> _models = new Models<KingHpAction>(new object[,]{{"id"}}, Creator());
	public static Models<KingHpAction> Models
	{
		get
		{
			return _models;
		}

	}

	public static void Reload(object[,] data)
	{
		// Replaces the collection as a whole; Models references read before the call stay on the
		// old rows.
		_models = new Models<KingHpAction>(data, Creator());
	}


	public static Models<KingHpAction>.Creator Creator()
	{
		int _idHash = "id".GetHashCode();
		int _king_idHash = "king_id".GetHashCode();
		int _pattern_kindHash = "pattern_kind".GetHashCode();
		int _hp_rate_fromHash = "hp_rate_from".GetHashCode();
		int _hp_rate_toHash = "hp_rate_to".GetHashCode();
		int _command_kindHash = "command_kind".GetHashCode();
		return new Models<KingHpAction>.Creator(
			(int[] columns, object[] record) => {
				var m = new KingHpAction();
				// Columns are matched by hash in any order, unknown ones are ignored, and the
				// later cell wins when a column repeats.
				for (var i = 0; i < columns.Length; i++) {
					var column = columns[i];
					if (column == _idHash) {
						if (record[i] != null) m.Id = Convert.ToInt32(record[i]);
					} else if (column == _king_idHash) {
						if (record[i] != null) m.KingId = Convert.ToInt32(record[i]);
					} else if (column == _pattern_kindHash) {
						if (record[i] != null) m.PatternKind = Convert.ToInt32(record[i]);
					} else if (column == _hp_rate_fromHash) {
						if (record[i] != null) m.HpRateFrom = Convert.ToInt32(record[i]);
					} else if (column == _hp_rate_toHash) {
						if (record[i] != null) m.HpRateTo = Convert.ToInt32(record[i]);
					} else if (column == _command_kindHash) {
						if (record[i] != null) m.CommandKind = Convert.ToInt32(record[i]);
					}
				}
				return m;
			});
	}

	public override bool Equals(object obj)
	{
		// Reference equality returns early. Otherwise the rows must share runtime type and Id, so
		// a subclass instance never equals a base instance with the same Id.
		if (base.Equals(obj))
			return true;

		return obj != null
			&& obj.GetType() == GetType()
			&& ((KingHpAction)obj).Id == Id;
	}
	
	public override int GetHashCode()
	{
		return GetType().GetHashCode() * Id.GetHashCode();
	}
	
	public override string ToString()
	{
		return string.Format("[KingHpAction: Id={0}, KingId={1}, PatternKind={2}, HpRateFrom={3}, HpRateTo={4}, CommandKind={5}]", Id, KingId, PatternKind, HpRateFrom, HpRateTo, CommandKind);
	
	}
}
