/*
 * Holds one drop row, which links an area to a card through a weight, an open-quest number and a
 * drop count. All loaded drops sit in a static Models<AreaDrop> collection, and Reload rebuilds it
 * through the Creator row builder. Area.AreaDrops selects drops from this collection using
 * _ByAreaId. Area and Card are looked up by id on every read unless assigned. All fields are
 * non-nullable ints, so a missing cell becomes 0 rather than null. Equality and hashing go by
 * runtime type and Id.
 */
using System.Linq;

// ==========================================================================================
[System.Serializable]
public class AreaDrop : IModel
{
	private Area _Area;
	/// <summary>
	/// Key selector that Area.AreaDrops passes to Models._Many; it widens the int AreaId to int? to
	/// fit that signature.
	/// </summary>
	public static System.Func<AreaDrop, int?> _ByAreaId = (a) =>a.AreaId;

	private Card _Card;
	/// <summary>
	/// Key selector on CardId for grouping drops by card through Models._Many.
	/// </summary>
	public static System.Func<AreaDrop, int?> _ByCardId = (a) =>a.CardId;

	private static Models<AreaDrop> _models = new Models<AreaDrop>(new object[,] { { "id" } }, Creator());

	public int Id	{ get; protected set; }
	/// <summary>重み</summary>
	public int Weight { get; protected set; }
	/// <summary>クエスト開放条件数値</summary>
	public int OpenQuestNumber { get; protected set; }
	/// <summary>ドロップ数</summary>
	public int Number { get; protected set; }
	/// <summary>エリアID</summary>
	public int AreaId { get; protected set; }
	/// <summary>カードID</summary>
	public int CardId { get; protected set; }
	public Area Area {
		get{
			// No cache is filled here, so each read does a fresh Find on the current Area
			// collection.
			return _Area ?? global::Area.Models.Find(this.AreaId);
		}
		protected set {
			_Area = value;
		}
	}
	public Card Card {
		get{
			// Resolved by Find on every read, so a CardId of 0 from a null cell searches for card
			// id 0.
			return _Card ?? global::Card.Models.Find(this.CardId);
		}
		protected set {
			_Card = value;
		}
	}

	// ==========================================================================================

	public static System.Collections.Generic.IEnumerable<AreaDrop> Where(System.Func<AreaDrop, bool> func) {
		return Models.Where(func);
	}
	public static AreaDrop Find(int? id)
	{
		return Models.Find(id);
	}
	public static AreaDrop First()
	{
		return Models.FirstOrDefault();
	}
	public static AreaDrop Last()
	{
		return Models.LastOrDefault();
	}

	public static Models<AreaDrop> Models {
		get {
			return _models;
		}
	}

	public static void Reload(object[,] data)
	{
		// Replaces the static collection; any earlier Models instance that callers still hold is
		// left unchanged.
		_models = new Models<AreaDrop>(data, Creator());
	}

	public static Models<AreaDrop>.Creator Creator()
	{
		var	id_Column = ("id").GetHashCode();
		var	Weight_Column = ("weight").GetHashCode();
		var	OpenQuestNumber_Column = ("open_quest_number").GetHashCode();
		var	Number_Column = ("number").GetHashCode();
		var	AreaId_Column = ("area_id").GetHashCode();
		var	CardId_Column = ("card_id").GetHashCode();

		return new Models<AreaDrop>.Creator((columns, record)=>
		{
			var data = new AreaDrop();
			for (var i = 0; i < columns.Length; ++i) {
				var column = columns[i];
				// Because the properties are plain ints, a null cell leaves them at 0. For
				// example, a row with no weight gets Weight 0.
				if (column == id_Column) {
					if (record[i] != null) {
						data.Id = System.Convert.ToInt32(record[i]);
					}
				} else
				if (column == Weight_Column) {
					if (record[i] != null) {
						data.Weight = System.Convert.ToInt32(record[i]);
					}
				} else 
				if (column == OpenQuestNumber_Column) {
					if (record[i] != null) {
						data.OpenQuestNumber = System.Convert.ToInt32(record[i]);
					}
				} else 
				if (column == Number_Column) {
					if (record[i] != null) {
						data.Number = System.Convert.ToInt32(record[i]);
					}
				} else 
				if (column == AreaId_Column) {
					if (record[i] != null) {
						data.AreaId = System.Convert.ToInt32(record[i]);
					}
				} else 
				if (column == CardId_Column) {
					if (record[i] != null) {
						data.CardId = System.Convert.ToInt32(record[i]);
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
			// Equality ignores weight, counts and links: same runtime type and same Id is enough.
			return obj != null && (obj.GetType() == this.GetType() && ((AreaDrop)obj).Id == this.Id);
		}
	}

	public override int GetHashCode()
	{
		// Type hash times Id, consistent with Equals. Every Id 0 gives 0.
		return base.GetType().GetHashCode() * this.Id.GetHashCode();
	}

	public override string ToString () {
		return string.Format ("[AreaDrop: " +
			"Id={0}, Weight={1}, OpenQuestNumber={2}, Number={3}, AreaId={4}, CardId={5}" +
			"]", Id, Weight, OpenQuestNumber, Number, AreaId, CardId);
	}
}
