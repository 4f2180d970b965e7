/*
 * Holds one guild battle match and answers questions about it. It reports where the current time
 * falls against StartAt, EndAt and the extra LossTime seconds, which line and slot each member
 * holds, and whether a guild user counts as an enemy. GuildBattleMembers links each slot Index to
 * a GuildUserId. GuildUser(no) resolves a slot to a user, MatchedGuildUsers builds the
 * slot-ordered user list once, and IsEnemy checks against that list and caches its answer per
 * user. Nothing here resets either cache, so changes to the members or to UsersCount after first
 * use are not seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class GuildBattleMatch : GuildBattleEnemy, IModel
{
	/// <summary>
	/// Shared selector that returns a match's GuildId widened to int?.
	/// </summary>
	public static Func<GuildBattleMatch, int?> _ByGuildId = a => a.GuildId;

	/// <summary>
	/// Sets only the three time values. GuildBattleMembers stays null, UsersCount stays 0 and every
	/// other property keeps its default.
	/// </summary>
	public static GuildBattleMatch NewFromTimes(DateTime start, DateTime end, int lossTime)
	{
		GuildBattleMatch guildBattleMatch = new GuildBattleMatch();
		guildBattleMatch.StartAt = start;
		guildBattleMatch.EndAt = end;
		guildBattleMatch.LossTime = lossTime;
		return guildBattleMatch;
	}

	/// <summary>
	/// LossTime is counted in seconds: with EndAt at 20:00:00 and LossTime 90, this gives 20:01:30.
	/// </summary>
	public DateTime EndAtWithLossTime { get { return EndAt.AddSeconds(LossTime); } }

	public List<GuildBattleMember> GuildBattleMembers { get; set; }
	/// <summary>
	/// True only while StartAt is still strictly in the future.
	/// </summary>
	public bool IsEnemyDecided() { return StartAt > Times.Now; }
	/// <summary>
	/// Both bounds are inclusive and the window runs through the loss time. The next method stops
	/// at EndAt instead.
	/// </summary>
	public bool IsBattling() { var now = Times.Now; return StartAt <= now && now <= EndAtWithLossTime; }
	public bool IsBattlingWithoutLossTime() { var now = Times.Now; return StartAt <= now && now <= EndAt; }
	/// <summary>
	/// Has no upper bound: with EndAt at 20:00 this is true from 19:55 onward, including after the
	/// battle is over.
	/// </summary>
	public bool IsHurrying() { var now = Times.Now; var ts = new TimeSpan(0, 5, 0); return EndAt.Subtract(ts) <= now; }
	/// <summary>
	/// With EndAt at 20:00 the inclusive window runs from 19:59 to 20:01, so it reaches a minute
	/// past the end.
	/// </summary>
	public bool InLastOneMinute() { var now = Times.Now; var ts = new TimeSpan(0, 1, 0); return EndAt.Subtract(ts) <= now && now <= EndAt.Add(ts); }
	/// <summary>
	/// True strictly after EndAtWithLossTime. IsTotaling below tests exactly the same condition.
	/// </summary>
	public bool IsBattleEnd() { var now = Times.Now; return EndAtWithLossTime < now; }
	public bool IsTotaling() { return EndAtWithLossTime < Times.Now; }

	/// <summary>
	/// 前衛の人数を取得します。
	/// </summary>
	/// <returns>The count.</returns>
	public int ForwardsCount()
	{
		// Smaller of UsersCount and FrontCount: with 3 users and FrontCount 5 it returns 3.
		return UsersCount < FrontCount ? UsersCount : FrontCount;
	}

	/// <summary>
	/// 前衛の表示用の人数を取得します。
	/// </summary>
	public int ForwardsViewCount()
	{
		// Capped at a fixed 5, whatever FrontCount is.
		return UsersCount < 5 ? UsersCount : 5;
	}

	/// <summary>
	/// 対象ガードが前衛のかを返します。
	/// </summary>
	public bool IsFront(GuildUser gu)
	{
		// No returns -1 for a user who is not a member, so such a user counts as front whenever
		// FrontCount is above 0.
		return No(gu) < FrontCount;
	}

	/// <summary>
	/// 対象の並び位置を取得する。
	/// </summary>
	public int NoInLine(GuildUser gu)
	{
		// Front users keep their Index, and back users are renumbered from 0. For example, with
		// FrontCount 5 and 8 users, Index 6 gives 6 - 5 = 1.
		return No(gu) - (IsFront(gu) ? 0 : ForwardsCount());
	}

	public GuildUser GuildUser(int no)
	{
		var gbm = GuildBattleMembers.FirstOrDefaultSafe(x => x.Index == no);
		// global:: is needed because this method's own name hides the GuildUser type. The
		// GuildUser store is tried before the EnemyGuildUser store.
		return global::GuildUser.Models.Find(gbm.GuildUserId) ?? EnemyGuildUser.Models.Find(gbm.GuildUserId);
	}

	public int No(GuildUser gu)
	{
		// Uses the first member row whose GuildUserId equals gu.Id.
		var gbm = GuildBattleMembers.FirstOrDefault(x => x.GuildUserId == gu.Id);
		if (gbm == null)
		{
			return -1;
		}
		else
		{
			return gbm.Index;
		}
	}

	/// <summary>
	/// Created on first IsEnemy call, and keyed by GuildUser using that type's equality.
	/// </summary>
	Dictionary<GuildUser, bool> isEnemyDict;

	/// <summary>
	/// 引数のGuildUserがユーザからみて対戦相手かどうかを返します。
	/// キャッシュ実装しています。
	/// </summary>
	public bool IsEnemy(GuildUser gu)
	{
		if (isEnemyDict == null)
		{
			isEnemyDict = new Dictionary<GuildUser, bool>();
		}

		if (isEnemyDict.ContainsKey(gu))
		{
			return isEnemyDict[gu];
		}

		// A user found by Id in MatchedGuildUsers is stored as not an enemy. Any other user is
		// stored as an enemy, and later calls return the stored answer.
		foreach (var i in MatchedGuildUsers)
		{
			if (i.Id == gu.Id)
			{
				isEnemyDict.Add(gu, false);
				return false;
			}
		}

		isEnemyDict.Add(gu, true);
		return true;
	}

	protected List<GuildUser> matchedGuildUsers;
	/// <summary>
	/// 対戦しているユーザを取得します。
	/// </summary>
	public List<GuildUser> MatchedGuildUsers
	{
		get
		{
			if (matchedGuildUsers == null)
			{
				// Entry i is the user at slot Index i, for i from 0 to UsersCount - 1. The list is
				// built on first read only.
				matchedGuildUsers = new List<GuildUser>(UsersCount);
				for (var i = 0; i < UsersCount; i++)
				{
					matchedGuildUsers.Add(GuildUser(i));
				}
			}
			return matchedGuildUsers;
		}
	}

	public enum SIDE
	{
		A = 1, B = 2
	}
	/// <summary>
	/// Side holds the raw stored value, and only 1 and 2 are recognised.
	/// </summary>
	public bool IsA { get { return Side == 1; } }
	public bool IsB { get { return Side == 2; } }

	public enum WIN_KIND
	{
		Win = 1,
		Lose = 2,
		Draw = 0
	}
	/// <summary>
	/// When WinKind is null, IsWin, IsLose and IsDraw are all false, although WinKindEnum reports
	/// Draw.
	/// </summary>
	public bool IsWin { get { return WinKind == 1; } }
	public bool IsLose { get { return WinKind == 2; } }
	public bool IsDraw { get { return WinKind == 0; } }

	#region Properties
	private Guild _Guild;
	public string Label { get; protected set; }
	public float ApRate { get; protected set; }
	public int FrontCount { get; protected set; }
	public int Id { get; protected set; }
	public int GuildBattleId { get; protected set; }
	protected int Side { get; set; }
	public SIDE SideEnum
	{
		get
		{
			switch (Side)
			{
				case 1: return SIDE.A;
				case 2: return SIDE.B;
				// Any other Side value yields 0, which is not a named SIDE member.
				default: return 0;
			}
		}
	}
	public int UsersCount { get; protected set; }
	public DateTime StartAt { get; protected set; }
	public DateTime EndAt { get; protected set; }
	public int GuildBattleMatchStatusId { get; protected set; }
	public int GuildId { get; protected set; }
	public int LossTime { get; protected set; }
	public int? HeartBootBeastId { get; protected set; }
	public int? HeartTempData { get; protected set; }
	public int? MaxDamage { get; protected set; }
	public int? MaxYell { get; protected set; }
	public int MaxAssaultCombo { get; protected set; }
	public int MaxShootCombo { get; protected set; }
	public int MaxYellCombo { get; protected set; }
	protected int? WinKind { get; set; }
	public WIN_KIND WinKindEnum
	{
		get
		{
			var wk = WinKind;
			if (wk.HasValue)
			{
				switch (wk.Value)
				{
					case 1:
						return WIN_KIND.Win;
					case 2:
						return WIN_KIND.Lose;
					case 0:
						return WIN_KIND.Draw;
				}
			}
			// Reached for null or unrecognised values, so these read as Draw.
			return WIN_KIND.Draw;
		}
	}
	public int AttendCount { get; protected set; }
	public int GuildBattleTextId { get; protected set; }
	public int HeartBooterAssaultAtk { get; protected set; }
	public int HeartBooterAssaultDfn { get; protected set; }
	public int HeartBooterMagicAtk { get; protected set; }
	public int HeartBooterMagicDfn { get; protected set; }
	public int? SpecialId { get; protected set; }
	public bool IsKingBattle { get; protected set; }

	public Guild Guild
	{
		// While _Guild is unset, every read looks up the store by GuildId again. The result is not
		// kept.
		get { return _Guild ?? global::Guild.Models.Find(GuildId); }
		protected set { _Guild = value; }
	}
	#endregion

	#region Overrides
	public override bool Equals(object obj)
	{
		if (base.Equals(obj))
		{
			return true;
		}

		// Two matches are equal when base.Equals accepts them, or when they have the same runtime
		// type and the same Id.
		return (obj != null && obj.GetType() == GetType() && ((GuildBattleMatch)obj).Id == Id);
	}

	public override int GetHashCode()
	{
		// Equal objects share type and Id, so they share this hash. Note that Id 0 hashes to 0 for
		// every instance.
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		return
			string.Format(
				"[GuildBattleMatch: Label={0}, ApRate={1}, FrontCount={2}, Id={3}, GuildBattleId={4}, Side={5}, UsersCount={6}, StartAt={7}, EndAt={8},"
				+ " GuildBattleMatchStatusId={9}, GuildId={10}, LossTime={11}, HeartBootBeastId={12}, HeartTempData={13}, MaxDamage={14}, MaxYell={15},"
				+ " MaxAssaultCombo={16}, MaxShootCombo={17}, MaxYellCombo={18}, WinKind={19}, AttendCount={20}, GuildBattleTextId={21}, HeartBooterAssaultAtk={22},"
				+ " HeartBooterAssaultDfn={23}, HeartBooterMagicAtk={24}, HeartBooterMagicDfn={25}, SpecialId={26}, IsKingBattle={27}]",
				Label, ApRate, FrontCount, Id, GuildBattleId, Side, UsersCount, StartAt, EndAt, GuildBattleMatchStatusId, GuildId, LossTime, HeartBootBeastId,
				HeartTempData, MaxDamage, MaxYell, MaxAssaultCombo, MaxShootCombo, MaxYellCombo, WinKind, AttendCount, GuildBattleTextId, HeartBooterAssaultAtk,
				HeartBooterAssaultDfn, HeartBooterMagicAtk, HeartBooterMagicDfn, SpecialId, IsKingBattle
			);
	}
	#endregion
}
