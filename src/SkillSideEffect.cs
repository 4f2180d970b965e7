/*
 * Holds one row of skill side effect data per instance, with the same targeting and factor columns
 * as a skill effect plus a timing, a support kind and several nullable flags. The loaded rows live
 * in a static Models<SkillSideEffect>, which the static Where, Find, First and Last helpers query
 * and Reload replaces. Reload passes the raw table together with the delegate from Creator, and
 * each call of that delegate fills a fresh instance column by column. The raw SelfFlag and Timing
 * numbers stay protected and are read through Is* tests on the raw value or through enum-mapping
 * properties. Equality and hashing use only the runtime type and Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SkillSideEffect : IModel
{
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
    /// Numeric order does not follow declaration order: BeforePrepare is declared first but is 50,
    /// so sorting by value puts it after Always (20).
    /// </summary>
    public enum TIMING
    {
        /// <summary>詠唱前</summary>
        BeforePrepare = 50,

        /// <summary>本攻撃前</summary>
        BeforeMain = 1,

        /// <summary>本攻撃後</summary>
        AfterMain = 2,

        /// <summary>撃破前</summary>
        BeforeKnocked = 11,

        /// <summary>撃破後</summary>
        AfterKnocked = 12,

        /// <summary>常時</summary>
        Always = 20
    }

    /// <summary>
    /// Starts as a Models built from a one-cell table holding "id". Reload swaps in a new instance,
    /// so references kept to the old Models still see the old rows.
    /// </summary>
    private static Models<SkillSideEffect> _models = new Models<SkillSideEffect>(new object[,]{{"id"}}, Creator());

    /// <summary>
    /// Each test compares the raw Timing, so an unlisted value such as 3 makes all six false.
    /// </summary>
    public bool IsBeforePrepare { get { return Timing == 50; } }
    public bool IsBeforeMain { get { return Timing == 1; } }
    public bool IsAfterMain { get { return Timing == 2; } }
    public bool IsBeforeKnocked { get { return Timing == 11; } }
    public bool IsAfterKnocked { get { return Timing == 12; } }
    public bool IsAlways { get { return Timing == 20; } }

    /// <summary>
    /// These test the raw SelfFlag, while SelfFlagEnum falls back to WithMe: a stored 7 gives
    /// IsWithMe false but SelfFlagEnum WithMe.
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
    /// Each bound comes from its own column and stays 0 when that column is missing or its cell is
    /// null.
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
    /// Protected, so callers see it only through SelfFlagEnum and the Is* tests; the loader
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
    /// Protected like SelfFlag; outside code reads it through TimingEnum and the Is* tests.
    /// </summary>
    protected int Timing { get; set; }
    public TIMING TimingEnum
    {
        get
        {
            // Maps each listed raw number to its member; any other value falls through to the cast
            // after the switch.
            switch ( Timing )
            {
                case 50:
                    return TIMING.BeforePrepare;
                case 1:
                    return TIMING.BeforeMain;
                case 2:
                    return TIMING.AfterMain;
                case 11:
                    return TIMING.BeforeKnocked;
                case 12:
                    return TIMING.AfterKnocked;
                case 20:
                    return TIMING.Always;
            }
            // Reached for any unlisted timing, such as 0 when the column is missing. (TIMING)0
            // names no member, so a switch over the result needs a default branch.
            return (TIMING)0;
        }
    }
    /// <summary>
    /// A plain int with no enum mapping or Is* tests here; callers interpret the number themselves.
    /// </summary>
    public int SupportKind { get; protected set; }
    ///<summary>ログ上で発動を表示するかどうか。このフラグを見て表示する処理は各client側で実装する。</summary>
    public bool? OnLog { get; protected set; }
    /// <summary>
    /// Like OnLog, these nullable flags stay null when the column is missing or its cell is null,
    /// which callers can tell apart from an explicit false.
    /// </summary>
    public bool? ResponseAssault { get; protected set; }
    public bool? ResponseMagic { get; protected set; }
    public bool? ResponseHeal { get; protected set; }
    public bool? ResponseBackup { get; protected set; }
    public bool? ResponseShoot { get; protected set; }
    public bool? ResponseYell { get; protected set; }
    public bool? AvailableToKing { get; protected set; }

    /// <summary>
    /// These forward to whatever Models holds at call time, so after Reload they see the new rows.
    /// </summary>
    public static IEnumerable<SkillSideEffect> Where( Func<SkillSideEffect, bool> func ) { return Models.Where( func ); }
    public static SkillSideEffect Find( int? id ) { return Models.Find( id ); }
    public static SkillSideEffect First() { return Models.FirstOrDefault(); }
    public static SkillSideEffect Last() { return Models.LastOrDefault(); }

    public static Models<SkillSideEffect> Models { get { return _models; } }
    /// <summary>
    /// Builds a fresh Creator for the new table.
    /// </summary>
    public static void Reload( object[,] data ){ _models = new Models<SkillSideEffect>( data, Creator() ); }
    public static Models<SkillSideEffect>.Creator Creator()
    {
        // Column names are hashed once per Creator call and captured by the returned delegate. The
        // columns array given to it must hold hash codes of the same names, computed the same way.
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
        int TIMING = "timing".GetHashCode();
        int SUPPORT_KIND = "support_kind".GetHashCode();
        int ON_LOG = "on_log".GetHashCode();
        int RESPONSE_ASSAULT = "response_assault".GetHashCode();
        int RESPONSE_MAGIC = "response_magic".GetHashCode();
        int RESPONSE_HEAL = "response_heal".GetHashCode();
        int RESPONSE_BACKUP = "response_backup".GetHashCode();
        int RESPONSE_SHOOT = "response_shoot".GetHashCode();
        int RESPONSE_YELL = "response_yell".GetHashCode();
        int AVAILABLE_TO_KING = "available_to_king".GetHashCode();
        // record[i] is the cell for columns[i]. Unknown column hashes are skipped, and null cells
        // leave the property at its default: 0 or 0f for numbers, false for TargetCanExtend and
        // null for the bool? flags.
        return ( columns, record ) => {
            SkillSideEffect model = new SkillSideEffect();
            for ( int i = 0; i < columns.Length; ++i ) { int col = columns[i];
                // Convert.ToInt32 rounds fractional numbers to the nearest even integer (2.5
                // becomes 2). Convert.ToBoolean, used for the flag columns, takes "true" or
                // "false" in any case and treats any nonzero number as true. Strings that fit
                // neither throw out of this delegate.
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
                else if ( col == TIMING ) { if ( record[i] != null ) { model.Timing = Convert.ToInt32( record[i] ); } }
                else if ( col == SUPPORT_KIND ) { if ( record[i] != null ) { model.SupportKind = Convert.ToInt32( record[i] ); } }
                else if ( col == ON_LOG ) { if ( record[i] != null ) { model.OnLog = Convert.ToBoolean( record[i] ); } }
                else if ( col == RESPONSE_ASSAULT ) { if ( record[i] != null ) { model.ResponseAssault = Convert.ToBoolean( record[i] ); } }
                else if ( col == RESPONSE_MAGIC ) { if ( record[i] != null ) { model.ResponseMagic = Convert.ToBoolean( record[i] ); } }
                else if ( col == RESPONSE_HEAL ) { if ( record[i] != null ) { model.ResponseHeal = Convert.ToBoolean( record[i] ); } }
                else if ( col == RESPONSE_BACKUP ) { if ( record[i] != null ) { model.ResponseBackup = Convert.ToBoolean( record[i] ); } }
                else if ( col == RESPONSE_SHOOT ) { if ( record[i] != null ) { model.ResponseShoot = Convert.ToBoolean( record[i] ); } }
                else if ( col == RESPONSE_YELL ) { if ( record[i] != null ) { model.ResponseYell = Convert.ToBoolean( record[i] ); } }
                else if ( col == AVAILABLE_TO_KING ) { if ( record[i] != null ) { model.AvailableToKing = Convert.ToBoolean( record[i] ); } }
            }
            return model;
        };
    }
    public override bool Equals( object obj )
    {
        // Reference-equal objects match at once. Otherwise the runtime types must match exactly,
        // so a subclass instance never equals a SkillSideEffect with the same Id.
        if ( base.Equals( obj ) ) { return true; }
        return obj == null ? false : ( obj.GetType() != GetType() ? false : ( ( SkillSideEffect )obj ).Id == Id );
    }

    /// <summary>
    /// Agrees with Equals because both use the runtime type and Id. An Id of 0 hashes to 0, and the
    /// product wraps on overflow in an unchecked context.
    /// </summary>
    public override int GetHashCode() { return GetType().GetHashCode() * Id.GetHashCode(); }

    public override string ToString()
    {
        // Prints raw SelfFlag and Timing numbers instead of enum names. Null flags format as empty
        // text, so "OnLog=" means null rather than false.
        return string.Format( "[SkillSideEffect: Id={0}, TargetAlly={1}, TargetEnemy={2}, TargetFront={3}, TargetBack={4}, TargetAlive={5}, TargetStun={6}, LevelFactorMin={7}, LevelFactorMax={8}, RaceFactorMin={9}, RaceFactorMax={10}, FireRateMin={11}, FireRateMax={12}, TargetFrom={13}, TargetTo={14}, TargetCanExtend={15}, SelfFlag={16}, SameTargetAsMain={17}, Timing={18}, SupportKind={19}, OnLog={20}, ResponseAssault={21}, ResponseMagic={22}, ResponseHeal={23}, ResponseBackup={24}, ResponseShoot={25}, ResponseYell={26}, AvailableToKing={27}]", Id, TargetAlly, TargetEnemy, TargetFront, TargetBack, TargetAlive, TargetStun, LevelFactorMin, LevelFactorMax, RaceFactorMin, RaceFactorMax, FireRateMin, FireRateMax, TargetFrom, TargetTo, TargetCanExtend, SelfFlag, SameTargetAsMain, Timing, SupportKind, OnLog, ResponseAssault, ResponseMagic, ResponseHeal, ResponseBackup, ResponseShoot, ResponseYell, AvailableToKing );
    }
}
