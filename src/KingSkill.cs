/*
 * Links a King to a Skill by KingId and SkillId with a CommandKind, kept in a static Models
 * collection that Creator builds and Reload replaces. The King and Skill properties resolve their
 * ids against King.Models and Skill.Models on every read. _ByKingId and _BySkillId expose the two
 * ids as int? selectors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class KingSkill : IModel
{
	
	
	public int Id { get; protected set; }
	public int KingId { get; protected set; }
	public int SkillId { get; protected set; }
	public int CommandKind { get; protected set; }

	private King _King;
	public King King { 
		get { return _King ?? King.Models.Find(KingId); } 
		protected set { _King = value; } 
	}

	public static Func<KingSkill, int?> _ByKingId = a => a.KingId;
	private Skill _Skill;
	public Skill Skill { 
		// With a null skill_id cell, SkillId stays 0 and the lookup uses id 0.
		get { return _Skill ?? Skill.Models.Find(SkillId); } 
		protected set { _Skill = value; } 
	}

	/// <summary>
	/// Never returns null, since SkillId is a non-nullable int.
	/// </summary>
	public static Func<KingSkill, int?> _BySkillId = a => a.SkillId;
	public static IEnumerable<KingSkill> Where(Func<KingSkill, bool> func)
	{
		return Models.Where(func);
	}
	public static KingSkill Find(int? id)
	{
		return Models.Find(id);
	}
	public static KingSkill First()
	{
		return Models.FirstOrDefault();
	}
	public static KingSkill Last()
	{
		return Models.LastOrDefault();
	}

	private static Models<KingSkill> _models = new Models<KingSkill>(new object[,]{{"id"}}, Creator());
	public static Models<KingSkill> Models
	{
		get
		{
			return _models;
		}

	}

	public static void Reload(object[,] data)
	{
		// The new collection replaces the old one as a whole.
		_models = new Models<KingSkill>(data, Creator());
	}


	public static Models<KingSkill>.Creator Creator()
	{
		int _idHash = "id".GetHashCode();
		int _king_idHash = "king_id".GetHashCode();
		int _skill_idHash = "skill_id".GetHashCode();
		int _command_kindHash = "command_kind".GetHashCode();
		// These hashes must match the values the caller puts in the columns array; the lambda
		// captures them once per Creator call.
		return new Models<KingSkill>.Creator(
			(int[] columns, object[] record) => {
				var m = new KingSkill();
				for (var i = 0; i < columns.Length; i++) {
					var column = columns[i];
					if (column == _idHash) {
						if (record[i] != null) m.Id = Convert.ToInt32(record[i]);
					} else if (column == _king_idHash) {
						if (record[i] != null) m.KingId = Convert.ToInt32(record[i]);
					} else if (column == _skill_idHash) {
						if (record[i] != null) m.SkillId = Convert.ToInt32(record[i]);
					} else if (column == _command_kindHash) {
						if (record[i] != null) m.CommandKind = Convert.ToInt32(record[i]);
					}
				}
				return m;
			});
	}

	public override bool Equals(object obj)
	{
		// Reference equality returns early. Otherwise type and Id must match, so two rows with the
		// same Id but different SkillId still compare equal.
		if (base.Equals(obj))
			return true;

		return obj != null
			&& obj.GetType() == GetType()
			&& ((KingSkill)obj).Id == Id;
	}
	
	public override int GetHashCode()
	{
		return GetType().GetHashCode() * Id.GetHashCode();
	}
	
	public override string ToString()
	{
		return string.Format("[KingSkill: Id={0}, KingId={1}, SkillId={2}, CommandKind={3}]", Id, KingId, SkillId, CommandKind);
	
	}
}
