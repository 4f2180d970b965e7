/*
 * Holds time windows, each with optional open, start, end and close times, in a static table that
 * Creator fills from a column/record grid. Reload swaps in a whole new table, and the static
 * finders read whichever table is current. InTerm scans every row and reports whether the current
 * time falls strictly inside any start/end window.
 */
using System.Linq;
using System.Collections.Generic;
using System;

public class SpecialRewardGuildBattleTerm : IModel
{
	private static Models<SpecialRewardGuildBattleTerm> _models = new Models<SpecialRewardGuildBattleTerm>(
		new object[,] { { "id" } },
		Creator ());

	public SpecialRewardGuildBattleTerm ()
	{
	}

	/// <summary>
	/// Rows lacking StartAt or EndAt are skipped, and OpenAt and CloseAt play no part. Both bounds
	/// are exclusive: with StartAt 10:00 and EndAt 12:00, a time of 11:00 returns true, while
	/// exactly 10:00 or 12:00 returns false unless another row matches.
	/// </summary>
	public static bool InTerm ()
	{
		var now = Times.Now;
		foreach (var term in Models) {
			if (!term.StartAt.HasValue) {
				continue;
			}
			if (!term.EndAt.HasValue) {
				continue;
			}
			if (term.StartAt.HasValue && term.StartAt.Value < now && term.EndAt.HasValue && now < term.EndAt.Value) {
				return true;
			}
		}
		return false;
	}

	public int Id { get; protected set; }

	public DateTime? OpenAt { get; protected set; }

	public DateTime? StartAt { get; protected set; }

	public DateTime? EndAt { get; protected set; }

	public DateTime? CloseAt { get; protected set; }

	override public bool Equals (object obj)
	{
		if (base.Equals (obj))
			return true;

		// Same reference, or same runtime type and equal Id, so a subclass instance never equals a
		// base instance with the same Id.
		return obj != null && this.GetType () == obj.GetType () && ((SpecialRewardGuildBattleTerm)obj).Id == this.Id;
	}

	override public int GetHashCode ()
	{
		return this.GetType ().GetHashCode () * this.Id.GetHashCode ();
	}

	override public string ToString ()
	{
		return string.Format (@"[SpecialRewardGuildBattleTerm: Id={0}, OpenAt={1}, StartAt={2}, EndAt={3}, CloseAt={4}]", Id, OpenAt, StartAt, EndAt, CloseAt);
	}


	public static IEnumerable<SpecialRewardGuildBattleTerm> Where (Func<SpecialRewardGuildBattleTerm, bool> func)
	{
		return Models.Where (func);
	}

	public static SpecialRewardGuildBattleTerm Find (int? id)
	{
		return Models.Find (id);
	}

	public static SpecialRewardGuildBattleTerm First ()
	{
		return Models.FirstOrDefault ();
	}

	public static SpecialRewardGuildBattleTerm Last ()
	{
		return Models.LastOrDefault ();
	}

	public static Models<SpecialRewardGuildBattleTerm> Models {
		get {
			return _models;
		}
	}

	public static void Reload (object[,] data)
	{
		_models = new Models<SpecialRewardGuildBattleTerm> (data, Creator ());
	}

	public static Models<SpecialRewardGuildBattleTerm>.Creator Creator ()
	{
		// Columns are matched by string hash code, so the columns array given to the delegate must
		// carry these same GetHashCode values.
		var _id = "id".GetHashCode ();
		var _open_at = "open_at".GetHashCode ();
		var _start_at = "start_at".GetHashCode ();
		var _end_at = "end_at".GetHashCode ();
		var _close_at = "close_at".GetHashCode ();

		return delegate(int[] columns, object[] record) {
			var m = new SpecialRewardGuildBattleTerm ();
			for (int i = 0; i < columns.Length; i++) {
				var c = columns [i];
				// Null cells are skipped and leave the default of 0 or null. Unknown columns are
				// ignored, and a repeated column overwrites the earlier value.
				if (c == _id) {
					if (record [i] != null) {
						m.Id = Convert.ToInt32 (record [i]);
					}
				} else if (c == _open_at) {
					if (record [i] != null) {
						m.OpenAt = Data.ToDateTime (record [i]);;
					}
				} else if (c == _start_at) {
					if (record [i] != null) {
						m.StartAt = Data.ToDateTime (record [i]);;
					}
				} else if (c == _end_at) {
					if (record [i] != null) {
						m.EndAt = Data.ToDateTime (record [i]);;
					}
				} else if (c == _close_at) {
					if (record [i] != null) {
						m.CloseAt = Data.ToDateTime (record [i]);;
					}
				}
			}
			return m;
		};
	}
}
