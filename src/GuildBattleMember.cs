/*
 * Holds one member's row in a guild battle match: slot Index, HP values, stat gains, stun, join,
 * auto and revive times, and per-action counters. The member links to its GuildUser and User by
 * id. Each link is read through that type's model store unless a value was set directly. Equality
 * and hashing use runtime type and Id.
 */
using System;

public class GuildBattleMember : IModel
{
	/// <summary>
	/// Shared selectors that return GuildUserId or UserId widened to int?.
	/// </summary>
	public static Func<GuildBattleMember, int?> _ByGuildUserId = a => a.GuildUserId;
	public static Func<GuildBattleMember, int?> _ByUserId = a => a.UserId;

	#region Properties
	private GuildUser _GuildUser;
	public User User
	{
		// While _User is null, each read looks the user up again by UserId. The backing field is
		// declared further down.
		get { return _User ?? User.Models.Find(UserId); }
		protected set { _User = value; }
	}

	public DateTime CreatedAt { get; protected set; }
	public int Id { get; protected set; }
	public int GuildBattleMatchId { get; protected set; }
	/// <summary>
	/// GuildBattleMatch treats this as the slot number: a member is front when it is below
	/// FrontCount, and slot i becomes entry i of MatchedGuildUsers.
	/// </summary>
	public int Index { get; protected set; }
	public int GuildUserId { get; protected set; }
	public int Hp { get; protected set; }
	public int MaxHp { get; protected set; }
	public int? OriginHp { get; protected set; }
	public int AssaultAtkGain { get; protected set; }
	public int AssaultDfnGain { get; protected set; }
	public int MagicAtkGain { get; protected set; }
	public int MagicDfnGain { get; protected set; }
	public DateTime? StunAt { get; protected set; }
	public DateTime? JoinedAt { get; protected set; }
	public GuildUser GuildUser
	{
		// Same lazy pattern as User: the store is searched by GuildUserId on every read until a
		// value is set.
		get { return _GuildUser ?? GuildUser.Models.Find(GuildUserId); }
		protected set { _GuildUser = value; }
	}

	public int UserId { get; protected set; }
	public int? AttendAtkDfnSum { get; protected set; }
	public int ReceivedDamage { get; protected set; }
	public int GivenYell { get; protected set; }
	public int MaxDamage { get; protected set; }
	public int MaxYell { get; protected set; }
	public int GivenStunCount { get; protected set; }
	public int ReceivedStunCount { get; protected set; }
	public int AssaultCount { get; protected set; }
	public int MagicCount { get; protected set; }
	public int HealCount { get; protected set; }
	public int BackupCount { get; protected set; }
	public int ShootCount { get; protected set; }
	public int YellCount { get; protected set; }
	public int CriticalCount { get; protected set; }
	public int CountComboChain { get; protected set; }
	public DateTime? AutoAt { get; protected set; }
	public DateTime? RevivedAt { get; protected set; }
	public int FreeSkillCount { get; protected set; }
	#endregion
	private User _User;
	#region Overrides
	public override bool Equals(object obj)
	{
		if (base.Equals(obj))
		{
			return true;
		}

		// Equal when base.Equals accepts the object, or when it has the same runtime type and Id.
		return (obj != null && obj.GetType() == GetType() && ((GuildBattleMember)obj).Id == Id);
	}

	public override int GetHashCode()
	{
		// Product of the type hash and the Id hash, so equal members hash alike.
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		return
			string.Format(
				"[GuildBattleMember: Id={0}, GuildBattleMatchId={1}, Index={2}, GuildUserId={3}, Hp={4}, MaxHp={5}, OriginHp={6}, AssaultAtkGain={7}, AssaultDfnGain={8},"
				+ " MagicAtkGain={9}, MagicDfnGain={10}, StunAt={11}, JoinedAt={12}, UserId={13}, AttendAtkDfnSum={14}, ReceivedDamage={15},"
				+ " GivenYell={16}, MaxDamage={17}, MaxYell={18}, GivenStunCount={19}, ReceivedStunCount={20}, AssaultCount={21}, MagicCount={22},"
				+ " HealCount={23}, BackupCount={24}, ShootCount={25}, YellCount={26}, CriticalCount={27}, CountComboChain={28}, AutoAt={29},"
				+ " RevivedAt={30}, FreeSkillCount={31}]", Id, GuildBattleMatchId, Index, GuildUserId, Hp, MaxHp, OriginHp, AssaultAtkGain, AssaultDfnGain,
				MagicAtkGain, MagicDfnGain, StunAt, JoinedAt, UserId, AttendAtkDfnSum, ReceivedDamage, GivenYell, MaxDamage, MaxYell, GivenStunCount,
				ReceivedStunCount, AssaultCount, MagicCount, HealCount, BackupCount, ShootCount, YellCount, CriticalCount, CountComboChain, AutoAt, RevivedAt,
				FreeSkillCount
			);
	}
	#endregion
}
