/*
 * Holds a table of rows from a two-dimensional array whose first row names the columns, and turns
 * each row into a model only when that row is first read. Create builds the model through the
 * supplied Creator, clears the raw cells and indexes the model by Id. Enumeration, ToList, Find
 * and the relation lookups all go through Create. Find, _Many and _One cache their answers,
 * including misses.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class Models<T> : IEnumerable<T> where T : IModel
{
	private Creator creator;
	private int[] columns;
	/// <summary>
	/// Raw cells, one row per data row. A row's cells are cleared once its model is built.
	/// </summary>
	private object[,] records;
	private T[] instances;
	private Hashtable index;
	private Hashtable references = new Hashtable();

	public Models()
	{
		this.instances = new T[0];
		this.index = new Hashtable ();
		this.columns = new int[0];
		this.records = new object[0, 0];
	}

	public Models (object[,] data, Creator creator)
	{
		this.creator = creator;

		// Header names are stored as string hashes, which the Creator delegates match against
		// their own hashed names.
		this.columns = new int[data.GetLength(1)];
		for (int i = 0; i < columns.Length; i++) {
			this.columns [i] = Convert.ToString (data [0, i]).GetHashCode ();
		}

		this.instances = new T[data.GetLength(0) - 1];
		this.index = new Hashtable (instances.Length);
		this.records = new object[instances.Length, columns.Length];
		// Copies in row-major order past the header row. For example, a 3x2 input copies its last
		// 4 cells, starting at flat index 2, into a 2x2 table.
		Array.Copy (data, columns.Length, records, 0, data.Length - columns.Length);
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
	{
		return this.GetEnumerator ();
	}

	public T Find (int? id)
	{
        if (!id.HasValue) {
            return default(T);
        }
			
		if (index.ContainsKey (id.Value)) {
			return (T)index [id.Value];
		} else {
			// A miss scans in order, building models as it goes. The result is cached even when it
			// is the default.
			object instance = this.Where (m => m.Id == id).FirstOrDefault ();
            index [id.Value] = instance;
			return (T)instance;
		}
	}

	public List<T> ToList() {
		for(int i=0; i<instances.Length; i++) {
			Create (i);
		}

		return new List<T> (this.instances);
	}

    public int Count
    {
        get { return this.instances.Length; }
    }

	protected T Create(int index) {
		if (this.instances [index] == null) {
			object[] record = new object[this.columns.Length];
			for (int i = 0; i < record.Length; i++) {
                object rec = this.records [index, i];
				// A string holding only a NUL character stands for an empty cell and becomes null.
				record [i] = rec is string && (string)rec == "\0" ? null : rec;
				this.records[index, i] = null;
			}

			var instance = this.instances [index] = creator (this.columns, record);
            this.index[instance.Id] = instance;
		}

		return this.instances [index];
	}

	public IEnumerator<T> GetEnumerator() {
		for(int i=0; i < instances.Length; i++) {
			yield return Create (i);
		}
	}


	/// <summary>
	/// has_manyのリレーション
	/// </summary>
	/// <returns>The many.</returns>
	/// <param name="detector">Detector.</param>
	/// <param name="id">Identifier.</param>
	public List<T> _Many(Func<T, int?> detector, int id)
	{
		if (!references.ContainsKey (detector)) {
			references [detector] = new Hashtable ();
		}
		// Each detector delegate gets its own id table, so results are reused only for detector
		// keys that compare equal.
		var index = references [detector] as Hashtable;
		if (!index.ContainsKey (id)) {
			index [id] = this
				.Where (a => detector (a) == id)
				.ToList ();
		}
		return index [id] as List<T>;
	}

	/// <summary>
	/// belongs_toのリレーション
	/// </summary>
	/// <returns>The one.</returns>
	/// <param name="detector">Detector.</param>
	/// <param name="id">Identifier.</param>
	public T _One(Func<T, int?> detector, int id)
	{
		if (!references.ContainsKey (detector)) {
			references [detector] = new Hashtable ();
		}
		var index = references [detector] as Hashtable;
		if (!index.ContainsKey (id)) {
            index[id] = this
				.Where (a => detector (a) == id)
				.FirstOrDefault ();
		}
		return (T)index [id];
	}

	public delegate T Creator (int[] columns, object[] record);
}
