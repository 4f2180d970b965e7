/*
 * Holds one scouting record that links a guild and a user to a scouted user id. The guild and user
 * objects are resolved lazily from their global model tables by the stored ids. Identity rests on
 * the runtime type and Id, so two separately loaded instances with the same Id compare equal and
 * hash alike.
 */
using System;

public class GuildUserScout : IModel
{
	// ========================================================================
	// belongs_to(many)
	// ========================================================================
	private Guild _Guild;
	/// <summary>
	/// Static key selector that returns a record's guild id as int?; the user selector below has
	/// the same shape.
	/// </summary>
	public static Func<GuildUserScout,int?> _ByGuildId = a => a.GuildId;
	
	private User _User;
	public static Func<GuildUserScout,int?> _ByUserId = a => a.UserId;
	
	
	// ========================================================================
	// columns
	// ========================================================================
	public int Id { get; protected set; }

	public int GuildId {get; protected set;}

	public int UserId {get; protected set;}

	public int ScoutedUserId {get; protected set;}

	// ========================================================================
	// properties
	// ========================================================================
	/// <summary>
	/// belongs_to(many)
	/// </summary>
	public Guild Guild {
		get {
			// An assigned guild wins; otherwise the lookup by GuildId runs again on every read,
			// because its result is not stored.
			return _Guild ??
			Guild.Models.Find(GuildId);
		}
		protected set { _Guild = value; }
	}

	/// <summary>
	/// belongs_to(many)
	/// </summary>
	public User User {
		get {
			return _User ??
			User.Models.Find(UserId);
		}
		protected set { _User = value; }
	}


	// ========================================================================
	// Equalable
	// ========================================================================
	public override bool Equals(object obj)
	{
		if(base.Equals(obj)) {
			return true;
		}
		
		return
		obj != null &&
		this.GetType() == obj.GetType() &&
		((GuildUserScout)obj).Id == this.Id;
	}

	public override int GetHashCode() {
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString ()
	{
		return string.Format ("[GuildUserScout: Id={0}, GuildId={1}, UserId={2}, ScoutedUserId={3}]", Id, GuildId, UserId, ScoutedUserId);
	}

}
