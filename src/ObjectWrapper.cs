/*
 * Adapts an already-parsed object tree of string-keyed dictionaries, lists and scalar values to
 * the Data interface. Lookups that miss or hit the wrong kind return one shared wrapper around
 * null. Scalar conversions go through System.Convert, and ToString re-serializes containers with
 * Json.Serialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using ANMiniJSON;

public class ObjectWrapper : Data
{
	private object obj;
	public ObjectWrapper ( object obj ) { this.obj = obj; }
	
	private static readonly ObjectWrapper NullObject = new ObjectWrapper(null);
	public override Data this[string key] {
		// Missing keys and non-dictionary values both return NullObject; an index past the end of
		// a list is not checked here and is left to the list.
		get { return IsObject() ? ( (obj as Dictionary<string, object>).ContainsKey(key) ? new ObjectWrapper((obj as Dictionary<string, object>)[key]) : NullObject ) : NullObject; }
	}
	public override Data this[int index] {
		get { return IsArray() ? new ObjectWrapper((obj as IList)[index]) : NullObject; }
	}

	
	public override List<string> Keys { get {
		return IsObject() ? (List<string>) (obj as Dictionary<string, object>).Keys.ToList() :
			new List<string>(0);
	} }
	public override int Count
	{
		get { return IsObject() ? ( obj as Dictionary<string, object> ).Count : IsArray() ? ( obj as IList ).Count : 0; }
	}
	
	
	/// <summary>
	/// System.Convert turns a null object into 0 or false, so a missing value reads as zero rather
	/// than failing.
	/// </summary>
	public override int ToInt() { return System.Convert.ToInt32(obj); }
	public override long ToLong() { return System.Convert.ToInt64(obj); }
	public override double ToDouble() { return System.Convert.ToDouble(obj); }
	public override bool ToBool() { return System.Convert.ToBoolean(obj); }
	public override DateTime ToDateTime() { return ToDateTime(obj); }

	public override bool IsArray() { return obj != null && obj is IList; }
	public override bool IsObject() { return obj != null && obj is Dictionary<string, object>; }
	
	private bool IsNumeric()
	{
		return obj.IsNumeric();
	}
	public override Dictionary<string, object> ToObject()
	{
		if (IsObject()) return obj as Dictionary<string, object>;
		else return new Dictionary<string, object>(0);
	}

	public override string ToString()
	{
		if (obj is string) return obj as string;
		if (IsArray() || IsObject()) return Json.Serialize(obj);
		// A null value yields null, not an empty string.
		if (obj == null) return null;
		return obj.ToString();
	}

	public override object[,] To2DArray()
	{
		if (!IsArray()) return new object[0,0];

		var list = obj as IList;
		if (list.Count == 0) return new object[0,0];
		// A numeric first element marks the flat layout and gives the column count, e.g.
		// [3,1,2,3,4,5,6] gives (7-1)/3 = 2 rows; otherwise each element is taken as a row list,
		// with the width set by the first row.
		if (list.Count > 0 && list[0].IsNumeric()) {		// non header. plus 1 array
			var column = System.Convert.ToInt32(list[0]);
			var row = (list.Count - 1) / column;
			var grid = new object[row, column];
			for(int j = 0, i=1; j < row; j++) {
				for(var k = 0; k < column; k++) {
					grid[j,k] = list[i++];
				}
			}
			return grid;
		}
		else {	// 2D
			var map = new object[list.Count, (list[0] as IList).Count];
			for(var i = 0; i < list.Count; i++) {
				var cell = list[i] as IList;
				for(var j = 0; j < cell.Count; j++) {
					map[i, j] = cell[j];
				}
			}
			return map;
		}
	}

	public override bool HasValue {
		get { return obj != null; }
	}
	public override IEnumerator<Data> GetEnumerator() {
		if (IsArray()) foreach(var item in (obj as IList)) yield return new ObjectWrapper(item);
	}
}
