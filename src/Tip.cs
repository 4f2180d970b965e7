/*
 * Holds tip rows, each an Id and a text, in a static table that Creator builds from a
 * column/record grid and that Reload replaces wholesale.
 */
using System.Linq;
using System.Collections.Generic;
using System;

public class Tip : IModel
{
	private static Models<Tip> _models = new Models<Tip>(
		new object[,] { { "id" } },
		Creator ());

	public Tip ()
	{
	}

	public int Id { get; protected set; }

	public string Text { get; protected set; }

	override public bool Equals (object obj)
	{
		if (base.Equals (obj))
			return true;

		return obj != null && this.GetType () == obj.GetType () && ((Tip)obj).Id == this.Id;
	}

	override public int GetHashCode ()
	{
		// Because an int hashes to its own value, Id 0 hashes to 0, and equal Ids give equal
		// hashes, which matches Equals.
		return this.GetType ().GetHashCode () * this.Id.GetHashCode ();
	}

	override public string ToString ()
	{
		return string.Format (@"[Tip: Id={0}, Text={1}]", Id, Text);
	}


	public static IEnumerable<Tip> Where (Func<Tip, bool> func)
	{
		return Models.Where (func);
	}

	public static Tip Find (int? id)
	{
		return Models.Find (id);
	}

	public static Tip First ()
	{
		return Models.FirstOrDefault ();
	}

	public static Tip Last ()
	{
		return Models.LastOrDefault ();
	}

	public static Models<Tip> Models {
		get {
			return _models;
		}
	}

	public static void Reload (object[,] data)
	{
		// Only the static reference is swapped, so callers that captured Models earlier keep the
		// old rows.
		_models = new Models<Tip> (data, Creator ());
	}

	public static Models<Tip>.Creator Creator ()
	{
		var _id = "id".GetHashCode ();
		// Column names are matched by GetHashCode, so the columns array must hold those same hash
		// values. Any other column is ignored.
		var _text = "text".GetHashCode ();

		return delegate(int[] columns, object[] record) {
			var m = new Tip ();
			for (int i = 0; i < columns.Length; i++) {
				var c = columns [i];
				if (c == _id) {
					// A null cell leaves Id at 0 and Text at null.
					if (record [i] != null) {
						m.Id = Convert.ToInt32 (record [i]);
					}
				} else if (c == _text) {
					if (record [i] != null) {
						m.Text = Convert.ToString (record [i]);
					}
				}
			}
			return m;
		};
	}
}
