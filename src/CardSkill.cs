/*
 * Links a card id to a skill id as one row in a static Models<CardSkill> collection. Creator maps
 * hashed column names onto Id, CardId and SkillId, and Reload swaps in a new collection. Card and
 * Skill prefer an assigned field and otherwise look up the id in the collection of the matching
 * type on each read. Card.CardSkills queries these rows through _ByCardId, and its setter assigns
 * Card here by reflection. Equality is by runtime type and Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;


#pragma warning disable 1591

public class CardSkill : IModel
{
	// Properties
	public int Id { get; protected set; }
	
	public int? CardId { get; protected set; }
	
	public int? SkillId { get; protected set; }
	

	Card _Card;
	/// <summary>
	/// Card.CardSkills uses this selector to fetch the rows whose CardId equals the Id of a card.
	/// </summary>
	public static Func<CardSkill, int?> _ByCardId = cardskill => cardskill.CardId;
	public Card Card {
		get {
			// The card assigned by the Card.CardSkills setter wins when present, which avoids the
			// lookup.
			return _Card ?? Card.Models.Find(CardId);
		}
		
		protected set {
			_Card = value;
		}
	}

	Skill _Skill;
	public static Func<CardSkill, int?> _BySkillId = cardskill => cardskill.SkillId;
	public Skill Skill {
		get {
			return _Skill ?? Skill.Models.Find(SkillId);
		}
		
		protected set {
			_Skill = value;
		}
	}

	
	static Models<CardSkill> _models = new Models<CardSkill>(new object[,]{{"id"}}, Creator());
	#region find methods
	
	public static IEnumerable<CardSkill> Where(Func<CardSkill, bool> func)
	{
		return Models.Where(func);
	}
	
	public static CardSkill Find(int? id)
	{
		return Models.Find(id);
	}
	
	public static CardSkill First()
	{
		return Models.FirstOrDefault();
	}
	
	public static CardSkill Last()
	{
		return Models.LastOrDefault();
	}
	#endregion

	#region instance methods
	public static Models<CardSkill> Models {
		get { return _models; }
	}

	public static void Reload(object[,] data)
	{
		_models = new Models<CardSkill>(data, Creator());
	}
	
	public static Models<CardSkill>.Creator Creator()
	{
		var id_ = "id".GetHashCode();
		var card_id_ = "card_id".GetHashCode();
		var skill_id_ = "skill_id".GetHashCode();
		
		return new Models<CardSkill>.Creator((columns, record) => {
			var model = new CardSkill();
			
			// Unmatched columns are skipped, and null cells leave CardId or SkillId null.
			for (var j_ = 0; j_ < columns.Length; ++j_) {
				var c = columns[j_];
				
				if (c == id_) {
					if (record[j_] != null) model.Id = Convert.ToInt32(record[j_]);
				}
				else if (c == card_id_) {
					if (record[j_] != null) model.CardId = Convert.ToInt32(record[j_]);
				}
				else if (c == skill_id_) {
					if (record[j_] != null) model.SkillId = Convert.ToInt32(record[j_]);
				}
			}
			
			return model;
		});
	}
	#endregion
	

	#region Object Overrides
	public override bool Equals(object obj)
	{
		if (base.Equals(obj)) return true;
		
		return (obj != null && obj.GetType() == this.GetType())
			? ((CardSkill)obj).Id == Id
			: false;
	}

	
	public override int GetHashCode()
	{
		return this.GetType().GetHashCode() * Id.GetHashCode();
	}
	
	public override string ToString()
	{
		return string.Format("[CardSkill: Id={0}, CardId={1}, SkillId={2}]", Id, CardId, SkillId);
	}
	#endregion
}
