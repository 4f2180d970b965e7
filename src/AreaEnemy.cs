/*
 * Holds one area-enemy row that links an area to an enemy with an optional weight. All loaded rows
 * sit in a static Models<AreaEnemy> collection that Reload rebuilds through the Creator row
 * builder. Area.AreaEnemies filters this collection with _ByAreaId. Area and Enemy are looked up
 * by id on each read. Weight, AreaId and EnemyId are nullable, so an empty cell stays null.
 * Equality and hashing go by runtime type and Id.
 */
using System.Linq;

// ==========================================================================================
[System.Serializable]
public class AreaEnemy : IModel
{
	private Area _Area;
	/// <summary>
	/// Returns the nullable AreaId as is, so rows with no area id carry a null key into
	/// Models._Many.
	/// </summary>
	public static System.Func<AreaEnemy, int?> _ByAreaId = (a) =>a.AreaId;

	private Enemy _Enemy;
	public static System.Func<AreaEnemy, int?> _ByEnemyId = (a) =>a.EnemyId;

	private static Models<AreaEnemy> _models = new Models<AreaEnemy>(new object[,] { { "id" } }, Creator());

	public int Id	{ get; protected set; }
	/// <summary>重み</summary>
	public int? Weight { get; protected set; }
	/// <summary>エリアID</summary>
	public int? AreaId { get; protected set; }
	/// <summary>敵ID</summary>
	public int? EnemyId { get; protected set; }
	public Area Area {
		get{
			// When AreaId is null, null is what gets passed to Area.Models.Find.
			return _Area ?? global::Area.Models.Find(this.AreaId);
		}
		protected set {
			_Area = value;
		}
	}
	public Enemy Enemy {
		get{
			// Looked up on each read; nothing is cached unless the protected setter assigned a
			// value.
			return _Enemy ?? global::Enemy.Models.Find(this.EnemyId);
		}
		protected set {
			_Enemy = value;
		}
	}

	// ==========================================================================================

	public static System.Collections.Generic.IEnumerable<AreaEnemy> Where(System.Func<AreaEnemy, bool> func) {
		return Models.Where(func);
	}
	public static AreaEnemy Find(int? id)
	{
		return Models.Find(id);
	}
	public static AreaEnemy First()
	{
		return Models.FirstOrDefault();
	}
	public static AreaEnemy Last()
	{
		return Models.LastOrDefault();
	}

	public static Models<AreaEnemy> Models {
		get {
			return _models;
		}
	}

	public static void Reload(object[,] data)
	{
		// Rebuilds the collection from raw data; code still holding the old Models object is not
		// updated.
		_models = new Models<AreaEnemy>(data, Creator());
	}

	public static Models<AreaEnemy>.Creator Creator()
	{
		var	id_Column = ("id").GetHashCode();
		var	Weight_Column = ("weight").GetHashCode();
		var	AreaId_Column = ("area_id").GetHashCode();
		var	EnemyId_Column = ("enemy_id").GetHashCode();

		return new Models<AreaEnemy>.Creator((columns, record)=>
		{
			var data = new AreaEnemy();
			for (var i = 0; i < columns.Length; ++i) {
				var column = columns[i];
				if (column == id_Column) {
					// A null cell skips the assignment, so Id stays 0 and the nullable fields stay
					// null.
					if (record[i] != null) {
						data.Id = System.Convert.ToInt32(record[i]);
					}
				} else
				if (column == Weight_Column) {
					if (record[i] != null) {
						data.Weight = System.Convert.ToInt32(record[i]);
					}
				} else 
				if (column == AreaId_Column) {
					if (record[i] != null) {
						data.AreaId = System.Convert.ToInt32(record[i]);
					}
				} else 
				if (column == EnemyId_Column) {
					if (record[i] != null) {
						data.EnemyId = System.Convert.ToInt32(record[i]);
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
			// Two rows with the same runtime type and Id are equal whatever their weight or links.
			return obj != null && (obj.GetType() == this.GetType() && ((AreaEnemy)obj).Id == this.Id);
		}
	}

	public override int GetHashCode()
	{
		// Consistent with Equals; all rows with Id 0 hash to 0.
		return base.GetType().GetHashCode() * this.Id.GetHashCode();
	}

	public override string ToString () {
		return string.Format ("[AreaEnemy: " +
			"Id={0}, Weight={1}, AreaId={2}, EnemyId={3}" +
			"]", Id, Weight, AreaId, EnemyId);
	}
}
