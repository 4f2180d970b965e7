/*
 * Represents one guild member: profile fields, scores, timestamps and ten per-battle attendance
 * flags. The related User, Guild, GuildPosition and daily want-back entries are resolved through
 * other models. Creator builds instances from raw records by column hash, and Reload replaces the
 * static Models collection that Where, Find, First and Last read. Ranks, the score gap, the
 * attendance rate and Ace are computed from the guild's member list on each read unless an
 * override was assigned. The want-back checks let a dated DailyWantBack entry for today or
 * tomorrow override the member's stored per-side defaults, and the ExpectRank methods pass those
 * checks to the guild's ranking.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using UnityEngine;
public class GuildUser : IModel
{
	public string Label { get; protected set; }// label
	public int Level { get; protected set; }// level
	public DateTime Joinday { get; protected set; }// joinday
	public int LeaderCardId { get; protected set; }// leader_card_id
	public int AtkDfnSum { get; protected set; }// atk_dfn_sum
	public DateTime LoginAt { get; protected set; }// login_at
	public int Id { get; protected set; }// id (primary key)
	public bool Leader { get; protected set; }// leader
	public int ServeP { get; protected set; }// serve_p
	public int UserId { get; protected set; }// user_id (foreign key)
	public int GuildId { get; protected set; }// guild_id (foreign key)
	public DateTime? LastBattledAt { get; protected set; }// last_battled_at
	public DateTime? LastHeartedAt { get; protected set; }// last_hearted_at (foreign key)
	public int CurrentBattlesCount { get; protected set; }// current_battles_count
	public bool WantBackSide1 { get; protected set; }// want_back_side1
	public bool WantBackSide2 { get; protected set; }// want_back_side2
	public bool WantBackSide3 { get; protected set; }// want_back_side3
	public bool Attend0 { get; protected set; }// attend0
	public bool Attend1 { get; protected set; }// attend1
	public bool Attend2 { get; protected set; }// attend2
	public bool Attend3 { get; protected set; }// attend3
	public bool Attend4 { get; protected set; }// attend4
	public bool Attend5 { get; protected set; }// attend5
	public bool Attend6 { get; protected set; }// attend6
	public bool Attend7 { get; protected set; }// attend7
	public bool Attend8 { get; protected set; }// attend8
	public bool Attend9 { get; protected set; }// attend9
	public bool Notified { get; protected set; }// notified
	public bool Known { get; protected set; }// known

    /// <summary>
    /// Looked up by LeaderCardId on every read; the result is never cached.
    /// </summary>
    public Card LeaderCard { get { return Card.Models.Find(LeaderCardId); } }

    public bool IsMoveableOtherGuild()
    {
        // Returns false only for a leader whose guild has more than one member, so a sole leader
        // may still move. Guild is read only when Leader is true.
        return !(Leader && Guild.UsersCount > 1);
    }
	public bool IsHeartUsed()
    {
        // Returns true only when the heart time is strictly after the current user's
        // BattleStartAt. If BattleStartAt is null, the lifted comparison yields null, which is not
        // less than 0, so the result is false. Equal times also give false.
        return LastHeartedAt.HasValue && (User.Me.BattleStartAt?.CompareTo(LastHeartedAt?? default(DateTime)) < 0);
    }

	public bool IsBattleJoined()
    {
        // Uses the same rule as IsHeartUsed: there must be a battle time strictly later than
        // User.Me.BattleStartAt, and a null start time gives false.
        return LastBattledAt.HasValue && (User.Me.BattleStartAt?.CompareTo(LastBattledAt ?? default(DateTime)) < 0);
    }


    private bool? _Ace = null;
    /// <summary>
    /// An assigned value wins. Otherwise the result is computed each time by comparing the guild's
    /// Ace() with this member, and a missing guild gives false.
    /// </summary>
    public bool Ace { get { return _Ace == null ? Guild != null && Guild.Ace() == this : (bool)_Ace; } protected set { _Ace = value; } }

    /// <summary>
    /// True for the ace, or for a member whose GuildPosition reports HasLeaderRole. A missing
    /// position counts as no role.
    /// </summary>
    public bool HasGuildMasterRole { get { return Ace || (GuildPosition != null && GuildPosition.HasLeaderRole); } }

	private int? _ServePRank = null;
    public int? ServePRank
    {
        get
        {
	        // Uses competition ranking: the number of members with strictly more ServeP, plus one.
	        // With ServeP values 80, 80 and 50, both 80s rank 1 and the 50 ranks 3. A missing
	        // guild gives null.
	        return _ServePRank ?? (Guild != null ? Guild.GuildUsers.Where(gu => gu.ServeP > ServeP).Count() + 1 : (int?)null);
        }
        protected set
        {
	        _ServePRank = value;
        }
    }

	private int? _AtkDfnRank = null;
    public int? AtkDfnRank
    {
        get
        {
	        // Uses the same ranking as ServePRank, applied to AtkDfnSum: ties share a rank, and
	        // the next rank skips ahead.
	        return _AtkDfnRank ?? (Guild != null ? Guild.GuildUsers.Where(gu => gu.AtkDfnSum > AtkDfnSum).Count() + 1 : (int?)null);
        }
        protected set
        {
	        _AtkDfnRank = value;
        }
    }


	private int? _AtkDfnDelta = null;
    public int? AtkDfnDelta
    {
        get
        {
            // A cached override wins, and the null Guild check must come before the member list is
            // touched.
            if (_AtkDfnDelta != null) return _AtkDfnDelta;
            if (Guild == null) return null;

            // Only members with a strictly higher AtkDfnSum are candidates, so the difference is
            // always positive. If no one scores higher, the result is null.
            var highestGu = Guild.GuildUsers.Where(gu => gu.AtkDfnSum > AtkDfnSum).ToList().SortBy(gu => gu.AtkDfnSum).FirstOrDefault();
            return highestGu == null ? (int?)null : highestGu.AtkDfnSum - AtkDfnSum;
        }
        protected set
        {
            _AtkDfnDelta = value;
        }
    }

    public int CurrentAttendRate
    {
        get
        {
            // A zero count returns 0 early, so PercentOf is never called with a zero total.
            if (CurrentBattlesCount == 0) return 0;

            var attended = 0;
            // Attend accepts indexes 0 to 9 only, so a CurrentBattlesCount above 10 makes this
            // loop throw ArgumentException.
            for (var i = 0; i < CurrentBattlesCount; i++)
            {
                if (Attend(i)) attended++;
            }
            return attended.PercentOf(CurrentBattlesCount);
        }
    }

    public GuildBattleRank ExpectRankToday(int battleNum)
    {
        // battleNum 1 and 2 pick those sides; any other value, including 0 or 4, falls through to
        // side 3. If this member is not in the returned list, IndexOf gives -1 and the rank is
        // built from 0.
        var rankedUsers = Guild.RankedGuildUsers(gu => battleNum == 1 ? gu.IsWantBackToday1() : (battleNum == 2 ? gu.IsWantBackToday2() : gu.IsWantBackToday3()));

        var i = rankedUsers.IndexOf(this);
        return new GuildBattleRank(i + 1);
    }

    public GuildBattleRank ExpectRankTomorrow(int battleNum)
    {
        // Uses the same side selection as ExpectRankToday, but each member's decision comes from
        // tomorrow's dated entry, falling back to their defaults.
        var rankedUsers = Guild.RankedGuildUsers(gu => battleNum == 1 ? gu.IsWantBackTomorrow1() : (battleNum == 2 ? gu.IsWantBackTomorrow2() : gu.IsWantBackTomorrow3()));

        var i = rankedUsers.IndexOf(this);
        return new GuildBattleRank(i + 1);
    }

    public GuildBattleRank ExpectRankWithoutDaily(int battleNum)
    {
        // Ranks by the stored per-side defaults only, ignoring any dated DailyWantBack entry.
        var rankedUsers = Guild.RankedGuildUsers(gu => battleNum == 1 ? gu.WantBackSide1 : (battleNum == 2 ? gu.WantBackSide2 : gu.WantBackSide3));

        var i = rankedUsers.IndexOf(this);
        return new GuildBattleRank(i + 1);
    }

	private User _User;
	/// <summary>
	/// Returns the assigned user if set; otherwise it looks the user up by UserId on every read.
	/// </summary>
	public User User { get { return _User ?? User.Models.Find(UserId); } protected set { _User = value; } }
	public static Func<GuildUser, int?> _ByUserId = a => a.UserId;
	
	private Guild _Guild;
	public Guild Guild { get { return _Guild ?? Guild.Models.Find(GuildId); } protected set { _Guild = value; } }
	public static Func<GuildUser, int?> _ByGuildId = a => a.GuildId;
	
	private GuildPosition _GuildPosition;
	/// <summary>
	/// The getter finds the position through _One on GuildPosition._ByGuildUserId with this Id, and
	/// the as-cast yields null for any other type. The setter also writes this member into the
	/// position's GuildUser property by reflection, so both ends point at each other. That step is
	/// skipped for null or when the property is absent.
	/// </summary>
	public GuildPosition GuildPosition { get { return _GuildPosition ?? GuildPosition.Models._One(GuildPosition._ByGuildUserId, Id) as GuildPosition; } protected set { _GuildPosition = value; if (value != null) {var pi = PropertyCache.GetProperty(typeof(GuildPosition), "GuildUser"); if (pi != null) {pi.SetValue(value, this, null);} } } }
	
		
	private List<DailyWantBack> _DailyWantBacks;
	/// <summary>
	/// The getter falls back to every DailyWantBack whose GuildUserId selector matches this Id. The
	/// setter stores the list and points each entry's GuildUser back at this member.
	/// </summary>
	public List<DailyWantBack> DailyWantBacks { get { return _DailyWantBacks ?? DailyWantBack.Models._Many(DailyWantBack._ByGuildUserId, Id) as List<DailyWantBack>; } protected set { _DailyWantBacks = value; var pi = PropertyCache.GetProperty(typeof(DailyWantBack), "GuildUser"); if (pi!=null){foreach (var model in value){pi.SetValue(model, this, null);}} } }
	
		
	private List<DailyWantBack> _TodayWantBacks;
	/// <summary>
	/// The fallback is the same _Many lookup keyed by Id as DailyWantBacks, with no date filter,
	/// and the setter sets the same back-reference on each entry.
	/// </summary>
	public List<DailyWantBack> TodayWantBacks { get { return _TodayWantBacks ?? DailyWantBack.Models._Many(DailyWantBack._ByGuildUserId, Id) as List<DailyWantBack>; } protected set { _TodayWantBacks = value; var pi = PropertyCache.GetProperty(typeof(DailyWantBack), "GuildUser"); if (pi!=null){foreach (var model in value){pi.SetValue(model, this, null);}} } }
	
	/// <summary>
	/// Reads through DailyWantBacks, so entries assigned by its setter take precedence over the
	/// model lookup.
	/// </summary>
	private DailyWantBack TodayWantBack()
    {
        // The whole calendar date is compared. The first match wins.
        return DailyWantBacks.Where(wb => wb.At.Date == Times.Now.Date)
                          .FirstOrDefault();
    }

    private DailyWantBack TomorrowWantBack()
    {
        // The date is taken after adding one day, so month ends roll over: on Jan 31 it matches
        // entries dated Feb 1.
        var tomorrow = Times.Now.AddDays(1).Date;
        return DailyWantBacks.Where(wb => wb.At.Date == tomorrow)
                          .FirstOrDefault();
    }

    public bool IsWantBackToday1()
    {
        var wb = TodayWantBack();
        // A dated entry overrides the default only when it exists and its side value is non-null.
        // With no entry, or an entry whose WantBackSide1 is null, the stored WantBackSide1 is
        // used.
        return wb == null || wb.WantBackSide1 == null ? WantBackSide1 : (bool)wb.WantBackSide1;
    }

    public bool IsWantBackToday2()
    {
        var wb = TodayWantBack();
        return wb == null || wb.WantBackSide2 == null ? WantBackSide2 : (bool)wb.WantBackSide2;
    }

    public bool IsWantBackToday3()
    {
        var wb = TodayWantBack();
        return wb == null || wb.WantBackSide3 == null ? WantBackSide3 : (bool)wb.WantBackSide3;
    }

    public bool IsWantBackTomorrow1()
    {
        var wb = TomorrowWantBack();
        // Uses the same override rule against tomorrow's entry. An entry for today has no effect
        // here.
        return wb == null || wb.WantBackSide1 == null ? WantBackSide1 : (bool)wb.WantBackSide1;
    }

    public bool IsWantBackTomorrow2()
    {
        var wb = TomorrowWantBack();
        return wb == null || wb.WantBackSide2 == null ? WantBackSide2 : (bool)wb.WantBackSide2;
    }

    public bool IsWantBackTomorrow3()
    {
        var wb = TomorrowWantBack();
        return wb == null || wb.WantBackSide3 == null ? WantBackSide3 : (bool)wb.WantBackSide3;
    }



    /// <summary>
    /// Maps index 0 to 9 onto the ten attendance flags. Any other index, including negatives,
    /// throws ArgumentException.
    /// </summary>
    public bool Attend(int i)
    {
        switch(i)
        {
            case 0: return Attend0;
            case 1: return Attend1;
            case 2: return Attend2;
            case 3: return Attend3;
            case 4: return Attend4;
            case 5: return Attend5;
            case 6: return Attend6;
            case 7: return Attend7;
            case 8: return Attend8;
            case 9: return Attend9;
            // The exception carries no message or parameter name.
            default: throw new ArgumentException();
        }
    }

    public static IEnumerable<GuildUser> Where(Func<GuildUser, bool> func)
    {
        return Models.Where(func);
    }

    public static GuildUser Find(int? id)
    {
        return Models.Find(id);
    }

    public static GuildUser First()
    {
        // Returns null when the current collection is empty.
        return Models.FirstOrDefault();
    }

    public static GuildUser Last()
    {
        return Models.LastOrDefault();
    }

	private static Models<GuildUser> _models = new Models<GuildUser>(new object[,]{{"id"}}, Creator());
	public static Models <GuildUser> Models { get { return _models; } }

    public static void Reload(object[,] data)
    {
        // Replaces the whole collection. Lookups made later through Find, _One or _Many on
        // GuildUser read the new rows.
        _models = new Models<GuildUser>(data, Creator());
    }

	public static Models<GuildUser>.Creator Creator()
    {
		int label = "label".GetHashCode();
		int level = "level".GetHashCode();
		int joinday = "joinday".GetHashCode();
		int leader_card_id = "leader_card_id".GetHashCode();
		int atk_dfn_sum = "atk_dfn_sum".GetHashCode();
		int login_at = "login_at".GetHashCode();
		int id = "id".GetHashCode();
		int leader = "leader".GetHashCode();
		int serve_p = "serve_p".GetHashCode();
		int user_id = "user_id".GetHashCode();
		int guild_id = "guild_id".GetHashCode();
		int last_battled_at = "last_battled_at".GetHashCode();
		int last_hearted_at = "last_hearted_at".GetHashCode();
		int current_battles_count = "current_battles_count".GetHashCode();
		int want_back_side1 = "want_back_side1".GetHashCode();
		int want_back_side2 = "want_back_side2".GetHashCode();
		int want_back_side3 = "want_back_side3".GetHashCode();
		int attend0 = "attend0".GetHashCode();
		int attend1 = "attend1".GetHashCode();
		int attend2 = "attend2".GetHashCode();
		int attend3 = "attend3".GetHashCode();
		int attend4 = "attend4".GetHashCode();
		int attend5 = "attend5".GetHashCode();
		int attend6 = "attend6".GetHashCode();
		int attend7 = "attend7".GetHashCode();
		int attend8 = "attend8".GetHashCode();
		int attend9 = "attend9".GetHashCode();
		int notified = "notified".GetHashCode();
		int known = "known".GetHashCode();
        // The hashes above are captured by this closure and shared by every record it builds.
        return delegate(int[] columns, object[] record)
        {
			var item = new GuildUser();
			for (int i=0;i<columns.Length;i++){ var col=columns[i];
				// A null cell leaves the property unset, so nullable dates stay null and other
				// fields keep 0, false or null. Dates go through Data.ToDateTime, and numbers and
				// flags through Convert.
				if(col==label){if(record[i]!=null)item.Label=Convert.ToString(record[i]);
				}else if(col==level){if(record[i]!=null)item.Level=Convert.ToInt32(record[i]);
				}else if(col==joinday){if(record[i]!=null)item.Joinday=Data.ToDateTime(record[i]);
				}else if(col==leader_card_id){if(record[i]!=null)item.LeaderCardId=Convert.ToInt32(record[i]);
				}else if(col==atk_dfn_sum){if(record[i]!=null)item.AtkDfnSum=Convert.ToInt32(record[i]);
				}else if(col==login_at){if(record[i]!=null)item.LoginAt=Data.ToDateTime(record[i]);
				}else if(col==id){if(record[i]!=null)item.Id=Convert.ToInt32(record[i]);
				}else if(col==leader){if(record[i]!=null)item.Leader=Convert.ToBoolean(record[i]);
				}else if(col==serve_p){if(record[i]!=null)item.ServeP=Convert.ToInt32(record[i]);
				}else if(col==user_id){if(record[i]!=null)item.UserId=Convert.ToInt32(record[i]);
				}else if(col==guild_id){if(record[i]!=null)item.GuildId=Convert.ToInt32(record[i]);
				}else if(col==last_battled_at){if(record[i]!=null)item.LastBattledAt=Data.ToDateTime(record[i]);
				}else if(col==last_hearted_at){if(record[i]!=null)item.LastHeartedAt=Data.ToDateTime(record[i]);
				}else if(col==current_battles_count){if(record[i]!=null)item.CurrentBattlesCount=Convert.ToInt32(record[i]);
				}else if(col==want_back_side1){if(record[i]!=null)item.WantBackSide1=Convert.ToBoolean(record[i]);
				}else if(col==want_back_side2){if(record[i]!=null)item.WantBackSide2=Convert.ToBoolean(record[i]);
				}else if(col==want_back_side3){if(record[i]!=null)item.WantBackSide3=Convert.ToBoolean(record[i]);
				}else if(col==attend0){if(record[i]!=null)item.Attend0=Convert.ToBoolean(record[i]);
				}else if(col==attend1){if(record[i]!=null)item.Attend1=Convert.ToBoolean(record[i]);
				}else if(col==attend2){if(record[i]!=null)item.Attend2=Convert.ToBoolean(record[i]);
				}else if(col==attend3){if(record[i]!=null)item.Attend3=Convert.ToBoolean(record[i]);
				}else if(col==attend4){if(record[i]!=null)item.Attend4=Convert.ToBoolean(record[i]);
				}else if(col==attend5){if(record[i]!=null)item.Attend5=Convert.ToBoolean(record[i]);
				}else if(col==attend6){if(record[i]!=null)item.Attend6=Convert.ToBoolean(record[i]);
				}else if(col==attend7){if(record[i]!=null)item.Attend7=Convert.ToBoolean(record[i]);
				}else if(col==attend8){if(record[i]!=null)item.Attend8=Convert.ToBoolean(record[i]);
				}else if(col==attend9){if(record[i]!=null)item.Attend9=Convert.ToBoolean(record[i]);
				}else if(col==notified){if(record[i]!=null)item.Notified=Convert.ToBoolean(record[i]);
				}else if(col==known){if(record[i]!=null)item.Known=Convert.ToBoolean(record[i]);
				}
				
			}
			return item;
        };
    }

    public override bool Equals(object obj)
    {
        if (base.Equals(obj))
        {
            return true;
        }

        return obj != null 
            && obj.GetType() == GetType() 
            && ((GuildUser)obj).Id == this.Id;
    }

    public override int GetHashCode()
    {
        // As with the other models, Id 0 hashes to 0 whatever the type.
        return this.GetType().GetHashCode() * Id.GetHashCode();
    }

    public override string ToString()
    {
		return string.Format("[GuildUser: Label={0}, Level={1}, Joinday={2}, LeaderCardId={3}, AtkDfnSum={4}, LoginAt={5}, Id={6}, Leader={7}, ServeP={8}, UserId={9}, GuildId={10}, LastBattledAt={11}, LastHeartedAt={12}, CurrentBattlesCount={13}, WantBackSide1={14}, WantBackSide2={15}, WantBackSide3={16}, Attend0={17}, Attend1={18}, Attend2={19}, Attend3={20}, Attend4={21}, Attend5={22}, Attend6={23}, Attend7={24}, Attend8={25}, Attend9={26}, Notified={27}, Known={28}]", Label, Level, Joinday, LeaderCardId, AtkDfnSum, LoginAt, Id, Leader, ServeP, UserId, GuildId, LastBattledAt, LastHeartedAt, CurrentBattlesCount, WantBackSide1, WantBackSide2, WantBackSide3, Attend0, Attend1, Attend2, Attend3, Attend4, Attend5, Attend6, Attend7, Attend8, Attend9, Notified, Known);
    }
}
