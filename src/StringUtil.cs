/*
 * Measures a string's display width by counting characters from a fixed half-width set, built once
 * in the static constructor, as 1 and every other character as 2. It then compares that width to a
 * limit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;











public static class StringUtil
{
    static HashSet<char> HALF_SIZE_CHAR_SET;

    static

    StringUtil()
    {
        var chars =
            CreateRangeSequence('0', '9').Concat
            (CreateRangeSequence('a', 'z')).Concat
            (CreateRangeSequence('A', 'Z')).Concat
            (CreateRangeSequence('ｱ', 'ﾝ'));

        var symbols = new char[] {        
            '!', '"', '#', '$', '%', '&', '\'', '(', ')',
            '*', '+', ',', '-', '.', '/', ':', ';', '<',
            '=', '>', '?', '@', '[', '\\', ']', '^', '_', '`', '{', '|', '}', '~',
            '｡', '｢', '｣', '､', '･' };

        HALF_SIZE_CHAR_SET = new HashSet<char>(chars.Concat(symbols));
    }

    /// <summary>
    /// Example: "ab漢" has two half-width characters and one other, giving 2 + 1 * 2 = 4.
    /// </summary>
    public static int GetStringSizeCount(string str)
    {
        var halfSizeCharCount = str.Where(x => HALF_SIZE_CHAR_SET.Contains(x)).Count();
        var doubleSizeCharCount = str.Length - halfSizeCharCount;
        return halfSizeCharCount + doubleSizeCharCount * 2;
    }

    public static bool IsOverwrapSize(this string str, int limitSize)
    {
        // Strictly greater: width 3 with limit 3 is not over.
        return (GetStringSizeCount(str) > limitSize);
    }

    static IEnumerable<char> CreateRangeSequence(char from, char to)
    {
        // The range is inclusive at both ends; from greater than to yields an empty sequence.
        if (from > to)
        {
            return new char[] { };
        }

        var chars = new List<char>();
        for (var i = from; i <= to; i++)
        {
            chars.Add(i);
        }

        return chars;
    }
}
