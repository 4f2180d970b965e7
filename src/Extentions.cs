/*
 * Extension methods for strings, numbers, sequences, dictionaries, arrays and dates used across
 * the game. Most methods stand alone, but some share code. Camelize keeps a static cache. The
 * public SortBy and SortByDesc both forward to a private SortBy core with an ascending flag.
 * Scramble and DeScramble replay the same swap list from GetScrambleExchanges. ExceptBy,
 * IntersectBy and DistinctBy all compare items through SelectorComparer. Methods written with
 * yield run lazily, so their argument checks and randomness happen only when the result is
 * enumerated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ANMiniJSON;
using UnityEngine;
using UniLinq;
using System.Text.RegularExpressions;
using System.Text;

public static class Extentions
{
	/// <summary>
	/// The pattern matches the start of the string or an underscore, together with the next
	/// character. The replacement returns that character uppercased and drops the underscore, so
	/// "user_name" becomes "UserName".
	/// </summary>
	private static Regex camelizer = new Regex("(^|_)(.)");
	/// <summary>
	/// Shared by all Camelize calls. It is filled only by calls that pass cache as true.
	/// </summary>
	private static Dictionary<string,string> camelCache = new Dictionary<string,string>();
	public static string Camelize(this string me, bool cache = false)
	{
		// Cached results are returned even when cache is false, so a string cached once is never
		// recomputed.
		if(camelCache.ContainsKey(me)){
			return camelCache[me];
		}
		var ret = camelizer.Replace(me, m => m.Groups[2].Value.ToUpper());
		if(cache){
			camelCache[me] = ret;
		}
		return ret;
	}
	
	public static List<T> SortBy<T,Result>(this List<T> me , Func<T,Result> func) where Result : IComparable
	{
		return me.SortBy(func, true);
	}
	
	public static List<T> SortByDesc<T,Result>(this List<T> me , Func<T,Result> func) where Result : IComparable
	{
		return me.SortBy(func, false);
	}
	
	private static List<T> SortBy<T,Result>(this List<T> me , Func<T,Result> func, bool asc) where Result : IComparable
	{
		// Sorts a copy, so the caller's list keeps its order. List.Sort is not stable, so items
		// with equal keys may change their relative order.
		var list = new List<T>(me);
		list.Sort((s1,s2)=>{
			IComparable v1 = func(s1);
			IComparable v2 = func(s2);
			// Null keys sort last in both directions, because this branch does not depend on asc.
			// Value-type keys are boxed and are never null.
			if (v1 == null && v2 == null) {
				return 0;
			}else if (v1 == null) {
				return 1;
			}else if (v2 == null) {
				return -1;
			} else {
				return asc ? v1.CompareTo(v2) : v2.CompareTo(v1);
			}
		});
		return list;
	}
	
	public static IEnumerable<T> SortBy<T,Result>(this IEnumerable<T> me , Func<T,Result> func) where Result : IComparable
	{
		return me.SortBy(func, true);
	}
	
	public static IEnumerable<T> SortByDesc<T,Result>(this IEnumerable<T> me , Func<T,Result> func) where Result : IComparable
	{
		return me.SortBy(func, false);
	}
	
	private static IEnumerable<T> SortBy<T,Result>(this IEnumerable<T> me , Func<T,Result> func, bool asc) where Result : IComparable
	{
		// Materializes the whole source before sorting, so this is eager despite returning
		// IEnumerable. An argument statically typed as List<T> binds to the List overloads above
		// instead.
		var list = new List<T>(me);
		list.Sort((s1,s2)=>{
			IComparable v1 = func(s1);
			IComparable v2 = func(s2);
			if (v1 == null && v2 == null) {
				return 0;
			}else if (v1 == null) {
				return 1;
			}else if (v2 == null) {
				return -1;
			} else {
				return asc ? v1.CompareTo(v2) : v2.CompareTo(v1);
			}
		});
		return list;
	}
	
	/// <summary>
	/// Weighteds the sample
	/// </summary>
	/// <returns>The sample.</returns>
	/// <param name="me">ListT</param>
	public static T WeightedSample<T>(this IEnumerable<T> me) where T : IWeight
	{
		// The source is enumerated more than once, so it must yield the same items each time.
		int sum = 0;
		int cnt = 0;
		foreach(var v in me){
			if(v.Weight.HasValue){
				// Items with a null weight add nothing here and are skipped below, so they can
				// never be picked.
				sum += v.Weight.Value;
			}
		}
		// weight all zero.
		if(sum == 0){
			return me.FirstOrDefault();	
		}
		// The int overload of Random.Range excludes its upper bound, so num is in 0..sum-1.
		int num = UnityEngine.Random.Range(0,sum);
		
		foreach(var v in me){
			if(!v.Weight.HasValue){
				continue;	
			}
			// Each item owns a run of num values as long as its weight. With weights 2, 3, 5 the
			// sum is 10: num 0-1 picks the first, 2-4 the second and 5-9 the third. For example,
			// num 4 gives cnt 2, then 5, which is greater than 4, so the second item is returned.
			cnt += v.Weight.Value;
			if(cnt > num){
				return v;
			}
		}
		return me.LastOrDefault();
	}
	
	/// <summary>
	/// Randoms the stream.
	/// http://stackoverflow.com/questions/4548649/using-linq-to-get-a-random-sampling-from-a-list?lq=1
	/// </summary>
	/// <returns>The stream.</returns>
	/// <param name="source">Source.</param>
    public static IEnumerable<T> RandomStream<T>( this IEnumerable<T> source )
    {
        // Counts the source once, then yields random elements with replacement without ever
        // ending. Callers must bound it, for example with Take. On a sequence that is not a list,
        // each ElementAt call walks from the start.
        var count = source.Count();
        while (true)
        {
            yield return source.ElementAt(UnityEngine.Random.Range(0, count));
        }
    }
	
	/// <summary>
	/// Shuffle the specified me.
	/// http://goo.gl/dSXGOr
	/// </summary>
	/// <param name="me">Me.</param>
	public static IEnumerable<T> Shuffle<T>(this List<T> me)
	{
		var list = new List<T>(me);
		var rand = new System.Random();
		// Fisher–Yates on a copy. Each index from last down to 1 swaps with a random index in
		// 0..i, and the original list is left unchanged.
		for (var i = me.Count - 1 ; i > 0 ; i --)
		{
			var n = rand.Next (i + 1); 
			var temp = list[n];
			list[n] = list[i];
			list[i] = temp;
			
		}
		return list;
	}
    
	/// <summary>
	/// To comma string.
	/// </summary>
	/// <returns>The comma string.</returns>
	/// <param name="me">Me.</param>
	public static string ToCommaString(this string me) 
    {
        var str = new StringBuilder();
        var count = 0;
        // Walks the characters from the right and puts a comma before every third one. For
        // "1234567", commas go in ahead of '4' (count 3) and '1' (count 6), giving "1,234,567".
        foreach (var chr in me.ToArray().Reverse()) 
        {
            // A leading minus sign gets no comma before it, so "-123" stays "-123".
            if ((count % 3 == 0) && (count != 0) && (chr != '-')) 
            {
                str.Insert(0, ',');
            }
            str.Insert(0, chr);
            count++;
        }
        return str.ToString();
    }
	
	public static string ToCommaString(this int num)
	{
		return num.ToString().ToCommaString();
	}
	
	public static string ToCommaString(this long num)
	{
		return num.ToString().ToCommaString();
	}
	
	/// <summary>
	/// Determines whether this instance is numeric the specified obj.
	/// http://goo.gl/WdOIgF
	/// </summary>
	/// <returns><c>true</c> if this instance is numeric the specified obj; otherwise, <c>false</c>.</returns>
	/// <param name="obj">Object.</param>
	public static bool IsNumeric(this object obj)
	{
		// GetType needs a non-null obj. Char, Boolean and any other non-numeric type code fall
		// through to false.
		var typCode = Type.GetTypeCode(obj.GetType());
		switch (typCode)
		{
			case TypeCode.Byte:
			case TypeCode.Decimal:
			case TypeCode.Double:
			case TypeCode.Int16:
			case TypeCode.Int32:
			case TypeCode.Int64:
			case TypeCode.SByte:
			case TypeCode.Single:
			case TypeCode.UInt16:
			case TypeCode.UInt32:
			case TypeCode.UInt64:
				return true;
			default:
				return false;
		}
	}
	
	public static int PercentOf(this int num, int total)
	{
		if(total <= 0){
			return 0;	
		}
		// Float math is truncated toward zero. For example, 1 of 3 gives 33.33, which returns 33.
		// A total of zero or less returns 0 instead of dividing.
		return (int)(num * 100f / total);
	}
	
	public static int WithPercentage(this int num, int rate)
	{
		if(rate <= 0){
			return 0;	
		}
		// Returns rate percent of num, truncated. For example, rate 15 of 200 gives 30. A rate of
		// zero or less returns 0.
		return (int)(rate / 100f * num);
	}
	
	public static string Inspect(this object obj)
	{
		// Collections that are neither lists nor dictionaries are copied into an ArrayList, so
		// Json.Serialize receives them as an IList.
		if((obj is ICollection) && (!(obj is IList)) && (!(obj is IDictionary))){
			obj = new ArrayList((obj as ICollection));	
		}
		return Json.Serialize(obj);	
	}

	// ダウンロードに失敗した画像は 8x8 の「?」画像になる
	public static bool isBogus(this Texture2D tex)
	{
		// A null texture also counts as bogus, and so does any genuine 8x8 texture.
		return tex == null || (tex.width == 8 && tex.height == 8);
	}

	public static string F(this string format, params object[] args) { return string.Format(format, args); }
	public static DateTime ToDateTime(this object obj) { return Data.ToDateTime(obj); }

	#region Fibonacci Scramble , DeScramble

	/// <param name="array">Array.</param>
	/// <param name="key">Key.</param>
	public static void Scramble<T>(this T[] array, int key)
	{
		// Returning early avoids new int[size - 1] with size 0 in GetScrambleExchanges.
		if (array.Length == 0) return;
		var size = array.Length;
		var exchanges = GetScrambleExchanges(size, key);
		// Applies the stored swaps in place, from the last index down. Index i uses the entry that
		// was drawn for that same i.
		for (var i = size - 1 ; i > 0 ; --i)
		{
			var offset = exchanges[(size - 1) - i];
			var tmp = array[i];
			array[i] = array[offset];
			array[offset] = tmp;
		}
	}
	
	/// <param name="array">Array.</param>
	/// <param name="key">Key.</param>
	public static void DeScramble<T>(this T[] array, int key)
	{
		if (array.Length == 0) return;
		var size = array.Length;
		var exchanges = GetScrambleExchanges(size, key);
		// Replays the same swaps in reverse order. Each swap undoes itself, so this restores the
		// original array when size and key match Scramble's. For size 3, Scramble swaps (2,o0)
		// then (1,o1), and this swaps (1,o1) then (2,o0).
		for (var i = 1 ; i < size ; ++i)
		{
			var offset = exchanges[size - i - 1];
			var tmp = array[i];
			array[i] = array[offset];
			array[offset] = tmp;
		}
	}

	private static int[] GetScrambleExchanges(int size, int key)
	{
		int[] offsets = new int[size - 1];
		// Seeding with key makes the swap list repeat for the same key and size. This
		// repeatability is what lets DeScramble invert Scramble.
		var random = new System.Random(key);
		for (var i = size - 1 ; i > 0 ; --i)
		{
			var offset = random.Next(i+1);
			// Entry k holds the swap target for index size-1-k, drawn from 0..that index.
			offsets[size - 1 - i] = offset;
		}
		return offsets;
	}
	
	#endregion
	
	/// <summary>
	/// To the dictionary.
	/// </summary>
	/// <returns>The dictionary.</returns>
	/// <param name="source">Source.</param>
	public static Dictionary<string,string> ToDictionary(this Hashtable source)
	{
		var dictionary = new Dictionary<string,string>();
		
		// A null table yields an empty dictionary rather than throwing.
		if (source == null)
			return dictionary;
		
		foreach (var key in source.Keys){
			var val = source[key];
			if (val == null){
				continue;
			}
			
			// Entries with null values are dropped. Keys with the same ToString text overwrite
			// each other, and the Hashtable's enumeration order decides which one survives.
			dictionary[key.ToString()] = val.ToString();
		}
		return dictionary;
	}
	
	/// <summary>
	/// Gets the value or default.
	/// http://stackoverflow.com/questions/4757123/using-trygetvalue-with-dictionaryint-string-using-c-sharp
	/// </summary>
	/// <returns>The value or default.</returns>
	/// <param name="source">Source.</param>
	/// <param name="key">Key.</param>
	/// <param name="default">Default.</param>
	/// <typeparam name="TKey">The 1st type parameter.</typeparam>
	/// <typeparam name="TValue">The 2nd type parameter.</typeparam>
	public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key, TValue @default = default(TValue))
	{
		TValue value = @default;
		// TryGetValue resets value to default(TValue) on a miss, which is why @default is returned
		// explicitly below.
		if(source.TryGetValue(key, out value))
		{
			return value;
		}
		return @default;
	}
	
	/// <summary>
	/// Finds the and action.
	/// </summary>
	/// <param name="source">Source.</param>
	/// <param name="key">Key.</param>
	/// <param name="action">Action.</param>
	/// <typeparam name="TKey">The 1st type parameter.</typeparam>
	/// <typeparam name="TValue">The 2nd type parameter.</typeparam>
	public static void FindAndAction<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key, Action<TKey,TValue> action)
	{
		// Looks the key up twice. The action runs only when the key is present.
		if(source.ContainsKey(key))
		{
			action(key, source[key]);
		}
	}
    
    public static T GetValueOrDefault<T>(this Hashtable sources, string key, T defaultValue = default(T))
    {
        if(sources == null) return defaultValue;
        if (sources.ContainsKey (key)) {
            // The stored object is cast directly. A boxed value of a different type, such as an
            // int read as long, throws InvalidCastException.
            return (T)sources [key];
        }
        return defaultValue;
    }
	
	/// <summary>
	/// Times the specified times.
	/// </summary>
	/// <returns>The specified times.</returns>
	/// <param name="times">Times.</param>
	public static IEnumerable<int> Times(this int times)
	{
		// Yields 1..times, so 3.Times() gives 1, 2, 3. Zero or a negative count yields nothing.
		for(int i = 0; i < times; i++)
		{
			yield return (i+1);
		}
	}
	
	
	/// <summary>
	/// The each with block. same each do |ite|.
	/// </summary>
	/// <param name="source">Source.</param>
	/// <param name="action">Action.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
	{
		// On a variable typed as List<T>, the instance method List.ForEach is chosen over this
		// extension.
		foreach(var item in source)
		{
			action(item);	
		}
	}
	
	#region Pagenation
	
	/// <summary>
	/// Paging the specified page and size.
	/// </summary>
	/// <returns>The specified page.</returns>
	/// <param name="page">Page.</param>
	/// <param name="size">Size.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static IEnumerable<T> Pagenation<T>(this IEnumerable<T> source, int page, int size)
	{
		// Pages are 1-based, and a page of zero or less is treated as page 1. Page 3 with size 10
		// skips 20 items and takes 10.
		var start = (page > 0) ? page : 1;
		return source.Skip((start-1) * size).Take(size);
	}
	
	#endregion
	
	/// <summary>
	/// Bufferes the slice.
	/// </summary>
	/// <returns>The slice.</returns>
	/// <param name="source">Source.</param>
	/// <param name="size">Size.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static IEnumerable<T[]> BufferSlice<T>(this IEnumerable<T> source, int size)
	{
        // Each block re-enumerates the source from the start through Skip, so the source must give
        // the same items each time. With 7 items and size 3 the blocks are 3, 3 and 1 items long.
        // A size of zero or less yields no blocks.
        var block = source.Take(size).ToArray();
        var index = 0;

        while (block.Length > 0) {
            yield return block;
            block = source.Skip(++index * size).Take(size).ToArray();
        }
    }
	
	#region Compact
	
	/// <returns>The each.</returns>
	/// <param name="source">Source.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
    public static IEnumerable<T> Compact<T>(this IEnumerable<T> source) where T : class
    {
        foreach (var item in source)
        {
            if (item != null)
            {
                yield return item;
            }
        }
    }
    
    public static IEnumerable<T> CompactBy<T, TElement>(this IEnumerable<T> source, Func<T, TElement> selector)
    {
        // Because this is an iterator, the null check runs only when enumeration starts, not when
        // CompactBy is called.
        if (selector == null)
            throw new ArgumentNullException();
        foreach (var item in source)
        {
            // Drops items that are null or whose selected value is null. For value-type items, the
            // first test is always true.
            if (item != null && selector(item) != null)
            {
                yield return item;
            }
        }
    }
    
    #endregion
    #region Union , Intersect , Except
    
    /// <summary>
    /// Exceptbies the each.
    /// </summary>
    /// <returns>The each by.</returns>
    /// <param name="first">First.</param>
    /// <param name="second">Second.</param>
    /// <param name="selector">Selector.</param>
    public static IEnumerable<T> ExceptBy<T, TSeed>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, TSeed> selector)
    {
        // Two items are equal when their selected keys are equal, so the result holds first's
        // items whose keys do not appear in second.
        return first.Except(second, new SelectorComparer<T, TSeed>(selector));
    }

    /// <summary>
    /// Intersectbies the each.
    /// </summary>
    /// <returns>The each by.</returns>
    /// <param name="first">First.</param>
    /// <param name="second">Second.</param>
    /// <param name="selector">Selector.</param>
    public static IEnumerable<T> IntersectBy<T, TSeed>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, TSeed> selector)
    {
        return first.Intersect(second, new SelectorComparer<T, TSeed>(selector));
    }

    /// <summary>
    /// Distincts the each.
    /// </summary>
    /// <returns>The each.</returns>
    /// <param name="source">Source.</param>
    /// <param name="selector">Selector.</param>
    public static IEnumerable<T> DistinctBy<T, TSeed>(this IEnumerable<T> source, Func<T, TSeed> selector)
    {
        return source.Distinct(new SelectorComparer<T, TSeed>(selector));
    }	
    
    #endregion
	
	#region FirstOrDefaultSafe
	
	public static T FirstOrDefaultSafe<T>(this IEnumerable<T> source)
	{
		// Enumerates the source twice, once for Any and once for First.
		if(source.Any())
		{
			return source.First();
		}
		else
		{
			return default(T);
		}
	}
	
	public static T FirstOrDefaultSafe<T>(this IEnumerable<T> source, Func<T, bool> predicate)
	{
		// Runs the predicate on every item and keeps all matches before taking the first.
		var list = source.Where(predicate).ToArray();
		if(list.Length > 0)
		{
			return list.First();
		}
		else
		{
			return default(T);
		}
	}	
	
	#endregion
	
	#region Sum
	
	public static int SumSafe<T>(this IEnumerable<T> source, Func<T, int> selector)
	{
		int sum = 0;
		foreach (T item in source)
		{
			// Checked arithmetic throws OverflowException instead of wrapping.
			sum = checked(sum + selector(item));
		}
		return sum;
	}
	
	public static int? SumSafe<T>(this IEnumerable<T> source, Func<T, int?> selector)
	{
		// Null selections are skipped. The result is never null: an empty or all-null source gives
		// 0.
		int sum = 0;
		foreach (T item in source)
		{
			int? num = selector(item);
			if (num.HasValue)
			{
				sum = checked(sum + num.Value);
			}
		}
		return new int?(sum);
	}

	public static float SumSafe<T>(this IEnumerable<T> source, Func<T, float> selector)
	{
		var sum = 0.0f;
        foreach (T local in source)
        {
            // Float and double sums are not checked. Overflow becomes infinity rather than an
            // exception.
            sum += selector(local);
        }
        return sum;
    }

    public static float? SumSafe<T>(this IEnumerable<T> source, Func<T, float?> selector)
    {
        var sum = 0.0f;
        foreach (var local in source)
        {
            var num = selector(local);
			if(num.HasValue)
			{
            	sum += (float)num;
			}
        }
        return new float?(sum);
    }
	
	public static long SumSafe<T>(this IEnumerable<T> source, Func<T, long> selector)
	{
		long num = 0L;
		foreach (T local in source)
		{
			num = checked(num + selector(local));
		}
		return num;
	}
	
	public static long? SumSafe<T>(this IEnumerable<T> source, Func<T, long?> selector)
	{
		long num = 0L;
		foreach (T local in source)
		{
			long? nullable = selector(local);
			if (nullable.HasValue)
			{
				num = checked(num + nullable.GetValueOrDefault());
			}
		}
		return new long?(num);
	}

	public static double SumSafe<T>(this IEnumerable<T> source, Func<T, double> selector)
	{
		var sum = 0.0;
        foreach (T local in source)
        {
            sum += selector(local);
        }
        return sum;
    }

    public static double? SumSafe<T>(this IEnumerable<T> source, Func<T, double?> selector)
    {
        var sum = 0.0;
        foreach (var local in source)
        {
            var num = selector(local);
			if(num.HasValue){
            	sum += (double)num;
			}
        }
        return new double?(sum);
    }

    #endregion
	#region Average
	
    public static int AverateSafe<T>(this IEnumerable<T> source, Func<T, int> selector)
    {
        int sum = 0;
		int count = 0;
		foreach (T local in source)
		{
			sum = checked(sum + selector(local));
			count++;
		}
		// Integer division truncates, so values 1 and 2 average to 1. An empty source gives 0.
		return (count != 0) ? (sum / count) : 0;
    }

    public static int? AverateSafe<T>(this IEnumerable<T> source, Func<T, int?> selector)
    {
        int sum = 0;
		int count = 0;
        foreach (var local in source)
        {
            var num = selector(local);
			// Null values are left out of both the sum and the count. If every value is null, the
			// result is 0, not null.
			if(!num.HasValue) continue;
			sum = checked(sum + num.Value);
			count++;
        }
        return new int?((count != 0) ? (sum / count) : 0);
    }
	
    public static long AverateSafe<T>(this IEnumerable<T> source, Func<T, long> selector)
    {
        long num = 0L;
        int num2 = 0;
        foreach (T local in source)
        {
            num = checked(num + selector(local));
            num2++;
        }
        return (num2 != 0) ? (num / num2) : 0L;
    }

    public static long? AverateSafe<T>(this IEnumerable<T> source, Func<T, long?> selector)
    {
        long num = 0L;
        int num2 = 0;
        foreach (T local in source)
        {
            long? nullable = selector(local);
			if(!nullable.HasValue) continue;
			num = checked(num + nullable.GetValueOrDefault());
			num2++;
        }
        return new long?((num2 != 0) ? (num / num2) : 0L);
    }
	
    public static float AverateSafe<T>(this IEnumerable<T> source, Func<T, float> selector)
    {
        float num = 0;
        int count = 0;
        foreach (T local in source)
        {
            num += selector(local);
            count++;
        }
        return (count != 0) ? (num / count) : 0;
    }

    public static float? AverateSafe<T>(this IEnumerable<T> source, Func<T, float?> selector)
    {
        float num = 0;
        int count = 0;
        foreach (T local in source)
        {
             float? item = selector(local);
			if(!item.HasValue) continue;
            num += (float)item;
            count++;
        }
        return new float?((count != 0) ? (num / count) : 0);
    }

    public static double AverateSafe<T>(this IEnumerable<T> source, Func<T, double> selector)
    {
        double sum = 0.0;
        int count = 0;
        foreach (T local in source)
        {
            sum += selector(local);
            count++;
        }
        return (count != 0) ? (sum / count) : 0;
    }

    public static double? AverateSafe<T>(this IEnumerable<T> source, Func<T, double?> selector)
    {
        double sum = 0.0;
        int count = 0;
        foreach (T local in source)
        {
            double? item = selector(local);
			if(!item.HasValue) continue;
            sum += (double)item;
            count++;
        }
        return new double?((count != 0) ? (sum / count) : 0);
    }
	
	#endregion
	#region Max Min
	
	public static TValue MaxSafe<T, TValue>(this IEnumerable<T> source, Func<T, TValue> selector) where TValue: struct, IComparable, IFormattable, IConvertible, IComparable<TValue>, IEquatable<TValue>
	{
		// An empty source is passed straight to Max, and this method adds no handling for it.
		return source.Select(selector).Max();
	}
	
	public static TValue MinSafe<T, TValue>(this IEnumerable<T> source, Func<T, TValue> selector) where TValue: struct, IComparable, IFormattable, IConvertible, IComparable<TValue>, IEquatable<TValue>
	{
		return source.Select(selector).Min();
	}
	
	#endregion
	
	#region SimpleCopy
	
	public static List<T> SimpleCopy<T>(this List<T> sourceList)
	{
		// Shallow copy: a new list that holds the same element references.
		return new List<T>(sourceList.ToArray());
	}
	
	#endregion
	
	#region re SwapCopy
	
	public static T SwapCopy<T>(this T copyObject)
	{
	    // MemberwiseClone is protected, so it is reached through reflection. The copy has the
	    // runtime type of copyObject and shares its reference fields. A null copyObject fails at
	    // GetType.
	    var cloneMethod = copyObject.GetType().GetMethod("MemberwiseClone", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
	    return (T)cloneMethod.Invoke(copyObject, new object[] { });
	}	
	
	#endregion
	
	/// <param name="obj">Object.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static void DisposeEx<T>(this T obj) where T : class, IDisposable
	{
		// Null is tolerated, so this can be called on a field that was never set.
		if(obj != null){
			obj.Dispose();
		}
		obj = null;
	}
	
	public static string CharsToString(this IEnumerable<char> source)
	{
		StringBuilder sb = new StringBuilder();
		source.ForEach(x =>{
			sb.Append(x);
		});
		return sb.ToString();
	}
	
	#region DataTime
	
	public static bool IsEmpty(this string str)
	{
		return (string.IsNullOrEmpty(str));
	}
	
	public static bool IsInclude(this string str, string match)
	{
		// Returns false if either string is null. An empty match returns true because IndexOf
		// returns 0.
		if(str == null || match == null) return false;
		
		// String.IndexOf(string) compares with the current culture.
		return (str.IndexOf(match) > -1);
	}	
	
	public static string ToShortGameTimeString(this DateTime time, bool timeOnly = false)
	{
		if(timeOnly)
		{
			// "H" is a 24-hour hour without a leading zero, so 9:05 prints "9:05".
			return  time.ToString("H:mm");
		}
		else
		{
			return  time.ToString("M/d H:mm");	
		}
	}
	
	/// <summary>
	/// Dateオブジェクトからアクセスの時系列を「x日前」「x時間前」みたく表示する
	/// </summary>
	/// <param name="time">Time.</param>
	public static string ToAccessTimeString(this DateTime time, DateTime baseTime)
	{
		// Picks the largest unit that is at least 1 and floors it. A span of 26 hours is 1.08
		// days, so it gives "1日前". A span of 90 minutes gives "1時間前".
		var span = baseTime - time;
		string ret =  string.Empty;
		if(span.TotalDays >= 1.0d)
		{
			ret = string.Format("{0}日前", Math.Floor(span.TotalDays));
		}
		else if(span.TotalHours >= 1.0d)
		{
			ret = string.Format("{0}時間前", Math.Floor(span.TotalHours));
		}
		else if(span.TotalMinutes >= 1.0d)
		{
			ret = string.Format("{0}分前", Math.Floor(span.TotalMinutes));
		}
		else if(span.TotalMinutes < 1.0d)
		{
			ret = string.Format("1分前");
		}
		else
		{
			ret = "---";
		}
		return ret;
	}
	
	/// <summary>
	/// Ins the between.
	/// http://stackoverflow.com/questions/3092462/easy-way-of-testing-if-a-datetime-occures-between-two-other-datetimes
	/// </summary>
	/// <returns><c>true</c>, if between was ined, <c>false</c> otherwise.</returns>
	/// <param name="now">Now.</param>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	public static bool InBetween(this DateTime now, DateTime from, DateTime to)
	{
		// Both ends are inclusive.
		return (from <= now) && (now <= to);
	}
	
	/// <summary>
	/// 平成27年01月05日15時53分追加
	/// </summary>
	/// <returns><c>true</c>, if between was ined, <c>false</c> otherwise.</returns>
	/// <param name="now">Now.</param>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	public static bool InBetween(this DateTime now, DateTime? from, DateTime? to)
	{
		// A missing bound on either side means false, never an open range.
		if(from.HasValue && to.HasValue) {
			return InBetween(now, (DateTime)from, (DateTime)to);
		}
		return false;
	}
	
	/// <summary>
	/// 平成27年02月16日02時29分追加
	/// </summary>
	/// <returns>The in between.</returns>
	/// <param name="now">Now.</param>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	public static bool InBetween(this TimeSpan now, TimeSpan from, TimeSpan to)
	{
		return (from <= now) && (now <= to);
	}
	
	/// <summary>
	/// 日付(シンプルに年月日)しか考慮しない
	/// </summary>
	/// <returns>The date.</returns>
	/// <param name="now">Now.</param>
	/// <param name="changeDayHour">Change day hour.</param>
	public static DateTime AppDate(this DateTime now, int changeDayHour = 0)
	{
		// Keeps only the calendar date. The new value has an Unspecified Kind.
		DateTime ret = new DateTime(now.Year, now.Month, now.Day);
		// Hours before changeDayHour belong to the previous day. With changeDayHour 4, 3:30 maps
		// to yesterday's date and 4:00 maps to today's. The default of 0 never shifts.
		if(now.Hour < changeDayHour )
		{
			ret = ret.AddDays(-1);
		}
		return ret;
	}
	
	/// <summary>
	/// Ises the forward day.
	/// 平成27年04月15日00時40分追加
	/// </summary>
	/// <returns><c>true</c>, if forward day was ised, <c>false</c> otherwise.</returns>
	/// <param name="now">Now.</param>
	/// <param name="comparersion">Comparersion.</param>
	public static bool IsForwardDay(this DateTime now, DateTime comparersion, int changeDayHour = 0)
	{
		// Both sides use the same day boundary. With changeDayHour 4, 23:00 on one day and 3:00
		// the next share an app date, so this is false. At 5:00 the next day it is true.
		return now.AppDate(changeDayHour) > comparersion.AppDate(changeDayHour);
	}
	#endregion
	
	
    #region Copied from WebStickyNote
	
	private static string dim<T>(T x){
		return x.ToString();
	}
    /// <summary>
    /// 使用 "," 分割拼接源列表所有项
    /// </summary>
    /// <typeparam name="T">源列表数据类型</typeparam>
    /// <param name="source">源列表集合</param>
    /// <returns>返回使用 "," 分割拼接源列表所有项的结果</returns>
    public static string Inspect<T>(this IEnumerable<T> source)
    {
        // Joins with "," and no spaces. Any argument statically typed as IEnumerable<T>, including
        // a string, binds here rather than to Inspect(object), so "abc".Inspect() gives "a,b,c".
        return string.Join(",", source.Select(x=>dim<T>(x)).ToArray());
    }
	
    #endregion

	/// <summary>
	/// Turns a key selector into equality. Equals and GetHashCode both use the selected key, which
	/// keeps them consistent. A null key throws, because its Equals and GetHashCode are called
	/// directly.
	/// </summary>
	internal class SelectorComparer<T, TSeed> : IEqualityComparer<T>
    {
        private Func<T, TSeed> _selector;

        public SelectorComparer(Func<T, TSeed> selector)
        {
            this._selector = selector;
        }

        public bool Equals(T x, T y)
        {
            return _selector(x).Equals(_selector(y));
        }

        public int GetHashCode(T obj)
        {
            return _selector(obj).GetHashCode();
        }
    }
}
