/*
 * Holds one atlas-image row with a file name and optional per-platform version numbers. All rows
 * sit in a static Models<AtlasImage> collection that Reload rebuilds through the Creator row
 * builder. FindByName searches that collection by exact file name. Equality and hashing use
 * runtime type and Id.
 */
using System.Linq;

// ==========================================================================================
[System.Serializable]
public class AtlasImage : IModel
{
	private static Models<AtlasImage> _models = new Models<AtlasImage>(new object[,] { { "id" } }, Creator());

	/// <summary>
	/// Returns a row only when exactly one file name matches. Zero matches or a duplicated name
	/// both give null.
	/// </summary>
	public static AtlasImage FindByName(string name)
	{
		// string.Equals(string) is an ordinal, case-sensitive comparison, so "Icon" does not match
		// "icon".
		var val = Where(a => a.FileName.Equals(name));
		// Count runs the whole filter, and First then enumerates it again.
		if (val.Count() == 1) {
			return val.First();
		} else {
			return null;
		}
	}

	public int Id	{ get; protected set; }
	/// <summary>ファイル名</summary>
	public string FileName { get; protected set; }
	/// <summary>更新チェック用URL末尾 (both)</summary>
	public int?  VersionAndroid { get; protected set; }
	/// <summary>更新チェック用URL末尾 (both)</summary>
	public int?  VersionIos { get; protected set; }

	// ==========================================================================================

	public static System.Collections.Generic.IEnumerable<AtlasImage> Where(System.Func<AtlasImage, bool> func) {
		return Models.Where(func);
	}
	public static AtlasImage Find(int? id)
	{
		return Models.Find(id);
	}
	public static AtlasImage First()
	{
		return Models.FirstOrDefault();
	}
	public static AtlasImage Last()
	{
		return Models.LastOrDefault();
	}

	public static Models<AtlasImage> Models {
		get {
			return _models;
		}
	}

	public static void Reload(object[,] data)
	{
		// Replaces the static collection; lookups afterwards, FindByName included, see only the
		// new rows.
		_models = new Models<AtlasImage>(data, Creator());
	}

	public static Models<AtlasImage>.Creator Creator()
	{
		var	id_Column = ("id").GetHashCode();
		var	FileName_Column = ("file_name").GetHashCode();
		var	VersionAndroid_Column = ("version_android").GetHashCode();
		var	VersionIos_Column = ("version_ios").GetHashCode();

		return new Models<AtlasImage>.Creator((columns, record)=>
		{
			var data = new AtlasImage();
			for (var i = 0; i < columns.Length; ++i) {
				var column = columns[i];
				if (column == id_Column) {
					// Null cells are skipped: FileName stays null, and the version fields stay
					// null rather than 0.
					if (record[i] != null) {
						data.Id = System.Convert.ToInt32(record[i]);
					}
				} else
				if (column == FileName_Column) {
					if (record[i] != null) {
						data.FileName = System.Convert.ToString(record[i]);
					}
				} else 
				if (column == VersionAndroid_Column) {
					if (record[i] != null) {
						data.VersionAndroid = System.Convert.ToInt32(record[i]);
					}
				} else 
				if (column == VersionIos_Column) {
					if (record[i] != null) {
						data.VersionIos = System.Convert.ToInt32(record[i]);
					}
				} 
			}
			return data;
		});
	}

	//==========================================================================================

	public override bool Equals(object obj)
	{
		if (base.Equals(obj)) {
			return true;
		} else {
			// Same runtime type and same Id make two rows equal.
			return obj != null && (obj.GetType() == this.GetType() && ((AtlasImage)obj).Id == this.Id);
		}
	}

	public override int GetHashCode()
	{
		// Type hash multiplied by Id; Id 0 always yields 0.
		return base.GetType().GetHashCode() * this.Id.GetHashCode();
	}

	public override string ToString () {
		return string.Format ("[AtlasImage: " +
			"Id={0}, FileName={1}, VersionAndroid={2}, VersionIos={3}" +
			"]", Id, FileName, VersionAndroid, VersionIos);
	}
}
