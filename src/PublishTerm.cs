/*
 * Extension check for IPublishTerm that passes only when the current time lies in the publish
 * window and the current user's Birthday lies in the user-creation window. In each window, two
 * null bounds mean no limit, one null bound leaves that side open, and set bounds are inclusive.
 */
using System.Linq;
/// <summary>
/// 公開期間をチェックするためのクラス
/// </summary>
public static class PublishTerm
{
	/// <summary>現在のユーザに対して公開しても良いか？</summary>
	public static bool InPublishToCurentUser(this IPublishTerm term) 
	{
		// && short-circuits, so User.Me is only read once the publish window has passed.
		return InPublish(term) && InUserCreatedTerm(term);
	}

	/// <summary>公開期間内か？</summary>
	private static bool InPublish(IPublishTerm term) 
	{
		if (term.PublishFrom == null && term.PublishTo == null) return true;

		// For example, with From set, To null and now at or after From, the second branch returns
		// true.
		var now = Times.Now;
		
		// 範囲指定
		if (term.PublishFrom != null && term.PublishFrom != null && now >= term.PublishFrom && term.PublishTo != null && now <= term.PublishTo) 
			return true;
		
		// 範囲指定 publish from
		if (term.PublishFrom != null && term.PublishFrom != null && now >= term.PublishFrom && term.PublishTo == null) 
			return true;
		
		// 範囲指定 publish end
		if (term.PublishTo != null && term.PublishTo != null && now <= term.PublishTo && term.PublishFrom == null) 
			return true;

		return false;
	}
	
	/// <summary>ユーザ作成日数で範囲制限付ける</summary>
	private static bool InUserCreatedTerm(IPublishTerm term) 
	{
		if (term.UserCreatedFrom == null && term.UserCreatedTo == null) return true;

		// Birthday is compared with the creation bounds in the same inclusive way as the publish
		// time.
		var birthday = User.Me.Birthday;
		
		// 範囲指定
		if (term.UserCreatedFrom != null && term.UserCreatedFrom != null && birthday >= term.UserCreatedFrom && term.UserCreatedTo != null && birthday <= term.UserCreatedTo) 
			return true;
		
		// 範囲指定 publish from
		if (term.UserCreatedFrom != null && term.UserCreatedFrom != null && birthday >= term.UserCreatedFrom && term.UserCreatedTo == null) 
			return true;
		
		// 範囲指定 publish end
		if (term.UserCreatedTo != null && term.UserCreatedTo != null && birthday <= term.UserCreatedTo && term.UserCreatedFrom == null) 
			return true;

		return false;
	}
	
}
