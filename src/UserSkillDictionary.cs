/*
 * Caches rows that pair a user id with a skill id, both nullable, built from raw data by the
 * Creator delegate. Queries read the current cache through Models, and Reload replaces it. Only
 * the ids are kept; no property returns the related user or skill objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// UserSkillDictionary スキル辞典
/// </summary>
public class UserSkillDictionary : IModel
{
	// Modelのアプリケーション起動中のキャッシュ
	static Models<UserSkillDictionary> _models = new Models<UserSkillDictionary> (new object[,] {
		{ "id" }
	}, Creator ());

	#region model properties

	public int Id { get; protected set; }
	public int? UserId { get; protected set; }
	public int? SkillId { get; protected set; }

	#endregion

	#region static query methods

	public static IEnumerable<UserSkillDictionary> Where (Func<UserSkillDictionary, bool> func)
	{
		return Models.Where (func);
	}

	public static UserSkillDictionary Find (int? id)
	{
		return Models.Find (id);
	}

	public static UserSkillDictionary First ()
	{
		return Models.FirstOrDefault ();
	}

	public static UserSkillDictionary Last ()
	{
		return Models.LastOrDefault ();
	}

	public static Models<UserSkillDictionary> Models {
		get { return _models; }
	}

	public static void Reload (object[,] data)
	{
		_models = new Models<UserSkillDictionary> (data, Creator ());
	}

	#endregion

	public static Models<UserSkillDictionary>.Creator Creator ()
	{
		int id_key = "id".GetHashCode ();
		int user_id_key = "user_id".GetHashCode ();
		int skill_id_key = "skill_id".GetHashCode ();

		// A null user_id or skill_id cell leaves that property null rather than 0, unlike Id, so a
		// missing link stays distinct from id 0.
		return new Models<UserSkillDictionary>.Creator ((columns, record) => {
			var m = new UserSkillDictionary ();
			for (var i = 0; i < columns.Length; i++) {
				int key = columns [i];
				if (key == id_key && record [i] != null) {
					m.Id = Convert.ToInt32 (record [i]);
				} else if (key == user_id_key && record [i] != null) {
					m.UserId = Convert.ToInt32 (record [i]);
				} else if (key == skill_id_key && record [i] != null) {
					m.SkillId = Convert.ToInt32 (record [i]);
				}
			}
			return m;
		});
	}
	public override bool Equals (object obj)
	{
		if (base.Equals (obj))
			return true;
		// Only the runtime type and the Id take part; rows that differ only in UserId or SkillId
		// still compare equal.
		return obj != null && obj.GetType () == GetType () ?
			((UserSkillDictionary)obj).Id == Id : false;
	}

	public override int GetHashCode ()
	{
		return GetType ().GetHashCode () * Id.GetHashCode ();
	}

	public override string ToString ()
	{
		// A nullable id with no value prints as empty text in the formatted string.
		return string.Format (@"[UserSkillDictionary: Id={0}, UserId={1}, SkillId={2}]", Id, UserId, SkillId);
	}
}
