/*
 * Holds per-user preference rows (feed selection flags, GachaAuto strings and an Adult flag) in a
 * process-wide cache that the Creator delegate builds from raw rows. The static query methods read
 * the current cache through Models, which Reload replaces as a whole. User finds the owning user
 * by UserId through User's cache, unless an instance was assigned directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// UserSetting ユーザ情報
/// </summary>
public class UserSetting : IModel
{
	User _User;
	/// <summary>
	/// Key selector for the owning user. It widens the non-nullable UserId to int?, so the result
	/// is never null.
	/// </summary>
	public static Func<UserSetting, int?> _ByUserId = a => a.UserId;

	// Modelのアプリケーション起動中のキャッシュ
	static Models<UserSetting> _models = new Models<UserSetting> (new object[,] {
		{ "id" }
	}, Creator ());

	#region model properties

	public int Id { get; protected set; }
	public bool FeedSelectLevel1 { get; protected set; }
	public bool FeedSelectEvoled { get; protected set; }
	public bool FeedSelectR2 { get; protected set; }
	public bool FeedSelectR3 { get; protected set; }
	public string GachaAutoR1 { get; protected set; }
	public string GachaAutoR2 { get; protected set; }
	public string GachaAutoR3 { get; protected set; }
	public int UserId { get; protected set; }
	public bool Adult { get; protected set; }

	#endregion

	#region belongs_to

	public User User {
		// The assigned field takes priority. Without it, the user is looked up again on every
		// access.
		get { return _User ?? User.Models.Find (UserId); }
		protected set { _User = value; }
	}

	#endregion

	#region static query methods

	public static IEnumerable<UserSetting> Where (Func<UserSetting, bool> func)
	{
		return Models.Where (func);
	}

	public static UserSetting Find (int? id)
	{
		return Models.Find (id);
	}

	public static UserSetting First ()
	{
		return Models.FirstOrDefault ();
	}

	public static UserSetting Last ()
	{
		return Models.LastOrDefault ();
	}

	public static Models<UserSetting> Models {
		get { return _models; }
	}

	public static void Reload (object[,] data)
	{
		// Rebuilds from new data with a fresh Creator, so the hash keys are recomputed. Anything
		// that kept the earlier Models object still sees the old rows.
		_models = new Models<UserSetting> (data, Creator ());
	}

	#endregion

	public static Models<UserSetting>.Creator Creator ()
	{
		// Each name is hashed once here and captured by the delegate, so matching a cell costs one
		// int comparison per branch rather than a string comparison.
		int id_key = "id".GetHashCode ();
		int feed_select_level1_key = "feed_select_level1".GetHashCode ();
		int feed_select_evoled_key = "feed_select_evoled".GetHashCode ();
		int feed_select_r2_key = "feed_select_r2".GetHashCode ();
		int feed_select_r3_key = "feed_select_r3".GetHashCode ();
		int gacha_auto_r1_key = "gacha_auto_r1".GetHashCode ();
		int gacha_auto_r2_key = "gacha_auto_r2".GetHashCode ();
		int gacha_auto_r3_key = "gacha_auto_r3".GetHashCode ();
		int user_id_key = "user_id".GetHashCode ();
		int adult_key = "adult".GetHashCode ();

		return new Models<UserSetting>.Creator ((columns, record) => {
			var m = new UserSetting ();
			// Branches are tested in order until one matches. A null cell fails every branch, so
			// the property keeps its default: false for the flags, null for the GachaAuto strings,
			// and 0 for Id and UserId.
			for (var i = 0; i < columns.Length; i++) {
				int key = columns [i];
				if (key == id_key && record [i] != null) {
					m.Id = Convert.ToInt32 (record [i]);
				} else if (key == feed_select_level1_key && record [i] != null) {
					m.FeedSelectLevel1 = Convert.ToBoolean (record [i]);
				} else if (key == feed_select_evoled_key && record [i] != null) {
					m.FeedSelectEvoled = Convert.ToBoolean (record [i]);
				} else if (key == feed_select_r2_key && record [i] != null) {
					m.FeedSelectR2 = Convert.ToBoolean (record [i]);
				} else if (key == feed_select_r3_key && record [i] != null) {
					m.FeedSelectR3 = Convert.ToBoolean (record [i]);
				} else if (key == gacha_auto_r1_key && record [i] != null) {
					// Convert.ToString turns non-string cells into their text form; for example, 1
					// becomes "1".
					m.GachaAutoR1 = Convert.ToString (record [i]);
				} else if (key == gacha_auto_r2_key && record [i] != null) {
					m.GachaAutoR2 = Convert.ToString (record [i]);
				} else if (key == gacha_auto_r3_key && record [i] != null) {
					m.GachaAutoR3 = Convert.ToString (record [i]);
				} else if (key == user_id_key && record [i] != null) {
					m.UserId = Convert.ToInt32 (record [i]);
				} else if (key == adult_key && record [i] != null) {
					m.Adult = Convert.ToBoolean (record [i]);
				}
			}
			return m;
		});
	}
	public override bool Equals (object obj)
	{
		if (base.Equals (obj))
			return true;
		// Two settings with the same Id are equal even when their other properties differ. An
		// instance of a derived type never equals a UserSetting, because the runtime types must
		// match.
		return obj != null && obj.GetType () == GetType () ?
			((UserSetting)obj).Id == Id : false;
	}

	public override int GetHashCode ()
	{
		return GetType ().GetHashCode () * Id.GetHashCode ();
	}

	public override string ToString ()
	{
		return string.Format (@"[UserSetting: Id={0}, FeedSelectLevel1={1}, FeedSelectEvoled={2}, FeedSelectR2={3}, FeedSelectR3={4}, GachaAutoR1={5}, GachaAutoR2={6}, GachaAutoR3={7}, UserId={8}, Adult={9}]", Id, FeedSelectLevel1, FeedSelectEvoled, FeedSelectR2, FeedSelectR3, GachaAutoR1, GachaAutoR2, GachaAutoR3, UserId, Adult);
	}
}
