/// <summary>
/// Holds login reward progress records that Creator loads into the static Models collection, which
/// Reload replaces wholesale and the query helpers read. UserId and LoginRewardId link each record
/// to a User and a LoginReward, looked up on every access unless set directly.
/// CurrentLoginRewardItem uses Counter to choose which of the linked reward's items is current.
/// </summary>
public class UserLoginReward : IModel
{
	private User _User;
	public static System.Func<UserLoginReward, System.Nullable<int>> _ByUserId;
	private LoginReward _LoginReward;
	public static System.Func<UserLoginReward, System.Nullable<int>> _ByLoginRewardId;

	static UserLoginReward()
	{
		_ByUserId = (UserLoginReward a) => a.UserId;
		_ByLoginRewardId = (UserLoginReward a) => a.LoginRewardId;
		// Seeding Models here means it exists before the first Reload.
		_models = new Models<UserLoginReward>(new object[,] { { "id" } }, Creator());
	}

	/// <summary>
	/// Picks an item from the linked LoginReward's LoginRewardItems: a Counter of 0 selects the
	/// item whose IsLast() is true, and any other Counter selects the item with the same Counter,
	/// so a Counter of 3 gives the item whose Counter is 3. LoginReward must resolve, because its
	/// item list is read directly.
	/// </summary>
	public LoginRewardItem CurrentLoginRewardItem()
	{
		if (this.Counter == 0)
		{
			System.Collections.Generic.List<LoginRewardItem> loginRewardItems = this.LoginReward.LoginRewardItems;
			return Extentions.FirstOrDefaultSafe<LoginRewardItem>(System.Linq.Enumerable.Where<LoginRewardItem>(loginRewardItems, (LoginRewardItem item) => item.IsLast()));
		}
		// The lambda reads this.Counter, so the match follows the record's Counter at the time the
		// query runs.
		return Extentions.FirstOrDefaultSafe<LoginRewardItem>(System.Linq.Enumerable.Where<LoginRewardItem>(this.LoginReward.LoginRewardItems, (LoginRewardItem item) => this.Counter == item.Counter));
	}

	public int Id { get; protected set; }

	public System.Nullable<int> UserId { get; protected set; }

	public System.Nullable<int> LoginRewardId { get; protected set; }

	public int Counter { get; protected set; }

	public int TotalCounter { get; protected set; }

	public System.Nullable<System.DateTime> CompletedAt { get; protected set; }

	public System.Nullable<System.DateTime> ExpiredAt { get; protected set; }

	public System.Nullable<System.DateTime> DeletedAt { get; protected set; }

	public User User
	{
		get
		{
			return _User ?? User.Models.Find(UserId);
		}
		protected set
		{
			this._User = value;
		}
	}

	public LoginReward LoginReward
	{
		get
		{
			// The lookup result is not stored, so each read repeats the Find by LoginRewardId.
			return _LoginReward ?? LoginReward.Models.Find(LoginRewardId);
		}
		protected set
		{
			this._LoginReward = value;
		}
	}

	public static System.Collections.Generic.IEnumerable<UserLoginReward> Where(System.Func<UserLoginReward, bool> func)
	{
		return System.Linq.Enumerable.Where(Models, func);
	}

	public static UserLoginReward Find(System.Nullable<int> id)
	{
		return Models.Find(id);
	}

	public static UserLoginReward First()
	{
		return System.Linq.Enumerable.FirstOrDefault(Models);
	}

	public static UserLoginReward Last()
	{
		return System.Linq.Enumerable.LastOrDefault(Models);
	}

	private static Models<UserLoginReward> _models;

	public static Models<UserLoginReward> Models
	{
		get
		{
			return _models;
		}
	}

	public static void Reload(object[,] data)
	{
		_models = new Models<UserLoginReward>(data, Creator());
	}

	public static Models<UserLoginReward>.Creator Creator()
	{
		// Column names are hashed once; the returned delegate tests each incoming column hash
		// against them in turn and skips columns it does not know.
		int hashId = "id".GetHashCode();
		int hashUserId = "user_id".GetHashCode();
		int hashLoginRewardId = "login_reward_id".GetHashCode();
		int hashCounter = "counter".GetHashCode();
		int hashTotalCounter = "total_counter".GetHashCode();
		int hashCompletedAt = "completed_at".GetHashCode();
		int hashExpiredAt = "expired_at".GetHashCode();
		int hashDeletedAt = "deleted_at".GetHashCode();
		return delegate(int[] columns, object[] record)
		{
			UserLoginReward obj = new UserLoginReward();
			for (int i = 0; i < columns.Length; i++)
			{
				int num = columns[i];
				if (hashId == num)
				{
					// Null cells are skipped, so Id, Counter and TotalCounter stay 0 and the
					// nullable fields stay null.
					if (record[i] != null)
					{
						obj.Id = System.Convert.ToInt32(record[i]);
					}
				}
				else if (hashUserId == num)
				{
					if (record[i] != null)
					{
						obj.UserId = new System.Nullable<int>(System.Convert.ToInt32(record[i]));
					}
				}
				else if (hashLoginRewardId == num)
				{
					if (record[i] != null)
					{
						obj.LoginRewardId = new System.Nullable<int>(System.Convert.ToInt32(record[i]));
					}
				}
				else if (hashCounter == num)
				{
					if (record[i] != null)
					{
						obj.Counter = System.Convert.ToInt32(record[i]);
					}
				}
				else if (hashTotalCounter == num)
				{
					if (record[i] != null)
					{
						obj.TotalCounter = System.Convert.ToInt32(record[i]);
					}
				}
				else if (hashCompletedAt == num)
				{
					if (record[i] != null)
					{
						// Data.ToDateTime converts the raw cell; each date field is set only when
						// its cell is present.
						obj.CompletedAt = new System.Nullable<System.DateTime>(Data.ToDateTime(record[i]));
					}
				}
				else if (hashExpiredAt == num)
				{
					if (record[i] != null)
					{
						obj.ExpiredAt = new System.Nullable<System.DateTime>(Data.ToDateTime(record[i]));
					}
				}
				else if (hashDeletedAt == num && record[i] != null)
				{
					obj.DeletedAt = new System.Nullable<System.DateTime>(Data.ToDateTime(record[i]));
				}
			}
			return obj;
		};
	}

	public override bool Equals(object obj)
	{
		// A reference match returns true first; otherwise the records must have the same exact
		// runtime type and the same Id.
		if (base.Equals(obj))
		{
			return true;
		}
		bool result;
		if (obj != null && obj.GetType() == base.GetType())
		{
			result = ((UserLoginReward)obj).Id == Id;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public override int GetHashCode()
	{
		// This agrees with Equals because both depend only on type and Id.
		return base.GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[UserLoginReward: Id={0}, UserId={1}, LoginRewardId={2}, Counter={3}, TotalCounter={4}, CompletedAt={5}, ExpiredAt={6}, DeletedAt={7}]", Id, UserId, LoginRewardId, Counter, TotalCounter, CompletedAt, ExpiredAt, DeletedAt);
	}
}
