using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// 小さな JSON ツリー. 各ノードは元の文字列 (raw) も持つ.
/// </summary>
public class LazyJSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public static readonly char[] WHITESPACE = { ' ', '\r', '\n', '\t' };
	public static readonly LazyJSONObject nullJO = new LazyJSONObject();

	public Type type = Type.NULL;
	public List<LazyJSONObject> list = new List<LazyJSONObject>();
	public List<string> keys;
	public string str;
	public double n;
	public bool b;
	public string raw = "null";

	LazyJSONObject() {}

	/// <summary>strict の時は壊れた JSON で例外, そうでなければ NULL になる.</summary>
	public LazyJSONObject(string json, bool strict)
	{
		try {
			int i = 0;
			Parse(json, ref i);
			Skip(json, ref i);
			if (i < json.Length) throw new FormatException("JSON: extra text at " + i);
		} catch (Exception) {
			if (strict) throw;
			type = Type.NULL;
			list.Clear();
			keys = null;
			raw = "null";
		}
	}

	public LazyJSONObject(Dictionary<string, string> dic)
	{
		type = Type.OBJECT;
		keys = new List<string>();
		var sb = new StringBuilder("{");
		foreach (var pair in dic) {
			var q = Quote(pair.Value);
			sb.Append(keys.Count > 0 ? "," : "").Append(Quote(pair.Key)).Append(':').Append(q);
			keys.Add(pair.Key);
			list.Add(new LazyJSONObject { type = pair.Value == null ? Type.NULL : Type.STRING, str = pair.Value, raw = q });
		}
		raw = sb.Append('}').ToString();
	}

	public LazyJSONObject GetField(string key)
	{
		int i = keys == null ? -1 : keys.IndexOf(key);
		return i < 0 ? null : list[i];
	}

	public LazyJSONObject this[int index] {
		get { return index >= 0 && index < list.Count ? list[index] : null; }
	}

	/// <summary>Object の各値を文字列にして返す (文字列はそのまま, 他は JSON のまま).</summary>
	public Dictionary<string, string> ToDictionary()
	{
		var ret = new Dictionary<string, string>();
		for (int i = 0; keys != null && i < keys.Count; i++) {
			ret[keys[i]] = list[i].type == Type.STRING ? list[i].str : list[i].raw;
		}
		return ret;
	}

	public override string ToString()
	{
		return raw;
	}

	void Parse(string s, ref int i)
	{
		Skip(s, ref i);
		int start = i;
		char c = s[i];
		if (c == '{' || c == '[') {
			type = c == '{' ? Type.OBJECT : Type.ARRAY;
			if (c == '{') keys = new List<string>();
			char end = c == '{' ? '}' : ']';
			i++;
			Skip(s, ref i);
			while (s[i] != end) {
				if (type == Type.OBJECT) {
					keys.Add(ReadString(s, ref i));
					Skip(s, ref i);
					if (s[i++] != ':') throw new FormatException("JSON: ':' expected at " + (i - 1));
				}
				var child = new LazyJSONObject();
				child.Parse(s, ref i);
				list.Add(child);
				Skip(s, ref i);
				if (s[i] == ',') { i++; Skip(s, ref i); } else if (s[i] != end) throw new FormatException("JSON: ',' expected at " + i);
			}
			i++;
		} else if (c == '"') {
			type = Type.STRING;
			str = ReadString(s, ref i);
		} else if (string.CompareOrdinal(s, i, "true", 0, 4) == 0 || string.CompareOrdinal(s, i, "false", 0, 5) == 0) {
			type = Type.BOOL;
			b = c == 't';
			i += b ? 4 : 5;
		} else if (string.CompareOrdinal(s, i, "null", 0, 4) == 0) {
			i += 4;
		} else {
			while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
			type = Type.NUMBER;
			n = double.Parse(s.Substring(start, i - start), CultureInfo.InvariantCulture);
		}
		raw = s.Substring(start, i - start);
	}

	static void Skip(string s, ref int i)
	{
		while (i < s.Length && Array.IndexOf(WHITESPACE, s[i]) >= 0) i++;
	}

	static string ReadString(string s, ref int i)
	{
		if (s[i++] != '"') throw new FormatException("JSON: string expected at " + (i - 1));
		var sb = new StringBuilder();
		for (char c; (c = s[i++]) != '"';) {
			if (c != '\\') { sb.Append(c); continue; }
			c = s[i++];
			switch (c) {
			case 'b': sb.Append('\b'); break;
			case 'f': sb.Append('\f'); break;
			case 'n': sb.Append('\n'); break;
			case 'r': sb.Append('\r'); break;
			case 't': sb.Append('\t'); break;
			case 'u': sb.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; break;
			default: sb.Append(c); break;
			}
		}
		return sb.ToString();
	}

	static string Quote(string v)
	{
		if (v == null) return "null";
		var sb = new StringBuilder("\"");
		foreach (var c in v) {
			if (c == '"' || c == '\\') sb.Append('\\').Append(c);
			else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
			else sb.Append(c);
		}
		return sb.Append('"').ToString();
	}
}
