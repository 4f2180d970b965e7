/*
 * Sorts guild members by one of five orders. SortOrders pairs each order with the label shown for
 * it.
 */
using System.Collections.Generic;

/// <summary>
/// ギルドメンバーの並び順。SortOrders は ORDER と同じ順に並べる（ピッカーの番号を ORDER に読み替えるため）
/// </summary>
public static class GuildUserSortOrder
{
	public enum ORDER { AtkDfnSumDesc, LevelDesc, LoginAtDesc, ServePDesc, JoindayAsc }

	public class SortOrder
	{
		public ORDER order;
		public string label;
		public SortOrder(ORDER order, string label) { this.order = order; this.label = label; }
	}

	public static List<SortOrder> SortOrders = new List<SortOrder> {
		new SortOrder(ORDER.AtkDfnSumDesc, "総戦力高い順"),
		new SortOrder(ORDER.LevelDesc, "Lv.高い順"),
		new SortOrder(ORDER.LoginAtDesc, "ログインが新しい順"),
		new SortOrder(ORDER.ServePDesc, "貢献度高い順"),
		new SortOrder(ORDER.JoindayAsc, "加入が古い順"),
	};

	public static List<GuildUser> SortGuildUsers(List<GuildUser> users, ORDER order)
	{
		switch (order) {
		case ORDER.LevelDesc: return users.SortByDesc(a => a.Level);
		case ORDER.LoginAtDesc: return users.SortByDesc(a => a.LoginAt);
		case ORDER.ServePDesc: return users.SortByDesc(a => a.ServeP);
		// The only ascending order: the smallest Joinday comes first.
		case ORDER.JoindayAsc: return users.SortBy(a => a.Joinday);
		// Covers AtkDfnSumDesc and any other value not matched above, sorting by AtkDfnSum with
		// the highest first.
		default: return users.SortByDesc(a => a.AtkDfnSum);
		}
	}
}
