/*
 * Holds one user's scout card: its hit points, level, counters, and the time it appeared. The
 * values can be copied to and restored from Setting.UserScoutCard. Unlike the other models, it
 * keeps no static cache of its own. Its UserScout and ScoutCard are found by id through those
 * classes' Models caches. Escape timing comes from AppearedAt plus EscapeSecs, compared against
 * Times.Now.
 */
using System;

/// <summary>
/// UserScoutCard 討伐カード
/// </summary>
public class UserScoutCard : IModel
{
	UserScout _UserScout;
	/// <summary>
	/// Key selector that returns UserScoutId, which may be null.
	/// </summary>
	public static Func<UserScoutCard, int?> _ByUserScoutId = a => a.UserScoutId;

	ScoutCard _ScoutCard;
	public static Func<UserScoutCard, int?> _ByScoutCardId = a => a.ScoutCardId;

	#region model properties

	public string Text { get; protected set; }
	public int EscapeSecs { get; protected set; }
	public int StalkPenny { get; protected set; }
	public int Id { get; protected set; }
	public int? UserScoutId { get; protected set; }
	public int? ScoutCardId { get; protected set; }
	public int Level { get; protected set; }
	public int Hp { get; protected set; }
	public int MaxHp { get; protected set; }
	public int ScoutCount { get; protected set; }
	public int? ContinueCount { get; protected set; }
	public int CardRewardCount { get; protected set; }
	public DateTime? AppearedAt { get; protected set; }
	public bool Stalking { get; protected set; }

	#endregion

	#region belongs_to

	public UserScout UserScout {
		// Returns the assigned instance if one was set. Otherwise it looks the parent up by id on
		// every call and does not store the result.
		get { return _UserScout ?? UserScout.Models.Find (UserScoutId); }
		protected set { _UserScout = value; }
	}

	public ScoutCard ScoutCard {
		get { return _ScoutCard ?? ScoutCard.Models.Find (ScoutCardId); }
		protected set { _ScoutCard = value; }
	}

	#endregion

	public bool IsSuccess ()
	{
		// Success means exactly zero hit points; any other value, including a negative one, gives
		// false.
		return Hp == 0;
	}

	public bool Escaped {
		get {
			// When AppearedAt is null, EscapeAt is null and the lifted comparison yields false, so
			// a card with no appearance time never counts as escaped.
			return EscapeAt < Times.Now;
		}
	}

	public DateTime? EscapeAt {
		get {
			// Example: AppearedAt 12:00:00 with EscapeSecs 90 gives 12:01:30, and Escaped becomes
			// true once Times.Now is past that moment.
			return AppearedAt.HasValue ? AppearedAt.Value.AddSeconds (EscapeSecs) : (DateTime?)null;
		}
	}

	public void SaveToSetting ()
	{
		// Copies eleven properties. ContinueCount, CardRewardCount and Stalking are not written,
		// so LoadFromSetting returns them as null, 0 and false.
		Setting.UserScoutCard.Text = Text;
		Setting.UserScoutCard.EscapeSecs = EscapeSecs;
		Setting.UserScoutCard.StalkPenny = StalkPenny;
		Setting.UserScoutCard.Id = Id;
		Setting.UserScoutCard.UserScoutId = UserScoutId;
		Setting.UserScoutCard.ScoutCardId = ScoutCardId;
		Setting.UserScoutCard.Level = Level;
		Setting.UserScoutCard.Hp = Hp;
		Setting.UserScoutCard.MaxHp = MaxHp;
		Setting.UserScoutCard.ScoutCount = ScoutCount;
		Setting.UserScoutCard.AppearedAt = AppearedAt;
	}

	public static UserScoutCard LoadFromSetting ()
	{
		var m = new UserScoutCard ();
		m.Text = Setting.UserScoutCard.Text;
		m.EscapeSecs = Setting.UserScoutCard.EscapeSecs;
		m.StalkPenny = Setting.UserScoutCard.StalkPenny;
		m.Id = Setting.UserScoutCard.Id;
		m.UserScoutId = Setting.UserScoutCard.UserScoutId;
		m.ScoutCardId = Setting.UserScoutCard.ScoutCardId;
		m.Level = Setting.UserScoutCard.Level;
		m.Hp = Setting.UserScoutCard.Hp;
		m.MaxHp = Setting.UserScoutCard.MaxHp;
		m.ScoutCount = Setting.UserScoutCard.ScoutCount;
		m.AppearedAt = Setting.UserScoutCard.AppearedAt;
		return m;
	}

	public override bool Equals (object obj)
	{
		// The base here is object, so this first check is reference equality. Failing that, two
		// cards match when they have the same runtime type and the same Id.
		if (base.Equals (obj))
			return true;
		return obj != null && obj.GetType () == GetType () ?
			((UserScoutCard)obj).Id == Id : false;
	}

	public override int GetHashCode ()
	{
		// An Int32 hashes to its own value, so Id 0 gives 0 for every type. Objects that are equal
		// under Equals always share this hash.
		return GetType ().GetHashCode () * Id.GetHashCode ();
	}

	public override string ToString ()
	{
		return string.Format (@"[UserScoutCard: Text={0}, EscapeSecs={1}, StalkPenny={2}, Id={3}, UserScoutId={4}, ScoutCardId={5}, Level={6}, Hp={7}, MaxHp={8}, ScoutCount={9}, ContinueCount={10}, CardRewardCount={11}, AppearedAt={12}, Stalking={13}]", Text, EscapeSecs, StalkPenny, Id, UserScoutId, ScoutCardId, Level, Hp, MaxHp, ScoutCount, ContinueCount, CardRewardCount, AppearedAt, Stalking);
	}
}
