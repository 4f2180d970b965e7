/*
 * Holds one mission reward row as typed nullable integer fields and keeps every loaded row in a
 * static Models<MissionReward> collection. Reload swaps in a new collection built from a 2D object
 * table, using the delegate from Creator to turn each record into an instance by matching hashed
 * column names. The static finders query whichever collection is current. The Mission, Item, Card
 * and Beast properties resolve their ids against the other models' collections on each read,
 * unless an object was assigned to them directly.
 */
using System;
using System.Linq;

public class MissionReward: IModel {

private Mission _Mission;
/// <summary>
/// Key selectors that expose each foreign key as a nullable int. The MissionId one lifts a plain
/// int, so all four share one delegate type.
/// </summary>
public static System.Func<MissionReward, System.Nullable<int>> _ByMissionId = a => a.MissionId;
private Item _Item;
public static System.Func<MissionReward, System.Nullable<int>> _ByItemId = a => a.ItemId;
private Card _Card;
public static System.Func<MissionReward, System.Nullable<int>> _ByCardId = a => a.CardId;
private Beast _Beast;
public static System.Func<MissionReward, System.Nullable<int>> _ByBeastId = a => a.BeastId;

public int Id { get; protected set; }
public int MissionId { get; protected set; }
public System.Nullable<int> ItemId { get; protected set; }
public System.Nullable<int> CardId { get; protected set; }
public System.Nullable<int> BeastId { get; protected set; }
public System.Nullable<int> Level { get; protected set; }
public System.Nullable<int> Amount { get; protected set; }
/// <summary>
/// With no object assigned, each read runs a fresh Find on the target model's current collection,
/// so a Reload of that model shows up at once.
/// </summary>
public Mission Mission { get { return _Mission ?? Mission.Models.Find(MissionId); } protected set { _Mission = value; } }
public Item Item { get { return _Item ?? Item.Models.Find(ItemId); } protected set { _Item = value; } }
public Card Card { get { return _Card ?? Card.Models.Find(CardId); } protected set { _Card = value; } }
public Beast Beast { get { return _Beast ?? Beast.Models.Find(BeastId); } protected set { _Beast = value; } }

/// <summary>
/// Returns only the first reward that matches the mission, even when several rows share it.
/// </summary>
public static MissionReward FindByMissionId(int missionId) {
	return Models.Where(a => a.MissionId == missionId).FirstOrDefaultSafe();
}

public static System.Collections.Generic.IEnumerable<MissionReward> Where(System.Func<MissionReward, bool> func) {
	return Models.Where(func);
}

public static MissionReward Find(System.Nullable<int> id) {
	return Models.Find(id);
}

public static MissionReward First() {
	return Models.FirstOrDefault();
}

public static MissionReward Last() {
	return Models.LastOrDefault();
}

public static Models<MissionReward> Models { get { return _models; } }
/// <summary>
/// Seeded with a one-cell table that holds only "id", so Models is not null before the first
/// Reload.
/// </summary>
private static Models<MissionReward> _models = new Models<MissionReward>(new object[, ]{{"id"}}, Creator());

public static void Reload(object[, ] data) {
	// Replaces the whole collection. Code that still holds the old Models instance keeps reading
	// the old rows.
	_models = new Models<MissionReward>(data, Creator());
}

public static Models<MissionReward>.Creator Creator() {
	// Column names are hashed once here and compared as ints for each cell, so the columns passed
	// in must carry the same string hash codes.
	int id = "id".GetHashCode();
	int mission_id = "mission_id".GetHashCode();
	int item_id = "item_id".GetHashCode();
	int card_id = "card_id".GetHashCode();
	int beast_id = "beast_id".GetHashCode();
	int level = "level".GetHashCode();
	int amount = "amount".GetHashCode();
	return (columns, record) => {
		MissionReward elem = new MissionReward();
		for (int i = 0; i < columns.Length; i++) {
			int column = columns[i];
			// A null cell leaves the field at its default: 0 for Id and MissionId, null for the
			// rest. Unknown columns are ignored, and a value that Convert.ToInt32 cannot convert
			// throws.
			if (column == id) {
				if (record[i] != null) elem.Id = Convert.ToInt32(record[i]);
			} else if (column == mission_id) {
				if (record[i] != null) elem.MissionId = Convert.ToInt32(record[i]);
			} else if (column == item_id) {
				if (record[i] != null) elem.ItemId = Convert.ToInt32(record[i]);
			} else if (column == card_id) {
				if (record[i] != null) elem.CardId = Convert.ToInt32(record[i]);
			} else if (column == beast_id) {
				if (record[i] != null) elem.BeastId = Convert.ToInt32(record[i]);
			} else if (column == level) {
				if (record[i] != null) elem.Level = Convert.ToInt32(record[i]);
			} else if (column == amount) {
				if (record[i] != null) elem.Amount = Convert.ToInt32(record[i]);
			}
		}
		return elem;
	};
}

public override bool Equals(object obj) {
	if (base.Equals(obj)) return true;
	// Two rows are equal when they are the same reference, or when they have the same runtime type
	// and the same Id.
	return obj != null && obj.GetType() == this.GetType() && ((MissionReward)obj).Id == this.Id;
}

public override int GetHashCode() {
	// Matches Equals by combining the type with the Id. An Id of 0 gives a hash of 0.
	return this.GetType().GetHashCode() * this.Id.GetHashCode();
}

public override string ToString() {
	return string.Format("[MissionReward: Id={0}, MissionId={1}, ItemId={2}, CardId={3}, BeastId={4}, Level={5}, Amount={6}]", Id, MissionId, ItemId, CardId, BeastId, Level, Amount);
}



}
