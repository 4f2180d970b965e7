/*
 * Records a hello sent from one user to another, with both users resolved from the shared User
 * store when read and equality decided by Id alone.
 */
using System;

public class UserHello : IModel {
	private User _User = null;
	public User User {
		get {
			return _User ?? User.Models.Find (new int? (UserId));
		}
		protected set { _User = value; }
	}
	public static Func<UserHello,int?> _ByUserId = t => new int? (t.UserId);
	
	private User _FromUser = null;
	public User FromUser {
		get {
			// FromUserId is looked up in the same User store as UserId, so both ends are plain
			// users; nothing is cached unless the protected setter supplies a value.
			return _FromUser ?? User.Models.Find (new int? (FromUserId));
		}
		protected set { _FromUser = value; }
	}
	public static Func<UserHello,int?> _ByFromUserId = t => new int? (t.FromUserId);
	
	// Properties
	public int? UserGachap { get; protected set; }
	public int? FromUserGachap { get; protected set; }
	public int Id { get; protected set; }
	public DateTime At { get; protected set; }
	public int UserId { get; protected set; }
	public int FromUserId { get; protected set; }

	// Equality
	// Is equal if Ids match
	public override bool Equals (object obj)
	{
		if (base.Equals (obj)) {
			return true;
		}

		return obj != null 
				&& obj.GetType () == GetType () 
				&& ((UserHello)obj).Id == Id;
	}
	
	// Custom Hash
	public override int GetHashCode ()
	{
		return GetType().GetHashCode() * Id.GetHashCode();
	}
	
	// To string
	public override string ToString ()
	{
		// A null UserGachap or FromUserGachap prints as empty text after its equals sign.
		return string.Format ("[UserHello: UserGachap={0}, FromUserGachap={1}, Id={2}, At={3}, UserId={4}, FromUserId={5}]",
		                    UserGachap, 
		                    FromUserGachap, 
		                    Id,
		                    At,
		                    UserId,
		                    FromUserId);
	}
}
