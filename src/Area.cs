/*
 * Holds one area row (id, name, optional base damage) and keeps all loaded rows in a static
 * Models<Area> collection. Reload replaces that collection with one built from a two-dimensional
 * object array, and it turns rows into objects using the builder from Creator. The builder matches
 * each column key against the hash codes of the column names and converts only the non-null cells.
 * The quest, enemy and drop lists are filtered from the other types' collections by this Id on
 * every read, unless a list was assigned through the protected setter. Equality and hashing use
 * only the runtime type and Id.
 */
using System.Linq;

// ==========================================================================================
[System.Serializable]
public class Area : IModel
{
	private System.Collections.Generic.List<Quest> _Quests;
	private System.Collections.Generic.List<AreaEnemy> _AreaEnemies;
	private System.Collections.Generic.List<AreaDrop> _AreaDrops;
	private System.Collections.Generic.List<UserAreaDrop> _UserAreaDrops;

	/// <summary>
	/// Until Reload runs, the collection is built from an array whose only cell is "id".
	/// </summary>
	private static Models<Area> _models = new Models<Area>(new object[,] { { "id" } }, Creator());

	public int Id	{ get; protected set; }
	/// <summary>名前</summary>
	public string Name { get; protected set; }
	/// <summary>ベースダメージ</summary>
	public int? BaseDamage { get; protected set; }
	/// <summary>クエスト配列</summary>
	public System.Collections.Generic.List<Quest> Quests {
		get{
			// Nothing is stored in _Quests here, so each read runs the filter again against the
			// current Quest collection, including after Quest.Reload.
			return _Quests ?? Quest.Models._Many(Quest._ByAreaId, this.Id);
		}
		protected set {
			_Quests = value;
		}
	}
	public System.Collections.Generic.List<AreaEnemy> AreaEnemies {
		get{
			return _AreaEnemies ?? AreaEnemy.Models._Many(AreaEnemy._ByAreaId, this.Id);
		}
		protected set {
			_AreaEnemies = value;
		}
	}
	public System.Collections.Generic.List<AreaDrop> AreaDrops {
		get{
			return _AreaDrops ?? AreaDrop.Models._Many(AreaDrop._ByAreaId, this.Id);
		}
		protected set {
			_AreaDrops = value;
		}
	}
	public System.Collections.Generic.List<UserAreaDrop> UserAreaDrops {
		get{
			return _UserAreaDrops ?? UserAreaDrop.Models._Many(UserAreaDrop._ByAreaId, this.Id);
		}
		protected set {
			_UserAreaDrops = value;
		}
	}

	// ==========================================================================================

	public static System.Collections.Generic.IEnumerable<Area> Where(System.Func<Area, bool> func) {
		return Models.Where(func);
	}
	public static Area Find(int? id)
	{
		return Models.Find(id);
	}
	public static Area First()
	{
		return Models.FirstOrDefault();
	}
	public static Area Last()
	{
		return Models.LastOrDefault();
	}

	public static Models<Area> Models {
		get {
			return _models;
		}
	}

	public static void Reload(object[,] data)
	{
		// Swaps only the static field, so code still holding the previous Models instance keeps
		// seeing it.
		_models = new Models<Area>(data, Creator());
	}

	public static Models<Area>.Creator Creator()
	{
		// Each column name's hash is computed once per Creator call and captured by the lambda,
		// then compared with every incoming column key.
		var	id_Column = ("id").GetHashCode();
		var	Name_Column = ("name").GetHashCode();
		var	BaseDamage_Column = ("base_damage").GetHashCode();

		return new Models<Area>.Creator((columns, record)=>
		{
			var data = new Area();
			for (var i = 0; i < columns.Length; ++i) {
				var column = columns[i];
				if (column == id_Column) {
					// A null cell leaves the property at its default: Id 0, Name and BaseDamage
					// null. A non-numeric string makes Convert.ToInt32 throw. Columns matching no
					// name are skipped.
					if (record[i] != null) {
						data.Id = System.Convert.ToInt32(record[i]);
					}
				} else
				if (column == Name_Column) {
					if (record[i] != null) {
						data.Name = System.Convert.ToString(record[i]);
					}
				} else 
				if (column == BaseDamage_Column) {
					if (record[i] != null) {
						data.BaseDamage = System.Convert.ToInt32(record[i]);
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
			// Two areas with Id 5 are equal even if their names differ, as long as both have the
			// same runtime type.
			return obj != null && (obj.GetType() == this.GetType() && ((Area)obj).Id == this.Id);
		}
	}

	public override int GetHashCode()
	{
		// Matches Equals by using type and Id only. Every object with Id 0 hashes to 0.
		return base.GetType().GetHashCode() * this.Id.GetHashCode();
	}

	public override string ToString () {
		return string.Format ("[Area: " +
			"Id={0}, Name={1}, BaseDamage={2}" +
			"]", Id, Name, BaseDamage);
	}
}
