/*
 * Holds per-user summary counters parsed from a column table into a shared, replaceable Models
 * set. Creator builds the row-to-object delegate that Reload and the static constructor hand to
 * Models<UserSummary>. Find, Where, First and Last read whatever set was loaded last, and User
 * resolves the owning user lazily.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class UserSummary : IModel
{
	private User _User;
	/// <summary>
	/// Static selector returning a record's UserId, which may be null.
	/// </summary>
	public static Func<UserSummary, int?> _ByUserId = a => a.UserId;

	public int Id { get; protected set; }
	public int StunCount { get; protected set; }
	public int AttendCount { get; protected set; }
	public int HeartCount { get; protected set; }
	public int MaxAssaultDamage { get; protected set; }
	public int MaxMagicDamage { get; protected set; }
	public int MaxCriticalCount { get; protected set; }
	public int MaxBackupDamage { get; protected set; }
	public int MaxYell { get; protected set; }
	public int? UserId { get; protected set; }

	public User User
	{
		// A cached _User wins; otherwise User.Models is searched by UserId on each read, and a
		// null UserId is passed to Find as is.
		get { return this._User ?? User.Models.Find(UserId); }
		protected set { this._User = value; }
	}

	public static IEnumerable<UserSummary> Where(Func<UserSummary, bool> func)
	{
		return Models.Where(func);
	}

	public static UserSummary Find(int? id)
	{
		return Models.Find(id);
	}

	public static UserSummary First()
	{
		return Models.FirstOrDefault();
	}

	public static UserSummary Last()
	{
		return Models.LastOrDefault();
	}

	static UserSummary()
	{
		// Placeholder table with only an id column name, so Models is not null before Reload
		// replaces it.
		_models = new Models<UserSummary>(new object[,] {
			{"id",} }, Creator());
	}

	private static Models<UserSummary> _models;
	public static Models<UserSummary> Models { get { return _models; } }

	public static void Reload(object[,] data)
	{
		// Builds a fresh set from data with a new Creator; earlier references keep the old
		// records.
		_models = new Models<UserSummary>(data, Creator());
	}

	public static Models<UserSummary>.Creator Creator()
	{
		// Names are hashed once; columns is matched against these hashes, so it must carry hashes
		// of the same names, and an unmatched column is ignored.
		int Id_Column = "id".GetHashCode();
		int StunCount_Column = "stun_count".GetHashCode();
		int AttendCount_Column = "attend_count".GetHashCode();
		int HeartCount_Column = "heart_count".GetHashCode();
		int MaxAssaultDamage_Column = "max_assault_damage".GetHashCode();
		int MaxMagicDamage_Column = "max_magic_damage".GetHashCode();
		int MaxCriticalCount_Column = "max_critical_count".GetHashCode();
		int MaxBackupDamage_Column = "max_backup_damage".GetHashCode();
		int MaxYell_Column = "max_yell".GetHashCode();
		int UserId_Column = "user_id".GetHashCode();

		return (int[] columns, object[] record) =>
		{
			var info = new UserSummary();

			for (int i=0; i<columns.Length; i++)
			{
				int col = columns[i];

				// Columns may arrive in any order; a null cell or a column absent from the row
				// leaves 0, or null for UserId.
				if (col == Id_Column)
				{
					if(record[i]!=null)info.Id = Convert.ToInt32(record[i]);
				}
				else if (col == StunCount_Column)
				{
					if(record[i]!=null)info.StunCount = Convert.ToInt32(record[i]);
				}
				else if (col == AttendCount_Column)
				{
					if(record[i]!=null)info.AttendCount = Convert.ToInt32(record[i]);
				}
				else if (col == HeartCount_Column)
				{
					if(record[i]!=null)info.HeartCount = Convert.ToInt32(record[i]);
				}
				else if (col == MaxAssaultDamage_Column)
				{
					if(record[i]!=null)info.MaxAssaultDamage = Convert.ToInt32(record[i]);
				}
				else if (col == MaxMagicDamage_Column)
				{
					if(record[i]!=null)info.MaxMagicDamage = Convert.ToInt32(record[i]);
				}
				else if (col == MaxCriticalCount_Column)
				{
					if(record[i]!=null)info.MaxCriticalCount = Convert.ToInt32(record[i]);
				}
				else if (col == MaxBackupDamage_Column)
				{
					if(record[i]!=null)info.MaxBackupDamage = Convert.ToInt32(record[i]);
				}
				else if (col == MaxYell_Column)
				{
					if(record[i]!=null)info.MaxYell = Convert.ToInt32(record[i]);
				}
				else if (col == UserId_Column)
				{
					if(record[i]!=null)info.UserId = Convert.ToInt32(record[i]);
				}
			}
			return info;
		};
	}

	public override bool Equals(object obj)
	{
		// Equal when they are the same reference, or share runtime type and Id; the counters play
		// no part.
		if (base.Equals(obj))
			return true;

		return obj != null && obj.GetType() == GetType() && ((UserSummary)obj).Id == this.Id;
	}

	public override int GetHashCode()
	{
		// Uses only type and Id, so records equal by Equals share a hash.
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[UserSummary: Id={0}, StunCount={1}, AttendCount={2}, HeartCount={3}, MaxAssaultDamage={4}, MaxMagicDamage={5}, MaxCriticalCount={6}, MaxBackupDamage={7}, MaxYell={8}, UserId={9}]", Id, StunCount, AttendCount, HeartCount, MaxAssaultDamage, MaxMagicDamage, MaxCriticalCount, MaxBackupDamage, MaxYell, UserId);
	}
}
