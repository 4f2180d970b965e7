using System;
using System.Linq;

/// <summary>
/// User cheer.
/// </summary>
public class UserCheer : IModel
{
	/// User
	User _User = null;
	/// <summary>
	/// These selectors return nullable ids so they can serve as keys alongside the nullable keys of
	/// other models.
	/// </summary>
	public static Func<UserCheer, int?> _ByUserId = a => a.UserId;
	/// From user
	User _FromUser = null;
	public static Func<UserCheer, int?> _ByFromUserId = a => a.FromUserId;

	//
	// Attributes
	//
	/// Ap
	public int? Ap { get; protected set; }
	/// Id
	public int Id { get; protected set; }
	/// At
	public DateTime At { get; protected set; }
	/// User id
	public int UserId { get; protected set; }
	/// From user id
	public int FromUserId { get; protected set; }

	/// <summary>
	/// Gets the user.
	/// </summary>
	/// <value>The user.</value>
	public User User {
		get {
			// Without a cached value, this is resolved from User.Models on each access. After a
			// user reload it reflects the new rows.
			return _User ?? User.Models.Find(UserId);
		}
		protected set {
			_User = value;
		}
	}
	/// <summary>
	/// Gets from user.
	/// </summary>
	/// <value>From user.</value>
	public User FromUser {
		get {
			// FromUser resolves through the same User.Models table as User, keyed by FromUserId
			// instead.
			return _FromUser ?? User.Models.Find(FromUserId);
		}
		protected set {
			_FromUser = value;
		}
	}

	/// <summary>
	/// Determines whether the specified object is equal to this instance.
	/// </summary>
	/// <returns><c>true</c> if equal, otherwise, <c>false</c>.</returns>
	/// <param name="obj">Object.</param>
	public override bool Equals(object obj){
		if(base.Equals(obj)){
			return true;
		}
		// A cheer is identified by Id alone within its concrete type.
		return obj != null && obj.GetType() == GetType() && ((UserCheer)obj).Id == Id;
	}
	/// <summary>
	/// Serves as a hash function for this instance.
	/// </summary>
	/// <returns>A hash code for this instance.</returns>
	public override int GetHashCode(){
		// Consistent with Equals: type hash times Id, which is 0 whenever Id is 0.
		return GetType().GetHashCode() * Id.GetHashCode();
	}
	/// <summary>
	/// Returns a string that represents this instance.
	/// </summary>
	/// <returns>A string that represents this instance.</returns>
	public override string ToString(){
		return string.Format("[UserCheer: Ap={0}, Id={1}, At={2}, UserId={3}, FromUserId={4}]",
			Ap, Id, At, UserId, FromUserId);
	}
}
