/*
 * Provides Coroutine<T>, which runs a Unity iterator while capturing the first value of type T it
 * yields or any exception it raises. Also provides Data, an abstract JSON value with indexers,
 * typed conversions and reflection-based mapping into objects, lists and dictionaries. Convert
 * handles primitive, enum and dictionary types itself and passes other types to As, which recurses
 * through Convert for each list item or matching property. Data's equality operators make a Data
 * without a value equal to null, and callers rely on this when testing fields against null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/** コルーチンの戻り値を得る */
public class Coroutine<T>
{
    /// <summary>
    /// Set when the wrapped iterator throws, yields an Exception or is cancelled; Value rethrows
    /// it.
    /// </summary>
    public System.Exception Exception { get; internal set; }
    public Coroutine Wait { get; internal set; }
    /// <summary>
    /// Read it only after Wait has completed; before that, or if the iterator ended without
    /// yielding a T, it returns default(T).
    /// </summary>
    public T Value
    {
        get
        {
            if (this.Exception != null)
            {
                throw this.Exception;
            }

            return returnVal;
        }
    }

    private bool isCancelled = false;
    private T returnVal;

    /// <summary>
    /// Takes effect at the next step of InternalRoutine, which then stores a
    /// CoroutineCancelledException instead of advancing the iterator.
    /// </summary>
    public void Cancel()
    {
        this.isCancelled = true;
    }

    /// <summary>
    /// Steps the wrapped iterator by hand so that each yielded value can be inspected before Unity
    /// sees it.
    /// </summary>
    public IEnumerator InternalRoutine(IEnumerator coroutine)
    {
        while (true)
        {
            if (isCancelled)
            {
                this.Exception = new CoroutineCancelledException();
                yield break;
            }
            // Exceptions from MoveNext are stored, not propagated, so Unity's coroutine ends
            // quietly and the error surfaces through Value.
            try
            {
                if (!coroutine.MoveNext())
                {
                    break;
                }
            }
            catch (System.Exception ex)
            {
                this.Exception = ex;
                break;
            }
            object yielded = coroutine.Current;
            // The first T ends the whole wrapper, so nothing the inner iterator would do
            // afterwards runs; for example, yielding a DOWNLOAD_ERROR stops the atlas download
            // loop.
            if (yielded != null && yielded is T)
            {
                returnVal = (T)yielded;
                yield break;
            }
            else if (yielded != null && yielded is System.Exception)
            {
                this.Exception = (System.Exception)yielded;
                yield break;
            }
            else
            {
                // Other values, such as WWW, AsyncOperation or null, go back to Unity, so waits
                // inside the iterator still work.
                yield return coroutine.Current;
            }
        }
    }
}

public class CoroutineCancelledException : Exception
{
    public CoroutineCancelledException()
        : base("Coroutine was cancelled")
    {

    }
}

/// <summary>
/// JSON値
/// </summary>
public abstract class Data : IEnumerable,IEnumerable<Data>
{
    public const string Null = "\0";

    public abstract Data this[string key] { get; }
    public abstract Data this[int index] { get; }
    public abstract int Count { get; }
    public abstract List<string> Keys { get; }

    /// <summary>
    /// Intに変換する
    /// </summary>
    public abstract int ToInt();

    /// <summary>
    /// Longに変換する
    /// </summary>
    public abstract long ToLong();

    /// <summary>
    /// Doubleに変換する
    /// </summary>
    public abstract double ToDouble();
    /// <summary>
    /// Boolに変換する
    /// </summary>
    public abstract bool ToBool();
    /// <summary>
    /// DateTimeに変換する
    /// </summary>
    public abstract DateTime ToDateTime();

	/// <summary>
	/// Arrayかどうか
	/// </summary>

	public abstract bool IsArray();
	
	
	/// <summary>
	/// Objectかどうか
	/// </summary>
	public abstract bool IsObject();

    /// <summary>
    /// ObjectをDictionaryとして扱えるオブジェクトで返す
    /// </summary>
    public abstract Dictionary<string, object> ToObject();

    /// <summary>
    /// ArrayをObject[,]形式で返す
    /// </summary>
    public abstract object[,] To2DArray();

    /// <summary>
    /// 値を持っているか
    /// </summary>
    public abstract bool HasValue { get; }

    /// <summary>
    /// Equals defers to object's implementation; the == operator below adds the cases where a
    /// value-less Data counts as null.
    /// </summary>
    public override bool Equals(object obj) { return base.Equals(obj); }
    public override int GetHashCode() { return base.GetHashCode(); }

    /// <summary>
    /// Base instant for converting numeric Unix seconds in ToDateTime.
    /// </summary>
    public static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public T As<T>()
    {
        return (T)As(typeof(T));
    }

    protected object As(Type type)
    {
        // This comparison uses the overloaded ==, so a Data without a value converts to null
        // instead of a new instance.
        if (this == null)
        {
            return null;
        }
        else
        {
            // The target type needs a public parameterless constructor, because the instance is
            // created before the list or object check.
            object instance = Activator.CreateInstance(type);
            // IsAssignableFrom on the generic definition matches List<> itself, so List<T> targets
            // take this branch.
            if (type.IsGenericType && typeof(List<>).IsAssignableFrom(type.GetGenericTypeDefinition()))
            {
                // リスト
				
				if (!IsArray())
				{
                    throw new InvalidOperationException(string.Format("\"{0}\"を{1}に変換しようとしていますが、配列でないため変換できません", ToString(), type.ToString()));
				}

                var itemType = type.GetGenericArguments()[0];
                var uninitializedList = (System.Collections.IList)instance;
                foreach (var value in this)
                {
                    // Each element goes through Convert, so nested lists and objects recurse.
                    uninitializedList.Add(value.Convert(itemType));
                }
                return instance;
            }
            else
            {
                // A value-less Data passes this check and maps whatever Keys it reports.
                if (this.HasValue && (!IsObject()))
                {
                    throw new InvalidOperationException(string.Format("\"{0}\"を{1}に変換しようとしていますが、オブジェクトでないため変換できません", ToString(), type.ToString()));
                }
                
                // クラス型
                var propertyInfo = PropertyCache.GetProperties(type);
                // Keys without a writable matching property are skipped, so extra JSON fields are
                // ignored and unmatched properties keep their constructor values.
                foreach (var key in Keys)
                {
                    System.Reflection.PropertyInfo p = null;
                    // キーにアンスコありの場合を考慮
                    if (propertyInfo.ContainsKey(key))
                        p = propertyInfo[key];

                    // キーにアンスコなしの場合を考慮（JSON側ユーザが勝手に変えた場合もアンスコなしで考慮）
                    if (p == null)
                    {
                        // When the exact key is not a property name, the key's Camelize(true) form
                        // is tried next.
                        string luped = key.Camelize(true);

                        if (propertyInfo.ContainsKey(luped))
                            p = propertyInfo[luped];
                    }

                    if (p == null || (!p.CanWrite))
                    {
                        continue;
                    }
                    var d = this[key];
                    // An entry equal to null, including a value-less one, leaves the property at
                    // its constructor value.
                    if (d == null)
                    {
                        continue;
                    }
                    Type propertyType = p.PropertyType;
                    // Nullable properties are filled through their underlying type; for example,
                    // an int? property receives ToInt()'s result boxed as int, which SetValue
                    // accepts.
                    if (propertyType.IsGenericType && propertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    {
                        propertyType = propertyType.GetGenericArguments()[0];
                    }
                    p.SetValue(instance, d.Convert(propertyType), null);
                }
                return instance;
            }
        }
    }

    /// <summary>
    /// The tests run in order, so string is checked before any numeric type; enums are built from
    /// ToInt(), so 2 gives the member whose value is 2.
    /// </summary>
    public object Convert(Type type)
    {
        if (type == typeof(string))
        {
            return ToString();
        }
        else if (type == typeof(bool))
        {
            return ToBool();
        }
        else if (type == typeof(DateTime))
        {
            return ToDateTime();
        }
        else if (type == typeof(int))
        {
            return ToInt();
        }
        else if (type == typeof(long))
        {
            return ToLong();
        }
        else if (type == typeof(double))
        {
            return ToDouble();
        }
        else if (type == typeof(float))
        {
            return (float)ToDouble();
        }
        else if (type == typeof(Int64))
        {
            return ToDouble();
        }
        else if (type == typeof(Int16))
        {
            return (Int16)ToDouble();
        }
        else if (type == typeof(UInt32))
        {
            return (UInt32)ToDouble();
        }
        else if (type.IsEnum)
        {
            return Enum.ToObject(type, ToInt());
        }
        else if (type.IsGenericType && typeof(Dictionary<,>).IsAssignableFrom(type.GetGenericTypeDefinition()))
        {
            // Dictionary<string, object> comes straight from ToObject. Other dictionary types
            // convert each key with System.Convert.ChangeType and each value recursively; for
            // example, key "5" becomes 5 for Dictionary<int, string>.
            if (type == typeof(Dictionary<string, object>))
            {
                return ToObject();
            }
            var typedDict = (IDictionary)Activator.CreateInstance(type);
            var keyType = type.GetGenericArguments()[0];
            var valueType = type.GetGenericArguments()[1];
            foreach (var key in Keys)
            {
                typedDict.Add(System.Convert.ChangeType(key, keyType), this[key].Convert(valueType));
            }
            return typedDict;
        }
        else
        {
            return As(type);
        }
    }

    /// <summary>
    /// Strings go to DateTime.Parse, and numbers count seconds from UNIX_EPOCH, shifted to local
    /// time; for example, 86400 is 1970-01-02 00:00 UTC. Anything else gives default(DateTime).
    /// </summary>
    public static DateTime ToDateTime(object obj)
    {
        if (obj is string)
        {
            return DateTime.Parse(obj as string);
        }
        else if (Extentions.IsNumeric(obj))
        {
            // unix time
            return UNIX_EPOCH.AddSeconds(System.Convert.ToDouble(obj)).ToLocalTime();
        }
        else
        {
            // parse error
            return default(DateTime);
        }
    }

	public abstract System.Collections.Generic.IEnumerator<Data> GetEnumerator();

    public static bool operator != (Data lhs, Data rhs)
    {
        return !(lhs == rhs);
    }

    /// <summary>
    /// Two nulls, a null and a value-less Data, or two value-less Data all compare equal. A null
    /// against a Data with a value is unequal, and two Data with values fall back to Equals.
    /// </summary>
    public static bool operator ==(Data lhs, Data rhs)
    {
        if (ReferenceEquals(lhs, null) && ReferenceEquals(rhs,null))
        {
            return true;
        }
        if (ReferenceEquals(lhs, null) && !ReferenceEquals(rhs, null) && !rhs.HasValue)
        {
            return true;
        }
        if (ReferenceEquals(rhs, null) && !ReferenceEquals(lhs, null) && !lhs.HasValue)
        {
            return true;
        }
        if (!ReferenceEquals(lhs, null) && !lhs.HasValue && !ReferenceEquals(rhs, null) && !rhs.HasValue)
        {
            return true;
        }
        if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null))
        {
            return false;
        }
        return lhs.Equals(rhs);
    }
}
