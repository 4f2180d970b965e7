/*
 * Ties a lecture record to a user through a nullable UserId, using the same static store, Reload
 * and hash-coded column loader as the other models.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class UserLecture : IModel {
	private User _User = null;
	public User User {
		get {
			// UserId is already int?, so it is passed to Find directly; when no user_id was loaded
			// it stays null and Find receives null.
			return _User ?? User.Models.Find (UserId);
		}
		protected set { _User = value; }
	}
	/// <summary>
	/// Returns UserId unchanged, null included, with no wrapping needed.
	/// </summary>
	public static Func<UserLecture,int?> _ByUserId = a => a.UserId;
	
	// Properties
	public int Id { get; protected set; }
	public int? UserId { get; protected set; }
	
	// Queries
	public static IEnumerable<UserLecture> Where (Func<UserLecture,bool> func)
	{
		return Models.Where (func);
	}
	public static UserLecture Find (int? id)
	{
		return Models.Find (id);
	}
	public static UserLecture First ()
	{
		return Models.FirstOrDefault ();
	}
	public static UserLecture Last ()
	{
		return Models.LastOrDefault ();
	}
	public static Models<UserLecture> Models { get { return _models; } }
	static Models<UserLecture> _models = new Models<UserLecture> (new object[,] {
		{ "id" }
	}, Creator ());
	
	// Reload Model Data
	public static void Reload (object[,] data)
	{
		_models = new Models<UserLecture> (data, Creator ());
	}
	
	public static Models<UserLecture>.Creator Creator ()
	{
		int id = "id".GetHashCode();
		int user_id = "user_id".GetHashCode();

		// columns = sql columns in array index order
		return (int[] columns, object[] record) => {
			UserLecture instance = new UserLecture();
			for (int i = 0; i < columns.Length; ++i) {
				int c = columns[i];
				
				if (c == id) {
					if (record[i] != null) {
						instance.Id = Convert.ToInt32 (record[i]);
					}
				}
				else if (c == user_id) {
					if (record[i] != null) {
						// The converted int is stored into the nullable property; a null cell
						// leaves it null rather than 0.
						instance.UserId = Convert.ToInt32 (record[i]);
					}
				}
			}
			
			return instance;
		};
	}

		// Equality
	// Is equal if Ids match
	public override bool Equals (object obj)
	{
		if (base.Equals (obj)) {
			return true;
		}

		// Equality ignores UserId, so two lectures with the same Id are equal even if only one has
		// a user.
		return obj != null 
				&& obj.GetType () == GetType () 
				&& ((UserLecture)obj).Id == Id;
	}
	
	// Custom Hash
	public override int GetHashCode ()
	{
		return GetType().GetHashCode() * Id.GetHashCode();
	}
	
	// To string
	public override string ToString ()
	{
		return string.Format ("[UserLecture: Id={0}, UserId={1}]",
		                    Id, 
		                    UserId);
	}
}
