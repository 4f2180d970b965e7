/*
 * Holds trophy rows with a label, description, icon id and version number in a static table that
 * Creator loads from a column/record grid. Icon falls back to Icon.Models by IconId unless an Icon
 * was assigned, and _ByIconId returns IconId as a nullable key.
 */
using System.Linq;
using System.Collections.Generic;
using System;

public class Trophy : IModel
{
	private Icon _Icon;

	public static Func<Trophy, int?> _ByIconId = delegate(Trophy a) {
		return a.IconId;
	};


	/// <summary>
	/// Starts from a grid holding only "id" until Reload installs real data.
	/// </summary>
	private static Models<Trophy> _models = new Models<Trophy>(
		new object[,] { { "id" } },
		Creator ());
	
	public Trophy ()
	{
	}

	public int Id { get; protected set; }

	public string Label { get; protected set; }

	public string Description { get; protected set; }

	public int IconId { get; protected set; }

	public int VersionNumber { get; protected set; }

	public Icon Icon {
		get {
			// Without an assigned Icon, each read repeats the lookup by IconId, and the result is
			// never cached.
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

		// Equal when both are the same reference, or when they share a runtime type and an Id, so
		// reloaded copies of a row match.
		return obj != null && this.GetType () == obj.GetType () && ((Trophy)obj).Id == this.Id;
	}

	override public int GetHashCode ()
	{
		// Agrees with Equals: the type hash is multiplied by the Id, and Id 0 gives 0 for every
		// type.
		return this.GetType ().GetHashCode () * this.Id.GetHashCode ();
	}

	override public string ToString ()
	{
		return string.Format (@"[Trophy: Id={0}, Label={1}, Description={2}, IconId={3}, VersionNumber={4}]", Id, Label, Description, IconId, VersionNumber);
	}


	public static IEnumerable<Trophy> Where (Func<Trophy, bool> func)
	{
		return Models.Where (func);
	}

	public static Trophy Find (int? id)
	{
		return Models.Find (id);
	}

	public static Trophy First ()
	{
		return Models.FirstOrDefault ();
	}

	public static Trophy Last ()
	{
		return Models.LastOrDefault ();
	}

	public static Models<Trophy> Models {
		get {
			return _models;
		}
	}

	public static void Reload (object[,] data)
	{
		_models = new Models<Trophy> (data, Creator ());
	}

	public static Models<Trophy>.Creator Creator ()
	{
		var _id = "id".GetHashCode ();
		var _label = "label".GetHashCode ();
		var _description = "description".GetHashCode ();
		var _icon_id = "icon_id".GetHashCode ();
		var _version_number = "version_number".GetHashCode ();

		return delegate(int[] columns, object[] record) {
			var m = new Trophy ();
			for (int i = 0; i < columns.Length; i++) {
				var c = columns [i];
				if (c == _id) {
					// Null cells keep their defaults, so a missing icon_id leaves IconId at 0,
					// which Icon then tries to find.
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
