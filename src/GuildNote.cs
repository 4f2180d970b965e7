/*
 * Keeps guild note text in a static Models store. The initializer and Reload build that store with
 * the delegate from Creator, which fills one GuildNote per record from its id, text and guild_id
 * cells. Guild is looked up by GuildId unless a value was set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Schema;

[System.Serializable, ES2ReferenceProperties(new[] { "Guild" }, new[] { true })]
public class GuildNote : IModel
{
	#region Properties

	public int Id { get; protected set; }
	public string Text { get; protected set; }
	public int GuildId { get; protected set; }

	#endregion

	#region External Models

	private Guild _Guild;
	public Guild Guild {
		get { return _Guild ?? Guild.Models.Find(GuildId); }
		protected set { _Guild = value; }
	}
		
	public static Func<GuildNote, int?> _ByGuildId = (a) => a.GuildId;
		

	#endregion

	#region Models

	// Starts from a table whose only row holds the column name "id", before any Reload runs.
	private static Models<GuildNote> _models = new Models<GuildNote> (new object[,] {{"id"}}, Creator ());
		
	public static IEnumerable<GuildNote> Where(Func<GuildNote, bool> func) {
		return Models.Where (func);
	}

	public static GuildNote Find(int? id) {
		return Models.Find (id);
	}

	public static GuildNote First () {
		return Models.FirstOrDefault ();
	}

	public static GuildNote Last () {
		return Models.LastOrDefault ();
	}
		
	public static Models<GuildNote> Models { get { return _models; } }

	public static void Reload(object[,] data) {
		// Replaces the whole store; earlier references to Models still see the old records.
		_models = new Models<GuildNote> (data, Creator ());
	}
		
	public static Models<GuildNote>.Creator Creator() {
		var	id = "id".GetHashCode();
		var	text = "text".GetHashCode();
		var	guild_id = "guild_id".GetHashCode();
		return delegate(int[] columns, object[] record) {
			var instance = new GuildNote();
			for (var i = 0; i < columns.Length; i++) { var column = columns[i];
				// Cells are matched by name hash, so a null text cell leaves Text null and unknown
				// columns are ignored.
				if (column == id) { if (record[i] != null) instance.Id = System.Convert.ToInt32(record[i]); }
				else if (column == text) { if (record[i] != null) instance.Text = System.Convert.ToString(record[i]); }
				else if (column == guild_id) { if (record[i] != null) instance.GuildId = System.Convert.ToInt32(record[i]); }
			}
			return instance;
		};
	}

	#endregion

	public override bool Equals(object obj)
	{
		if(base.Equals(obj)) return true;
		// Two notes are equal when they are the same object, or share runtime type and Id; so
		// distinct instances with Id 4 from separate Reloads compare equal.
		return obj == null || obj.GetType() != base.GetType() ? false : ((GuildNote)obj).Id == Id;
	}

	public override int GetHashCode()
	{
		return base.GetType().GetHashCode() * Id.GetHashCode();
	}
			
	public override string ToString()
	{
		return string.Format("[GuildNote: Id={0}, Text={1}, GuildId={2}]", Id, Text, GuildId);
	}
}
