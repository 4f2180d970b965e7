/*
 * Lists guild search order options, each with an id, a name and a display label, kept in one
 * static Models collection. Creator supplies the delegate that fills each instance from a
 * column-coded record, and Reload replaces the collection that the static queries read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ギルド検索
/// </summary>
public class GuildSearchOrder : IModel
{
	/// <summary>
	/// Static fields are initialized in textual order, and Creator is a method, so building the
	/// collection here before the properties is allowed.
	/// </summary>
	static Models<GuildSearchOrder> _models = new Models<GuildSearchOrder>(new object[,] {
		{ "id" }
	}, Creator());

	/// <summary>
	/// ID
	/// </summary>
	public int Id { get; protected set; }

	/// <summary>
	/// 名称
	/// </summary>
	public string Name { get; protected set; }

	/// <summary>
	/// 表示ラベル
	/// </summary>
	public string Label { get; protected set; }

	/// <summary>
	/// Where
	/// </summary>
	public static IEnumerable<GuildSearchOrder> Where(Func<GuildSearchOrder, bool> func)
	{
		return GuildSearchOrder.Models.Where(func);
	}

	/// <summary>
	/// Find
	/// </summary>
	public static GuildSearchOrder Find(int? id)
	{
		return GuildSearchOrder.Models.Find(id);
	}

	/// <summary>
	/// First
	/// </summary>
	public static GuildSearchOrder First()
	{
		return GuildSearchOrder.Models.FirstOrDefault();
	}

	/// <summary>
	/// Last
	/// </summary>
	public static GuildSearchOrder Last()
	{
		return GuildSearchOrder.Models.LastOrDefault();
	}

	/// <summary>
	/// Models
	/// </summary>
	public static Models<GuildSearchOrder> Models { get { return _models; } }

	/// <summary>
	/// Reload
	/// </summary>
	public static void Reload(object[,] data)
	{
		_models = new Models<GuildSearchOrder>(data, Creator());
	}

	/// <summary>
	/// Creator
	/// </summary>
	public static Models<GuildSearchOrder>.Creator Creator()
	{
		int id = "id".GetHashCode();
		int name = "name".GetHashCode();
		int label = "label".GetHashCode();

		// Reads each cell by the index of its column code; codes other than id, name and label are
		// ignored.
		return (int[] columns, object[] record) => {
			var m = new GuildSearchOrder();

			for (int i = 0; i < columns.Length; i++) {
				int column = columns[i];
				if (column == id) {
					if (record[i] != null) {
						m.Id = Convert.ToInt32(record[i]);
					}
				}
				else if (column == name) {
					if (record[i] != null) {
						// Null cells are skipped, so Name and Label stay null when the record
						// gives no value.
						m.Name = Convert.ToString(record[i]);
					}
				}
				else if (column == label) {
					if (record[i] != null) {
						m.Label = Convert.ToString(record[i]);
					}
				}
			}

			return m;
		};
	}

	/// <summary>
	/// Equals
	/// </summary>
	public override bool Equals(object obj)
	{
		if (base.Equals(obj)) return true;
		// Two different objects are equal only when their exact runtime types and Ids match.
		return obj != null && obj.GetType() == this.GetType() && ((GuildSearchOrder)obj).Id == this.Id;
	}

	/// <summary>
	/// GetHashCode
	/// </summary>
	public override int GetHashCode()
	{
		// Rows with the same Id hash alike, and Id 0 gives 0 for any type.
		return this.GetType().GetHashCode() * this.Id.GetHashCode();
	}

	/// <summary>
	/// ToString
	/// </summary>
	public override string ToString()
	{
		// Null Name or Label values print as empty text.
		return string.Format("[GuildSearchOrder: Id={0}, Name={1}, Label={2}]", Id, Name, Label);
	}
}
