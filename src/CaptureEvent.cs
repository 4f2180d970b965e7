/*
 * Represents a capture event with a time window and label, loaded into a static collection that
 * Reload rebuilds and Creator fills record by record. CaptureRewards and EventSlimes fetch the
 * rows that point back to this event's Id, and Stories filters EventStory on each read.
 * CurrentEvent picks an event whose window contains Times.Now, and the reward helpers split its
 * rewards by kind.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class CaptureEvent: IModel {
	protected List<CaptureReward> _CaptureRewards;
	protected List<EventSlime> _EventSlimes;

	public int Id { get; protected set; }

	public DateTime TermFrom { get; protected set; }
	public DateTime TermTo { get; protected set; }
	public DateTime ExtraOpenAt { get; protected set; }

	public string Label { get; protected set; }

	public List<CaptureReward> CaptureRewards {
			// Unless a list was stored through the protected setter, each read asks
			// CaptureReward.Models._Many for rewards, using the CaptureEventId selector and this
			// event's Id.
			get{ return _CaptureRewards ?? CaptureReward.Models._Many(CaptureReward._ByCaptureEventId, Id); } 
			protected set{ this._CaptureRewards = value; }
		} 
	public List<EventSlime> EventSlimes
	{
		get{ return _EventSlimes ?? EventSlime.Models._Many(EventSlime._ByCaptureEventId, Id); }
		protected set{ this._EventSlimes = value; }
	}
	public List<EventStory> Stories {
		get{
			// Not stored: each read filters EventStory for this event's Id and the story name
			// "capture", which is the enum name Capture lowercased, then sorts by Id.
			return EventStory.Where(s => s.EventId == this.Id && 
		        s.StoryName == EventStory.StoryNameEnum.Capture.ToString().ToLower()).SortBy(s => s.Id).ToList();
		} 
	}

    public static CaptureEvent CurrentEvent(){
    	var now = Times.Now;
    	// Both bounds are strict, so an event is not current at exactly TermFrom or TermTo, and
    	// only one event is returned even when windows overlap.
    	var ce = Where (c => c.TermFrom < now && now < c.TermTo).FirstOrDefaultSafe ();
    	if (ce != null) {
    		return ce;
    	} else {
    		return null;
    	}
    }

    public List<CaptureReward> CaptureRewardsOfUser() {
    	// Keeps only rewards of kind User, while the method below returns just the first UserLoop
    	// reward.
    	return this.CaptureRewards.Where(cr => cr.IsUser).ToList ();
    }
    public CaptureReward CaptureRewardOfUserLoop() {
    	return this.CaptureRewards.Where(cr => cr.IsUserLoop).FirstOrDefaultSafe ();
    }

	public static IEnumerable<CaptureEvent> Where(Func<CaptureEvent, bool> func) {
	    return Models.Where(func);
	}
	public static CaptureEvent Find(int? id) {
	    return Models.Find(id);
	}
	public static CaptureEvent First() {
	    return Models.FirstOrDefault();
	}
	public static CaptureEvent Last() {
	    return Models.LastOrDefault();
	}

	private static Models<CaptureEvent> _models = new Models<CaptureEvent>(new object[,]{{"id"}}, Creator());

	public static Models<CaptureEvent> Models{
		get{ return _models; }
	}

	public static void Reload(object[,] data)
    {
    	_models = new Models<CaptureEvent>(data, Creator());
	}

	public static Models<CaptureEvent>.Creator Creator() {
		int idKey = "id".GetHashCode();
		int term_fromKey = "term_from".GetHashCode();
		int term_toKey = "term_to".GetHashCode();
		int extra_open_atKey = "extra_open_at".GetHashCode();
		int labelKey = "label".GetHashCode();
		return (columns, record) => {
			var t = new CaptureEvent();
			for (var i = 0; i < columns.Length; i++) {
				var columnKey = columns[i];
				if (columnKey == idKey) {
					if (record[i] != null) {
						t.Id = Convert.ToInt32(record[i]);
					}
				} else if (columnKey == term_fromKey) {
					if (record[i] != null) {
						t.TermFrom = Data.ToDateTime(record[i]);
					}
				} else if (columnKey == term_toKey) {
					if (record[i] != null) {
						// A null term_to leaves TermTo at DateTime.MinValue, and since now is
						// never earlier than that, CurrentEvent can never select such an event.
						t.TermTo = Data.ToDateTime(record[i]);
					}
				} else if (columnKey == extra_open_atKey) {
					if (record[i] != null) {
						t.ExtraOpenAt = Data.ToDateTime(record[i]);
					}
				} else if (columnKey == labelKey) {
					if (record[i] != null) {
						t.Label = Convert.ToString(record[i]);
					}
				}
			}
			return t;
		};
	}

	public override bool Equals(object obj) {
	    if (base.Equals(obj)) return true;
	    return (obj != null && obj.GetType() == GetType() && ((CaptureEvent)obj).Id == this.Id);
	}

	public override int GetHashCode() {
	    return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString() {
	    return string.Format("[CaptureEvent: Id={0}, TermFrom={1}, TermTo={2}, ExtraOpenAt={3}, Label={4}]",Id, TermFrom, TermTo, ExtraOpenAt, Label);
	}
}
