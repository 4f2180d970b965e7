/*
 * Describes one capture event reward: its kind, point value, what it grants and the event it
 * belongs to. It lives in a static collection that Reload rebuilds and Creator fills row by row
 * from hashed column names. The Item, Card, Beast, Position and CaptureEvent properties look up
 * their ids through those types' collections on each read unless set through the protected setter.
 * Label uses the id checks to choose which linked object supplies the reward's name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class CaptureReward : IModel {

	protected Item _Item;
	public static Func<CaptureReward,int?> _ByItemId = a => a.ItemId;
	public Item Item{
		get{return _Item ?? Item.Models.Find(ItemId);} 
		protected set{this._Item = value;}
	}

	protected Card _Card;
	public static Func<CaptureReward,int?> _ByCardId = a => a.CardId;
	public Card Card{
		get{return _Card ?? Card.Models.Find(CardId);} 
		protected set{this._Card = value;}
	}

	protected Beast _Beast;
	public static Func<CaptureReward,int?> _ByBeastId = a => a.BeastId;
	public Beast Beast{
		get{return _Beast ?? Beast.Models.Find(BeastId);} 
		protected set{this._Beast = value;}
	}

	protected Position _Position;
	public static Func<CaptureReward,int?> _ByPositionId = a => a.PositionId;
	public Position Position{
		get{return _Position ?? Position.Models.Find(PositionId);} 
		protected set{this._Position = value;}
	}

	protected CaptureEvent _CaptureEvent;
	/// <summary>
	/// CaptureEvent.CaptureRewards passes this selector so an event can gather the rewards whose
	/// CaptureEventId equals its Id.
	/// </summary>
	public static Func<CaptureReward,int?> _ByCaptureEventId = a => a.CaptureEventId;
	public CaptureEvent CaptureEvent{
		get{return _CaptureEvent ?? CaptureEvent.Models.Find(CaptureEventId);} 
		protected set{this._CaptureEvent = value;}
	}


	/// <summary>
	/// Checks item, then card, then beast, so a row with several ids set takes the item's label,
	/// and a row with none set returns an empty string.
	/// </summary>
	public string Label() {
		if (this.IsItem ()) {
			return this.Item.Label;
		} else if (this.IsCard () ) {
			return this.Card.Label;
		} else if (this.IsBeast() ){
			return this.Beast.Label;
		}else {
			return string.Empty;
		}
	}

	public bool IsItem() {
		return ItemId.HasValue;
	}
	public bool IsCard() {
		return CardId.HasValue;
	}
	public bool IsBeast() {
		return BeastId.HasValue;
	}

	/// <summary>
	/// Kind values 1 to 4 mean User, Guild, UserLoop and GuildLoop, and CaptureEvent uses IsUser
	/// and IsUserLoop to pick out per-user rewards.
	/// </summary>
	public bool IsUser { get{ return Kind == (int)KIND.User; } }
	public bool IsGuild { get{ return Kind == (int)KIND.Guild; } }
	public bool IsUserLoop { get{ return Kind == (int)KIND.UserLoop; } }
	public bool IsGuildLoop { get{ return Kind == (int)KIND.GuildLoop; } }
	

	public enum KIND : int
	{
	    User = 1,
	    Guild = 2,
	    UserLoop = 3,
	    GuildLoop = 4
	}

	public int Id { get; protected set; }
	protected int Kind { get; set; }
    /// <summary>
    /// Any Kind outside 1 to 4 comes back as default(KIND), which is 0 and none of the named
    /// members.
    /// </summary>
    public KIND KindEnum { 
    	get{
    		switch (Kind) {
	            case (int)KIND.User:
	                return KIND.User;
	            case (int)KIND.Guild:
	                return KIND.Guild;
	            case (int)KIND.UserLoop:
	                return KIND.UserLoop;
	            case (int)KIND.GuildLoop:
	                return KIND.GuildLoop;
	            default:
	                return default(KIND);
	        }
    	}
	}
	public int Point { get; protected set; }
	public int? CardId { get; protected set; }
	public int? BeastId { get; protected set; }
	public int? ItemId { get; protected set; }
	/// <summary>
	/// Unlike BossReward, Amount and Level are nullable here, so a null cell keeps them null rather
	/// than 0.
	/// </summary>
	public int? Amount { get; protected set; }
	public int? Level { get; protected set; }
	public int? PositionId { get; protected set; }
	public bool Extra { get; protected set; }
	/// <summary>
	/// Not nullable, so a reward whose capture_event_id cell is null keeps 0 as its event id.
	/// </summary>
	public int CaptureEventId { get; protected set; }
	public static IEnumerable<CaptureReward> Where(Func<CaptureReward, bool> func) {
	    return Models.Where(func);
	}
	public static CaptureReward Find(int? id) {
	    return Models.Find(id);
	}
	public static CaptureReward First() {
	    return Models.FirstOrDefault();
	}
	public static CaptureReward Last() {
	    return Models.LastOrDefault();
	}

	private static Models<CaptureReward> _models = new Models<CaptureReward>(new object[,]{{"id"}}, Creator());

	public static Models<CaptureReward> Models{
		get{ return _models; }
	}

	public static void Reload(object[,] data)
    {
    	_models = new Models<CaptureReward>(data, Creator());
	}
	
	public static Models<CaptureReward>.Creator Creator() {
		int idKey = "id".GetHashCode();
		int kindKey = "kind".GetHashCode();
		int pointKey = "point".GetHashCode();
		int card_idKey = "card_id".GetHashCode();
		int beast_idKey = "beast_id".GetHashCode();
		int item_idKey = "item_id".GetHashCode();
		int amountKey = "amount".GetHashCode();
		int levelKey = "level".GetHashCode();
		int position_idKey = "position_id".GetHashCode();
		int extraKey = "extra".GetHashCode();
		int capture_event_idKey = "capture_event_id".GetHashCode();
		return (columns, record) => {
			var t = new CaptureReward();
			for (var i = 0; i < columns.Length; i++) {
				var columnKey = columns[i];
				if (columnKey == idKey) {
					if (record[i] != null) {
						t.Id = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == kindKey) {
					if (record[i] != null) {
						t.Kind = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == pointKey) {
					if (record[i] != null) {
						t.Point = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == card_idKey) {
					if (record[i] != null) {
						t.CardId = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == beast_idKey) {
					if (record[i] != null) {
						t.BeastId = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == item_idKey) {
					if (record[i] != null) {
						t.ItemId = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == amountKey) {
					if (record[i] != null) {
						t.Amount = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == levelKey) {
					if (record[i] != null) {
						t.Level = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == position_idKey) {
					if (record[i] != null) {
						t.PositionId = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == extraKey) {
					if (record[i] != null) {
						// Convert.ToBoolean accepts booleans, numbers (nonzero is true) and the
						// strings True or False in any case, and throws FormatException for other
						// strings.
						t.Extra = Convert.ToBoolean(record[i]);
					}
				} else if (columnKey == capture_event_idKey && record[i] != null) {
						t.CaptureEventId = Convert.ToInt32(record[i]);
				}
			}
			return t;
		};
	}

	/// <summary>
	/// Equality and hashing follow runtime type and Id, so a reward with Id 3 equals any other
	/// CaptureReward with Id 3 whatever its other fields hold.
	/// </summary>
	public override bool Equals(object obj) {
	    if (base.Equals(obj)) return true;
	    return (obj != null && obj.GetType() == GetType() && ((CaptureReward)obj).Id == this.Id);
	}

	public override int GetHashCode() {
	    return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString() {
	    return string.Format("[CaptureReward: Id={0}, Kind={1}, Point={2}, CardId={3}, BeastId={4}, ItemId={5}, Amount={6}, Level={7}, PositionId={8}, Extra={9}, CaptureEventId={10}]",Id, Kind, Point, CardId, BeastId, ItemId, Amount, Level, PositionId, Extra, CaptureEventId);
	}
}
