/*
 * Holds stamp group rows in a static table and decides which groups are published by comparing
 * PublishFrom with Times.Now. A group's Stamps are fetched from Stamp.Models by StampGroupId
 * unless a list was assigned. Assigning a list also points each stamp back at this group through
 * reflection, so Stamp.StampGroup then skips its lookup.
 */
using System.Linq;
using System.Collections.Generic;
using System;

public class StampGroup : IModel
{
	private List<Stamp> _Stamps;

	private static Models<StampGroup> _models = new Models<StampGroup>(
		new object[,] { { "id" } },
		Creator ());
	
	public StampGroup ()
	{
	}

	public static bool ShowSelectStampButton ()
	{
		// Returns true when at least one group is published, and builds the full published list in
		// order to count it.
		return PublishedStampGroups.Count () > 0;
	}

	public bool IsPublished ()
	{
		// A missing PublishFrom means the group is published at once. Otherwise the time must lie
		// strictly before now, so a group set to publish exactly now is not yet published.
		return PublishFrom == null || PublishFrom.Value < Times.Now;
	}

	public static List<StampGroup> PublishedStampGroups {
		get {
			// A new list is built on every read, so the result reflects Times.Now at that moment.
			return Models.Where (a => a.IsPublished ()).ToList ();
		}
	}

	public int Id { get; protected set; }

	public string Label { get; protected set; }

	public int VersionNumber { get; protected set; }

	public DateTime? PublishFrom { get; protected set; }

	public List<Stamp> Stamps {
		get {
			// With no assigned list, this runs the _Many lookup on every read and caches nothing.
			return _Stamps ?? Stamp.Models._Many (Stamp._ByStampGroupId, Id);
		}
		protected set {
			_Stamps = value;
			// reverse reference
			var reverse = PropertyCache.GetProperty (typeof(Stamp), "StampGroup");
			if (reverse != null) {
				foreach (var model in value) {
					reverse.SetValue (model, this, null);
				}
			}
		}
	}

	override public bool Equals (object obj)
	{
		if (base.Equals (obj))
			return true;

		return obj != null && this.GetType () == obj.GetType () && ((StampGroup)obj).Id == this.Id;
	}

	override public int GetHashCode ()
	{
		return this.GetType ().GetHashCode () * this.Id.GetHashCode ();
	}

	override public string ToString ()
	{
		return string.Format (@"[StampGroup: Id={0}, Label={1}, VersionNumber={2}, PublishFrom={3}]", Id, Label, VersionNumber, PublishFrom);
	}


	public static IEnumerable<StampGroup> Where (Func<StampGroup, bool> func)
	{
		return Models.Where (func);
	}

	public static StampGroup Find (int? id)
	{
		return Models.Find (id);
	}

	public static StampGroup First ()
	{
		return Models.FirstOrDefault ();
	}

	public static StampGroup Last ()
	{
		return Models.LastOrDefault ();
	}

	public static Models<StampGroup> Models {
		get {
			return _models;
		}
	}

	public static void Reload (object[,] data)
	{
		_models = new Models<StampGroup> (data, Creator ());
	}

	public static Models<StampGroup>.Creator Creator ()
	{
		var _id = "id".GetHashCode ();
		var _label = "label".GetHashCode ();
		var _version_number = "version_number".GetHashCode ();
		var _publish_from = "publish_from".GetHashCode ();

		return delegate(int[] columns, object[] record) {
			var m = new StampGroup ();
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
				} else if (c == _version_number) {
					if (record [i] != null) {
						m.VersionNumber = Convert.ToInt32 (record [i]);
					}
				} else if (c == _publish_from) {
					if (record [i] != null) {
						m.PublishFrom = Data.ToDateTime (record [i]);;
					}
				}
			}
			return m;
		};
	}
}
