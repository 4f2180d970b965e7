/*
 * Holds stamp rows in a static table that Creator loads, each row tied to a StampGroup by
 * StampGroupId. A stamp's sprite name comes from its 1-based position among its group's stamps
 * ordered by Id, so it depends on the group lookup and on the sibling rows.
 */
using System.Linq;
using System.Collections.Generic;
using System;

public class Stamp : IModel
{
	private StampGroup _StampGroup;

	/// <summary>
	/// StampGroup.Stamps passes this key selector to Stamp.Models._Many to pick the stamps whose
	/// StampGroupId equals the group's Id.
	/// </summary>
	public static Func<Stamp, int?> _ByStampGroupId = delegate(Stamp a) {
		return a.StampGroupId;
	};


	private static Models<Stamp> _models = new Models<Stamp>(
		new object[,] { { "id" } },
		Creator ());

	public string SpriteName {
		get {
			// The format pads to two digits: StampNumber 3 gives "s_03", 12 gives "s_12", and 123
			// keeps all three digits as "s_123".
			return string.Format ("s_{0:00}", StampNumber);
		}
	}

	public int StampNumber {
		get {
			// Example: a group whose stamps have Ids 7, 3 and 12 sorts them to 3, 7, 12, so the
			// stamp with Id 12 has index 2 and number 3.
			return StampGroup.Stamps.SortBy(e => e.Id).IndexOf (this) + 1;
		}
	}

	public int Id { get; protected set; }
	public string Label { get; protected set; }
	public int StampGroupId { get; protected set; }

	public StampGroup StampGroup {
		get {
			// Uses the instance set by StampGroup.Stamps' setter when there is one. Otherwise it
			// looks the group up by StampGroupId on every read and does not store the result.
			return _StampGroup ?? global::StampGroup.Models.Find(StampGroupId);
		}
		protected set {
			_StampGroup = value;
		}
	}

	public static IEnumerable<Stamp> Where (Func<Stamp, bool> func)
	{
		return Models.Where (func);
	}

	public static Stamp Find (int? id)
	{
		return Models.Find (id);
	}

	public static Stamp First ()
	{
		return Models.FirstOrDefault ();
	}

	public static Stamp Last ()
	{
		return Models.LastOrDefault ();
	}

	public static Models<Stamp> Models {
		get {
			return _models;
		}
	}

	public static void Reload (object[,] data)
	{
		_models = new Models<Stamp> (data, Creator ());
	}

	public static Models<Stamp>.Creator Creator ()
	{
		var _id = "id".GetHashCode ();
		var _label = "label".GetHashCode ();
		var _stamp_group_id = "stamp_group_id".GetHashCode ();

		return delegate(int[] columns, object[] record) {
			var m = new Stamp ();
			for (int i = 0; i < columns.Length; i++) {
				var c = columns [i];
				if (c == _id) {
					if (record [i] != null) {
						m.Id = Convert.ToInt32 (record [i]);
					}
				} else if (c == _label) {
					if (record [i] != null) {
						m.Label = Convert.ToString (record [i]);
					}
				} else if (c == _stamp_group_id) {
					if (record [i] != null) {
						m.StampGroupId = Convert.ToInt32 (record [i]);
					}
				}
			}
			return m;
		};
	}

	override public bool Equals (object obj)
	{
		if (base.Equals (obj))
			return true;

		return obj != null && this.GetType () == obj.GetType () && ((Stamp)obj).Id == this.Id;
	}

	override public int GetHashCode ()
	{
		return this.GetType ().GetHashCode () * this.Id.GetHashCode ();
	}

	override public string ToString ()
	{
		return string.Format (@"[Stamp: Id={0}, Label={1}, StampGroupId={2}]", Id, Label, StampGroupId);
	}
}
