/// <summary>
/// Holds letter records built from tabular rows: Creator maps each row's named columns onto
/// properties, and Reload replaces the whole static Models collection that Where, Find, First and
/// Last read from. The static constructor fills the key selector and seeds Models before any
/// Reload, so the queries always have a collection to read. Kind is kept as a nullable int and read
/// through the Is* flags and KindEnum. ReadHello and ReadByPageName pick letters out of Models and
/// pass each one to Letter.Read.
/// </summary>
public class UserLetter : ILetter, IModel, IPageLink
{
	private User _User;
	public static System.Func<UserLetter, System.Nullable<int>> _ByUserId;
	public enum KIND
	{
		Present = 1,
		Status = 2,
		Hello = 3,
		News = 4,
		Scouted = 5,
		LevelupReward = 6,
	}

	static UserLetter()
	{
		_ByUserId = (UserLetter a) => a.UserId;
		// Models starts from a table whose only cell is "id", so it exists before the first Reload
		// replaces it.
		_models = new Models<UserLetter>(new object[,] { { "id" } }, Creator());
	}

	public System.Nullable<System.DateTime> ReadAt { get; set; }

	public static void ReadHello()
	{
		// Only the first Hello letter in Models is passed on; with none, nothing happens.
		UserLetter obj = System.Linq.Enumerable.FirstOrDefault<UserLetter>(Where((UserLetter l) => l.IsHello));
		if (obj != null)
		{
			Letter.Read(obj);
		}
	}

	public static void ReadByPageName(string pageName)
	{
		// String == treats two nulls as equal, so a null pageName reads every letter whose
		// PageName is null.
		System.Collections.Generic.IEnumerable<UserLetter> source = Where(x => x.PageName == pageName);
		foreach (UserLetter record in source)
		{
			Letter.Read(record);
		}
	}

	public bool IsPresent
	{
		get
		{
			int? kind = this.Kind;
			// A null Kind gives 0 from GetValueOrDefault, and HasValue then rules it out, so a
			// letter with no kind is never a present; the other flags work the same way.
			return (kind.GetValueOrDefault() == 1) && kind.HasValue;
		}
	}

	public bool IsStatus
	{
		get
		{
			int? kind = this.Kind;
			return (kind.GetValueOrDefault() == 2) && kind.HasValue;
		}
	}

	public bool IsHello
	{
		get
		{
			int? kind = this.Kind;
			return (kind.GetValueOrDefault() == 3) && kind.HasValue;
		}
	}

	public bool IsNews
	{
		get
		{
			int? kind = this.Kind;
			return (kind.GetValueOrDefault() == 4) && kind.HasValue;
		}
	}

	public bool IsScouted
	{
		get
		{
			int? kind = this.Kind;
			return (kind.GetValueOrDefault() == 5) && kind.HasValue;
		}
	}

	public bool IsLevelupReward
	{
		get
		{
			int? kind = this.Kind;
			return (kind.GetValueOrDefault() == 6) && kind.HasValue;
		}
	}

	public string PageName { get; protected set; }

	public string LinkUrl { get; protected set; }

	public string Label { get; protected set; }

	public System.DateTime LetteredAt { get; protected set; }

	public int Id { get; protected set; }

	protected System.Nullable<int> Kind { get; set; }

	public UserLetter.KIND KindEnum
	{
		get
		{
			int? kind = this.Kind;
			if (kind.HasValue)
			{
				switch (kind.Value)
				{
				case 1:
					return UserLetter.KIND.Present;
				case 2:
					return UserLetter.KIND.Status;
				case 3:
					return UserLetter.KIND.Hello;
				case 4:
					return UserLetter.KIND.News;
				case 5:
					return UserLetter.KIND.Scouted;
				case 6:
					return UserLetter.KIND.LevelupReward;
				}
			}
			// A null Kind, or a value outside 1 to 6 such as 7, falls through to default(KIND),
			// which is 0 and matches no named member.
			return default(UserLetter.KIND);
		}
	}

	public System.Nullable<int> UserId { get; protected set; }

	public User User
	{
		get
		{
			// Unless a User was set directly, the lookup runs again on every read and its result
			// is not stored.
			return _User ?? User.Models.Find(UserId);
		}
		protected set
		{
			this._User = value;
		}
	}

	public static System.Collections.Generic.IEnumerable<UserLetter> Where(System.Func<UserLetter, bool> func)
	{
		return System.Linq.Enumerable.Where(Models, func);
	}

	public static UserLetter Find(System.Nullable<int> id)
	{
		return Models.Find(id);
	}

	public static UserLetter First()
	{
		return System.Linq.Enumerable.FirstOrDefault(Models);
	}

	public static UserLetter Last()
	{
		return System.Linq.Enumerable.LastOrDefault(Models);
	}

	private static Models<UserLetter> _models;

	public static Models<UserLetter> Models
	{
		get
		{
			return _models;
		}
	}

	public static void Reload(object[,] data)
	{
		_models = new Models<UserLetter>(data, Creator());
	}

	public static Models<UserLetter>.Creator Creator()
	{
		// Each known column name is hashed once per Creator call; the delegate compares these with
		// the column hashes it receives and ignores any column that matches none.
		int hashPageName = "page_name".GetHashCode();
		int hashLinkUrl = "link_url".GetHashCode();
		int hashLabel = "label".GetHashCode();
		int hashLetteredAt = "lettered_at".GetHashCode();
		int hashId = "id".GetHashCode();
		int hashKind = "kind".GetHashCode();
		int hashUserId = "user_id".GetHashCode();
		return delegate(int[] columns, object[] record)
		{
			UserLetter obj = new UserLetter();
			for (int i = 0; i < columns.Length; i++)
			{
				int num = columns[i];
				if (hashPageName == num)
				{
					// A null cell leaves the property at its default, so Id stays 0 and LetteredAt
					// stays DateTime.MinValue.
					if (record[i] != null)
					{
						obj.PageName = System.Convert.ToString(record[i]);
					}
				}
				else
				{
					if (hashLinkUrl == num)
					{
						if (record[i] != null)
						{
							obj.LinkUrl = System.Convert.ToString(record[i]);
						}
						continue;
					}
					if (hashLabel == num)
					{
						if (record[i] != null)
						{
							obj.Label = System.Convert.ToString(record[i]);
						}
						continue;
					}
					if (hashLetteredAt == num)
					{
						if (record[i] != null)
						{
							obj.LetteredAt = Data.ToDateTime(record[i]);
						}
						continue;
					}
					if (hashId == num)
					{
						if (record[i] != null)
						{
							obj.Id = System.Convert.ToInt32(record[i]);
						}
						continue;
					}
					if (hashKind == num)
					{
						if (record[i] != null)
						{
							obj.Kind = new System.Nullable<int>(System.Convert.ToInt32(record[i]));
						}
						continue;
					}
					if (hashUserId == num && record[i] != null)
					{
						obj.UserId = new System.Nullable<int>(System.Convert.ToInt32(record[i]));
					}
				}
			}
			return obj;
		};
	}

	public override bool Equals(object obj)
	{
		// With object as the only base, this is a reference check; after it, letters are equal
		// when they have exactly the same runtime type and the same Id.
		if (base.Equals(obj))
		{
			return true;
		}
		bool result;
		if (obj != null && obj.GetType() == base.GetType())
		{
			result = ((UserLetter)obj).Id == Id;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public override int GetHashCode()
	{
		// Equal letters share type and Id, so their hashes agree; every letter with Id 0 hashes to
		// 0.
		return base.GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[UserLetter: PageName={0}, LinkUrl={1}, Label={2}, LetteredAt={3}, Id={4}, Kind={5}, UserId={6}]", PageName, LinkUrl, Label, LetteredAt, Id, Kind, UserId);
	}
}
