/*
 * Adapts a LazyJSONObject to the Data interface: indexers wrap child nodes, and missing children
 * become a wrapped null node so lookups can be chained. Conversion methods read the node's number,
 * bool or string fields, and To2DArray builds a string grid from the raw text of a JSON array.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class JsonData : Data
{
	private LazyJSONObject json;
	public JsonData ( LazyJSONObject json ) { this.json = json; }
	
	/// <summary>
	/// A missing key yields a wrapper around the shared null node, whose HasValue is false, instead
	/// of null.
	/// </summary>
	public override Data this[string key] {
		get {
			var sub = json.GetField(key);
			return sub == null ? new JsonData(LazyJSONObject.nullJO) : new JsonData(sub);
		}
	}
	public override Data this[int index] {
		get {
			var sub = json[index];
			return sub == null ? new JsonData(LazyJSONObject.nullJO) : new JsonData(sub);
		}
	}

	
	public override List<string> Keys { get {
		var keys = json.keys;
		return keys == null ? new List<string>(0) : keys;
	} }
	public override int Count
	{
		get { return json.list.Count; }
	}
	
	
	public override int ToInt() { return (int) json.n; }
	public override long ToLong() { return (long) json.n; }
	public override double ToDouble() { return json.n; }
	public override bool ToBool() { return json.b; }
	public override DateTime ToDateTime() { return ToDateTime(ToString()); }

	public override bool IsArray() { return json.type == LazyJSONObject.Type.ARRAY; }
	public override bool IsObject () { return json.type == LazyJSONObject.Type.OBJECT; }

	public override Dictionary<string, object> ToObject()
	{
		if (json.type == LazyJSONObject.Type.OBJECT)
			return json.ToDictionary().ToDictionary( item => item.Key, item => item.Value as object );
		else return new Dictionary<string, object>(0);
	}
	public override string ToString()
	{
		if (json.type == LazyJSONObject.Type.STRING) return json.str;
		if (json.type == LazyJSONObject.Type.ARRAY) return json.list.Count == 0 ? "[]" : json.ToString();
		if (json.type == LazyJSONObject.Type.BOOL) return json.b.ToString();
		if (json.type == LazyJSONObject.Type.NUMBER) return json.n.ToString();
		return json.ToString();
	}

	public override object[,] To2DArray()
	{
		if (json.list.Count == 0) return new string[0,0];
		// The layout is chosen from the first element's raw text: a nested array means rows of
		// cells, with the column count taken from the first row and extra cells in longer rows
		// dropped.
		if (json.list[0].raw.TrimStart(LazyJSONObject.WHITESPACE)[0] == '[') {
			var map = new string[json.list.Count, json.list[0].list.Count];
			for(var i = 0; i < json.list.Count; i++) {
				var cell = json.list[i];
				for(var j = 0; j < Math.Min(cell.list.Count, map.GetLength(1)); j++) {
					var sub = cell.list[j];
					map[i, j] = Strip(sub.raw);
				}
			}
			return map;
		}
		else {
			var array = json.list;
			// In the flat layout the first element is the column count, e.g. [2,"a","b","c","d"]
			// gives (5-1)/2 = 2 rows and the grid a,b / c,d; elements beyond rows times columns
			// are ignored.
			var column = System.Convert.ToInt32(Strip(array[0].raw));
			var row = (array.Count - 1) / column;
			var grid = new string[row, column];
			for(int j = 0, i=1; j < row; j++) {
				for(var k = 0; k < column; k++) {
					grid[j,k] = Strip(array[i++].raw);
				}
			}
			return grid;
		}
	}

	/// <summary>
	/// Returns the raw text without surrounding whitespace and quotes, leaving escapes in place,
	/// and turns a JSON null into a one-character string holding \0; the trimmed text must not be
	/// empty.
	/// </summary>
	private string Strip(string raw) {
		raw = raw.Trim(LazyJSONObject.WHITESPACE);
		if (raw[0]=='"') return raw.Substring(1, raw.Length-2);
		if (raw == "null") return "\0";
		return raw;
	}


	public override bool HasValue {
		get { return json.type != LazyJSONObject.Type.NULL; }
	}
	public override IEnumerator<Data> GetEnumerator() {
		foreach(var sub in json.list) yield return new JsonData(sub);
	}
}
