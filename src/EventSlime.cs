/*
 * Describes event slimes: which slime appears in a capture or scout event, its draw weight, point
 * reward, active term and normal-or-rare kind. Static helpers pick slimes from the current capture
 * event and gate rare ones behind the user's rare token. AppearedRareSlimeToken remembers the
 * spent token, so one token lets a rare slime appear once. Exp, Ap and GachaP borrow values from
 * the user's group-1 slime, while DropItem pays out Point. Rows arrive through Reload and Creator,
 * as in the other stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventSlime : IModel, MySlime
{
	/// <summary>
	/// Rare token already spent on an appearance. ReCreateSlime and RareSlimeAppearable share it,
	/// so a token spent by either one blocks the other until the token changes or this is reset.
	/// </summary>
	public static int? AppearedRareSlimeToken;
	
	public static void ResetAppearedRareSlimeToken() {
		AppearedRareSlimeToken = null;
	}
	
	/// <summary>
	/// Returns the current event's entry for this slime, or null when there is no event. A rare
	/// entry also needs an unspent token: with token 7 the first call returns it and stores 7, a
	/// repeat returns null, and token 8 allows it again. Non-rare entries, and a null when no entry
	/// matches, pass through with no token check.
	/// </summary>
	public static EventSlime ReCreateSlime(Slime slime)
	{
		if(null == CaptureEvent.CurrentEvent())
		{
			return null;
		}
		
		var eventSlime = CaptureEvent.CurrentEvent().EventSlimes.Where(a => a.SlimeId == slime.Id).FirstOrDefaultSafe();
		if(null != eventSlime && eventSlime.IsRare)
		{
			if(null == User.Me.UserCapture.RareToken)
			{
				return null;
			}
			if(null != AppearedRareSlimeToken && AppearedRareSlimeToken == User.Me.UserCapture.RareToken)
			{
				return null;
			}
			AppearedRareSlimeToken = User.Me.UserCapture.RareToken;
		}
		
		return eventSlime;
	}
	
	/// <summary>
	/// Unlike ReCreateSlime, this records the token before it searches, so the token counts as
	/// spent even when the event lists no rare slime.
	/// </summary>
	public static EventSlime RareSlimeAppearable()
	{
		if(null == CaptureEvent.CurrentEvent() || null == User.Me.UserCapture)
		{
			return null;
		}
		
		if(null == User.Me.UserCapture.RareToken || User.Me.UserCapture.RareToken == AppearedRareSlimeToken)
		{
			return null;
		}
		AppearedRareSlimeToken = User.Me.UserCapture.RareToken;
		
		return CaptureEvent.CurrentEvent().EventSlimes.Where(a => a.IsRare).FirstOrDefaultSafe();
	}
	
	public enum KIND
	{
		Normal = 1,
		Rare = 2,
	}

	public GameObject Init(GameObject parent, GameObject prefab) {
		// The prefab's x scale is copied onto all three axes of the new child, so a prefab with
		// non-uniform scale yields a uniformly scaled child.
		float scale = prefab.transform.localScale.x;
		GameObject child = global::WhCommon.AddChild(parent, prefab);
		child.transform.localScale = new Vector3(scale, scale, scale);
		return child;
	}

	public void Lockon(int partitionId) {
	}

	public System.Collections.Hashtable DropItem()
	{
		var dict = new System.Collections.Hashtable();
		
		// Reward is always capture points, in the amount of this slime's Point.
		dict.Add(UserSlime.kItemType,   HOME_ITEM_TYPE.CAPTURE_P);
		dict.Add(UserSlime.kItemAmount, Point);
		
		return dict;
	}

	public int? Exp {
		get { return NormalSlime().Exp; }
	}

	public int Ap {
		get { return NormalSlime().Ap; }
	}

	public int GachaP {
		// Scales the group-1 slime's Gachap by the user's rate and rounds before Randomize.
		// Mathf.RoundToInt rounds halves to even, so 10 × 1.25 = 12.5 gives 12.
		get { return global::WhCommon.Randomize(Mathf.RoundToInt(NormalSlime().Gachap * User.Me.PositionSlimeGachapRate()), 5); }
	}

	protected UserSlime NormalSlime() {
		// LINQ First throws when the user has no slime in group 1, and Exp, Ap and GachaP throw
		// with it.
		return UserSlime.Where(us => us.Slime.SlimeGroupId == 1).First();
	}

	public bool InTerm() {
		DateTime now = Times.Now;
		// Both bounds must be set and both are inclusive: a term ending at 12:00 still holds at
		// exactly 12:00.
		return this.TermFrom != null && this.TermTo != null && this.TermFrom <= now && now <= this.TermTo;
	}

	public static List<EventSlime> InTerms() {
		// Scans the whole store, not only the current event's slimes.
		return Models.Where(slime => slime.InTerm()).ToList();
	}

	/// <summary>
	/// Sum of the weights of in-term slimes, for example 3 and 7 give 10; the result is 0 when none
	/// are in term.
	/// </summary>
	public static int TotalWeight() {
		int weight = 0;
		foreach (EventSlime slime in EventSlime.InTerms()) {
			weight += slime.Weight;
		}
		return weight;
	}

	public System.DateTime? TermFrom { get; protected set; }

	public System.DateTime? TermTo { get; protected set; }

	public int Id { get; protected set; }

	public int SlimeId { get; protected set; }

	public int Weight { get; protected set; }

	public int Point { get; protected set; }

	public int? CaptureEventId { get; protected set; }

	protected int Kind { get; set; }
	/// <summary>
	/// Kind values other than 1 and 2 map to 0, which is neither Normal nor Rare.
	/// </summary>
	public KIND KindEnum { get { switch(this.Kind) {
		case 1: return KIND.Normal;
		case 2: return KIND.Rare;
		default: return 0;
	} } }

	public bool IsNormal { get {
		return Kind == 1;
	} }

	public bool IsRare { get {
		return Kind == 2;
	} }

	public int? ScoutEventId { get; protected set; }

	/// <summary>
	/// Assigned slime if set, otherwise a fresh lookup by SlimeId on each read; CaptureEvent and
	/// ScoutEvent below follow the same pattern.
	/// </summary>
	public Slime Slime {get { return this._Slime ?? Slime.Models.Find(this.SlimeId); } protected set { this._Slime = value; }}
	private Slime _Slime;

	public static System.Func<EventSlime, int?> _BySlimeId = a => a.SlimeId;

	public CaptureEvent CaptureEvent {get { return this._CaptureEvent ?? CaptureEvent.Models.Find(this.CaptureEventId); } protected set { this._CaptureEvent = value; }}
	private CaptureEvent _CaptureEvent;

	public static System.Func<EventSlime, int?> _ByCaptureEventId = a => a.CaptureEventId;

	public ScoutEvent ScoutEvent {get { return this._ScoutEvent ?? ScoutEvent.Models.Find(this.ScoutEventId); } protected set { this._ScoutEvent = value; }}
	private ScoutEvent _ScoutEvent;

	public static System.Func<EventSlime, int?> _ByScoutEventId = a => a.ScoutEventId;

	/// <summary>
	/// Seed store from a one-cell "id" table, used until Reload replaces it.
	/// </summary>
	private static Models<EventSlime> _models = new Models<EventSlime>(
		new object[,]{
			{"id"},
		},
		Creator()
	);

	public static IEnumerable<EventSlime> Where(Func<EventSlime, bool> func) {
		return Models.Where(func);
	}
	
	public static EventSlime Find(int? id) {
		return Models.Find(id);
	}
	
	public static EventSlime First() {
		return Models.FirstOrDefault();
	}
	
	public static EventSlime Last() {
		return Models.LastOrDefault();
	}
	
	public static Models<EventSlime> Models {
		get {
			return _models;
		}
	}
	
	public static void Reload(object[,] data) {
		_models = new Models<EventSlime>(data, Creator());
	}
	
	/// <summary>
	/// Column names are hashed once, and each row's codes are matched against them. Unmatched
	/// columns are skipped, and null cells leave nullable fields null, so a row missing either term
	/// bound never passes InTerm.
	/// </summary>
	public static Models<EventSlime>.Creator Creator() {
		int term_from       = "term_from".GetHashCode();
		int term_to         = "term_to".GetHashCode();
		int id              = "id".GetHashCode();
		int slime_id        = "slime_id".GetHashCode();
		int weight          = "weight".GetHashCode();
		int point           = "point".GetHashCode();
		int capture_event_id= "capture_event_id".GetHashCode();
		int kind            = "kind".GetHashCode();
		int scout_event_id  = "scout_event_id".GetHashCode();
		
		return (columns, record) => {
			EventSlime model = new EventSlime();
			for (int i=0; i < columns.Length; ++i) { int column = columns[i];
				if (column == term_from) {
					if (record[i] != null) model.TermFrom = Data.ToDateTime(record[i]);
				}
				else if (column == term_to) {
					if (record[i] != null) model.TermTo = Data.ToDateTime(record[i]);
				}
				else if (column == id) {
					if (record[i] != null) model.Id = System.Convert.ToInt32(record[i]);
				}
				else if (column == slime_id) {
					if (record[i] != null) model.SlimeId = System.Convert.ToInt32(record[i]);
				}
				else if (column == weight) {
					if (record[i] != null) model.Weight = System.Convert.ToInt32(record[i]);
				}
				else if (column == point) {
					if (record[i] != null) model.Point = System.Convert.ToInt32(record[i]);
				}
				else if (column == capture_event_id) {
					if (record[i] != null) model.CaptureEventId = System.Convert.ToInt32(record[i]);
				}
				else if (column == kind) {
					if (record[i] != null) model.Kind = System.Convert.ToInt32(record[i]);
				}
				else if (column == scout_event_id) {
					if (record[i] != null) model.ScoutEventId = System.Convert.ToInt32(record[i]);
				}
			}
			return model;
		};
	}

	public override bool Equals(object obj)
	{
		if (base.Equals(obj)) return true;
		// Same reference, or same runtime type with the same Id.
		return (obj != null && obj.GetType() == this.GetType() && ((EventSlime)obj).Id == this.Id);
	}

	public override int GetHashCode()
	{
		return this.GetType().GetHashCode() * this.Id.GetHashCode();
	}

	public override string ToString()
	{
		// Prints the raw Kind number, not the enum name.
		return string.Format("[EventSlime: TermFrom={0}, TermTo={1}, Id={2}, SlimeId={3}, Weight={4}, Point={5}, CaptureEventId={6}, Kind={7}, ScoutEventId={8}]", new object[]{this.TermFrom, this.TermTo, this.Id, this.SlimeId, this.Weight, this.Point, this.CaptureEventId, this.Kind, this.ScoutEventId});
	}
}
