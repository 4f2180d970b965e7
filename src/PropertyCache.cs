/*
 * Caches PropertyInfo lookups per Type in a process-wide singleton, so each type is reflected over
 * once. The static helpers forward to that instance, and ClearCache forces the next lookup to
 * reflect again.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
/// <summary>
/// プロパティアクセスをリフレクションで行だけ行いたくなかった
/// </summary>
public class PropertyCache
{
    /// <summary>
    /// Covers public and non-public instance properties. Static properties are not returned.
    /// </summary>
    private const BindingFlags FieldBindingFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.GetField | BindingFlags.SetField;

	private static PropertyCache instance = new PropertyCache();
    Dictionary<Type, Dictionary<string, PropertyInfo>> cache = new Dictionary<Type, Dictionary<string, PropertyInfo>>();

	public static PropertyCache Instance { get { return instance; } }
    public static PropertyInfo GetProperty(Type type, string propName) { return instance.Get(type, propName); }
    public static Dictionary<string, PropertyInfo> GetProperties(Type type) { return instance.Gets(type); }

    public Dictionary<string, PropertyInfo> Gets(Type type)
    {
        if (cache.ContainsKey(type)) { return cache[type]; }

        // The map is keyed by exact property Name, so later lookups are case-sensitive.
        var properties = type.GetProperties(FieldBindingFlags).ToDictionary(a => a.Name);
        cache[type] = properties;
        return properties;
    }

    public PropertyInfo Get(Type type, string propName)
    {
        var properties = GetProperties(type);

        // A name the type does not have gives null rather than throwing.
        if (properties.ContainsKey(propName)) { return properties[propName]; }
        return null;
    }

    public void ClearCache()
    {
        // Cached maps that callers already hold stay usable. Later calls rebuild fresh maps.
        cache.Clear();
    }
  
}
