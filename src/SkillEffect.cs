/*
 * Holds one row of skill effect data per instance and keeps the loaded set in a static
 * Models<SkillEffect>, which the static Where, Find, First and Last helpers query. Instances are
 * filled by the delegate that Creator returns. Reload hands that delegate and a raw table to a new
 * Models, and each delegate call builds a fresh SkillEffect column by column. The raw SelfFlag and
 * FireKind numbers stay protected. They are read through Is* tests on the raw number and through
 * properties that map them to enums. Two instances are equal when they share the runtime type and
 * Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SkillEffect : IModel
{
    /// <summary>
    /// Member values equal the raw fire_kind numbers, so FireKindEnum and the Is* properties must
    /// be kept in step with any value added here; the gaps 7–9, 12–19 and 24–29 are unused.
    /// </summary>
    public enum FIRE_KIND
    {
        Assault = 1,
        Magic = 2,
        Heal = 3,
        Backup = 4,
        Shoot = 5,
        Yell = 6,

        /// <summary>自己攻撃（1発）。</summary>
        InternalFire = 10,

        /// <summary>自己攻撃（2発）。</summary>
        InternalFire2 = 11,

        /// <summary>物理最大値参照攻撃。</summary>
        AssaultMaxBuffed = 20,

        /// <summary>攻撃力要素なし補助。</summary>
        BackupNoCombo = 21,

        /// <summary>物理総和参照攻撃。</summary>
        AssaultMaxSum = 22,

        /// <summary>HPの高いキャラに補助。</summary>
        BackupHighHp = 23,

        /// <summary>SP参照攻撃。</summary>
        Magic2 = 30
    }

    /// <summary>
    /// Uses the same numbering as the raw self_flag column; SelfFlagEnum maps 0, 1 and 2 onto these
    /// members.
    /// </summary>
    public enum SELF_FLAG
    {
        WithMe = 0,
        WithoutMe = 1,
        OnlyMe = 2
    }

    /// <summary>
    /// Starts as a Models built from a one-cell table holding "id". Reload replaces this whole
    /// instance rather than changing it, so code that kept a reference to the old Models keeps
    /// seeing the old rows.
    /// </summary>
    private static Models<SkillEffect> _models = new Models<SkillEffect>(new object[,]{ { "id" } }, Creator());

    /// <summary>
    /// Each Is* test compares the raw number, so an unlisted fire_kind such as 7 makes every one of
    /// them false.
    /// </summary>
    public bool IsAssault { get { return FireKind == 1; } }
    public bool IsMagic { get { return FireKind == 2; } }
    public bool IsHeal { get { return FireKind == 3; } }
    public bool IsBackup { get { return FireKind == 4; } }
    public bool IsShoot { get { return FireKind == 5; } }
    public bool IsYell { get { return FireKind == 6; } }
    public bool IsInternalFire { get { return FireKind == 10; } }
    public bool IsInternalFire2 { get { return FireKind == 11; } }
    public bool IsAssaultMaxBuffed { get { return FireKind == 20; } }
    public bool IsBackupNoCombo { get { return FireKind == 21; } }
    public bool IsAssaultMaxSum { get { return FireKind == 22; } }
    public bool IsBackupHighHp { get { return FireKind == 23; } }
    public bool IsMagic2 { get { return FireKind == 30; } }

    /// <summary>
    /// These test the raw SelfFlag, unlike SelfFlagEnum, which falls back to WithMe: a stored 5
    /// gives IsWithMe false but SelfFlagEnum WithMe.
    /// </summary>
    public bool IsWithMe { get { return SelfFlag == 0; } }
    public bool IsWithoutMe { get { return SelfFlag == 1; } }
    public bool IsOnlyMe { get { return SelfFlag == 2; } }
    public int Id { get; protected set; }
    public int TargetAlly { get; protected set; }
    public int TargetEnemy { get; protected set; }
    public int TargetFront { get; protected set; }
    public int TargetBack { get; protected set; }
    public int TargetAlive { get; protected set; }
    public int TargetStun { get; protected set; }
    /// <summary>
    /// Each bound is filled from its own column and stays 0 when that column is missing or its cell
    /// is null.
    /// </summary>
    public float LevelFactorMin { get; protected set; }
    public float LevelFactorMax { get; protected set; }
    public float RaceFactorMin { get; protected set; }
    public float RaceFactorMax { get; protected set; }
    public float FireRateMin { get; protected set; }
    public float FireRateMax { get; protected set; }
    public int TargetFrom { get; protected set; }
    public int TargetTo { get; protected set; }
    public bool TargetCanExtend { get; protected set; }
    /// <summary>
    /// Protected, so callers read it only through SelfFlagEnum and the Is* tests, while the loader
    /// delegate writes it directly.
    /// </summary>
    protected int SelfFlag { get; set; }
    public SELF_FLAG SelfFlagEnum
    {
        get
        {
            switch ( SelfFlag )
            {
                case 0:
                    return SELF_FLAG.WithMe;
                case 1:
                    return SELF_FLAG.WithoutMe;
                case 2:
                    return SELF_FLAG.OnlyMe;
                // Any value outside 0..2, including negatives, is reported as WithMe.
                default:
                    return SELF_FLAG.WithMe;
            }
        }
    }
    public int SameTargetAsMain { get; protected set; }
    /// <summary>
    /// Protected like SelfFlag; outside code sees it only through FireKindEnum and the Is* tests.
    /// </summary>
    protected int FireKind { get; set; }
    public FIRE_KIND FireKindEnum
    {
        get
        {
            // Maps each listed raw number to its member; any other value falls through to the cast
            // after the switch.
            switch ( FireKind )
            {
                case 1:
                    return FIRE_KIND.Assault;
                case 2:
                    return FIRE_KIND.Magic;
                case 3:
                    return FIRE_KIND.Heal;
                case 4:
                    return FIRE_KIND.Backup;
                case 5:
                    return FIRE_KIND.Shoot;
                case 6:
                    return FIRE_KIND.Yell;
                case 10:
                    return FIRE_KIND.InternalFire;
                case 11:
                    return FIRE_KIND.InternalFire2;
                case 20:
                    return FIRE_KIND.AssaultMaxBuffed;
                case 21:
                    return FIRE_KIND.BackupNoCombo;
                case 22:
                    return FIRE_KIND.AssaultMaxSum;
                case 23:
                    return FIRE_KIND.BackupHighHp;
                case 30:
                    return FIRE_KIND.Magic2;
            }
            // Reached for any unlisted fire_kind, for example 7; (FIRE_KIND)0 names no member, so
            // a switch over the result needs a default branch.
            return (FIRE_KIND)0;
        }
    }

    /// <summary>
    /// Stays null unless something assigns Skills through its protected setter.
    /// </summary>
    private List<Skill> _Skills;
    /// <summary>
    /// When _Skills is null, the getter asks Skill.Models for the skills keyed by this Id through
    /// Skill._BySkillEffectId. It returns that result without storing it, so every read repeats the
    /// lookup.
    /// </summary>
    public List<Skill> Skills { get { return _Skills ?? Skill.Models._Many( Skill._BySkillEffectId, this.Id ); } protected set { _Skills = value; } }

    /// <summary>
    /// These forward to the current Models, so after Reload they see the new rows.
    /// </summary>
    public static IEnumerable<SkillEffect> Where( Func<SkillEffect, bool> func ) { return Models.Where( func ); }
    public static SkillEffect Find( int? id ) { return Models.Find( id ); }
    public static SkillEffect First() { return Models.FirstOrDefault(); }
    public static SkillEffect Last() { return Models.LastOrDefault(); }

    public static Models<SkillEffect> Models { get { return _models; } }
    /// <summary>
    /// Builds a fresh Creator for the new table.
    /// </summary>
    public static void Reload( object[,] data ){ _models = new Models<SkillEffect>( data, Creator() ); }
    public static Models<SkillEffect>.Creator Creator()
    {
        // Column names are turned into string hash codes once per Creator call and captured by the
        // returned delegate. The columns array passed to it must therefore hold hash codes of the
        // same names, computed the same way.
        int ID = "id".GetHashCode();
        int TARGET_ALLY = "target_ally".GetHashCode();
        int TARGET_ENEMY = "target_enemy".GetHashCode();
        int TARGET_FRONT = "target_front".GetHashCode();
        int TARGET_BACK = "target_back".GetHashCode();
        int TARGET_ALIVE = "target_alive".GetHashCode();
        int TARGET_STUN = "target_stun".GetHashCode();
        int LEVEL_FACTOR_MIN = "level_factor_min".GetHashCode();
        int LEVEL_FACTOR_MAX = "level_factor_max".GetHashCode();
        int RACE_FACTOR_MIN = "race_factor_min".GetHashCode();
        int RACE_FACTOR_MAX = "race_factor_max".GetHashCode();
        int FIRE_RATE_MIN = "fire_rate_min".GetHashCode();
        int FIRE_RATE_MAX = "fire_rate_max".GetHashCode();
        int TARGET_FROM = "target_from".GetHashCode();
        int TARGET_TO = "target_to".GetHashCode();
        int TARGET_CAN_EXTEND = "target_can_extend".GetHashCode();
        int SELF_FLAG = "self_flag".GetHashCode();
        int SAME_TARGET_AS_MAIN = "same_target_as_main".GetHashCode();
        int FIRE_KIND = "fire_kind".GetHashCode();
        // record[i] is the cell for columns[i]. A column whose hash matches no name is skipped,
        // and a null cell leaves the property at its default of 0, 0f or false.
        return ( columns, record ) => {
            SkillEffect model = new SkillEffect();
            for ( int i = 0; i < columns.Length; ++i ) { int col = columns[i];
                // Convert.ToInt32 parses numeric strings and rounds fractional numbers to the
                // nearest even integer, so 2.5 becomes 2 and 3.5 becomes 4. A non-numeric string
                // throws out of this delegate.
                if ( col == ID ) { if ( record[i] != null ) { model.Id = Convert.ToInt32( record[i] ); } }
                else if ( col == TARGET_ALLY ) { if ( record[i] != null ) { model.TargetAlly = Convert.ToInt32( record[i] ); } }
                else if ( col == TARGET_ENEMY ) { if ( record[i] != null ) { model.TargetEnemy = Convert.ToInt32( record[i] ); } }
                else if ( col == TARGET_FRONT ) { if ( record[i] != null ) { model.TargetFront = Convert.ToInt32( record[i] ); } }
                else if ( col == TARGET_BACK ) { if ( record[i] != null ) { model.TargetBack = Convert.ToInt32( record[i] ); } }
                else if ( col == TARGET_ALIVE ) { if ( record[i] != null ) { model.TargetAlive = Convert.ToInt32( record[i] ); } }
                else if ( col == TARGET_STUN ) { if ( record[i] != null ) { model.TargetStun = Convert.ToInt32( record[i] ); } }
                else if ( col == LEVEL_FACTOR_MIN ) { if ( record[i] != null ) { model.LevelFactorMin = Convert.ToSingle( record[i] ); } }
                else if ( col == LEVEL_FACTOR_MAX ) { if ( record[i] != null ) { model.LevelFactorMax = Convert.ToSingle( record[i] ); } }
                else if ( col == RACE_FACTOR_MIN ) { if ( record[i] != null ) { model.RaceFactorMin = Convert.ToSingle( record[i] ); } }
                else if ( col == RACE_FACTOR_MAX ) { if ( record[i] != null ) { model.RaceFactorMax = Convert.ToSingle( record[i] ); } }
                else if ( col == FIRE_RATE_MIN ) { if ( record[i] != null ) { model.FireRateMin = Convert.ToSingle( record[i] ); } }
                else if ( col == FIRE_RATE_MAX ) { if ( record[i] != null ) { model.FireRateMax = Convert.ToSingle( record[i] ); } }
                else if ( col == TARGET_FROM ) { if ( record[i] != null ) { model.TargetFrom = Convert.ToInt32( record[i] ); } }
                else if ( col == TARGET_TO ) { if ( record[i] != null ) { model.TargetTo = Convert.ToInt32( record[i] ); } }
                else if ( col == TARGET_CAN_EXTEND ) { if ( record[i] != null ) { model.TargetCanExtend = Convert.ToBoolean( record[i] ); } }
                else if ( col == SELF_FLAG ) { if ( record[i] != null ) { model.SelfFlag = Convert.ToInt32( record[i] ); } }
                else if ( col == SAME_TARGET_AS_MAIN ) { if ( record[i] != null ) { model.SameTargetAsMain = Convert.ToInt32( record[i] ); } }
                else if ( col == FIRE_KIND ) { if ( record[i] != null ) { model.FireKind = Convert.ToInt32( record[i] ); } }
            }
            return model;
        };
    }
    public override bool Equals( object obj )
    {
        // Reference-equal objects match at once. Otherwise both must have the same runtime type,
        // so a subclass instance never equals a SkillEffect even when the Ids match.
        if ( base.Equals( obj ) ) { return true; }
        return obj == null ? false : ( obj.GetType() != GetType() ? false : ( ( SkillEffect )obj ).Id == Id );
    }

    /// <summary>
    /// Agrees with Equals because both use the runtime type and Id. An Id of 0 gives hash 0
    /// whatever the type, and the product wraps on overflow in an unchecked context.
    /// </summary>
    public override int GetHashCode() { return GetType().GetHashCode() * Id.GetHashCode(); }

    public override string ToString()
    {
        // Prints the raw SelfFlag and FireKind numbers rather than their enum names.
        return string.Format( "[SkillEffect: Id={0}, TargetAlly={1}, TargetEnemy={2}, TargetFront={3}, TargetBack={4}, TargetAlive={5}, TargetStun={6}, LevelFactorMin={7}, LevelFactorMax={8}, RaceFactorMin={9}, RaceFactorMax={10}, FireRateMin={11}, FireRateMax={12}, TargetFrom={13}, TargetTo={14}, TargetCanExtend={15}, SelfFlag={16}, SameTargetAsMain={17}, FireKind={18}]", Id, TargetAlly, TargetEnemy, TargetFront, TargetBack, TargetAlive, TargetStun, LevelFactorMin, LevelFactorMax, RaceFactorMin, RaceFactorMax, FireRateMin, FireRateMax, TargetFrom, TargetTo, TargetCanExtend, SelfFlag, SameTargetAsMain, FireKind );
    }
}
