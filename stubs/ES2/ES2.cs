// Stand-in for Easy Save 2 (class ES2): "file" or "file?tag=name" identifiers, one JSON file per file name under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>
/// Each file is JSON text written through System.Text.Json with default options, so only public
/// properties of saved objects are kept. Easy Save 2 writes its own binary format instead, so its
/// files can't be read here.
/// </summary>
public class ES2
{
	static readonly Dictionary<string, (DateTime, long, JsonObject)> cache = new Dictionary<string, (DateTime, long, JsonObject)>();

	public static bool Exists(string identifier)
	{
		string tag;
		var file = Read(identifier, out tag);
		return file != null && (tag.Length == 0 || file.ContainsKey(tag));
	}

	public static T Load<T>(string identifier)
	{
		string tag;
		var file = Read(identifier, out tag);
		if (file == null || !file.ContainsKey(tag)) throw new IOException("ES2: no data for " + identifier);
		return file[tag].Deserialize<T>();
	}

	public static T[] LoadArray<T>(string identifier) { return Load<T[]>(identifier); }

	public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string identifier) { return Load<Dictionary<TKey, TValue>>(identifier); }

	public static void Save<T>(T param, string identifier) { Write(identifier, JsonSerializer.SerializeToNode(param)); }

	public static void Save<T>(T[] param, string identifier) { Write(identifier, JsonSerializer.SerializeToNode(param)); }

	public static void Save<TKey, TValue>(Dictionary<TKey, TValue> param, string identifier) { Write(identifier, JsonSerializer.SerializeToNode(param)); }

	public static void Delete(string identifier)
	{
		string tag;
		var file = Read(identifier, out tag);
		if (file == null) return;
		if (tag.Length == 0) { File.Delete(PathOf(identifier)); cache.Remove(PathOf(identifier)); }
		else if (file.Remove(tag)) Store(PathOf(identifier), file);
	}

	static string PathOf(string identifier)
	{
		int q = identifier.IndexOf('?');
		return Path.Combine(Application.persistentDataPath, q < 0 ? identifier : identifier.Substring(0, q));
	}

	static JsonObject Read(string identifier, out string tag)
	{
		int q = identifier.IndexOf("?tag=", StringComparison.Ordinal);
		tag = q < 0 ? "" : identifier.Substring(q + 5);
		var path = PathOf(identifier);
		if (!File.Exists(path)) return null;
		var info = new FileInfo(path);
		(DateTime, long, JsonObject) c;
		if (cache.TryGetValue(path, out c) && c.Item1 == info.LastWriteTimeUtc && c.Item2 == info.Length) return c.Item3;
		var file = JsonNode.Parse(File.ReadAllText(path)).AsObject();
		cache[path] = (info.LastWriteTimeUtc, info.Length, file);
		return file;
	}

	static void Write(string identifier, JsonNode value)
	{
		string tag;
		var file = Read(identifier, out tag) ?? new JsonObject();
		if (tag.Length == 0) file = new JsonObject();
		file[tag] = value;
		Store(PathOf(identifier), file);
	}

	static void Store(string path, JsonObject file)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, file.ToJsonString());
		var info = new FileInfo(path);
		cache[path] = (info.LastWriteTimeUtc, info.Length, file);
	}
}

public class ES2ReferencePropertiesAttribute : Attribute
{
	public readonly string[] names;
	public readonly bool[] flags;

	public ES2ReferencePropertiesAttribute(string[] names, bool[] flags) { this.names = names; this.flags = flags; }
}
