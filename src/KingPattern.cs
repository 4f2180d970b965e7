/*
 * Holds rows that assign a PatternKind to a King over a range from LevelFrom to LevelTo, in a
 * static Models collection that Creator builds and Reload replaces. Each row reaches its King by
 * KingId on demand. Rows are equal when their runtime type and Id match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class KingPattern : IModel
{
	
	
	public int Id { get; protected set; }
	public int KingId { get; protected set; }
	public int LevelFrom { get; protected set; }
	public int LevelTo { get; protected set; }
	public int PatternKind { get; protected set; }

	private King _King;
	public King King { 
		// Looked up on each read; a row whose king_id was null carries KingId 0 and looks up that
		// id.
		get { return _King ?? King.Models.Find(KingId); } 
		protected set { _King = value; } 
	}

	/// <summary>
	/// Returns KingId widened to int?; it is never null.
	/// </summary>
	public static Func<KingPattern, int?> _ByKingId = a => a.KingId;
	public static IEnumerable<KingPattern> Where(Func<KingPattern, bool> func)
	{
		return Models.Where(func);
	}
	public static KingPattern Find(int? id)
	{
		return Models.Find(id);
	}
	public static KingPattern First()
	{
		return Models.FirstOrDefault();
	}
	public static KingPattern Last()
	{
		return Models.LastOrDefault();
	}

	private static Models<KingPattern> _models = new Models<KingPattern>(new object[,]{{"id"}}, Creator());
	public static Models<KingPattern> Models
	{
		get
		{
			return _models;
		}

	}

	public static void Reload(object[,] data)
	{
		// Swaps the static field, so earlier Models references keep the old rows.
		_models = new Models<KingPattern>(data, Creator());
	}


	public static Models<KingPattern>.Creator Creator()
	{
		int _idHash = "id".GetHashCode();
		int _king_idHash = "king_id".GetHashCode();
		int _level_fromHash = "level_from".GetHashCode();
		int _level_toHash = "level_to".GetHashCode();
		int _pattern_kindHash = "pattern_kind".GetHashCode();
		return new Models<KingPattern>.Creator(
			(int[] columns, object[] record) => {
				var m = new KingPattern();
				// Each cell is matched to a property by comparing its column hash. Unknown hashes
				// are skipped, and a repeated column's later cell wins.
				for (var i = 0; i < columns.Length; i++) {
					var column = columns[i];
					if (column == _idHash) {
						if (record[i] != null) m.Id = Convert.ToInt32(record[i]);
					} else if (column == _king_idHash) {
						if (record[i] != null) m.KingId = Convert.ToInt32(record[i]);
					} else if (column == _level_fromHash) {
						if (record[i] != null) m.LevelFrom = Convert.ToInt32(record[i]);
					} else if (column == _level_toHash) {
						if (record[i] != null) m.LevelTo = Convert.ToInt32(record[i]);
					} else if (column == _pattern_kindHash) {
						if (record[i] != null) m.PatternKind = Convert.ToInt32(record[i]);
					}
				}
				return m;
			});
	}

	public override bool Equals(object obj)
	{
		// Identical references return true before the type and Id comparison.
		if (base.Equals(obj))
			return true;

		return obj != null
			&& obj.GetType() == GetType()
			&& ((KingPattern)obj).Id == Id;
	}
	
	public override int GetHashCode()
	{
		// Every row with Id 0 hashes to 0 regardless of type.
		return GetType().GetHashCode() * Id.GetHashCode();
	}
	
	public override string ToString()
	{
		return string.Format("[KingPattern: Id={0}, KingId={1}, LevelFrom={2}, LevelTo={3}, PatternKind={4}]", Id, KingId, LevelFrom, LevelTo, PatternKind);
	
	}
}
