/// <summary>
/// Holds a message that links two users: User through UserId and FromUser through FromUserId, each
/// looked up in User.Models on access unless set directly.
/// </summary>
public class UserMessage : IModel
{
	private User _User;
	public static System.Func<UserMessage, System.Nullable<int>> _ByUserId;
	private User _FromUser;
	public static System.Func<UserMessage, System.Nullable<int>> _ByFromUserId;

	static UserMessage()
	{
		// The int ids are wrapped as nullable so these selectors have the Func<T, int?> shape used
		// for keys.
		_ByUserId = (UserMessage a) => new System.Nullable<int>(a.UserId);
		_ByFromUserId = (UserMessage a) => new System.Nullable<int>(a.FromUserId);
	}

	public System.DateTime AtTime { get; protected set; }

	public bool IsTodayMessage
	{
		get
		{
			// The check uses At; AtTime plays no part here.
			System.DateTime at = this.At;
			// The whole calendar date is compared, so only a message from the current day counts as today.
			return at.Date == Times.Now.Date;
		}
	}

	public System.Nullable<int> UserGachap { get; protected set; }

	public System.Nullable<int> FromUserGachap { get; protected set; }

	public int Id { get; protected set; }

	public System.DateTime At { get; protected set; }

	public string Text { get; protected set; }

	public int UserId { get; protected set; }

	public int FromUserId { get; protected set; }

	public System.Nullable<System.DateTime> DeletedAt { get; protected set; }

	public User User
	{
		get
		{
			return _User ?? User.Models.Find(new System.Nullable<int>(UserId));
		}
		protected set
		{
			this._User = value;
		}
	}

	public User FromUser
	{
		get
		{
			return _FromUser ?? User.Models.Find(new System.Nullable<int>(FromUserId));
		}
		protected set
		{
			this._FromUser = value;
		}
	}

	/// <summary>
	/// A reference match returns true first; otherwise messages are equal when the runtime type
	/// matches exactly and the Ids agree.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (base.Equals(obj))
		{
			return true;
		}
		bool result;
		if (obj != null && obj.GetType() == base.GetType())
		{
			result = ((UserMessage)obj).Id == Id;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public override int GetHashCode()
	{
		// Equal messages share type and Id, so they hash alike.
		return base.GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[UserMessage: UserGachap={0}, FromUserGachap={1}, Id={2}, At={3}, Text={4}, UserId={5}, FromUserId={6}, DeletedAt={7}]", UserGachap, FromUserGachap, Id, At, Text, UserId, FromUserId, DeletedAt);
	}
}
