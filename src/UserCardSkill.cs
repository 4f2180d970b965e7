using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// User card skill.
/// </summary>
public class UserCardSkill : IModel
{
	/// Skill
	Skill _Skill = null;
	public static Func<UserCardSkill, int?> _BySkillId = a => a.SkillId;
	/// User card
	UserCard _UserCard = null;
	public static Func<UserCardSkill, int?> _ByUserCardId = a => a.UserCardId;
	static Models<UserCardSkill> _models = new Models<UserCardSkill>(
		new object[,] {
			{ "id", },
		}, Creator());

	/// <summary>
	/// 封入された奥義か
	/// </summary>
	/// <returns>封入された奥義か</returns>
	public bool IsSecret(){
		var ret = false;
		if(!(Inherited)){
			// Only a skill that is not inherited can count as sealed: it is sealed when no
			// CardSkill of it belongs to the card's evolution origin. An inherited skill stays
			// false here.
			ret = !Skill.CardSkills.Any(cs => Card.Find(UserCard.Card.EvolOrigin).Id == cs.CardId);
		}
		// This check runs last on purpose. At the final evolution step the result is always false,
		// whatever the origin check found.
		if(UserCard.Card.EvolStep == UserCard.Card.MaxEvolStep){
			ret = false;
		}
		return ret;
	}
	/// <summary>
	/// 封入された奥義を習得しているか
	/// </summary>
	/// <returns>習得しているか</returns>
	public bool IsLearnedSecret(){
		var ret = false;
		if(!(Inherited)){
			// This mirrors IsSecret, but the step check is reversed.
			ret = !Skill.CardSkills.Any(cs => Card.Find(UserCard.Card.EvolOrigin).Id == cs.CardId);
		}
		// A skill can count as learned only at the maximum evolution step, so for any given card
		// IsSecret and IsLearnedSecret are never both true.
		if(UserCard.Card.EvolStep != UserCard.Card.MaxEvolStep){
			ret = false;
		}
		return ret;
	}
	/// <summary>
	/// 最大レベルか
	/// </summary>
	/// <returns>最大レベルか</returns>
	public bool IsMaxLevel(){
		// ">=" keeps a level above Skill.MaxLevel reported as max rather than not max.
		return Level >= Skill.MaxLevel;
	}
	/// <summary>
	/// 継承か
	/// </summary>
	/// <returns>継承</returns>
	public bool IsNotLeanInherits(){
		// True only for a skill that can be inherited and whose inheritance is not yet learned. A
		// skill that cannot be inherited is never in this state.
		return Skill.IsInherit && !Inherited;
	}
	/// <summary>
	/// Determines whether this instance is leaned inherits.
	/// </summary>
	/// <returns><c>true</c> if this instance is leaned inherits, otherwise, <c>false</c>.</returns>
	public bool IsLeanedInherits(){
		// This is the exact negation, so a skill that cannot be inherited counts as learned here.
		return !(IsNotLeanInherits());
	}

	//
	// Attributes
	//
	/// Id
	public int Id { get; protected set; }
	/// Level
	public int Level { get; protected set; }
	/// Inherited
	public bool Inherited { get; protected set; }
	/// User id
	public int UserId { get; protected set; }
	/// User card id
	public int UserCardId { get; protected set; }
	/// Skill id
	public int SkillId { get; protected set; }

	/// <summary>
	/// Gets the skill.
	/// </summary>
	/// <value>The skill.</value>
	public Skill Skill {
		get {
			// With no cached Skill, every access looks it up in Skill.Models. The secret and level
			// checks dereference the result, so an unresolved SkillId throws there.
			return _Skill ?? Skill.Models.Find(SkillId);
		}
		protected set {
			_Skill = value;
		}
	}
	/// <summary>
	/// Gets the user card.
	/// </summary>
	/// <value>The user card.</value>
	public UserCard UserCard {
		get {
			// Each access searches UserCard.Models unless a value was cached. IsSecret and
			// IsLearnedSecret then go through its Card.
			return _UserCard ?? UserCard.Models.Find(UserCardId);
		}
		protected set {
			_UserCard = value;
		}
	}

	/// <summary>
	/// Where the specified func.
	/// </summary>
	/// <returns>The where.</returns>
	/// <param name="func">Func.</param>
	public static IEnumerable<UserCardSkill> Where(Func<UserCardSkill, bool> func){
		return UserCardSkill.Models.Where(func);
	}
	/// <summary>
	/// Find the specified id.
	/// </summary>
	/// <returns>The find.</returns>
	/// <param name="id">Identifier.</param>
	public static UserCardSkill Find(int? id){
		return UserCardSkill.Models.Find(id);
	}
	/// <summary>
	/// Firsts this instance.
	/// </summary>
	/// <returns>The first.</returns>
	public static UserCardSkill First(){
		return UserCardSkill.Models.FirstOrDefault();
	}
	/// <summary>
	/// Lasts this instance.
	/// </summary>
	/// <returns>The last.</returns>
	public static UserCardSkill Last(){
		return UserCardSkill.Models.LastOrDefault();
	}
	/// <summary>
	/// Gets the models.
	/// </summary>
	/// <value>The models.</value>
	public static Models<UserCardSkill> Models {
		get { return _models; }
	}
	/// <summary>
	/// Reload the specified data.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void Reload(object[,] data){
		// A reload builds a new collection, and earlier instances keep their cached references.
		_models = new Models<UserCardSkill>(data, UserCardSkill.Creator());
	}
		
	/// <summary>
	/// Creator this instance.
	/// </summary>
	/// <returns>The creator.</returns>
	public static Models<UserCardSkill>.Creator Creator(){
		// Column codes are computed once per Creator() call and reused for every row.
		var columnId_id = "id".GetHashCode();
		var columnId_level = "level".GetHashCode();
		var columnId_inherited = "inherited".GetHashCode();
		var columnId_user_id = "user_id".GetHashCode();
		var columnId_user_card_id = "user_card_id".GetHashCode();
		var columnId_skill_id = "skill_id".GetHashCode();
		return (columns, record) => {
			var m = new UserCardSkill();
			for(int i=0; i<columns.Length; i++) {
				var columnId = columns[i];
				if(columnId == columnId_id) {
					if(record[i] != null) {
						m.Id = Convert.ToInt32(record[i]);
					}
				}
				else if(columnId == columnId_level) {
					if(record[i] != null) {
						m.Level = Convert.ToInt32(record[i]);
					}
				}
				else if(columnId == columnId_inherited) {
					if(record[i] != null) {
						// Convert.ToBoolean accepts a bool or a numeric cell, where non-zero means
						// true. A null cell leaves Inherited false.
						m.Inherited = Convert.ToBoolean(record[i]);
					}
				}
				else if(columnId == columnId_user_id) {
					if(record[i] != null) {
						m.UserId = Convert.ToInt32(record[i]);
					}
				}
				else if(columnId == columnId_user_card_id) {
					if(record[i] != null) {
						m.UserCardId = Convert.ToInt32(record[i]);
					}
				}
				else if(columnId == columnId_skill_id) {
					if(record[i] != null) {
						m.SkillId = Convert.ToInt32(record[i]);
					}
				}
			}
			return m;
		};
	}

	/// <summary>
	/// Determines whether the specified object is equal to this instance.
	/// </summary>
	/// <returns><c>true</c> if equal, otherwise, <c>false</c>.</returns>
	/// <param name="obj">Object.</param>
	public override bool Equals(object obj){
		if(base.Equals(obj)){
			return true;
		}
		// Equality is by concrete type and Id only.
		return obj != null && obj.GetType() == GetType() && ((UserCardSkill)obj).Id == Id;
	}
	/// <summary>
	/// Serves as a hash function for this instance.
	/// </summary>
	/// <returns>A hash code for this instance.</returns>
	public override int GetHashCode(){
		// The hash uses the same fields as Equals. Id 0 always yields 0.
		return GetType().GetHashCode() * Id.GetHashCode();
	}
	/// <summary>
	/// Returns a string that represents this instance.
	/// </summary>
	/// <returns>A string that represents this instance.</returns>
	public override string ToString(){
		return string.Format("[UserCardSkill: Id={0}, Level={1}, Inherited={2}, UserId={3}, UserCardId={4}, SkillId={5}]",
			Id, Level, Inherited, UserId, UserCardId, SkillId);
	}
}
