/*
 * Records which titles a guild holds and whether each one is in use, linking a guild id to a title
 * id and storing every row in one static Models collection. Creator gives the delegate that fills
 * each instance from a column-coded record, Reload replaces the collection, and the Guild and
 * Title properties look up their ids in those types' collections when read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ギルド称号
/// </summary>
public class GuildTitle : IModel
{
	/// <summary>
	/// Backing field for Guild; it stays null unless the protected setter fills it.
	/// </summary>
	private Guild _Guild;
	/// <summary>
	/// Key selector that returns GuildId as a nullable int.
	/// </summary>
	public static Func<GuildTitle, int?> _ByGuildId = a => a.GuildId;
	private Title _Title;
	public static Func<GuildTitle, int?> _ByTitleId = a => a.TitleId;

	/// <summary>
	/// ID
	/// </summary>
	public int Id { get; protected set; }

	/// <summary>
	/// ギルドID
	/// </summary>
	public int GuildId { get; protected set; }

	/// <summary>
	/// 称号ID
	/// </summary>
	public int TitleId { get; protected set; }

	/// <summary>
	/// 使用中か
	/// </summary>
	public bool Used { get; protected set; }


	/// <summary>
	/// Guild
	/// </summary>
	public Guild Guild
	{
		// Looks the guild up on each read while the field is empty; a row without guild_id
		// searches for id 0.
		get { return this._Guild ?? global::Guild.Models.Find(this.GuildId); }
		protected set { this._Guild = value; }
	}

	/// <summary>
	/// Title
	/// </summary>
	public Title Title
	{
		// TitleId is a plain int here, so a missing title_id gives a lookup of id 0.
		get { return this._Title ?? global::Title.Models.Find(this.TitleId); }
		protected set { this._Title = value; }
	}

	/// <summary>
	/// Where
	/// </summary>
	public static IEnumerable<GuildTitle> Where(Func<GuildTitle, bool> func)
	{
		return GuildTitle.Models.Where(func);
	}

	/// <summary>
	/// Find
	/// </summary>
	public static GuildTitle Find(int? id)
	{
		return GuildTitle.Models.Find(id);
	}

	/// <summary>
	/// First
	/// </summary>
	public static GuildTitle First()
	{
		return GuildTitle.Models.FirstOrDefault();
	}

	/// <summary>
	/// Last
	/// </summary>
	public static GuildTitle Last()
	{
		return GuildTitle.Models.LastOrDefault();
	}

	/// <summary>
	/// The first collection is built from a one-row table containing only "id", together with the
	/// delegate from Creator.
	/// </summary>
	static Models<GuildTitle> _models = new Models<GuildTitle>(new object[,] {
		{ "id" }
	}, Creator());

	/// <summary>
	/// Models
	/// </summary>
	public static Models<GuildTitle> Models { get { return _models; } }

	/// <summary>
	/// Reload
	/// </summary>
	public static void Reload(object[,] data)
	{
		// Replaces the collection reference and builds a fresh delegate; existing references still
		// see the old rows.
		_models = new Models<GuildTitle>(data, Creator());
	}

	/// <summary>
	/// Creator
	/// </summary>
	public static Models<GuildTitle>.Creator Creator()
	{
		// Column codes are the hash codes of these names, so only matching codes fill fields.
		int id = "id".GetHashCode();
		int guild_id = "guild_id".GetHashCode();
		int title_id = "title_id".GetHashCode();
		int used = "used".GetHashCode();

		return (int[] columns, object[] record) => {
			var m = new GuildTitle();

			for (int i = 0; i < columns.Length; i++) {
				int column = columns[i];
				if (column == id) {
					if (record[i] != null) {
						m.Id = Convert.ToInt32(record[i]);
					}
				}
				else if (column == guild_id) {
					if (record[i] != null) {
						m.GuildId = Convert.ToInt32(record[i]);
					}
				}
				else if (column == title_id) {
					if (record[i] != null) {
						m.TitleId = Convert.ToInt32(record[i]);
					}
				}
				else if (column == used) {
					if (record[i] != null) {
						// Convert.ToBoolean gives true for nonzero numbers and for "True" text in
						// any case, and a null cell leaves Used false.
						m.Used = Convert.ToBoolean(record[i]);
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
		// Only the exact runtime type and Id decide equality, so two rows for the same guild and
		// title with different Ids are not equal.
		return obj != null && obj.GetType() == this.GetType() && ((GuildTitle)obj).Id == this.Id;
	}

	/// <summary>
	/// GetHashCode
	/// </summary>
	public override int GetHashCode()
	{
		// Id 4 gives the type hash times 4, and Id 0 gives 0.
		return this.GetType().GetHashCode() * this.Id.GetHashCode();
	}

	/// <summary>
	/// ToString
	/// </summary>
	public override string ToString()
	{
		// Prints all four stored values; none of them is nullable, so each always shows a value.
		return string.Format("[GuildTitle: Id={0}, GuildId={1}, TitleId={2}, Used={3}]", Id, GuildId, TitleId, Used);
	}
}
