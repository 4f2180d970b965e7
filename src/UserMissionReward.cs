/// <summary>
/// Holds records that link a user to a mission; Creator loads them into the static Models
/// collection, which Reload replaces. FindByUserId lists a user's records that have no DeletedAt,
/// and IsUserMissionRewardAccepted looks for a mission id in both this collection and
/// UserMission.Models.
/// </summary>
public class UserMissionReward : IModel
{
	private Mission _Mission;
	public static System.Func<UserMissionReward, System.Nullable<int>> _ByMissionId;
	private User _User;
	public static System.Func<UserMissionReward, System.Nullable<int>> _ByUserId;

	static UserMissionReward()
	{
		_ByMissionId = (UserMissionReward a) => new System.Nullable<int>(a.MissionId);
		_ByUserId = (UserMissionReward a) => new System.Nullable<int>(a.UserId);
		// Models is seeded so queries work before any Reload.
		_models = new Models<UserMissionReward>(new object[,] { { "id" } }, Creator());
	}

	public static System.Collections.Generic.List<UserMissionReward> FindByUserId(int userId)
	{
		// Records with any DeletedAt value are left out; the list is a snapshot taken at the time
		// of the call.
		return System.Linq.Enumerable.ToList<UserMissionReward>(System.Linq.Enumerable.Where(Models, (UserMissionReward a) => a.UserId == userId && !a.DeletedAt.HasValue));
	}

	public static bool IsUserMissionRewardAccepted(int missionId)
	{
		// True only when neither collection holds the mission id: a single reward row or
		// UserMission row with MissionId 7 makes the call for 7 return false. The second Count
		// runs only if the first is zero.
		return System.Linq.Enumerable.Count(Models, (UserMissionReward a) => a.MissionId == missionId) == 0 && System.Linq.Enumerable.Count(UserMission.Models, (UserMission a) => a.MissionId == missionId) == 0;
	}

	public int Id { get; protected set; }

	public int UserId { get; protected set; }

	public int MissionId { get; protected set; }

	public System.Nullable<System.DateTime> DeletedAt { get; protected set; }

	public Mission Mission
	{
		get
		{
			return _Mission ?? Mission.Models.Find(new System.Nullable<int>(MissionId));
		}
		protected set
		{
			this._Mission = value;
		}
	}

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

	public static System.Collections.Generic.IEnumerable<UserMissionReward> Where(System.Func<UserMissionReward, bool> func)
	{
		return System.Linq.Enumerable.Where(Models, func);
	}

	public static UserMissionReward Find(System.Nullable<int> id)
	{
		return Models.Find(id);
	}

	public static UserMissionReward First()
	{
		return System.Linq.Enumerable.FirstOrDefault(Models);
	}

	public static UserMissionReward Last()
	{
		return System.Linq.Enumerable.LastOrDefault(Models);
	}

	private static Models<UserMissionReward> _models;

	public static Models<UserMissionReward> Models
	{
		get
		{
			return _models;
		}
	}

	public static void Reload(object[,] data)
	{
		_models = new Models<UserMissionReward>(data, Creator());
	}

	public static Models<UserMissionReward>.Creator Creator()
	{
		// Hashes are computed once; the delegate matches each column hash in a row against them
		// and ignores the rest, leaving a field at 0 or null when its cell is missing or null.
		int hashId = "id".GetHashCode();
		int hashUserId = "user_id".GetHashCode();
		int hashMissionId = "mission_id".GetHashCode();
		int hashDeletedAt = "deleted_at".GetHashCode();
		return delegate(int[] columns, object[] record)
		{
			UserMissionReward obj = new UserMissionReward();
			for (int i = 0; i < columns.Length; i++)
			{
				int num = columns[i];
				if (hashId == num)
				{
					if (record[i] != null)
					{
						obj.Id = System.Convert.ToInt32(record[i]);
					}
				}
				else if (hashUserId == num)
				{
					if (record[i] != null)
					{
						obj.UserId = System.Convert.ToInt32(record[i]);
					}
				}
				else if (hashMissionId == num)
				{
					if (record[i] != null)
					{
						obj.MissionId = System.Convert.ToInt32(record[i]);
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
		if (base.Equals(obj))
		{
			return true;
		}
		bool result;
		// After the reference check, records are equal when the runtime type matches exactly and
		// the Ids agree.
		if (obj != null && obj.GetType() == base.GetType())
		{
			result = ((UserMissionReward)obj).Id == Id;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public override int GetHashCode()
	{
		// Depends only on type and Id, which keeps it consistent with Equals; every record with Id
		// 0 hashes to 0.
		return base.GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[UserMissionReward: Id={0}, UserId={1}, MissionId={2}, DeletedAt={3}]", Id, UserId, MissionId, DeletedAt);
	}
}
