/*
 * Links a card id to a heart id as one row in a static Models<CardHeart> collection. Creator maps
 * hashed column names onto Id, CardId and HeartId, and Reload replaces the collection with rows
 * built by it. Card and Heart return an assigned field, or else they look up CardId or HeartId in
 * the current collection of that type on each read. Equality is by runtime type and Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;


#pragma warning disable 1591

public class CardHeart : IModel
{
	// Properties
	public int Id { get; protected set; }
	
	/// <summary>
	/// Nullable, so a missing cell stays null rather than becoming 0.
	/// </summary>
	public int? CardId { get; protected set; }
	
	public int? HeartId { get; protected set; }
	

	Card _Card;
	/// <summary>
	/// Key selector returning CardId, for queries that match these rows by card.
	/// </summary>
	public static Func<CardHeart, int?> _ByCardId = cardheart => cardheart.CardId;
	public Card Card {
		get {
			return _Card ?? Card.Models.Find(CardId);
		}
		
		protected set {
			_Card = value;
		}
	}

	Heart _Heart;
	public static Func<CardHeart, int?> _ByHeartId = cardheart => cardheart.HeartId;
	public Heart Heart {
		get {
			return _Heart ?? Heart.Models.Find(HeartId);
		}
		
		protected set {
			_Heart = value;
		}
	}

	
	/// <summary>
	/// Starts from a one-cell array holding "id", so Models is non-null before Reload.
	/// </summary>
	static Models<CardHeart> _models = new Models<CardHeart>(new object[,]{{"id"}}, Creator());
	#region find methods
	
	public static IEnumerable<CardHeart> Where(Func<CardHeart, bool> func)
	{
		return Models.Where(func);
	}
	
	public static CardHeart Find(int? id)
	{
		return Models.Find(id);
	}
	
	public static CardHeart First()
	{
		return Models.FirstOrDefault();
	}
	
	public static CardHeart Last()
	{
		return Models.LastOrDefault();
	}
	#endregion

	#region instance methods
	public static Models<CardHeart> Models {
		get { return _models; }
	}

	public static void Reload(object[,] data)
	{
		_models = new Models<CardHeart>(data, Creator());
	}
	
	public static Models<CardHeart>.Creator Creator()
	{
		var id_ = "id".GetHashCode();
		var card_id_ = "card_id".GetHashCode();
		var heart_id_ = "heart_id".GetHashCode();
		
		return new Models<CardHeart>.Creator((columns, record) => {
			var model = new CardHeart();
			
			// Columns are matched by string hash code; unmatched ones are skipped, and null cells
			// leave the property at its default.
			for (var j_ = 0; j_ < columns.Length; ++j_) {
				var c = columns[j_];
				
				if (c == id_) {
					if (record[j_] != null) model.Id = Convert.ToInt32(record[j_]);
				}
				else if (c == card_id_) {
					if (record[j_] != null) model.CardId = Convert.ToInt32(record[j_]);
				}
				else if (c == heart_id_) {
					if (record[j_] != null) model.HeartId = Convert.ToInt32(record[j_]);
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
			? ((CardHeart)obj).Id == Id
			: false;
	}

	
	public override int GetHashCode()
	{
		return this.GetType().GetHashCode() * Id.GetHashCode();
	}
	
	public override string ToString()
	{
		return string.Format("[CardHeart: Id={0}, CardId={1}, HeartId={2}]", Id, CardId, HeartId);
	}
	#endregion
}
