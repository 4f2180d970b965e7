/*
 * Defines a saved search condition row and its process-wide cache, which the Creator delegate
 * fills from raw rows. Reload replaces the whole cache. The static query methods all read through
 * the Models property, so they see the new set right away. Each instance finds its
 * NeededUsersCount, Mood and User parents by id through those classes' caches. The Str properties
 * turn the optional ids into display labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// UserSearch 検索条件
/// </summary>
public class UserSearch : IModel
{
	NeededUsersCount _NeededUsersCount;
	public static Func<UserSearch, int?> _ByNeededUsersCountId = a => a.NeededUsersCountId;

	Mood _Mood;
	public static Func<UserSearch, int?> _ByMoodId = a => a.MoodId;

	User _User;
	public static Func<UserSearch, int?> _ByUserId = a => a.UserId;

	// Modelのアプリケーション起動中のキャッシュ
	static Models<UserSearch> _models = new Models<UserSearch> (new object[,] {
		{ "id" }
	}, Creator ());

	#region model properties

	public int Id { get; protected set; }
	public int AtkDfnSum { get; protected set; }
	public int Level { get; protected set; }
	public DateTime StartAt { get; protected set; }
	public int? NeededUsersCountId { get; protected set; }
	public int? MoodId { get; protected set; }
	public int UserId { get; protected set; }
	public bool Hide { get; protected set; }

	#endregion

	#region belongs_to

	public NeededUsersCount NeededUsersCount {
		get { return _NeededUsersCount ?? NeededUsersCount.Models.Find (NeededUsersCountId); }
		protected set { _NeededUsersCount = value; }
	}

	public Mood Mood {
		get { return _Mood ?? Mood.Models.Find (MoodId); }
		protected set { _Mood = value; }
	}

	public User User {
		// UserId is a non-nullable int, so a missing value arrives as 0 and is still passed to
		// Find.
		get { return _User ?? User.Models.Find (UserId); }
		protected set { _User = value; }
	}

	#endregion

	public string NeededUserCountStr {
		get {
			// A null id and an id with no matching record both fall back to the text 指定無し, so a
			// stale id shows as unspecified instead of throwing.
			if (NeededUsersCountId == null) return "指定無し";
			var m = NeededUsersCount.Models.Find (NeededUsersCountId);
			return m != null ? m.Label : "指定無し";
		}
	}

	public string MoodStr {
		get {
			if (MoodId == null) return "指定無し";
			var m = Mood.Models.Find (MoodId);
			return m != null ? m.Label : "指定無し";
		}
	}

	#region static query methods

	public static IEnumerable<UserSearch> Where (Func<UserSearch, bool> func)
	{
		return Models.Where (func);
	}

	public static UserSearch Find (int? id)
	{
		return Models.Find (id);
	}

	public static UserSearch First ()
	{
		return Models.FirstOrDefault ();
	}

	public static UserSearch Last ()
	{
		return Models.LastOrDefault ();
	}

	public static Models<UserSearch> Models {
		get { return _models; }
	}

	public static void Reload (object[,] data)
	{
		// Assigns a new cache instead of editing the old one, so a reference to the previous
		// Models object taken earlier keeps its old contents.
		_models = new Models<UserSearch> (data, Creator ());
	}

	#endregion

	public static Models<UserSearch>.Creator Creator ()
	{
		// Column names are hashed once per Creator call, and the delegate matches each column's
		// int key against these values. The keys it receives must be these same string hash codes,
		// which .NET does not promise to keep stable across processes.
		int id_key = "id".GetHashCode ();
		int atk_dfn_sum_key = "atk_dfn_sum".GetHashCode ();
		int level_key = "level".GetHashCode ();
		int start_at_key = "start_at".GetHashCode ();
		int needed_users_count_id_key = "needed_users_count_id".GetHashCode ();
		int mood_id_key = "mood_id".GetHashCode ();
		int user_id_key = "user_id".GetHashCode ();
		int hide_key = "hide".GetHashCode ();

		return new Models<UserSearch>.Creator ((columns, record) => {
			var m = new UserSearch ();
			// Cells are matched by position: record[i] belongs to columns[i]. Null cells and
			// unknown keys are skipped, leaving the default (0, false, null, or DateTime.MinValue
			// for StartAt). A repeated column overwrites the earlier value.
			for (var i = 0; i < columns.Length; i++) {
				int key = columns [i];
				if (key == id_key && record [i] != null) {
					// Convert.ToInt32 throws on a non-numeric string or a value outside the int
					// range, which stops this record from being built.
					m.Id = Convert.ToInt32 (record [i]);
				} else if (key == atk_dfn_sum_key && record [i] != null) {
					m.AtkDfnSum = Convert.ToInt32 (record [i]);
				} else if (key == level_key && record [i] != null) {
					m.Level = Convert.ToInt32 (record [i]);
				} else if (key == start_at_key && record [i] != null) {
					m.StartAt = Data.ToDateTime (record [i]);
				} else if (key == needed_users_count_id_key && record [i] != null) {
					m.NeededUsersCountId = Convert.ToInt32 (record [i]);
				} else if (key == mood_id_key && record [i] != null) {
					m.MoodId = Convert.ToInt32 (record [i]);
				} else if (key == user_id_key && record [i] != null) {
					m.UserId = Convert.ToInt32 (record [i]);
				} else if (key == hide_key && record [i] != null) {
					// Convert.ToBoolean accepts booleans, numbers (non-zero is true), and the
					// strings True or False in any letter case.
					m.Hide = Convert.ToBoolean (record [i]);
				}
			}
			return m;
		});
	}
	public override bool Equals (object obj)
	{
		if (base.Equals (obj))
			return true;
		return obj != null && obj.GetType () == GetType () ?
			((UserSearch)obj).Id == Id : false;
	}

	public override int GetHashCode ()
	{
		return GetType ().GetHashCode () * Id.GetHashCode ();
	}

	public override string ToString ()
	{
		return string.Format (@"[UserSearch: Id={0}, AtkDfnSum={1}, Level={2}, StartAt={3}, NeededUsersCountId={4}, MoodId={5}, UserId={6}, Hide={7}]", Id, AtkDfnSum, Level, StartAt, NeededUsersCountId, MoodId, UserId, Hide);
	}
}
