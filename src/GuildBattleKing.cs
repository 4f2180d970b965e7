/*
 * Holds one king enemy's state in a guild battle match: HP, barrier, status, boost sums and gains,
 * timestamps, and per-user action counters. Only this class or a subclass can set any of it.
 * Status, BarrierKind and NextBarrierKind are stored as raw ints. Outside code reads them through
 * the Is* booleans and the *Enum properties, which turn unknown codes into 0. The King association
 * uses an assigned instance or looks one up by KingId. Two kings are equal when base equality
 * holds, or when both have the same runtime type and the same Id.
 */
using System;

public class GuildBattleKing : GuildBattleEnemy, IModel
{
    /** Constructors. */
    public GuildBattleKing() { }

    /** Enums. */
	public enum STATUS
	{
		Normal  = 1,
		Angry  = 2,
		Broken = 3,
	}
	public enum BARRIER_KIND
	{
		Assault  = 1,
		Magic  = 2,
	}
	public enum NEXT_BARRIER_KIND
	{
		NextAssault  = 1,
		NextMagic  = 2,
	}

    /** Constants. */
    public const string Defeat = "10";
    public const string AttackA = "20";
    public const string AttackB = "21";
    public const string PhysicalBarrierBreak = "60";
    public const string MagicBarrierBreak = "61";
    public const string Angry = "100";

    /** Static functions. */
    public static Func<GuildBattleKing, int?> _ByKingId = a => a.KingId;

    /** Computed properties. */
    public bool IsNormal    { get { return this.Status == (int)GuildBattleKing.STATUS.Normal; } }
    public bool IsAngry     { get { return this.Status == (int)GuildBattleKing.STATUS.Angry; } }
    public bool IsBroken    { get { return this.Status == (int)GuildBattleKing.STATUS.Broken; } }

	/// <summary>
	/// BarrierKind is nullable and the enum is cast to int?, so the comparison is lifted. With no
	/// barrier kind set, both IsAssault and IsMagic are false.
	/// </summary>
	public bool IsAssault   { get { return this.BarrierKind == (int?)GuildBattleKing.BARRIER_KIND.Assault; } }
    public bool IsMagic     { get { return this.BarrierKind == (int?)GuildBattleKing.BARRIER_KIND.Magic; } }

	/// <summary>
	/// This works like the current-barrier checks: a null NextBarrierKind makes both IsNextAssault
	/// and IsNextMagic false.
	/// </summary>
	public bool IsNextAssault { get { return this.NextBarrierKind == (int?)GuildBattleKing.NEXT_BARRIER_KIND.NextAssault; } }
    public bool IsNextMagic   { get { return this.NextBarrierKind == (int?)GuildBattleKing.NEXT_BARRIER_KIND.NextMagic; } }


    /** Resource (model) properties. */
	public DateTime CreatedAt { get; protected set; }
	public int Id { get; protected set; }
	public int? GuildBattleMatchId { get; protected set; }
	public int? KingId { get; protected set; }
	public long Hp { get; protected set; }
	public long MaxHp { get; protected set; }
	public int Level { get; protected set; }
	public int AiPattern { get; protected set; }
	/// <summary>
	/// This holds the raw status code, where 1 to 3 map to the STATUS members. It is protected, so
	/// outside code sees it only through IsNormal, IsAngry, IsBroken or StatusEnum.
	/// </summary>
	protected int Status { get; set; }
    /** コンバート用私有変数です。 */
    public GuildBattleKing.STATUS StatusEnum {
        get {
            // Any code outside 1 to 3, including the default 0, gives (STATUS)0, which matches no
            // named member. For example, a Status of 5 leaves IsNormal, IsAngry and IsBroken all
            // false, and StatusEnum equals none of them.
            switch (Status) {
            case 1: return GuildBattleKing.STATUS.Normal;
            case 2: return GuildBattleKing.STATUS.Angry;
            case 3: return GuildBattleKing.STATUS.Broken;
            } return (GuildBattleKing.STATUS)0;
        }
	}
	public int PowerFactor { get; protected set; }
	public int DamageFactor { get; protected set; }
	public int AssaultAtkSum { get; protected set; }
	public int AssaultDfnSum { get; protected set; }
	public int MagicAtkSum { get; protected set; }
	public int MagicDfnSum { get; protected set; }
	public int AssaultAtkGain { get; protected set; }
	public int AssaultDfnGain { get; protected set; }
	public int MagicAtkGain { get; protected set; }
	public int MagicDfnGain { get; protected set; }
	protected int? BarrierKind { get; set; }
    /** コンバート用私有変数です。 */
	public GuildBattleKing.BARRIER_KIND BarrierKindEnum {
        get {
            // When switching on int?, null matches no case, so an unset BarrierKind gives
            // (BARRIER_KIND)0, the same as an unknown code.
            switch (BarrierKind) {
            case 1: return GuildBattleKing.BARRIER_KIND.Assault;
            case 2: return GuildBattleKing.BARRIER_KIND.Magic;
            } return (GuildBattleKing.BARRIER_KIND)0;
        }
	}
	protected int? NextBarrierKind { get; set; }
    /** コンバート用私有変数です。 */
	public GuildBattleKing.NEXT_BARRIER_KIND NextBarrierKindEnum {
        get {
            // A null or unknown NextBarrierKind gives (NEXT_BARRIER_KIND)0.
            switch (NextBarrierKind) {
            case 1: return GuildBattleKing.NEXT_BARRIER_KIND.NextAssault;
            case 2: return GuildBattleKing.NEXT_BARRIER_KIND.NextMagic;
            } return (GuildBattleKing.NEXT_BARRIER_KIND)0;
        }
	}
	public int MaxBarrierHp { get; protected set; }
	public int BarrierHp { get; protected set; }
	public int LastDragonDamage { get; protected set; }
	public DateTime? BarrierBrokeAt { get; protected set; }
	public DateTime? BarrierRestoreAt { get; protected set; }
	public DateTime? AngryEndAt { get; protected set; }
	public DateTime? HpActedAt { get; protected set; }
	public DateTime? CounterActedAt { get; protected set; }
	public int ApRecoverInterval { get; protected set; }
	public int ApRecoverAmount { get; protected set; }
	public DateTime? ApRecoveredAt { get; protected set; }
	public DateTime? SpecialEnabledAt { get; protected set; }
	public DateTime? SpecialInvokedAt { get; protected set; }
	public int? SpecialLastDamage { get; protected set; }
	public DateTime? StunAt { get; protected set; }
	public DateTime? RevivedAt { get; protected set; }

	public int UserId { get; protected set; }
	public int AttendAtkDfnSum { get; protected set; }
	public long ReceivedDamage { get; protected set; }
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
	public DateTime? NextApRecoverAt { get; protected set; }
	public int? LastHpActionId { get; protected set; }
	public int DownCount { get; protected set; }

    /** Associations. */
    public King King {
        // An assigned King takes precedence. Otherwise King.Models is searched by KingId on every
        // read, because the result is never stored back into _King.
        get { return _King ?? King.Models.Find(KingId); }
        protected set { _King = value; }
    }
    private King _King;

    /** Object overrides. */
    public override bool Equals (object obj) {
        // Base equality is tried first. After that, only an object of the exact same runtime type
        // with a matching Id counts as equal, so a subclass instance never matches a
        // GuildBattleKing on this path.
        if (base.Equals(obj)) return true;
        return obj != null && obj.GetType() == this.GetType()
            && ((GuildBattleKing)obj).Id == this.Id;
    }
    public override int GetHashCode() {
        // The hash is the runtime type's hash multiplied by Id. Because an int's hash is its
        // value, Id 0 gives 0 for every type, and kings of the same type and Id always hash alike.
        return base.GetType().GetHashCode() * Id.GetHashCode();
    }
    public override string ToString() {
        // Placeholders 0 to 55 match the arguments by position, and CreatedAt is not printed. A
        // new property needs a placeholder and an argument added at the same position, or later
        // fields will be mislabeled.
        return string.Format("[GuildBattleKing: Id={0}, GuildBattleMatchId={1}, KingId={2}, Hp={3}, MaxHp={4}, Level={5}, AiPattern={6}, Status={7}, PowerFactor={8}, DamageFactor={9}, AssaultAtkSum={10}, AssaultDfnSum={11}, MagicAtkSum={12}, MagicDfnSum={13}, AssaultAtkGain={14}, AssaultDfnGain={15}, MagicAtkGain={16}, MagicDfnGain={17}, BarrierKind={18}, NextBarrierKind={19}, MaxBarrierHp={20}, BarrierHp={21}, LastDragonDamage={22}, BarrierBrokeAt={23}, BarrierRestoreAt={24}, AngryEndAt={25}, HpActedAt={26}, CounterActedAt={27}, ApRecoverInterval={28}, ApRecoverAmount={29}, ApRecoveredAt={30}, SpecialEnabledAt={31}, SpecialInvokedAt={32}, SpecialLastDamage={33}, StunAt={34}, RevivedAt={35}, UserId={36}, AttendAtkDfnSum={37}, ReceivedDamage={38}, GivenYell={39}, MaxDamage={40}, MaxYell={41}, GivenStunCount={42}, ReceivedStunCount={43}, AssaultCount={44}, MagicCount={45}, HealCount={46}, BackupCount={47}, ShootCount={48}, YellCount={49}, CriticalCount={50}, CountComboChain={51}, AutoAt={52}, NextApRecoverAt={53}, LastHpActionId={54}, DownCount={55}]", 
                             Id, GuildBattleMatchId, KingId, Hp, MaxHp, Level, AiPattern, Status, PowerFactor, DamageFactor, AssaultAtkSum, AssaultDfnSum, MagicAtkSum, MagicDfnSum, AssaultAtkGain, AssaultDfnGain, MagicAtkGain, MagicDfnGain, BarrierKind, NextBarrierKind, MaxBarrierHp, BarrierHp, LastDragonDamage, BarrierBrokeAt, BarrierRestoreAt, AngryEndAt, HpActedAt, CounterActedAt, ApRecoverInterval, ApRecoverAmount, ApRecoveredAt, SpecialEnabledAt, SpecialInvokedAt, SpecialLastDamage, StunAt, RevivedAt, UserId, AttendAtkDfnSum, ReceivedDamage, GivenYell, MaxDamage, MaxYell, GivenStunCount, ReceivedStunCount, AssaultCount, MagicCount, HealCount, BackupCount, ShootCount, YellCount, CriticalCount, CountComboChain, AutoAt, NextApRecoverAt, LastHpActionId, DownCount);
    }
}
