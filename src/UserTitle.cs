/*
 * Links a user to a title with a Represent flag, loaded from a column table into a shared Models
 * set. Creator maps each row by hashed column name, and the User and Title properties resolve the
 * linked records lazily from their own Models.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class UserTitle : IModel
{
	private User _User;
	public static Func<UserTitle, int?> _ByUserId = a => a.UserId;
	private Title _Title;
	public static Func<UserTitle, int?> _ByTitleId = a => a.TitleId;

	public int Id { get; protected set; }
	/// <summary>
	/// UserId and TitleId are plain int here, unlike the nullable keys in the other models, so a
	/// null cell leaves them at 0.
	/// </summary>
	public int UserId { get; protected set; }
	public int TitleId { get; protected set; }
	public bool Represent { get; protected set; }

	public User User
	{
		get { return this._User ?? User.Models.Find(UserId); }
		protected set { this._User = value; }
	}

	public Title Title
	{
		// Returns the cached _Title if set, otherwise searches Title.Models by TitleId on each
		// read.
		get { return this._Title ?? Title.Models.Find(TitleId); }
		protected set { this._Title = value; }
	}

	public static IEnumerable<UserTitle> Where(Func<UserTitle, bool> func)
	{
		return Models.Where(func);
	}

	public static UserTitle Find(int? id)
	{
		return Models.Find(id);
	}

	public static UserTitle First()
	{
		return Models.FirstOrDefault();
	}

	public static UserTitle Last()
	{
		return Models.LastOrDefault();
	}

	static UserTitle()
	{
		_models = new Models<UserTitle>(new object[,] {
			{"id",} }, Creator());
	}

	private static Models<UserTitle> _models;
	public static Models<UserTitle> Models { get { return _models; } }

	public static void Reload(object[,] data)
	{
		_models = new Models<UserTitle>(data, Creator());
	}

	public static Models<UserTitle>.Creator Creator()
	{
		// Names are hashed once per call; columns must hold the matching hashes.
		int Id_Column = "id".GetHashCode();
		int UserId_Column = "user_id".GetHashCode();
		int TitleId_Column = "title_id".GetHashCode();
		int Represent_Column = "represent".GetHashCode();

		return (int[] columns, object[] record) =>
		{
			var info = new UserTitle();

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
				else if (col == TitleId_Column)
				{
					if(record[i]!=null)info.TitleId = Convert.ToInt32(record[i]);
				}
				else if (col == Represent_Column)
				{
					// Convert.ToBoolean takes a bool, a number (nonzero is true) or the strings
					// True and False in any case; other strings throw FormatException.
					if(record[i]!=null)info.Represent = Convert.ToBoolean(record[i]);
				}
			}
			return info;
		};
	}

	public override bool Equals(object obj)
	{
		if (base.Equals(obj))
			return true;

		// Equal when they are the same reference, or share runtime type and Id; Represent and the
		// keys are not compared.
		return obj != null && obj.GetType() == GetType() && ((UserTitle)obj).Id == this.Id;
	}

	public override int GetHashCode()
	{
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[UserTitle: Id={0}, UserId={1}, TitleId={2}, Represent={3}]", Id, UserId, TitleId, Represent);
	}
}
