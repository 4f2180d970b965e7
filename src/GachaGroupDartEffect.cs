/*
 * Loads rows holding a label, flavor text and image version number into a static store of
 * GachaGroupDartEffect objects. As in Gacha, Creator turns column-name hashes into a row-building
 * lambda, Reload replaces the store with one built from new data, and the static finders read the
 * current store. Identity is runtime type plus Id.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class GachaGroupDartEffect : IModel
{
	/// <summary>
	/// Seeded with a one-cell table of just "id"; loaded rows reach the finders only after Reload.
	/// </summary>
	private static Models<GachaGroupDartEffect> _models = new Models<GachaGroupDartEffect>(new object[,] { { "id" } }, Creator());

	public int Id { get; protected set; }
	public string Label { get; protected set; }
	public string FlavorText { get; protected set; }
	public int ImageVersionNumber { get; protected set; }

	#region Model Find methods
	public static IEnumerable<GachaGroupDartEffect> Where(Func<GachaGroupDartEffect, bool> func)
	{
		return Models.Where(func);
	}

	public static GachaGroupDartEffect Find(int? id)
	{
		return Models.Find(id);
	}

	public static GachaGroupDartEffect First()
	{
		return Models.FirstOrDefault();
	}

	public static GachaGroupDartEffect Last()
	{
		return Models.LastOrDefault();
	}

	public static Models<GachaGroupDartEffect> Models { get { return _models; } }
	#endregion
	#region Model Creator methods
	public static void Reload(object[,] data)
	{
		_models = new Models<GachaGroupDartEffect>(data, Creator());
	}

	public static Models<GachaGroupDartEffect>.Creator Creator()
	{
		int id = ("id").GetHashCode();
		int label = ("label").GetHashCode();
		int flavor_text = ("flavor_text").GetHashCode();
		int image_version_number = ("image_version_number").GetHashCode();

		return (columns, record) => {
			GachaGroupDartEffect obj = new GachaGroupDartEffect();
			for (int i=0; i < columns.Length; i++) {
				int column = columns[i];
				if (column == id) {
					// Null cells are skipped, so Id and ImageVersionNumber stay 0 and the strings
					// stay null. Columns that match no name are ignored.
					if (record[i] != null) obj.Id = Convert.ToInt32(record[i]);
				} else if (column == label) {
					if (record[i] != null) obj.Label = Convert.ToString(record[i]);
				} else if (column == flavor_text) {
					if (record[i] != null) obj.FlavorText = Convert.ToString(record[i]);
				} else if (column == image_version_number) {
					// Convert.ToInt32 throws on non-numeric text, which stops this record from
					// being built.
					if (record[i] != null) obj.ImageVersionNumber = Convert.ToInt32(record[i]);
				}
			}
			return obj;
		};
	}
	#endregion
	#region Object override Methods

	public override bool Equals(object obj)
	{
		if (base.Equals(obj))
		{
			return true;
		}

		// Only type and Id are compared, so two effects sharing an Id are equal even if their text
		// differs.
		return obj != null && obj.GetType() == GetType() && ((GachaGroupDartEffect)obj).Id == this.Id;
	}

	public override int GetHashCode()
	{
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[GachaGroupDartEffect: Id={0}, Label={1}, FlavorText={2}, ImageVersionNumber={3}]", Id, Label, FlavorText, ImageVersionNumber);
	}
	#endregion
}
