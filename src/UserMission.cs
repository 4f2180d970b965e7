/// <summary>
/// Holds per-user mission progress records that Creator builds into the static Models collection,
/// which Reload replaces and every query reads. The static helpers filter Models by user or by
/// mission. FindByUserId copies matches into a list, MyRookieMissions narrows the current user's
/// list through each record's Mission, and IsCleared counts a mission as cleared when no record for
/// it remains. Mission and User links are resolved by id on each access unless set directly.
/// </summary>
public class UserMission : IModel
{
	private User _User;
	public static System.Func<UserMission, System.Nullable<int>> _ByUserId;
	private Mission _Mission;
	public static System.Func<UserMission, System.Nullable<int>> _ByMissionId;

	static UserMission()
	{
		_ByUserId = (UserMission a) => new System.Nullable<int>(a.UserId);
		_ByMissionId = (UserMission a) => new System.Nullable<int>(a.MissionId);
		// Seeding means Models can be queried before the first Reload.
		_models = new Models<UserMission>(new object[,] { { "id" } }, Creator());
	}

	public static System.Collections.Generic.List<UserMission> FindByUserId(int userId)
	{
		// ToList takes a snapshot, so a later Reload does not change a list already returned.
		return System.Linq.Enumerable.ToList<UserMission>(System.Linq.Enumerable.Where(Models, (UserMission a) => a.UserId == userId));
	}

	public static System.Collections.Generic.List<UserMission> MyRookieMissions()
	{
		// Filters the records for User.Me.Id; each record's Mission must resolve, because IsRookie
		// is read from it.
		return System.Linq.Enumerable.ToList<UserMission>(System.Linq.Enumerable.Where<UserMission>(FindByUserId(User.Me.Id), (UserMission a) => a.Mission.IsRookie));
	}

	public static UserMission FindByMissionId(int missionId)
	{
		// Searches the records of all users and returns the first with that MissionId.
		return Extentions.FirstOrDefaultSafe<UserMission>(System.Linq.Enumerable.Where(Models, (UserMission a) => a.MissionId == missionId));
	}

	public static bool IsCleared(int missionId)
	{
		// Cleared means absent: if Models holds two records with MissionId 4, IsCleared(4) is
		// false, and with no such record the result is true.
		return System.Linq.Enumerable.Count(Models, (UserMission a) => a.MissionId == missionId) == 0;
	}

	public int Id { get; protected set; }

	public int UserId { get; protected set; }

	public int MissionId { get; protected set; }

	public int Kind { get; protected set; }

	public int Goal { get; protected set; }

	public int Amount { get; protected set; }

	public System.Nullable<System.DateTime> ExpiredAt { get; protected set; }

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

	public static System.Collections.Generic.IEnumerable<UserMission> Where(System.Func<UserMission, bool> func)
	{
		return System.Linq.Enumerable.Where(Models, func);
	}

	public static UserMission Find(System.Nullable<int> id)
	{
		return Models.Find(id);
	}

	public static UserMission First()
	{
		return System.Linq.Enumerable.FirstOrDefault(Models);
	}

	public static UserMission Last()
	{
		return System.Linq.Enumerable.LastOrDefault(Models);
	}

	private static Models<UserMission> _models;

	public static Models<UserMission> Models
	{
		get
		{
			return _models;
		}
	}

	public static void Reload(object[,] data)
	{
		_models = new Models<UserMission>(data, Creator());
	}

	public static Models<UserMission>.Creator Creator()
	{
		// Names are hashed once per Creator call; each column hash in a row is matched against
		// them and unknown columns are ignored.
		int hashId = "id".GetHashCode();
		int hashUserId = "user_id".GetHashCode();
		int hashMissionId = "mission_id".GetHashCode();
		int hashKind = "kind".GetHashCode();
		int hashGoal = "goal".GetHashCode();
		int hashAmount = "amount".GetHashCode();
		int hashExpiredAt = "expired_at".GetHashCode();
		int hashDeletedAt = "deleted_at".GetHashCode();
		return delegate(int[] columns, object[] record)
		{
			UserMission obj = new UserMission();
			for (int i = 0; i < columns.Length; i++)
			{
				int num = columns[i];
				if (hashId == num)
				{
					if (record[i] != null)
					{
						// A null cell leaves an int field at 0 and a nullable date at null.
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
				else if (hashKind == num)
				{
					if (record[i] != null)
					{
						obj.Kind = System.Convert.ToInt32(record[i]);
					}
				}
				else if (hashGoal == num)
				{
					if (record[i] != null)
					{
						obj.Goal = System.Convert.ToInt32(record[i]);
					}
				}
				else if (hashAmount == num)
				{
					if (record[i] != null)
					{
						obj.Amount = System.Convert.ToInt32(record[i]);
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
		if (base.Equals(obj))
		{
			return true;
		}
		bool result;
		// After the reference check, records are equal when they have exactly the same runtime
		// type and the same Id.
		if (obj != null && obj.GetType() == base.GetType())
		{
			result = ((UserMission)obj).Id == Id;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public override int GetHashCode()
	{
		return base.GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[UserMission: Id={0}, UserId={1}, MissionId={2}, Kind={3}, Goal={4}, Amount={5}, ExpiredAt={6}, DeletedAt={7}]", Id, UserId, MissionId, Kind, Goal, Amount, ExpiredAt, DeletedAt);
	}
}
