/*
 * Links a guild to an interior and flags whether that interior is in use. Every loaded record
 * lives in one static Models store, which the static initializer or Reload builds from a row table
 * by calling the delegate from Creator once per record. Guild and Interior resolve their ids
 * through those types' own stores on each read, unless a value was assigned through the protected
 * setter. Equality and hashing rest on runtime type and Id only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Schema;

[System.Serializable, ES2ReferenceProperties(new[] { "Interior" }, new[] { true })]
public class GuildInterior : IModel
{
	#region Properties

	public int Id { get; protected set; }
	public int GuildId { get; protected set; }
	public int InteriorId { get; protected set; }
	public bool Used { get; protected set; }

	#endregion

	#region External Models

	private Interior _Interior;
	public Interior Interior {
		// Only a value set through the setter is kept; otherwise every read repeats the lookup by
		// InteriorId.
		get { return _Interior ?? Interior.Models.Find(InteriorId); }
		protected set { _Interior = value; }
	}
		
	public static Func<GuildInterior, int?> _ByInteriorId = (a) => a.InteriorId;
		
		
	private Guild _Guild;
	public Guild Guild {
		get { return _Guild ?? Guild.Models.Find(GuildId); }
		protected set { _Guild = value; }
	}
		
	public static Func<GuildInterior, int?> _ByGuildId = (a) => a.GuildId;
		

	#endregion

	#region Models

	private static Models<GuildInterior> _models = new Models<GuildInterior> (new object[,] {{"id"}}, Creator ());
		
	public static IEnumerable<GuildInterior> Where(Func<GuildInterior, bool> func) {
		return Models.Where (func);
	}

	public static GuildInterior Find(int? id) {
		return Models.Find (id);
	}

	public static GuildInterior First () {
		return Models.FirstOrDefault ();
	}

	public static GuildInterior Last () {
		return Models.LastOrDefault ();
	}
		
	public static Models<GuildInterior> Models { get { return _models; } }

	public static void Reload(object[,] data) {
		// Builds a new store instead of editing the old one, so a Models reference captured
		// earlier keeps the previous records.
		_models = new Models<GuildInterior> (data, Creator ());
	}
		
	public static Models<GuildInterior>.Creator Creator() {
		var	id = "id".GetHashCode();
		var	guild_id = "guild_id".GetHashCode();
		var	interior_id = "interior_id".GetHashCode();
		var	used = "used".GetHashCode();
		// The columns array must hold hashes of the same names computed above, with record[i]
		// belonging to columns[i]. A column that matches none of the four is skipped, and a null
		// cell leaves the field at its default; for example, a null used cell leaves Used false.
		return delegate(int[] columns, object[] record) {
			var instance = new GuildInterior();
			for (var i = 0; i < columns.Length; i++) { var column = columns[i];
				if (column == id) { if (record[i] != null) instance.Id = System.Convert.ToInt32(record[i]); }
				else if (column == guild_id) { if (record[i] != null) instance.GuildId = System.Convert.ToInt32(record[i]); }
				else if (column == interior_id) { if (record[i] != null) instance.InteriorId = System.Convert.ToInt32(record[i]); }
				else if (column == used) { if (record[i] != null) instance.Used = System.Convert.ToBoolean(record[i]); }
			}
			return instance;
		};
	}

	#endregion

	public override bool Equals(object obj)
	{
		if(base.Equals(obj)) return true;
		return obj == null || obj.GetType() != base.GetType() ? false : ((GuildInterior)obj).Id == Id;
	}

	public override int GetHashCode()
	{
		return base.GetType().GetHashCode() * Id.GetHashCode();
	}
			
	public override string ToString()
	{
		return string.Format("[GuildInterior: Id={0}, GuildId={1}, InteriorId={2}, Used={3}]", Id, GuildId, InteriorId, Used);
	}
}
