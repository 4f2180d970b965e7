/*
 * Assigns a position within a guild, optionally to one guild user, together with the day it was
 * gained. Records live in a static Models store built from row tables through Creator. Position,
 * Guild and GuildUser each resolve their ids through their own types' stores on every read, unless
 * a value was set. HasLeaderRole builds on the Position lookup to tell whether the holder has the
 * leader or sub-leader position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;

[System.Serializable, ES2ReferenceProperties(new[] { "Position", "Guild", "GuildUser" }, new[] { true, true, true })]
public class GuildPosition : IModel
{
	#region Logic
	public bool HasLeaderRole{
		get{
			// The null check comes first, so a null lookup result gives false instead of throwing
			// when the flags are read.
			return Position != null && ( Position.IsLeader || Position.IsSubLeader );
		}
	}
	#endregion
	#region Properties

	public DateTime GainDay { get; protected set; }
	public int Id { get; protected set; }
	public int GuildId { get; protected set; }
	public int PositionId { get; protected set; }
	// Nullable, so a position can exist without a holder, in which case GuildUser is looked up
	// with null.
	public int? GuildUserId { get; protected set; }

	#endregion

	#region External Models

	private Position _Position;
	public Position Position {
		get { return _Position ?? Position.Models.Find(PositionId); }
		protected set { _Position = value; }
	}
		
	public static Func<GuildPosition, int?> _ByPositionId = (a) => a.PositionId;
		
		
	private Guild _Guild;
	public Guild Guild {
		get { return _Guild ?? Guild.Models.Find(GuildId); }
		protected set { _Guild = value; }
	}
		
	public static Func<GuildPosition, int?> _ByGuildId = (a) => a.GuildId;
		
		
	private GuildUser _GuildUser;
	public GuildUser GuildUser {
		get { return _GuildUser ?? GuildUser.Models.Find(GuildUserId); }
		protected set { _GuildUser = value; }
	}
		
	// Yields null for an unheld position.
	public static Func<GuildPosition, int?> _ByGuildUserId = (a) => a.GuildUserId;
		

	#endregion

	#region Models

	private static Models<GuildPosition> _models = new Models<GuildPosition> (new object[,] {{"id"}}, Creator ());
		
	public static IEnumerable<GuildPosition> Where(Func<GuildPosition, bool> func) {
		return Models.Where (func);
	}

	public static GuildPosition Find(int? id) {
		return Models.Find (id);
	}

	public static GuildPosition First () {
		return Models.FirstOrDefault ();
	}

	public static GuildPosition Last () {
		return Models.LastOrDefault ();
	}
		
	public static Models<GuildPosition> Models { get { return _models; } }

	public static void Reload(object[,] data) {
		_models = new Models<GuildPosition> (data, Creator ());
	}
		
	public static Models<GuildPosition>.Creator Creator() {
		var	gain_day = "gain_day".GetHashCode();
		var	id = "id".GetHashCode();
		var	guild_id = "guild_id".GetHashCode();
		var	position_id = "position_id".GetHashCode();
		var	guild_user_id = "guild_user_id".GetHashCode();
		// gain_day is converted with the ToDateTime extension, and a null cell leaves GainDay at
		// DateTime.MinValue and GuildUserId at null. Column order in the table does not matter,
		// since each cell is matched by its name hash.
		return delegate(int[] columns, object[] record) {
			var instance = new GuildPosition();
			for (var i = 0; i < columns.Length; i++) { var column = columns[i];
				if (column == gain_day) { if (record[i] != null) instance.GainDay = record[i].ToDateTime(); }
				else if (column == id) { if (record[i] != null) instance.Id = System.Convert.ToInt32(record[i]); }
				else if (column == guild_id) { if (record[i] != null) instance.GuildId = System.Convert.ToInt32(record[i]); }
				else if (column == position_id) { if (record[i] != null) instance.PositionId = System.Convert.ToInt32(record[i]); }
				else if (column == guild_user_id) { if (record[i] != null) instance.GuildUserId = System.Convert.ToInt32(record[i]); }
			}
			return instance;
		};
	}

	#endregion

	public override bool Equals(object obj)
	{
		if(base.Equals(obj)) return true;
		// Same runtime type and same Id make two positions equal, which agrees with GetHashCode,
		// which multiplies the type hash by Id.
		return obj == null || obj.GetType() != base.GetType() ? false : ((GuildPosition)obj).Id == Id;
	}

	public override int GetHashCode()
	{
		return base.GetType().GetHashCode() * Id.GetHashCode();
	}
			
	public override string ToString()
	{
		return string.Format("[GuildPosition: GainDay={0}, Id={1}, GuildId={2}, PositionId={3}, GuildUserId={4}]", GainDay, Id, GuildId, PositionId, GuildUserId);
	}
}
