/*
 * Holds king master records as King objects in a static Models<King> collection, filled by the
 * Creator delegate and replaced by Reload. KingParameters links to KingParameter rows by matching
 * their KingId against this king's Id. Equality and hashing go by runtime type and Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class King : IModel
{
	
	
	public int Id { get; protected set; }
	public string Name { get; protected set; }
	public string Label { get; protected set; }
	public string FlavorText { get; protected set; }
	public int RegionCount { get; protected set; }
	public DateTime? PublishAt { get; protected set; }
	public int BeastId { get; protected set; }

	private List<KingParameter> _KingParameters;
	public List<KingParameter> KingParameters { 
		// Unless a subclass has set the list, every read calls KingParameter.Models._Many again
		// with the KingId selector and this Id, so nothing is cached here.
		get { return _KingParameters ?? KingParameter.Models._Many(KingParameter._ByKingId, Id); } 
		protected set { _KingParameters = value; } 
	}

	public static IEnumerable<King> Where(Func<King, bool> func)
	{
		return Models.Where(func);
	}
	public static King Find(int? id)
	{
		return Models.Find(id);
	}
	public static King First()
	{
		return Models.FirstOrDefault();
	}
	public static King Last()
	{
		return Models.LastOrDefault();
	}

	/// <summary>
	/// Begins with a table holding only the "id" cell; Creator() is evaluated during static
	/// initialization.
	/// </summary>
	private static Models<King> _models = new Models<King>(new object[,]{{"id"}}, Creator());
	public static Models<King> Models
	{
		get
		{
			return _models;
		}

	}

	public static void Reload(object[,] data)
	{
		// Swaps the static field, so callers holding an earlier Models<King> reference still see
		// the old rows through it.
		_models = new Models<King>(data, Creator());
	}


	public static Models<King>.Creator Creator()
	{
		// Hashes are taken once per Creator call and compared with the incoming column values, so
		// both sides must use string.GetHashCode.
		int _idHash = "id".GetHashCode();
		int _nameHash = "name".GetHashCode();
		int _labelHash = "label".GetHashCode();
		int _flavor_textHash = "flavor_text".GetHashCode();
		int _region_countHash = "region_count".GetHashCode();
		int _publish_atHash = "publish_at".GetHashCode();
		int _beast_idHash = "beast_id".GetHashCode();
		return new Models<King>.Creator(
			(int[] columns, object[] record) => {
				var m = new King();
				for (var i = 0; i < columns.Length; i++) {
					var column = columns[i];
					if (column == _idHash) {
						if (record[i] != null) m.Id = Convert.ToInt32(record[i]);
					} else if (column == _nameHash) {
						if (record[i] != null) m.Name = Convert.ToString(record[i]);
					} else if (column == _labelHash) {
						if (record[i] != null) m.Label = Convert.ToString(record[i]);
					} else if (column == _flavor_textHash) {
						if (record[i] != null) m.FlavorText = Convert.ToString(record[i]);
					} else if (column == _region_countHash) {
						if (record[i] != null) m.RegionCount = Convert.ToInt32(record[i]);
					} else if (column == _publish_atHash) {
						// Data.ToDateTime is called only for non-null cells; a null or absent
						// publish_at leaves PublishAt null.
						if (record[i] != null) m.PublishAt = Data.ToDateTime(record[i]);
					} else if (column == _beast_idHash) {
						if (record[i] != null) m.BeastId = Convert.ToInt32(record[i]);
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
			&& ((King)obj).Id == Id;
	}
	
	public override int GetHashCode()
	{
		// Id 0 yields 0 whatever the type; the product wraps on overflow in the default unchecked
		// context.
		return GetType().GetHashCode() * Id.GetHashCode();
	}
	
	public override string ToString()
	{
		return string.Format("[King: Id={0}, Name={1}, Label={2}, FlavorText={3}, RegionCount={4}, PublishAt={5}, BeastId={6}]", Id, Name, Label, FlavorText, RegionCount, PublishAt, BeastId);
	
	}
}
