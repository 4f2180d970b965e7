/*
 * Holds item master records as Item objects in one static Models<Item> collection, filled row by
 * row by the delegate from Creator and replaced as a whole by Reload. The static Where, Find,
 * First and Last methods read that collection. The Icon property resolves IconId against
 * Icon.Models. Instances compare and hash by runtime type and Id, so two separately built rows
 * with the same Id count as equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Item : IModel
{
	/// <summary>
	/// Each member's value is used as an Item Id, because FindItem and TypesBy cast it to int and
	/// look it up; for example Types.Jewel looks up Id 31.
	/// </summary>
	public enum Types
	{
		Card = 1,			Beast = 2,			Gachap = 11,			Potion = 21,			SmallPotion = 22,			Jewel = 31,			Penny = 41,			Medal = 51,			Coin = 61,			GuildPenny = 71,			HomePoint = 81,			MpElixir = 91,			Inherit = 351,			TicketPremium = 1001
	}

	private Icon _Icon;
	public static Func<Item, int?> _ByIconId = a => a.IconId;
	
	public int Id { get; protected set; }
	public int? IconId { get; protected set; }
	public string Name { get; protected set; }
	public string Label { get; protected set; }
	public string Unit { get; protected set; }
	public int MaxAmount { get; protected set; }
	public string FlavorText { get; protected set; }
	public int ImageNumber { get; protected set; }
	public int VersionNumber { get; protected set; }
	public bool GuildItem { get; protected set; }
	public int? UnityPageId { get; protected set; }
	public int Priority { get; protected set; }


	public Icon Icon { 
		// The private field is used when a subclass has set it. Otherwise nothing is cached, and
		// Icon.Models.Find(IconId) runs on every read, including when IconId is null.
		get { return _Icon ?? Icon.Models.Find(IconId); } 
		protected set { _Icon = value; } 
	}


	public static IEnumerable<Item> Where(Func<Item, bool> func)
	{
		return Models.Where(func);
	}
	public static Item Find(int? id)
	{
		return Models.Find(id);
	}
	public static Item First()
	{
		return Models.FirstOrDefault();
	}
	public static Item Last()
	{
		return Models.LastOrDefault();
	}

	/// <summary>
	/// Starts from a table holding only the "id" cell until Reload supplies data; Creator() runs
	/// here during static initialization.
	/// </summary>
	private static Models<Item> _models = new Models<Item>(new object[,]{{"id"}}, Creator());
	public static Models<Item> Models
	{
		get
		{
			return _models;
		}

	}

	public static void Reload(object[,] data)
	{
		// Replaces the whole collection instead of updating it, so a Models reference taken before
		// the call keeps the old rows.
		_models = new Models<Item>(data, Creator());
	}


	public static Models<Item>.Creator Creator()
	{
		// The incoming column array is compared with these hashes, so it must carry hashes made
		// with the same string.GetHashCode. They are computed once per Creator call and captured
		// by the lambda.
		int _idHash = "id".GetHashCode();
		int _icon_idHash = "icon_id".GetHashCode();
		int _nameHash = "name".GetHashCode();
		int _labelHash = "label".GetHashCode();
		int _unitHash = "unit".GetHashCode();
		int _max_amountHash = "max_amount".GetHashCode();
		int _flavor_textHash = "flavor_text".GetHashCode();
		int _image_numberHash = "image_number".GetHashCode();
		int _version_numberHash = "version_number".GetHashCode();
		int _guild_itemHash = "guild_item".GetHashCode();
		int _unity_page_idHash = "unity_page_id".GetHashCode();
		int _priorityHash = "priority".GetHashCode();
		return new Models<Item>.Creator(
			(int[] columns, object[] record) => {
				var m = new Item();
				// Columns may arrive in any order; an unrecognised hash is skipped, and if a hash
				// repeats, the later cell overwrites the earlier one.
				for (var i = 0; i < columns.Length; i++) {
					var column = columns[i];
					if (column == _idHash) {
						// A null cell leaves the property at its default, so a null id gives 0 and
						// a null icon_id leaves IconId null.
						if (record[i] != null) m.Id = Convert.ToInt32(record[i]);
					} else if (column == _icon_idHash) {
						if (record[i] != null) m.IconId = Convert.ToInt32(record[i]);
					} else if (column == _nameHash) {
						if (record[i] != null) m.Name = Convert.ToString(record[i]);
					} else if (column == _labelHash) {
						if (record[i] != null) m.Label = Convert.ToString(record[i]);
					} else if (column == _unitHash) {
						if (record[i] != null) m.Unit = Convert.ToString(record[i]);
					} else if (column == _max_amountHash) {
						if (record[i] != null) m.MaxAmount = Convert.ToInt32(record[i]);
					} else if (column == _flavor_textHash) {
						if (record[i] != null) m.FlavorText = Convert.ToString(record[i]);
					} else if (column == _image_numberHash) {
						if (record[i] != null) m.ImageNumber = Convert.ToInt32(record[i]);
					} else if (column == _version_numberHash) {
						if (record[i] != null) m.VersionNumber = Convert.ToInt32(record[i]);
					} else if (column == _guild_itemHash) {
						if (record[i] != null) m.GuildItem = Convert.ToBoolean(record[i]);
					} else if (column == _unity_page_idHash) {
						if (record[i] != null) m.UnityPageId = Convert.ToInt32(record[i]);
					} else if (column == _priorityHash) {
						if (record[i] != null) m.Priority = Convert.ToInt32(record[i]);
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
			&& ((Item)obj).Id == Id;
	}
	
	public override int GetHashCode()
	{
		// Int32.GetHashCode returns the value itself, so Id 0 hashes to 0 for every type, and the
		// product wraps in the default unchecked context.
		return GetType().GetHashCode() * Id.GetHashCode();
	}
	
	public override string ToString()
	{
		return string.Format("[Item: Id={0}, IconId={1}, Name={2}, Label={3}, Unit={4}, MaxAmount={5}, FlavorText={6}, ImageNumber={7}, VersionNumber={8}, GuildItem={9}, UnityPageId={10}, Priority={11}]", Id, IconId, Name, Label, Unit, MaxAmount, FlavorText, ImageNumber, VersionNumber, GuildItem, UnityPageId, Priority);
	
	}
}
