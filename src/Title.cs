/*
 * Holds title rows with a label, description, icon id and version number in a static table that
 * Creator fills from a column/record grid. Icon resolves IconId against Icon.Models unless an Icon
 * was assigned, and _ByIconId exposes IconId as a nullable key selector.
 */
using System.Linq;
using System.Collections.Generic;
using System;

public class Title : IModel
{
	private Icon _Icon;

	public static Func<Title, int?> _ByIconId = delegate(Title a) {
		return a.IconId;
	};


	/// <summary>
	/// The initial table is built from a grid holding only "id", and Reload replaces it.
	/// </summary>
	private static Models<Title> _models = new Models<Title>(
		new object[,] { { "id" } },
		Creator ());
	
	public Title ()
	{
	}

	public int Id { get; protected set; }

	public string Label { get; protected set; }

	public string Description { get; protected set; }

	public int IconId { get; protected set; }

	public int VersionNumber { get; protected set; }

	public Icon Icon {
		get {
			// When no Icon was assigned, this looks up IconId again on every read and does not
			// store the result.
			return _Icon ?? global::Icon.Models.Find(IconId);
		}
		protected set {
			_Icon = value;
		}
	}

	override public bool Equals (object obj)
	{
		if (base.Equals (obj))
			return true;

		// Checks reference equality first, then same runtime type and same Id, so two separately
		// loaded copies of one row compare equal.
		return obj != null && this.GetType () == obj.GetType () && ((Title)obj).Id == this.Id;
	}

	override public int GetHashCode ()
	{
		// Same type and Id give the same hash, which matches Equals; Id 0 yields 0 because an int
		// hashes to itself.
		return this.GetType ().GetHashCode () * this.Id.GetHashCode ();
	}

	override public string ToString ()
	{
		return string.Format (@"[Title: Id={0}, Label={1}, Description={2}, IconId={3}, VersionNumber={4}]", Id, Label, Description, IconId, VersionNumber);
	}


	public static IEnumerable<Title> Where (Func<Title, bool> func)
	{
		return Models.Where (func);
	}

	public static Title Find (int? id)
	{
		return Models.Find (id);
	}

	public static Title First ()
	{
		return Models.FirstOrDefault ();
	}

	public static Title Last ()
	{
		return Models.LastOrDefault ();
	}

	public static Models<Title> Models {
		get {
			return _models;
		}
	}

	public static void Reload (object[,] data)
	{
		_models = new Models<Title> (data, Creator ());
	}

	public static Models<Title>.Creator Creator ()
	{
		var _id = "id".GetHashCode ();
		var _label = "label".GetHashCode ();
		var _description = "description".GetHashCode ();
		var _icon_id = "icon_id".GetHashCode ();
		var _version_number = "version_number".GetHashCode ();

		return delegate(int[] columns, object[] record) {
			var m = new Title ();
			for (int i = 0; i < columns.Length; i++) {
				var c = columns [i];
				if (c == _id) {
					// Null cells are skipped, so a missing icon_id leaves IconId at 0, and Icon
					// then looks up id 0.
					if (record [i] != null) {
						m.Id = Convert.ToInt32 (record [i]);
					}
				} else if (c == _label) {
					if (record [i] != null) {
						m.Label = Convert.ToString (record [i]);
					}
				} else if (c == _description) {
					if (record [i] != null) {
						m.Description = Convert.ToString (record [i]);
					}
				} else if (c == _icon_id) {
					if (record [i] != null) {
						m.IconId = Convert.ToInt32 (record [i]);
					}
				} else if (c == _version_number) {
					if (record [i] != null) {
						m.VersionNumber = Convert.ToInt32 (record [i]);
					}
				}
			}
			return m;
		};
	}
}
