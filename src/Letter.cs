using System.Collections.Generic;
using System.Linq;

/// <summary>
/// お知らせ (UserLetter, GuildLetter) の既読と確認済みの管理.
/// </summary>
public static class Letter
{
	static HashSet<string> readKeys = new HashSet<string>();
	static HashSet<string> checkedKeys = new HashSet<string>();

	static string Key(ILetter letter) { return letter.GetType().Name + ":" + letter.Id; }

	public static void Read(ILetter letter)
	{
		letter.ReadAt = Times.Now;
		readKeys.Add(Key(letter));
	}

	/// <summary>未読のお知らせ (新しい順).</summary>
	public static List<ILetter> UnRead()
	{
		return UserLetter.Models.Cast<ILetter>().Concat(GuildLetter.Models.Cast<ILetter>())
			.Where(l => l.ReadAt == null && !readKeys.Contains(Key(l))).OrderByDescending(l => l.LetteredAt).ToList();
	}

	/// <summary>まだボタンで確認していない未読があるか.</summary>
	public static bool IsUnChecked()
	{
		return UnRead().Any(l => !checkedKeys.Contains(Key(l)));
	}

	public static void Checked()
	{
		checkedKeys.UnionWith(UnRead().Select(Key));
	}
}
