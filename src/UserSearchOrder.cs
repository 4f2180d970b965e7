/*
 * Caches the list of sort orders, each an Id with a Name and a display Label, built from raw rows
 * by the Creator delegate. Lookups go through the Models property, and Reload swaps in a newly
 * built cache. Equality and hashing depend only on the runtime type and the Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// UserSearchOrder 並び順一覧
/// </summary>
public class UserSearchOrder : IModel
{
	// Modelのアプリケーション起動中のキャッシュ
	static Models<UserSearchOrder> _models = new Models<UserSearchOrder> (new object[,] {
		{ "id" }
	}, Creator ());

	#region model properties

	public int Id { get; protected set; }
	public string Name { get; protected set; }
	public string Label { get; protected set; }

	#endregion

	#region static query methods

	public static IEnumerable<UserSearchOrder> Where (Func<UserSearchOrder, bool> func)
	{
		return Models.Where (func);
	}

	public static UserSearchOrder Find (int? id)
	{
		return Models.Find (id);
	}

	public static UserSearchOrder First ()
	{
		return Models.FirstOrDefault ();
	}

	public static UserSearchOrder Last ()
	{
		return Models.LastOrDefault ();
	}

	public static Models<UserSearchOrder> Models {
		get { return _models; }
	}

	public static void Reload (object[,] data)
	{
		_models = new Models<UserSearchOrder> (data, Creator ());
	}

	#endregion

	public static Models<UserSearchOrder>.Creator Creator ()
	{
		int id_key = "id".GetHashCode ();
		int name_key = "name".GetHashCode ();
		int label_key = "label".GetHashCode ();

		return new Models<UserSearchOrder>.Creator ((columns, record) => {
			var m = new UserSearchOrder ();
			// Only id, name and label are read. Other columns are ignored, and null cells leave
			// Name or Label null and Id at 0.
			for (var i = 0; i < columns.Length; i++) {
				int key = columns [i];
				if (key == id_key && record [i] != null) {
					m.Id = Convert.ToInt32 (record [i]);
				} else if (key == name_key && record [i] != null) {
					m.Name = Convert.ToString (record [i]);
				} else if (key == label_key && record [i] != null) {
					m.Label = Convert.ToString (record [i]);
				}
			}
			return m;
		});
	}
	public override bool Equals (object obj)
	{
		if (base.Equals (obj))
			return true;
		return obj != null && obj.GetType () == GetType () ?
			((UserSearchOrder)obj).Id == Id : false;
	}

	public override int GetHashCode ()
	{
		// Multiplying by the type hash keeps equal ids on different model types from always
		// colliding. The exception is Id 0, which hashes to 0 for every type.
		return GetType ().GetHashCode () * Id.GetHashCode ();
	}

	public override string ToString ()
	{
		return string.Format (@"[UserSearchOrder: Id={0}, Name={1}, Label={2}]", Id, Name, Label);
	}
}
