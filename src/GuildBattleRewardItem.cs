/*
 * Loads reward item rows (set, item and amount) from a two-dimensional object table into a static
 * Models store. Creator precomputes hashes of the four column names and returns a delegate that
 * fills one instance per record, skipping null cells. Reload replaces the store wholesale, and the
 * static helpers always query the current one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildBattleRewardItem : IModel
{
	/// <summary>
	/// Shared selector returning ItemId.
	/// </summary>
	public static Func<GuildBattleRewardItem, int?> _ByItemId = a => a.ItemId;
	public static IEnumerable<GuildBattleRewardItem> Where(Func<GuildBattleRewardItem, bool> func)
	{
		return Models.Where(func);
	}

	public static GuildBattleRewardItem Find(int? id)
	{
		return Models.Find(id);
	}

	public static GuildBattleRewardItem First()
	{
		return Models.FirstOrDefault();
	}
	public static GuildBattleRewardItem Last()
	{
		return Models.LastOrDefault();
	}

	/// <summary>
	/// Holds only an "id" cell until Reload is called.
	/// </summary>
	private static Models<GuildBattleRewardItem> _models = new Models<GuildBattleRewardItem>(new object[,] { { "id" } }, Creator());
	public static Models<GuildBattleRewardItem> Models { get { return _models; } }
	public static void Reload(object[,] data)
	{
		_models = new Models<GuildBattleRewardItem>(data, Creator());
	}

	public static Models<GuildBattleRewardItem>.Creator Creator()
	{
		var _id = "id".GetHashCode();
		// Column codes are compared with these string.GetHashCode values. A code with no match is
		// ignored.
		var _set_id = "set_id".GetHashCode();
		var _item_id = "item_id".GetHashCode();
		var _amount = "amount".GetHashCode();

		return (int[] columns, object[] record) =>
		{
			var m = new GuildBattleRewardItem();
			for (int i = 0; i < columns.Length; i++)
			{
				var c = columns[i];
				if (c == _id)
				{
					if (record[i] != null)
					{
						m.Id = Convert.ToInt32(record[i]);
					}
				}
				else if (c == _set_id)
				{
					if (record[i] != null)
					{
						m.SetId = Convert.ToInt32(record[i]);
					}
				}
				else if (c == _item_id)
				{
					if (record[i] != null)
					{
						m.ItemId = Convert.ToInt32(record[i]);
					}
				}
				else if (c == _amount)
				{
					// ItemId and Amount are nullable, so a null cell leaves them null rather than
					// 0.
					if (record[i] != null)
					{
						m.Amount = Convert.ToInt32(record[i]);
					}
				}
			}
			return m;
		};
	}

	private Item _Item;
	public int Id { get; protected set; }
	public int SetId { get; protected set; }
	public int? ItemId { get; protected set; }
	public int? Amount { get; protected set; }

	public Item Item
	{
		// While _Item is unset, each read searches the Item store by ItemId, which may be null.
		get { return _Item ?? Item.Models.Find(ItemId); }
		protected set { _Item = value; }
	}

	#region Overrides
	public override bool Equals(object obj)
	{
		if (base.Equals(obj))
		{
			return true;
		}

		// Equal when base.Equals accepts the object, or when it has the same runtime type and Id.
		return (obj != null && obj.GetType() == GetType() && ((GuildBattleRewardItem)obj).Id == Id);
	}

	public override int GetHashCode()
	{
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[GuildBattleRewardItem: Id={0}, SetId={1}, ItemId={2}, Amount={3}]", Id, SetId, ItemId, Amount);
	}
	#endregion
}
