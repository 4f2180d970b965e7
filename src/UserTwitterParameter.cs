/*
 * Keeps a per-user record holding a nullable RecoverAt time and an IsAuthorized flag, in a shared
 * Models set that Reload rebuilds. Creator converts each row by hashed column name, and User
 * resolves the owning user lazily through User.Models.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class UserTwitterParameter : IModel
{
	private User _User;
	public static Func<UserTwitterParameter, int?> _ByUserId = a => a.UserId;

	public int Id { get; protected set; }
	public int? UserId { get; protected set; }
	/// <summary>
	/// Null when the cell was null or the column was missing.
	/// </summary>
	public DateTime? RecoverAt { get; protected set; }
	public bool IsAuthorized { get; protected set; }

	public User User
	{
		// Uses the cached _User if set, else runs a Find on User.Models by UserId on each read.
		get { return this._User ?? User.Models.Find(UserId); }
		protected set { this._User = value; }
	}

	public static IEnumerable<UserTwitterParameter> Where(Func<UserTwitterParameter, bool> func)
	{
		return Models.Where(func);
	}

	public static UserTwitterParameter Find(int? id)
	{
		return Models.Find(id);
	}

	public static UserTwitterParameter First()
	{
		return Models.FirstOrDefault();
	}

	public static UserTwitterParameter Last()
	{
		return Models.LastOrDefault();
	}

	static UserTwitterParameter()
	{
		_models = new Models<UserTwitterParameter>(new object[,] {
			{"id",} }, Creator());
	}

	private static Models<UserTwitterParameter> _models;
	public static Models<UserTwitterParameter> Models { get { return _models; } }

	public static void Reload(object[,] data)
	{
		// Swaps in a new set; earlier references keep the old one.
		_models = new Models<UserTwitterParameter>(data, Creator());
	}

	public static Models<UserTwitterParameter>.Creator Creator()
	{
		// Hashes are computed once; each row's column hashes are compared against them, and
		// unmatched columns are skipped.
		int Id_Column = "id".GetHashCode();
		int UserId_Column = "user_id".GetHashCode();
		int RecoverAt_Column = "recover_at".GetHashCode();
		int IsAuthorized_Column = "is_authorized".GetHashCode();

		return (int[] columns, object[] record) =>
		{
			var info = new UserTwitterParameter();

			for (int i=0; i<columns.Length; i++)
			{
				int col = columns[i];

				if (col == Id_Column)
				{
					if(record[i]!=null)info.Id = Convert.ToInt32(record[i]);
				}
				else if (col == UserId_Column)
				{
					if(record[i]!=null)info.UserId = Convert.ToInt32(record[i]);
				}
				else if (col == RecoverAt_Column)
				{
					// The time conversion goes through Data.ToDateTime rather than Convert.
					if(record[i]!=null)info.RecoverAt = Data.ToDateTime(record[i]);
				}
				else if (col == IsAuthorized_Column)
				{
					if(record[i]!=null)info.IsAuthorized = Convert.ToBoolean(record[i]);
				}
			}
			return info;
		};
	}

	public override bool Equals(object obj)
	{
		if (base.Equals(obj))
			return true;

		// Equal when they are the same reference, or share runtime type and Id.
		return obj != null && obj.GetType() == GetType() && ((UserTwitterParameter)obj).Id == this.Id;
	}

	public override int GetHashCode()
	{
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		// A null RecoverAt or UserId prints as empty text in the formatted string.
		return string.Format("[UserTwitterParameter: Id={0}, UserId={1}, RecoverAt={2}, IsAuthorized={3}]", Id, UserId, RecoverAt, IsAuthorized);
	}
}
