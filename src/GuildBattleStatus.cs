/*
 * Holds one guild battle's status as flat numbered properties for slots 0 to 30, plus shared heart
 * and combo state, and answers per-user queries over it. Each per-user method asks
 * GuildBattleMatch.No for the user's slot number. It passes that number to a private switch
 * helper, which returns the matching numbered property and throws ArgumentException for any number
 * outside 0 to 30. The heart methods add HeartLatencySecs and HeartReactionSecs to HeartStartAt.
 * The combo methods add a fixed five-minute window to each combo's start time, and the WithReset
 * variants report zero once that window has passed. GuildBattleMatch must be assigned before any
 * per-user call.
 */
using System;
using UnityEngine;

public class GuildBattleStatus
{
	/// <summary>
	/// Used only to turn a GuildUser into a slot number; every per-user method dereferences it, so
	/// a null value makes those calls throw NullReferenceException.
	/// </summary>
	public GuildBattleMatch GuildBattleMatch { get; set; }

	/// <summary>
	/// 300 seconds: a combo started at time T stays counted until T + 300 s, and combosWithReset
	/// resets it only when the current time is strictly later than that.
	/// </summary>
	const int COMBO_ENABLE_SECS = 5 * 60; // 発動状態のコンボの有効時間

	/// <summary>
	/// Resolves the user's slot and returns the matching Lp property through LP; a slot outside 0
	/// to 30 throws ArgumentException, as in every per-user method here.
	/// </summary>
	public int LimitPoint(GuildUser gu)
	{
		var no = GuildBattleMatch.No(gu); 
		return this.LP(no);
	}
	
	public int LimitPointRate(GuildUser gu)
	{
		var no = this.GuildBattleMatch.No(gu); 
		return this.LPRATE(no);
	}
	
	/// <summary>
	/// The int from LB converts implicitly to int?, so this never returns null; the same holds for
	/// LimitBreakLevel with LBLEVEL.
	/// </summary>
	public int? LimitBreakId(GuildUser gu)
	{
		var no = GuildBattleMatch.No(gu); 
		return this.LB(no);
	}
	
	public int? LimitBreakLevel(GuildUser gu)
	{
		var no = GuildBattleMatch.No(gu); 
		return this.LBLEVEL(no);
	}
	
	/// <summary>
	/// Divides current by maximum HP in float arithmetic, so a user at 750 of 1000 gets 0.75. A
	/// MaxHP of 0 yields positive infinity, or NaN when HP is also 0, rather than an exception. The
	/// slot is looked up once for HP and again for MaxHP.
	/// </summary>
	public float HpRatio(GuildUser gu)
	{
		return (float)this.HP(gu) / (float)this.MaxHP(gu);
	}
	
	/// <summary>
	/// The private HP(int) overload is chosen because no is an int, so this call does not recurse
	/// into itself; MaxHP and FreeSkillCount rely on the same overload resolution.
	/// </summary>
	public int HP(GuildUser gu)
	{
		var no = this.GuildBattleMatch.No(gu); 
		return this.HP(no);
	}
	
	public int MaxHP(GuildUser gu)
	{
		var no = this.GuildBattleMatch.No(gu); 
		return this.MaxHP(no);
	}
	
	public int FreeSkillCount(GuildUser gu)
	{
		var no = this.GuildBattleMatch.No(gu); 
		return this.FreeSkillCount(no);
	}
	
	/// <summary>
	/// Null when no heart has started; otherwise the start plus HeartLatencySecs, e.g. start + 10 s
	/// for a latency of 10.
	/// </summary>
	public DateTime? HeartReactAt()
	{
		var start = this.HeartStartAt;
		if (!start.HasValue) {
			return null;
		}
		return start.Value.AddSeconds(HeartLatencySecs);
	}
	
	/// <summary>
	/// The end comes after both waits: with latency 10 and reaction 20 it is start + 30 s, which is
	/// 20 s after HeartReactAt.
	/// </summary>
	public DateTime? HeartEndAt()
	{
		var start = this.HeartStartAt;
		if (!start.HasValue) {
			return null;
		}
		return start.Value.AddSeconds(HeartLatencySecs).AddSeconds(HeartReactionSecs);
	}
	
	/// <summary>
	/// Combines the stored assault count with its window end; see combosWithReset for when it reads
	/// as zero. The Yell and Shoot variants differ only in the count and end time they pass.
	/// </summary>
	public int AssaultCombosWithReset()
	{
		return combosWithReset(AssaultCombos, AssaultComboEndAt());
	}
	
	public int YellCombosWithReset()
	{
		return combosWithReset(YellCombos, YellComboEndAt());
	}
	
	public int ShootCombosWithReset()
	{
		return combosWithReset(ShootCombos, ShootComboEndAt());
	}

	/// <summary>
	/// Returns zero only when the count is positive, both times are known and the current time is
	/// strictly past the end. In every other case, including a null end time, the stored count
	/// comes back unchanged. Example: count 4 with end T + 300 s gives 0 at T + 301 s and 4 at
	/// exactly T + 300 s. The stored property itself is never cleared, so the reset is recomputed
	/// on every call.
	/// </summary>
	private int combosWithReset(int comboCount, DateTime? comboEndAt)
	{
		// Casting to DateTime? lets the check below treat the current time the same way as the
		// nullable end time.
		var now = (DateTime?)Times.Now;
		// A count of 0 or below is returned as is, without reading the clock.
		if (comboCount > 0) {
			if (now != null && comboEndAt != null && now.Value > comboEndAt.Value) {
				return 0;
			}
		}
		return comboCount;
	}
	
	/// <summary>
	/// End of the assault combo window, or null when AssaultComboAt is null; the Magic, Yell and
	/// Shoot versions differ only in the timestamp they pass.
	/// </summary>
	public DateTime? AssaultComboEndAt()
	{
		return calculateComboEnableSecs(AssaultComboAt);
	}
	
	public DateTime? MagicComboEndAt()
	{
		return calculateComboEnableSecs(MagicComboAt);
	}
	
	public DateTime? YellComboEndAt()
	{
		return calculateComboEnableSecs(YellComboAt);
	}
	
	public DateTime? ShootComboEndAt()
	{
		return calculateComboEnableSecs(ShootComboAt);
	}
	
	/// <summary>
	/// Returns a moment, not a number of seconds: the given timestamp plus COMBO_ENABLE_SECS, or
	/// null for a null input.
	/// </summary>
	private DateTime? calculateComboEnableSecs(DateTime? dateTime)
	{
		if (!dateTime.HasValue) {
			return null;
		}
		return dateTime.Value.AddSeconds(COMBO_ENABLE_SECS);
	}
	
	/// <summary>
	/// Hp0..Hp30 and MaxHp0..MaxHp30 hold one current/maximum pair per slot, read by HP(int) and
	/// MaxHP(int). Supporting another slot means adding properties here and a case in each switch
	/// helper. Setters are protected, so only this class or a derived one can assign any of these
	/// values.
	/// </summary>
	public int Hp0 { get; protected set; }
	public int MaxHp0 { get; protected set; }
	public int Hp1 { get; protected set; }
	public int MaxHp1 { get; protected set; }
	public int Hp2 { get; protected set; }
	public int MaxHp2 { get; protected set; }
	public int Hp3 { get; protected set; }
	public int MaxHp3 { get; protected set; }
	public int Hp4 { get; protected set; }
	public int MaxHp4 { get; protected set; }
	public int Hp5 { get; protected set; }
	public int MaxHp5 { get; protected set; }
	public int Hp6 { get; protected set; }
	public int MaxHp6 { get; protected set; }
	public int Hp7 { get; protected set; }
	public int MaxHp7 { get; protected set; }
	public int Hp8 { get; protected set; }
	public int MaxHp8 { get; protected set; }
	public int Hp9 { get; protected set; }
	public int MaxHp9 { get; protected set; }
	public int Hp10 { get; protected set; }
	public int MaxHp10 { get; protected set; }
	public int Hp11 { get; protected set; }
	public int MaxHp11 { get; protected set; }
	public int Hp12 { get; protected set; }
	public int MaxHp12 { get; protected set; }
	public int Hp13 { get; protected set; }
	public int MaxHp13 { get; protected set; }
	public int Hp14 { get; protected set; }
	public int MaxHp14 { get; protected set; }
	public int Hp15 { get; protected set; }
	public int MaxHp15 { get; protected set; }
	public int Hp16 { get; protected set; }
	public int MaxHp16 { get; protected set; }
	public int Hp17 { get; protected set; }
	public int MaxHp17 { get; protected set; }
	public int Hp18 { get; protected set; }
	public int MaxHp18 { get; protected set; }
	public int Hp19 { get; protected set; }
	public int MaxHp19 { get; protected set; }
	public int Hp20 { get; protected set; }
	public int MaxHp20 { get; protected set; }
	public int Hp21 { get; protected set; }
	public int MaxHp21 { get; protected set; }
	public int Hp22 { get; protected set; }
	public int MaxHp22 { get; protected set; }
	public int Hp23 { get; protected set; }
	public int MaxHp23 { get; protected set; }
	public int Hp24 { get; protected set; }
	public int MaxHp24 { get; protected set; }
	public int Hp25 { get; protected set; }
	public int MaxHp25 { get; protected set; }
	public int Hp26 { get; protected set; }
	public int MaxHp26 { get; protected set; }
	public int Hp27 { get; protected set; }
	public int MaxHp27 { get; protected set; }
	public int Hp28 { get; protected set; }
	public int MaxHp28 { get; protected set; }
	public int Hp29 { get; protected set; }
	public int MaxHp29 { get; protected set; }
	public int Hp30 { get; protected set; }
	public int MaxHp30 { get; protected set; }
	public int BattleP { get; protected set; }
	/// <summary>
	/// Lb0..Lb30 are read by LB and returned through LimitBreakId; like every numbered group here,
	/// they are indexed 0 to 30.
	/// </summary>
	public int Lb0 { get; protected set; }
	public int Lb1 { get; protected set; }
	public int Lb2 { get; protected set; }
	public int Lb3 { get; protected set; }
	public int Lb4 { get; protected set; }
	public int Lb5 { get; protected set; }
	public int Lb6 { get; protected set; }
	public int Lb7 { get; protected set; }
	public int Lb8 { get; protected set; }
	public int Lb9 { get; protected set; }
	public int Lb10 { get; protected set; }
	public int Lb11 { get; protected set; }
	public int Lb12 { get; protected set; }
	public int Lb13 { get; protected set; }
	public int Lb14 { get; protected set; }
	public int Lb15 { get; protected set; }
	public int Lb16 { get; protected set; }
	public int Lb17 { get; protected set; }
	public int Lb18 { get; protected set; }
	public int Lb19 { get; protected set; }
	public int Lb20 { get; protected set; }
	public int Lb21 { get; protected set; }
	public int Lb22 { get; protected set; }
	public int Lb23 { get; protected set; }
	public int Lb24 { get; protected set; }
	public int Lb25 { get; protected set; }
	public int Lb26 { get; protected set; }
	public int Lb27 { get; protected set; }
	public int Lb28 { get; protected set; }
	public int Lb29 { get; protected set; }
	public int Lb30 { get; protected set; }
	/// <summary>
	/// LbLevel0..LbLevel30 are read by LBLEVEL and returned through LimitBreakLevel.
	/// </summary>
	public int LbLevel0 { get; protected set; }
	public int LbLevel1 { get; protected set; }
	public int LbLevel2 { get; protected set; }
	public int LbLevel3 { get; protected set; }
	public int LbLevel4 { get; protected set; }
	public int LbLevel5 { get; protected set; }
	public int LbLevel6 { get; protected set; }
	public int LbLevel7 { get; protected set; }
	public int LbLevel8 { get; protected set; }
	public int LbLevel9 { get; protected set; }
	public int LbLevel10 { get; protected set; }
	public int LbLevel11 { get; protected set; }
	public int LbLevel12 { get; protected set; }
	public int LbLevel13 { get; protected set; }
	public int LbLevel14 { get; protected set; }
	public int LbLevel15 { get; protected set; }
	public int LbLevel16 { get; protected set; }
	public int LbLevel17 { get; protected set; }
	public int LbLevel18 { get; protected set; }
	public int LbLevel19 { get; protected set; }
	public int LbLevel20 { get; protected set; }
	public int LbLevel21 { get; protected set; }
	public int LbLevel22 { get; protected set; }
	public int LbLevel23 { get; protected set; }
	public int LbLevel24 { get; protected set; }
	public int LbLevel25 { get; protected set; }
	public int LbLevel26 { get; protected set; }
	public int LbLevel27 { get; protected set; }
	public int LbLevel28 { get; protected set; }
	public int LbLevel29 { get; protected set; }
	public int LbLevel30 { get; protected set; }
	/// <summary>
	/// Lp0..Lp30 are read by LP and returned through LimitPoint.
	/// </summary>
	public int Lp0 { get; protected set; }
	public int Lp1 { get; protected set; }
	public int Lp2 { get; protected set; }
	public int Lp3 { get; protected set; }
	public int Lp4 { get; protected set; }
	public int Lp5 { get; protected set; }
	public int Lp6 { get; protected set; }
	public int Lp7 { get; protected set; }
	public int Lp8 { get; protected set; }
	public int Lp9 { get; protected set; }
	public int Lp10 { get; protected set; }
	public int Lp11 { get; protected set; }
	public int Lp12 { get; protected set; }
	public int Lp13 { get; protected set; }
	public int Lp14 { get; protected set; }
	public int Lp15 { get; protected set; }
	public int Lp16 { get; protected set; }
	public int Lp17 { get; protected set; }
	public int Lp18 { get; protected set; }
	public int Lp19 { get; protected set; }
	public int Lp20 { get; protected set; }
	public int Lp21 { get; protected set; }
	public int Lp22 { get; protected set; }
	public int Lp23 { get; protected set; }
	public int Lp24 { get; protected set; }
	public int Lp25 { get; protected set; }
	public int Lp26 { get; protected set; }
	public int Lp27 { get; protected set; }
	public int Lp28 { get; protected set; }
	public int Lp29 { get; protected set; }
	public int Lp30 { get; protected set; }
	/// <summary>
	/// LpRate0..LpRate30 are read by LPRATE and returned through LimitPointRate as plain ints.
	/// </summary>
	public int LpRate0 { get; protected set; }
	public int LpRate1 { get; protected set; }
	public int LpRate2 { get; protected set; }
	public int LpRate3 { get; protected set; }
	public int LpRate4 { get; protected set; }
	public int LpRate5 { get; protected set; }
	public int LpRate6 { get; protected set; }
	public int LpRate7 { get; protected set; }
	public int LpRate8 { get; protected set; }
	public int LpRate9 { get; protected set; }
	public int LpRate10 { get; protected set; }
	public int LpRate11 { get; protected set; }
	public int LpRate12 { get; protected set; }
	public int LpRate13 { get; protected set; }
	public int LpRate14 { get; protected set; }
	public int LpRate15 { get; protected set; }
	public int LpRate16 { get; protected set; }
	public int LpRate17 { get; protected set; }
	public int LpRate18 { get; protected set; }
	public int LpRate19 { get; protected set; }
	public int LpRate20 { get; protected set; }
	public int LpRate21 { get; protected set; }
	public int LpRate22 { get; protected set; }
	public int LpRate23 { get; protected set; }
	public int LpRate24 { get; protected set; }
	public int LpRate25 { get; protected set; }
	public int LpRate26 { get; protected set; }
	public int LpRate27 { get; protected set; }
	public int LpRate28 { get; protected set; }
	public int LpRate29 { get; protected set; }
	public int LpRate30 { get; protected set; }
	/// <summary>
	/// FreeSkillCount0..FreeSkillCount30 are read by the private FreeSkillCount(int) overload.
	/// </summary>
	public int FreeSkillCount0 { get; protected set; }
	public int FreeSkillCount1 { get; protected set; }
	public int FreeSkillCount2 { get; protected set; }
	public int FreeSkillCount3 { get; protected set; }
	public int FreeSkillCount4 { get; protected set; }
	public int FreeSkillCount5 { get; protected set; }
	public int FreeSkillCount6 { get; protected set; }
	public int FreeSkillCount7 { get; protected set; }
	public int FreeSkillCount8 { get; protected set; }
	public int FreeSkillCount9 { get; protected set; }
	public int FreeSkillCount10 { get; protected set; }
	public int FreeSkillCount11 { get; protected set; }
	public int FreeSkillCount12 { get; protected set; }
	public int FreeSkillCount13 { get; protected set; }
	public int FreeSkillCount14 { get; protected set; }
	public int FreeSkillCount15 { get; protected set; }
	public int FreeSkillCount16 { get; protected set; }
	public int FreeSkillCount17 { get; protected set; }
	public int FreeSkillCount18 { get; protected set; }
	public int FreeSkillCount19 { get; protected set; }
	public int FreeSkillCount20 { get; protected set; }
	public int FreeSkillCount21 { get; protected set; }
	public int FreeSkillCount22 { get; protected set; }
	public int FreeSkillCount23 { get; protected set; }
	public int FreeSkillCount24 { get; protected set; }
	public int FreeSkillCount25 { get; protected set; }
	public int FreeSkillCount26 { get; protected set; }
	public int FreeSkillCount27 { get; protected set; }
	public int FreeSkillCount28 { get; protected set; }
	public int FreeSkillCount29 { get; protected set; }
	public int FreeSkillCount30 { get; protected set; }
	/// <summary>
	/// Heart values belong to the whole status rather than to a slot; a null HeartStartAt is what
	/// makes HeartReactAt and HeartEndAt return null.
	/// </summary>
	public int? HeartId { get; protected set; }
	public DateTime? HeartStartAt { get; protected set; }
	public int HeartLatencySecs { get; protected set; }
	public int HeartBootGuildUserId { get; protected set; }
	public int HeartBootBeastId { get; protected set; }
	public int HeartReactionSecs { get; protected set; }
	public int? HeartLevel { get; protected set; }
	/// <summary>
	/// Each combo kind keeps a count, a start time and an optional user id; the start time feeds
	/// calculateComboEnableSecs to give the five-minute window end.
	/// </summary>
	public int AssaultCombos { get; protected set; }
	public DateTime? AssaultComboAt { get; protected set; }
	public int? AssaultComboGuildUserId { get; protected set; }
	public int MagicCombos { get; protected set; }
	public DateTime? MagicComboAt { get; protected set; }
	public int? MagicComboGuildUserId { get; protected set; }
	public int YellCombos { get; protected set; }
	public DateTime? YellComboAt { get; protected set; }
	public int? YellComboGuildUserId { get; protected set; }
	public int ShootCombos { get; protected set; }
	public DateTime? ShootComboAt { get; protected set; }
	public int? ShootComboGuildUserId { get; protected set; }
	public float ApReduceRate { get; protected set; }
	public int MagicChainCount { get; protected set; }

	/// <summary>
	/// Maps a slot number to its LpRate property. The switch covers 0 to 30, and anything else,
	/// such as -1 or 31, falls through to ArgumentException. The five helpers below share this
	/// layout, so their cases must stay in step with the property lists above.
	/// </summary>
	private int LPRATE(int no)
	{
		switch (no) {
		case 0: return this.LpRate0;
		case 1: return this.LpRate1;
		case 2: return this.LpRate2;
		case 3: return this.LpRate3;
		case 4: return this.LpRate4;
		case 5: return this.LpRate5;
		case 6: return this.LpRate6;
		case 7: return this.LpRate7;
		case 8: return this.LpRate8;
		case 9: return this.LpRate9;
		case 10: return this.LpRate10;
		case 11: return this.LpRate11;
		case 12: return this.LpRate12;
		case 13: return this.LpRate13;
		case 14: return this.LpRate14;
		case 15: return this.LpRate15;
		case 16: return this.LpRate16;
		case 17: return this.LpRate17;
		case 18: return this.LpRate18;
		case 19: return this.LpRate19;
		case 20: return this.LpRate20;
		case 21: return this.LpRate21;
		case 22: return this.LpRate22;
		case 23: return this.LpRate23;
		case 24: return this.LpRate24;
		case 25: return this.LpRate25;
		case 26: return this.LpRate26;
		case 27: return this.LpRate27;
		case 28: return this.LpRate28;
		case 29: return this.LpRate29;
		case 30: return this.LpRate30;
		}
		// Reached only when no case matched; the exception carries no message, so callers see only
		// the type.
		throw new ArgumentException();
	}
	
	/// <summary>
	/// Same slot mapping as LPRATE, over the LbLevel properties.
	/// </summary>
	private int LBLEVEL(int no)
	{
		switch (no) {
		case 0: return this.LbLevel0;
		case 1: return this.LbLevel1;
		case 2: return this.LbLevel2;
		case 3: return this.LbLevel3;
		case 4: return this.LbLevel4;
		case 5: return this.LbLevel5;
		case 6: return this.LbLevel6;
		case 7: return this.LbLevel7;
		case 8: return this.LbLevel8;
		case 9: return this.LbLevel9;
		case 10: return this.LbLevel10;
		case 11: return this.LbLevel11;
		case 12: return this.LbLevel12;
		case 13: return this.LbLevel13;
		case 14: return this.LbLevel14;
		case 15: return this.LbLevel15;
		case 16: return this.LbLevel16;
		case 17: return this.LbLevel17;
		case 18: return this.LbLevel18;
		case 19: return this.LbLevel19;
		case 20: return this.LbLevel20;
		case 21: return this.LbLevel21;
		case 22: return this.LbLevel22;
		case 23: return this.LbLevel23;
		case 24: return this.LbLevel24;
		case 25: return this.LbLevel25;
		case 26: return this.LbLevel26;
		case 27: return this.LbLevel27;
		case 28: return this.LbLevel28;
		case 29: return this.LbLevel29;
		case 30: return this.LbLevel30;
		}
		throw new ArgumentException();
	}
	
	/// <summary>
	/// Same slot mapping, over the Lb properties.
	/// </summary>
	private int LB(int no)
	{
		switch (no) {
		case 0: return this.Lb0;
		case 1: return this.Lb1;
		case 2: return this.Lb2;
		case 3: return this.Lb3;
		case 4: return this.Lb4;
		case 5: return this.Lb5;
		case 6: return this.Lb6;
		case 7: return this.Lb7;
		case 8: return this.Lb8;
		case 9: return this.Lb9;
		case 10: return this.Lb10;
		case 11: return this.Lb11;
		case 12: return this.Lb12;
		case 13: return this.Lb13;
		case 14: return this.Lb14;
		case 15: return this.Lb15;
		case 16: return this.Lb16;
		case 17: return this.Lb17;
		case 18: return this.Lb18;
		case 19: return this.Lb19;
		case 20: return this.Lb20;
		case 21: return this.Lb21;
		case 22: return this.Lb22;
		case 23: return this.Lb23;
		case 24: return this.Lb24;
		case 25: return this.Lb25;
		case 26: return this.Lb26;
		case 27: return this.Lb27;
		case 28: return this.Lb28;
		case 29: return this.Lb29;
		case 30: return this.Lb30;
		}
		throw new ArgumentException();
	}
	
	/// <summary>
	/// Same slot mapping, over the Lp properties.
	/// </summary>
	private int LP(int no)
	{
		switch (no) {
		case 0: return this.Lp0;
		case 1: return this.Lp1;
		case 2: return this.Lp2;
		case 3: return this.Lp3;
		case 4: return this.Lp4;
		case 5: return this.Lp5;
		case 6: return this.Lp6;
		case 7: return this.Lp7;
		case 8: return this.Lp8;
		case 9: return this.Lp9;
		case 10: return this.Lp10;
		case 11: return this.Lp11;
		case 12: return this.Lp12;
		case 13: return this.Lp13;
		case 14: return this.Lp14;
		case 15: return this.Lp15;
		case 16: return this.Lp16;
		case 17: return this.Lp17;
		case 18: return this.Lp18;
		case 19: return this.Lp19;
		case 20: return this.Lp20;
		case 21: return this.Lp21;
		case 22: return this.Lp22;
		case 23: return this.Lp23;
		case 24: return this.Lp24;
		case 25: return this.Lp25;
		case 26: return this.Lp26;
		case 27: return this.Lp27;
		case 28: return this.Lp28;
		case 29: return this.Lp29;
		case 30: return this.Lp30;
		}
		throw new ArgumentException();
	}
	
	/// <summary>
	/// Same slot mapping, over the Hp properties; paired with MaxHP below by HpRatio.
	/// </summary>
	private int HP(int no)
	{
		switch (no) {
		case 0: return this.Hp0;
		case 1: return this.Hp1;
		case 2: return this.Hp2;
		case 3: return this.Hp3;
		case 4: return this.Hp4;
		case 5: return this.Hp5;
		case 6: return this.Hp6;
		case 7: return this.Hp7;
		case 8: return this.Hp8;
		case 9: return this.Hp9;
		case 10: return this.Hp10;
		case 11: return this.Hp11;
		case 12: return this.Hp12;
		case 13: return this.Hp13;
		case 14: return this.Hp14;
		case 15: return this.Hp15;
		case 16: return this.Hp16;
		case 17: return this.Hp17;
		case 18: return this.Hp18;
		case 19: return this.Hp19;
		case 20: return this.Hp20;
		case 21: return this.Hp21;
		case 22: return this.Hp22;
		case 23: return this.Hp23;
		case 24: return this.Hp24;
		case 25: return this.Hp25;
		case 26: return this.Hp26;
		case 27: return this.Hp27;
		case 28: return this.Hp28;
		case 29: return this.Hp29;
		case 30: return this.Hp30;
		}
		throw new ArgumentException();
	}
	
	/// <summary>
	/// Same slot mapping, over the MaxHp properties.
	/// </summary>
	private int MaxHP(int no)
	{
		switch (no) {
		case 0: return this.MaxHp0;
		case 1: return this.MaxHp1;
		case 2: return this.MaxHp2;
		case 3: return this.MaxHp3;
		case 4: return this.MaxHp4;
		case 5: return this.MaxHp5;
		case 6: return this.MaxHp6;
		case 7: return this.MaxHp7;
		case 8: return this.MaxHp8;
		case 9: return this.MaxHp9;
		case 10: return this.MaxHp10;
		case 11: return this.MaxHp11;
		case 12: return this.MaxHp12;
		case 13: return this.MaxHp13;
		case 14: return this.MaxHp14;
		case 15: return this.MaxHp15;
		case 16: return this.MaxHp16;
		case 17: return this.MaxHp17;
		case 18: return this.MaxHp18;
		case 19: return this.MaxHp19;
		case 20: return this.MaxHp20;
		case 21: return this.MaxHp21;
		case 22: return this.MaxHp22;
		case 23: return this.MaxHp23;
		case 24: return this.MaxHp24;
		case 25: return this.MaxHp25;
		case 26: return this.MaxHp26;
		case 27: return this.MaxHp27;
		case 28: return this.MaxHp28;
		case 29: return this.MaxHp29;
		case 30: return this.MaxHp30;
		}
		throw new ArgumentException();
	}
	
	/// <summary>
	/// Shares its name with the public FreeSkillCount(GuildUser); the int argument routes the
	/// public method here.
	/// </summary>
	private int FreeSkillCount(int no)
	{
		switch (no) {
		case 0: return this.FreeSkillCount0;
		case 1: return this.FreeSkillCount1;
		case 2: return this.FreeSkillCount2;
		case 3: return this.FreeSkillCount3;
		case 4: return this.FreeSkillCount4;
		case 5: return this.FreeSkillCount5;
		case 6: return this.FreeSkillCount6;
		case 7: return this.FreeSkillCount7;
		case 8: return this.FreeSkillCount8;
		case 9: return this.FreeSkillCount9;
		case 10: return this.FreeSkillCount10;
		case 11: return this.FreeSkillCount11;
		case 12: return this.FreeSkillCount12;
		case 13: return this.FreeSkillCount13;
		case 14: return this.FreeSkillCount14;
		case 15: return this.FreeSkillCount15;
		case 16: return this.FreeSkillCount16;
		case 17: return this.FreeSkillCount17;
		case 18: return this.FreeSkillCount18;
		case 19: return this.FreeSkillCount19;
		case 20: return this.FreeSkillCount20;
		case 21: return this.FreeSkillCount21;
		case 22: return this.FreeSkillCount22;
		case 23: return this.FreeSkillCount23;
		case 24: return this.FreeSkillCount24;
		case 25: return this.FreeSkillCount25;
		case 26: return this.FreeSkillCount26;
		case 27: return this.FreeSkillCount27;
		case 28: return this.FreeSkillCount28;
		case 29: return this.FreeSkillCount29;
		case 30: return this.FreeSkillCount30;
		}
		throw new ArgumentException();
	}
}
