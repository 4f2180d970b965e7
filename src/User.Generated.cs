/*
 * Holds one player's record loaded from tabular rows and derives game state from it. Creator turns
 * each row into a User by matching precomputed column-name hashes, and Reload swaps the whole
 * static store, whose first entry is exposed as Me. Relationship properties return a list or
 * object cached by their protected setter; otherwise they query the related model's store by this
 * Id or by a stored foreign key on every read. Helper members combine those relations with
 * settings and the clock to answer questions about items, blocks, decks, stamina regain, guild
 * position bonuses and guild battle timing, and several of them read Me instead of the instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public partial class User : IModel {
	/// <summary>
	/// These fields hold values assigned through the protected setters further down. While a field
	/// is null, the matching getter falls back to a store lookup on every read, so assigning null
	/// brings back the lookup.
	/// </summary>
	private List<UserMission> _UserMissions;
	private List<UserBingoMissionBoard> _UserBingoMissionBoards;
	private List<UserCard> _UserCards;
	private List<UserBeast> _UserBeasts;
	private List<UserDeck> _UserDecks;
	private List<UserItem> _UserItems;
	private List<UserFav> _UserFavs;
	private List<UserBlock> _UserBlocks;
	private List<UserPotential> _UserPotentials;
	private List<UserSlime> _UserSlimes;
	private List<UserBoss> _UserBosses;
	private List<UserLoginReward> _UserLoginRewards;
	private List<User> _InviteUsers;
	private List<UserTitle> _UserTitles;
	private UserTwitterParameter _UserTwitterParameter;
	private GuildUser _GuildUser;
	private UserSearch _UserSearch;
	private UserSetting _UserSetting;
	private UserSummary _UserSummary;
	private UserCapture _UserCapture;
	private UserScout _UserScout;
	private Card _LeaderCard;
	/// <summary>
	/// Key selectors that expose each foreign-key id. InviteUsers passes _ByInvitedUserId to _Many
	/// to find the users whose InvitedUserId equals this Id.
	/// </summary>
	public static Func<User, int?> _ByLeaderCardId = (a) => a.LeaderCardId;
	private UserCard _PowerupUserCard;
	public static Func<User, int?> _ByPowerupUserCardId = (a) => a.PowerupUserCardId;
	private UserCard _EvolUserCard;
	public static Func<User, int?> _ByEvolUserCardId = (a) => a.EvolUserCardId;
	private UserBeast _PowerupUserBeast;
	public static Func<User, int?> _ByPowerupUserBeastId = (a) => a.PowerupUserBeastId;
	private UserBeast _EvolUserBeast;
	public static Func<User, int?> _ByEvolUserBeastId = (a) => a.EvolUserBeastId;
	private User _InvitedUser;
	public static Func<User, int?> _ByInvitedUserId = (a) => a.InvitedUserId;

	/// <summary>
	/// Starts as a store built from a header row holding only "id" and no records. Reload assigns a
	/// new Models object, so a reference fetched earlier still points at the old data.
	/// </summary>
	private static Models<User> _models = new Models<User>(
		new [,]{
			{"id"}
		}
		, Creator());

	public int testStamina = 2;

	/// <summary>
	/// Returns And whatever the instance's own Os value is.
	/// </summary>
	public static User.OS AppOSType {
		get{ return OS.And; }
	}
	/// <summary>
	/// The first entry of the store, or null when it is empty. Many helpers here dereference Me, so
	/// the player's row must be loaded first.
	/// </summary>
	public static User Me { get { return Models.FirstOrDefault (); } }

	public bool IsTutorialFinished() {
		return TutorialFinishedAt != null;
	}

	/// <summary>
	/// Counts days from LoginAt, and uses Birthday when LoginAt is null.
	/// </summary>
	public int PlayDays
	{
		get{ return Times.DaysFrom (LoginAt ?? Birthday); }
	}


	/// <summary>
	/// Keeps only the missions whose Mission is not flagged as a bingo panel.
	/// </summary>
	public List<UserMission> UserMissionsWithoutBingoMission {
		get { return UserMissions.Where (a => !a.Mission.IsBingoPanel).ToList (); }
	}

	/// <summary>
	/// Takes the first UserItem with this ItemId and returns 0 when the user holds none.
	/// </summary>
	public int Amount( int itemId ){
		UserItem useritem = UserItems.Where( a => a.ItemId == itemId ).FirstOrDefault();
		return (useritem!=null)?useritem.Amount:0;
	}

	/// <summary>
	/// The enum value is cast straight to an item id, so each Item.Types value must equal the id of
	/// its item.
	/// </summary>
	public int Amount( Item.Types type){
		return Amount((int)type);
	}

	/// <summary>
	/// When the user holds none, the unit comes from the master Item row. The int 0 is concatenated
	/// with that unit, so a unit of "pt" yields "0pt".
	/// </summary>
	public string AmountWithUnit( int itemId ){
		UserItem useritem = UserItems.Where( a => a.ItemId == itemId ).FirstOrDefault();
		if (useritem == null) {
			Item item = Item.Where(a => a.Id == itemId).FirstOrDefault();
			return 0 + item.Unit;
		}
		return useritem.Amount + useritem.Item.Unit;
	}

	public string AmountWithUnit( Item.Types type){
		return AmountWithUnit((int)type);
	}

	#region HELPER

	/// <summary>
	/// GuildUser queries the store when it is not cached, so this reflects the current store
	/// contents.
	/// </summary>
	public bool IsGuildJoined()
	{
		return GuildUser != null;
	}


	[Obsolete("GuildUserがnullだった場合に落ちるため、JoinedGuild()をご使用下さい", false)]
	public Guild Guild
	{
		get{ return GuildUser.Guild; }
	}

	/// <summary>
	/// Returns null when there is no GuildUser instead of dereferencing it.
	/// </summary>
	public Guild JoinedGuild()
	{
		if (!IsGuildJoined ()) {
			return null;
		}
		return GuildUser.Guild;
	}
		
	/// <summary>
	/// A powder that was never used is usable. Otherwise Times.Now.IsForwardDay compares the last
	/// use with now, using the configured day-change hour as the day boundary.
	/// </summary>
	public bool UsableFreeSlimePowder
	{
		get
		{
			if (FreePowderUsedAt == null)
			{
				return true;
			}
			return Times.Now.IsForwardDay((DateTime)FreePowderUsedAt, GlobalSetting.AppChangeDayHour);
		}
	}

	/// <summary>
	/// Scans every UserBlock in the global store for a row from Me to this user, not just this
	/// user's own blocks.
	/// </summary>
	public bool IsBlockedByMe()
	{
		return UserBlock.Models
			.Where(a => a.UserId == Me.Id && a.TargetUserId == Id)
			.ToList()
			.Count > 0;
	}

	/// <summary>
	/// Looks only at blocks owned by this instance, matched on the target's Id.
	/// </summary>
	public bool IsBlockedTarget(User target)
	{
		return UserBlocks.Any(x => x.TargetUserId == target.Id);
	}

	/// <summary>
	/// The cap of 20 counts all blocks this user holds, whatever their age.
	/// </summary>
	public bool IsBlocksLimit()
	{
		return UserBlocks.Count >= 20;
	}

	/// <summary>
	/// Builds a "year_dayOfYear" key so that only blocks made on the same calendar day as Times.Now
	/// are counted. Five or more such blocks reach the daily cap.
	/// </summary>
	public bool IsBlocksLimitToday()
	{
		var today = string.Format("{0}_{1}", Times.Now.Year, Times.Now.DayOfYear);

		return UserBlocks.Count(x => string.Format("{0}_{1}", x.At.Year, x.At.DayOfYear) == today) >= 5;
	}

	/// <summary>
	/// The cap comes from GlobalSetting.instance.MaxFav rather than a constant.
	/// </summary>
	public bool IsFavsLimit()
	{
		return UserFavs.Count >= GlobalSetting.instance.MaxFav;
	}

	/// <summary>
	/// Flattens the cards of every deck and drops duplicates by Id, because one card can sit in
	/// several decks.
	/// </summary>
	public List<UserCard> UserCardsInDeck()
	{
		return UserDecks.SelectMany(x => x.UserCards).DistinctBy(x => x.Id).ToList();
	}

	/// <summary>
	/// Same as UserCardsInDeck but limited to decks whose Used flag is set.
	/// </summary>
	public List<UserCard> UserCardsInMainDeck()
	{
		return UserDecks.Where(a => a.Used).SelectMany(x => x.UserCards).DistinctBy(x => x.Id).ToList();
	}

	/// <summary>
	/// Removes every card whose Id appears in any deck, main or not.
	/// </summary>
	public List<UserCard> UserCardsNotInDeck()
	{
		return UserCards.ExceptBy(UserCardsInDeck(), x => x.Id).ToList();
	}

	/// <summary>
	/// Beast counterpart of UserCardsInDeck, deduplicated by Id across decks.
	/// </summary>
	public List<UserBeast> UserBeastsInDeck()
	{
		return UserDecks.SelectMany(x => x.UserBeasts).DistinctBy(x => x.Id).ToList();
	}

	public List<UserBeast> UserBeastsInMainDeck()
	{
		return UserDecks.Where(a => a.Used).SelectMany(x => x.UserBeasts).DistinctBy(x => x.Id).ToList();
	}

	/// <summary>
	/// Removes every beast whose Id appears in any deck.
	/// </summary>
	public List<UserBeast> UserBeastsNotInDeck()
	{
		return UserBeasts.ExceptBy(UserBeastsInDeck(), x => x.Id).ToList();
	}

	/// <summary>
	/// Cards come first, then beasts, each in the order their NotInDeck method returns.
	/// </summary>
	public List<IUserUnit> UserUnitsNotInDeck()
	{
		List<IUserUnit> list = new List<IUserUnit>();

		foreach (UserCard card in UserCardsNotInDeck())
		{
			list.Add(card);
		}
		foreach (UserBeast beast in UserBeastsNotInDeck())
		{
			list.Add(beast);
		}

		return list;
	}

	/// <summary>
	/// These compare the raw stored int. An unknown DeckOpenType makes all three false, although
	/// DeckOpenTypeEnum maps it to Close.
	/// </summary>
	public bool IsClose
	{
		get{ return DeckOpenType == (int)DECK_OPEN_TYPE.Close; }
	}
	public bool IsGuildOnly
	{
		get{ return DeckOpenType == (int)DECK_OPEN_TYPE.GuildOnly; }
	}
	public bool IsFree
	{
		get{ return DeckOpenType == (int)DECK_OPEN_TYPE.Free; }
	}
	public bool IsIos
	{
		get{ return Os == (int)OS.Ios; }
	}
	public bool IsAnd
	{
		get{ return Os == (int)OS.And; }
	}

	/// <summary>
	/// Queries the UserUnit store by UserId on each read rather than using a cache.
	/// </summary>
	public List<IUserUnit> UserUnits 
	{
		get
		{
			return UserUnit.Where(u => u.UserId == Id).ToList();
		}
	}

	/// <summary>
	/// The first deck flagged Used, or null when none is flagged.
	/// </summary>
	public UserDeck UsedDeck {
		get {
			return UserDecks.FirstOrDefault (x => x.Used);
		}
	}

	/// <summary>
	/// The cast applies to the numerator, so this is float division. With PrevLevelExp 100,
	/// NextLevelExp 300, Exp 150 and SavedExp 50 the result is 100 / 200 = 0.5. Equal level bounds
	/// give infinity or NaN rather than an exception.
	/// </summary>
	public float ExpProgressValue ()
	{
		return (float)(Exp + Setting.Home.SavedExp - PrevLevelExp) / (NextLevelExp - PrevLevelExp);
	}

	public List<ILetter> MyLetters(){
		return Letter.UnRead ();
	}

	public DateTime? LoginAt { get; protected set; }

	/// <summary>
	/// Stamina is returned unchanged when it already equals the maximum or when no update time is
	/// stored.
	/// </summary>
	public int GetStaminaWithRegain(){
		if (Stamina == WhConst.STAMINA_MAX || !LastUpdateStamina.HasValue) {
			return Stamina;
		}

		TimeSpan subTs = Times.Now.Subtract ((DateTime)LastUpdateStamina);
		// One point is regained per full RecoverInterval seconds since LastUpdateStamina. With
		// Stamina 7, an interval of 300 and 650 seconds elapsed, this gives 7 + 2 = 9, capped at
		// WhConst.STAMINA_MAX.
		int regainStamina = Stamina + (int)(subTs.TotalSeconds / HomeSetting.instance.RecoverInterval);
		return (regainStamina <= WhConst.STAMINA_MAX) ? regainStamina : WhConst.STAMINA_MAX;
	}

	// 1つ分のスタミナを回復するのにかかる時間
	public TimeSpan GetRegainStaminaSpan()
	{
		// 上限に達している場合は計算しない
		if (LastUpdateStamina != null && GetStaminaWithRegain() < WhConst.STAMINA_MAX)
		{
			// The remainder is the time already spent toward the next point. With an interval of
			// 300 and 400 seconds elapsed, 400 % 300 = 100, so 200 seconds remain.
			TimeSpan subTs = Times.Now.Subtract ((DateTime)LastUpdateStamina);
			int regainStaminaSpan = HomeSetting.instance.RecoverInterval - (int)(subTs.TotalSeconds % HomeSetting.instance.RecoverInterval);

			return new TimeSpan (0, 0, regainStaminaSpan);
		}

		return new TimeSpan (0);
	}

	// スタミナ全回復までの時間
	public DateTime GetFullRegainStaminaAt()
	{
		// 上限に達している場合は計算しない
		if (LastUpdateStamina != null && GetStaminaWithRegain() < WhConst.STAMINA_MAX)
		{
			// The span is based on the stored Stamina, not on the regained value. With an interval
			// of 300, Stamina 7 and a maximum of 10, it is 900 seconds; with 400 seconds elapsed
			// the result is now plus 900 - 400 % 900 = 500 seconds.
			int fullRegainStaminaSpan = HomeSetting.instance.RecoverInterval * (WhConst.STAMINA_MAX - Stamina);

			TimeSpan subTs = Times.Now.Subtract ((DateTime)LastUpdateStamina);
			int regainStaminaSpan = fullRegainStaminaSpan - (int)(subTs.TotalSeconds % fullRegainStaminaSpan);

			return Times.Now.Add (new TimeSpan (0, 0, regainStaminaSpan));
		}

		return Times.Now.Add(new TimeSpan(0));
	}

	/// <summary>
	/// Every check reads Me rather than this instance, so the answer is the same whichever User it
	/// is called on. Me's Level must lie within LevelFrom to LevelTo inclusive.
	/// </summary>
	public bool IsValidPosition()
	{
		if(Me.GuildUser != null && Me.GuildUser.GuildPosition != null && Me.Level >= Me.GuildUser.GuildPosition.Position.LevelFrom && Me.Level <= Me.GuildUser.GuildPosition.Position.LevelTo)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The bonus is 1 plus the position's base rate plus its co-op rate times the guild's member
	/// count. With a base of 0.1, a co-op rate of 0.01 and 20 members it is 1.3. Without a valid
	/// position the multiplier stays 1.0.
	/// </summary>
	public float PositionSlimeExpRate ( )
	{
		if (IsValidPosition ()) {
			return (1 + Me.GuildUser.GuildPosition.Position.SlimeExpRate + Me.GuildUser.GuildPosition.Position.SlimeExpCoopRate * Me.GuildUser.Guild.UsersCount);
		}
		return 1.0f;
	}

	/// <summary>
	/// Same formula as PositionSlimeExpRate, using the gacha rates.
	/// </summary>
	public float PositionSlimeGachapRate ( )
	{
		if (IsValidPosition ()) {
			return (1 + Me.GuildUser.GuildPosition.Position.SlimeGachapRate + Me.GuildUser.GuildPosition.Position.SlimeGachapCoopRate * Me.GuildUser.Guild.UsersCount);
		}
		return 1.0f;
	}

	/// <summary>
	/// Same formula, using the penny rates.
	/// </summary>
	public float PositionSlimePennyRate ( )
	{
		if (IsValidPosition ())
		{
			return (1 + Me.GuildUser.GuildPosition.Position.SlimePennyRate + Me.GuildUser.GuildPosition.Position.SlimePennyCoopRate * Me.GuildUser.Guild.UsersCount);
		}
		return 1.0f;
	}

	/// <summary>
	/// Same formula, using the home point rates.
	/// </summary>
	public float PositionSlimeHomePointRate ( )
	{
		if (IsValidPosition ())
		{
			return (1 + Me.GuildUser.GuildPosition.Position.SlimeHomePointRate + Me.GuildUser.GuildPosition.Position.SlimeHomePointCoopRate * Me.GuildUser.Guild.UsersCount);
		}
		return 1.0f;
	}

	public List<UserCard> BossBattleMembers()
	{
		// Sorts a copy so the UserCards list stays in its original order.
		List<UserCard> cards = new List<UserCard> (UserCards);
		// Compares ascending by TotalStrength and then by Id, and negates the result, so the
		// strongest card comes first and, on a tie, the higher Id.
		cards.Sort((UserCard uc1, UserCard uc2) => {
			int result = uc1.TotalStrength.CompareTo(uc2.TotalStrength);
			if (result == 0)
			{
				result = uc1.Id.CompareTo(uc2.Id);
			}
			return result * -1;
		});
		List<UserCard> members = new List<UserCard> ();
		foreach (UserCard userCard in cards) {
			// A card is kept only when no stronger card with the same EvolOrigin was kept, so each
			// evolution line contributes just its strongest card.
			if (members.Where(a => a.Card.EvolOrigin == userCard.Card.EvolOrigin).ToList().Count == 0) {
				members.Add(userCard);
			}
		}
		// Returns fewer than four members when the user has fewer distinct evolution lines;
		// otherwise the top four.
		if (members.Count < 4) {
			return members;
		}
		return members.GetRange (0, 4);
	}

	public int BossBattleEstimateDamage(int chain)
	{
		List<UserCard> members = BossBattleMembers ();
		int damage = 0;
		foreach (UserCard userCard in members) {
			// Each member is rounded separately before summing. A TotalStrength of 1000 with a
			// chain rate of 1.2 adds RoundToInt(1000 * 0.15 * 1.2) = 180.
			damage += Mathf.RoundToInt(userCard.TotalStrength * 0.15f * BossChainAttackFactor.AttackRateByChain (chain));
		}
		return damage;
	}
	#endregion

	#region GuildBattle

	/// <summary>
	/// Uses the stored match while it has not ended, and otherwise the next scheduled battle from
	/// GuildBattleSchedule.NextBattle(false).
	/// </summary>
	public DateTime BattleStartAtWithNext
	{
		get
		{
			GuildBattleMatch currentMatch = MatchOnlyTimes ();
			if (currentMatch != null && !currentMatch.IsBattleEnd ()) {
				return currentMatch.StartAt;
			} else {
				return GuildBattleSchedule.NextBattle (false).StartAt;
			}
		}
	}

	/// <summary>
	/// Same choice as BattleStartAtWithNext, but returns the end time.
	/// </summary>
	public DateTime BattleEndAtWithoutLossTime
	{
		get
		{
			GuildBattleMatch currentMatch = MatchOnlyTimes ();
			if (currentMatch != null && !currentMatch.IsBattleEnd ()) {
				return currentMatch.EndAt;
			} else {
				return GuildBattleSchedule.NextBattle (false).EndAt;
			}
		}
	}

	public bool InBattle
	{
		get
		{
			GuildBattleMatch battle = MatchOnlyTimes();
			return battle != null && battle.IsBattling();
		}
	}

	/// <summary>
	/// InBattle builds its own match from the same fields, so when it is true this battle is
	/// non-null too.
	/// </summary>
	public bool InBattleWithoutLossTime
	{
		get
		{
			GuildBattleMatch battle = MatchOnlyTimes();
			return InBattle && battle.IsBattlingWithoutLossTime();
		}
	}

	public bool InBattleLastOneMinute
	{
		get
		{
			GuildBattleMatch battle = MatchOnlyTimes();
			return battle != null && battle.InLastOneMinute();
		}
	}

	public bool IsDeckLocked()
	{
		return InBattle;
	}

	/// <summary>
	/// Joining is blocked from the next battle's JoinBlockAt (inclusive) until its StartAt
	/// (exclusive), and also throughout an ongoing battle.
	/// </summary>
	public bool IsJoinLocked()
	{
		GuildBattleSchedule schedule = GuildBattleSchedule.NextBattle(true);
		DateTime now = Times.Now;
		return (schedule.JoinBlockAt <= now && now < schedule.StartAt) || InBattle;
	}

	/// <summary>
	/// Builds a fresh match from the stored battle times on each call. When BattleStartAt is set,
	/// BattleEndAt and BattleLossTime must also be set, or the nullable casts throw
	/// InvalidOperationException.
	/// </summary>
	public GuildBattleMatch MatchOnlyTimes()
	{
		if (BattleStartAt != null)
		{
			return GuildBattleMatch.NewFromTimes((DateTime)BattleStartAt, (DateTime)BattleEndAt, (int)BattleLossTime);
		}
		return null;
	}

	#endregion

	/// <summary>
	/// The first title flagged Represent, or null when none is.
	/// </summary>
	public UserTitle RepresentUserTitle()
	{
		return UserTitles.Where (a => a.Represent).FirstOrDefault ();
	}

	/// <summary>
	/// Reads Me's used deck and takes the first skill that is not default. First throws
	/// InvalidOperationException when no such skill exists, and a null UsedDeck also throws.
	/// </summary>
	public Skill TutorialSKill()
	{
		return Me.UsedDeck.UserDeckSkills.Where (uds => !uds.Skill.IsDefault).First ().Skill;
	}
}
public partial class User : IModel
{
	public enum DECK_OPEN_TYPE {
		Close = 0,
		GuildOnly = 1,
		Free = 2,
	}
	

	/// <summary>
	/// Stored in Os as its int value.
	/// </summary>
	public enum OS {
		Ios = 1,
		And = 2,
	}
	public DateTime Birthday { get; protected set; }
	public string Caption { get; protected set; }
	public string SearchedCaption { get; protected set; }
	public int PresentsCount { get; protected set; }
	public string InviteCode { get; protected set; }
	public string Label { get; protected set; }
	public int FavsCount { get; protected set; }
	public int GuildUserScoutsCount { get; protected set; }
	public DateTime? BattleStartAt { get; protected set; }
	public DateTime? BattleEndAt { get; protected set; }
	public int? BattleLossTime { get; protected set; }
	public int NextLevelExp { get; protected set; }
	public int PrevLevelExp { get; protected set; }
	public int Ap { get; protected set; }
	public int Id { get; protected set; }
	protected int Os { get; set; }
	/// <summary>
	/// Any Os value other than 1 or 2 yields default(User.OS), whose numeric value 0 matches
	/// neither member.
	/// </summary>
	public User.OS OsEnum
	{
		get
		{
			switch (Os) {
				case (int)User.OS.Ios: return User.OS.Ios;
				case (int)User.OS.And: return User.OS.And;
				default: return default(User.OS);
			}
		}
	}
	public int Level { get; protected set; }
	public int Exp { get; protected set; }
	public int Stamina { get; protected set; }
	public int UpCost { get; protected set; }
	public int MaxDeckCost { get; protected set; }
	public int MaxDeckCostBeast { get; protected set; }
	public int MaxSkillCost { get; protected set; }
	public int MaxAp { get; protected set; }
	public int AtkDfnSum { get; protected set; }
	public int LimitCardsCount { get; protected set; }
	public int AddBattleHp { get; protected set; }
	public int AddRaidHp { get; protected set; }
	public DateTime? LastUpdateStamina { get; protected set; }
	public DateTime? LastRecoveredDailyApAt { get; protected set; }
	public DateTime? LastRecoveredBattleApAt { get; protected set; }
	public int? LeaderCardId { get; protected set; }
	public int? PowerupUserCardId { get; protected set; }
	public int? PowerupUserBeastId { get; protected set; }
	public int? EvolUserCardId { get; protected set; }
	public int? EvolUserBeastId { get; protected set; }
	public long SlimeP { get; protected set; }
	protected int DeckOpenType { get; set; }
	/// <summary>
	/// Unknown stored values fall back to Close.
	/// </summary>
	public User.DECK_OPEN_TYPE DeckOpenTypeEnum
	{
		get
		{
			switch (DeckOpenType) {
				case (int)User.DECK_OPEN_TYPE.Close: return User.DECK_OPEN_TYPE.Close;
				case (int)User.DECK_OPEN_TYPE.GuildOnly: return User.DECK_OPEN_TYPE.GuildOnly;
				case (int)User.DECK_OPEN_TYPE.Free: return User.DECK_OPEN_TYPE.Free;
				default: return User.DECK_OPEN_TYPE.Close;
			}
		}
	}
	public int MaxDeckCardCount { get; protected set; }
	public int MaxDeckBeastCount { get; protected set; }
	public int LimitBeastsCount { get; protected set; }
	public bool Bang { get; protected set; }
	public int? InvitedUserId { get; protected set; }
	public DateTime? InvitedDatetime { get; protected set; }
	public DateTime? TutorialFinishedAt { get; protected set; }
	public int? AcceptingGuildBattleId { get; protected set; }
	public bool? FirstDeckFinished { get; protected set; }
	public DateTime? AccessAt { get; protected set; }
	public DateTime? FreePowderUsedAt { get; protected set; }

	/// <summary>
	/// The getter returns the assigned list when there is one, and otherwise asks
	/// UserMission.Models for all rows whose UserId matches this Id.
	/// </summary>
	public List<UserMission> UserMissions {
		get {
			return _UserMissions ?? UserMission.Models._Many(UserMission._ByUserId, Id);
		}
		protected set {
			_UserMissions = value;
			// Links each assigned element back to this user through its "User" property, looked up
			// by reflection; the link is skipped when the type has no such property.
			var p = PropertyCache.GetProperty (typeof(UserMission), "User");
			if (p != null) {
				foreach (UserMission am in value) {
					p.SetValue (am, this, null);
				}
			}
		}
	}
	public List<UserBingoMissionBoard> UserBingoMissionBoards {
		get {
			return _UserBingoMissionBoards ?? UserBingoMissionBoard.Models._Many(UserBingoMissionBoard._ByUserId, Id);
		}
		protected set {
			_UserBingoMissionBoards = value;
			var p = PropertyCache.GetProperty (typeof(UserBingoMissionBoard), "User");
			if (p != null) {
				foreach (UserBingoMissionBoard am in value) {
					p.SetValue (am, this, null);
				}
			}
		}
	}
	public List<UserCard> UserCards {
		get {
			return _UserCards ?? UserCard.Models._Many(UserCard._ByUserId, Id);
		}
		protected set {
			_UserCards = value;
			var p = PropertyCache.GetProperty (typeof(UserCard), "User");
			if (p != null) {
				foreach (UserCard am in value) {
					p.SetValue (am, this, null);
				}
			}
		}
	}
	public List<UserBeast> UserBeasts {
		get {
			return _UserBeasts ?? UserBeast.Models._Many(UserBeast._ByUserId, Id);
		}
		protected set {
			_UserBeasts = value;
			var p = PropertyCache.GetProperty (typeof(UserBeast), "User");
			if (p != null) {
				foreach (UserBeast am in value) {
					p.SetValue (am, this, null);
				}
			}
		}
	}
	public List<UserDeck> UserDecks {
		get {
			return _UserDecks ?? UserDeck.Models._Many(UserDeck._ByUserId, Id);
		}
		protected set {
			_UserDecks = value;
			var p = PropertyCache.GetProperty (typeof(UserDeck), "User");
			if (p != null) {
				foreach (UserDeck am in value) {
					p.SetValue (am, this, null);
				}
			}
		}
	}
	public List<UserItem> UserItems {
		get {
			return _UserItems ?? UserItem.Models._Many(UserItem._ByUserId, Id);
		}
		protected set {
			_UserItems = value;
			var p = PropertyCache.GetProperty (typeof(UserItem), "User");
			if (p != null) {
				foreach (UserItem am in value) {
					p.SetValue (am, this, null);
				}
			}
		}
	}
	public List<UserFav> UserFavs {
		get {
			return _UserFavs ?? UserFav.Models._Many(UserFav._ByUserId, Id);
		}
		protected set {
			_UserFavs = value;
			var p = PropertyCache.GetProperty (typeof(UserFav), "User");
			if (p != null) {
				foreach (UserFav am in value) {
					p.SetValue (am, this, null);
				}
			}
		}
	}
	public List<UserBlock> UserBlocks {
		get {
			return _UserBlocks ?? UserBlock.Models._Many(UserBlock._ByUserId, Id);
		}
		protected set {
			_UserBlocks = value;
			var p = PropertyCache.GetProperty (typeof(UserBlock), "User");
			if (p != null) {
				foreach (UserBlock am in value) {
					p.SetValue (am, this, null);
				}
			}
		}
	}
	public List<UserPotential> UserPotentials {
		get {
			return _UserPotentials ?? UserPotential.Models._Many(UserPotential._ByUserId, Id);
		}
		protected set {
			_UserPotentials = value;
			var p = PropertyCache.GetProperty (typeof(UserPotential), "User");
			if (p != null) {
				foreach (UserPotential am in value) {
					p.SetValue (am, this, null);
				}
			}
		}
	}
	public List<UserSlime> UserSlimes {
		get {
			return _UserSlimes ?? UserSlime.Models._Many(UserSlime._ByUserId, Id);
		}
		protected set {
			_UserSlimes = value;
			var p = PropertyCache.GetProperty (typeof(UserSlime), "User");
			if (p != null) {
				foreach (UserSlime am in value) {
					p.SetValue (am, this, null);
				}
			}
		}
	}
	public List<UserBoss> UserBosses {
		get {
			return _UserBosses ?? UserBoss.Models._Many(UserBoss._ByUserId, Id);
		}
		protected set {
			_UserBosses = value;
			var p = PropertyCache.GetProperty (typeof(UserBoss), "User");
			if (p != null) {
				foreach (UserBoss am in value) {
					p.SetValue (am, this, null);
				}
			}
		}
	}
	public List<UserLoginReward> UserLoginRewards {
		get {
			return _UserLoginRewards ?? UserLoginReward.Models._Many(UserLoginReward._ByUserId, Id);
		}
		protected set {
			_UserLoginRewards = value;
			var p = PropertyCache.GetProperty (typeof(UserLoginReward), "User");
			if (p != null) {
				foreach (UserLoginReward am in value) {
					p.SetValue (am, this, null);
				}
			}
		}
	}
	/// <summary>
	/// Unlike the other lists, this one matches on InvitedUserId and sets each element's
	/// "InvitedUser" property, so it yields the users this user invited.
	/// </summary>
	public List<User> InviteUsers {
		get {
			return _InviteUsers ?? User.Models._Many(User._ByInvitedUserId, Id);
		}
		protected set {
			_InviteUsers = value;
			var p = PropertyCache.GetProperty (typeof(User), "InvitedUser");
			if (p != null) {
				foreach (User am in value) {
					p.SetValue (am, this, null);
				}
			}
		}
	}
	public List<UserTitle> UserTitles {
		get {
			return _UserTitles ?? UserTitle.Models._Many(UserTitle._ByUserId, Id);
		}
		protected set {
			_UserTitles = value;
			var p = PropertyCache.GetProperty (typeof(UserTitle), "User");
			if (p != null) {
				foreach (UserTitle am in value) {
					p.SetValue (am, this, null);
				}
			}
		}
	}
	/// <summary>
	/// Single relations query with _One and set the back-link only for a non-null value.
	/// </summary>
	public UserTwitterParameter UserTwitterParameter {
		get {
			return _UserTwitterParameter ?? UserTwitterParameter.Models._One(UserTwitterParameter._ByUserId, Id);
		}
		protected set {
			_UserTwitterParameter = value;
			if (value != null) {
				var p = PropertyCache.GetProperty(typeof(UserTwitterParameter), "User");
				if (p != null) {
					p.SetValue(value, this, null);
				}
			}
		}
	}
	public GuildUser GuildUser {
		get {
			return _GuildUser ?? GuildUser.Models._One(GuildUser._ByUserId, Id);
		}
		protected set {
			_GuildUser = value;
			if (value != null) {
				var p = PropertyCache.GetProperty(typeof(GuildUser), "User");
				if (p != null) {
					p.SetValue(value, this, null);
				}
			}
		}
	}
	public UserSearch UserSearch {
		get {
			return _UserSearch ?? UserSearch.Models._One(UserSearch._ByUserId, Id);
		}
		protected set {
			_UserSearch = value;
			if (value != null) {
				var p = PropertyCache.GetProperty(typeof(UserSearch), "User");
				if (p != null) {
					p.SetValue(value, this, null);
				}
			}
		}
	}
	public UserSetting UserSetting {
		get {
			return _UserSetting ?? UserSetting.Models._One(UserSetting._ByUserId, Id);
		}
		protected set {
			_UserSetting = value;
			if (value != null) {
				var p = PropertyCache.GetProperty(typeof(UserSetting), "User");
				if (p != null) {
					p.SetValue(value, this, null);
				}
			}
		}
	}
	public UserSummary UserSummary {
		get {
			return _UserSummary ?? UserSummary.Models._One(UserSummary._ByUserId, Id);
		}
		protected set {
			_UserSummary = value;
			if (value != null) {
				var p = PropertyCache.GetProperty(typeof(UserSummary), "User");
				if (p != null) {
					p.SetValue(value, this, null);
				}
			}
		}
	}
	public UserCapture UserCapture {
		get {
			return _UserCapture ?? UserCapture.Models._One(UserCapture._ByUserId, Id);
		}
		protected set {
			_UserCapture = value;
			if (value != null) {
				var p = PropertyCache.GetProperty(typeof(UserCapture), "User");
				if (p != null) {
					p.SetValue(value, this, null);
				}
			}
		}
	}
	public UserScout UserScout {
		get {
			return _UserScout ?? UserScout.Models._One(UserScout._ByUserId, Id);
		}
		protected set {
			_UserScout = value;
			if (value != null) {
				var p = PropertyCache.GetProperty(typeof(UserScout), "User");
				if (p != null) {
					p.SetValue(value, this, null);
				}
			}
		}
	}
	/// <summary>
	/// When not assigned, LeaderCard looks the card up by LeaderCardId on each read. Unlike the
	/// relations above, these setters set no back-link.
	/// </summary>
	public Card LeaderCard {
		get {
			return _LeaderCard ?? Card.Models.Find(LeaderCardId);
		}
		protected set {
			_LeaderCard = value;
		}
	}
	public UserCard PowerupUserCard {
		get {
			return _PowerupUserCard ?? UserCard.Models.Find(PowerupUserCardId);
		}
		protected set {
			_PowerupUserCard = value;
		}
	}
	public UserCard EvolUserCard {
		get {
			return _EvolUserCard ?? UserCard.Models.Find(EvolUserCardId);
		}
		protected set {
			_EvolUserCard = value;
		}
	}
	public UserBeast PowerupUserBeast {
		get {
			return _PowerupUserBeast ?? UserBeast.Models.Find(PowerupUserBeastId);
		}
		protected set {
			_PowerupUserBeast = value;
		}
	}
	public UserBeast EvolUserBeast {
		get {
			return _EvolUserBeast ?? UserBeast.Models.Find(EvolUserBeastId);
		}
		protected set {
			_EvolUserBeast = value;
		}
	}
	public User InvitedUser {
		get {
			return _InvitedUser ?? User.Models.Find(InvitedUserId);
		}
		protected set {
			_InvitedUser = value;
		}
	}

	/// <summary>
	/// Thin static wrappers over the current store, so their results change after Reload.
	/// </summary>
	public static IEnumerable<User> Where(Func<User, bool> func) {
		return Models.Where(func);
	}

	public static User Find(int? id) {
		return Models.Find(id);
	}

	public static User First() {
		return Models.FirstOrDefault();
	}

	public static User Last() {
		return Models.LastOrDefault();
	}

	public static Models<User> Models {
		get {
			return _models;
		}
	}
	
	/// <summary>
	/// The new store keeps nothing from the old one, and Me becomes the first row of the new data.
	/// </summary>
	public static void Reload(object[,] data) {
		_models = new Models<User>(data, Creator());
	}

	public static Models<User>.Creator Creator () {
		// Each column name is hashed once per Creator call, and incoming columns are matched
		// against these ints. Since string hash codes are not stable across runtimes, the column
		// array must be hashed in the same process.
		int birthday = "birthday".GetHashCode();
		int caption = "caption".GetHashCode();
		int searched_caption = "searched_caption".GetHashCode();
		int presents_count = "presents_count".GetHashCode();
		int invite_code = "invite_code".GetHashCode();
		int label = "label".GetHashCode();
		int favs_count = "favs_count".GetHashCode();
		int guild_user_scouts_count = "guild_user_scouts_count".GetHashCode();
		int battle_start_at = "battle_start_at".GetHashCode();
		int battle_end_at = "battle_end_at".GetHashCode();
		int battle_loss_time = "battle_loss_time".GetHashCode();
		int next_level_exp = "next_level_exp".GetHashCode();
		int prev_level_exp = "prev_level_exp".GetHashCode();
		int ap = "ap".GetHashCode();
		int id = "id".GetHashCode();
		int os = "os".GetHashCode();
		int level = "level".GetHashCode();
		int exp = "exp".GetHashCode();
		int stamina = "stamina".GetHashCode();
		int up_cost = "up_cost".GetHashCode();
		int max_deck_cost = "max_deck_cost".GetHashCode();
		int max_deck_cost_beast = "max_deck_cost_beast".GetHashCode();
		int max_skill_cost = "max_skill_cost".GetHashCode();
		int max_ap = "max_ap".GetHashCode();
		int atk_dfn_sum = "atk_dfn_sum".GetHashCode();
		int limit_cards_count = "limit_cards_count".GetHashCode();
		int add_battle_hp = "add_battle_hp".GetHashCode();
		int add_raid_hp = "add_raid_hp".GetHashCode();
		int last_update_stamina = "last_update_stamina".GetHashCode();
		int last_recovered_daily_ap_at = "last_recovered_daily_ap_at".GetHashCode();
		int last_recovered_battle_ap_at = "last_recovered_battle_ap_at".GetHashCode();
		int leader_card_id = "leader_card_id".GetHashCode();
		int powerup_user_card_id = "powerup_user_card_id".GetHashCode();
		int powerup_user_beast_id = "powerup_user_beast_id".GetHashCode();
		int evol_user_card_id = "evol_user_card_id".GetHashCode();
		int evol_user_beast_id = "evol_user_beast_id".GetHashCode();
		int slime_p = "slime_p".GetHashCode();
		int deck_open_type = "deck_open_type".GetHashCode();
		int max_deck_card_count = "max_deck_card_count".GetHashCode();
		int max_deck_beast_count = "max_deck_beast_count".GetHashCode();
		int limit_beasts_count = "limit_beasts_count".GetHashCode();
		int bang = "bang".GetHashCode();
		int invited_user_id = "invited_user_id".GetHashCode();
		int invited_datetime = "invited_datetime".GetHashCode();
		int tutorial_finished_at = "tutorial_finished_at".GetHashCode();
		int accepting_guild_battle_id = "accepting_guild_battle_id".GetHashCode();
		int first_deck_finished = "first_deck_finished".GetHashCode();
		int access_at = "access_at".GetHashCode();
		int free_powder_used_at = "free_powder_used_at".GetHashCode();
		// Each record is read column by column; columns matching none of the hashes are ignored.
		return new Models<User>.Creator((int[] columns, object[] record) => {
			var m = new User();
			for (int i = 0; i < columns.Length; i++) {
				int column = columns[i];
				if (column == birthday) {
					// A null cell is skipped, so that property keeps its default, for example null
					// for nullable fields or 0 for ints.
					if (record[i] != null) {
						m.Birthday = Data.ToDateTime(record[i]);
					}
				} else if (column == caption) {
					if (record[i] != null) {
						m.Caption = Convert.ToString(record[i]);
					}
				} else if (column == searched_caption) {
					if (record[i] != null) {
						m.SearchedCaption = Convert.ToString(record[i]);
					}
				} else if (column == presents_count) {
					if (record[i] != null) {
						m.PresentsCount = Convert.ToInt32(record[i]);
					}
				} else if (column == invite_code) {
					if (record[i] != null) {
						m.InviteCode = Convert.ToString(record[i]);
					}
				} else if (column == label) {
					if (record[i] != null) {
						m.Label = Convert.ToString(record[i]);
					}
				} else if (column == favs_count) {
					if (record[i] != null) {
						m.FavsCount = Convert.ToInt32(record[i]);
					}
				} else if (column == guild_user_scouts_count) {
					if (record[i] != null) {
						m.GuildUserScoutsCount = Convert.ToInt32(record[i]);
					}
				} else if (column == battle_start_at) {
					if (record[i] != null) {
						m.BattleStartAt = Data.ToDateTime(record[i]);
					}
				} else if (column == battle_end_at) {
					if (record[i] != null) {
						m.BattleEndAt = Data.ToDateTime(record[i]);
					}
				} else if (column == battle_loss_time) {
					if (record[i] != null) {
						m.BattleLossTime = Convert.ToInt32(record[i]);
					}
				} else if (column == next_level_exp) {
					if (record[i] != null) {
						m.NextLevelExp = Convert.ToInt32(record[i]);
					}
				} else if (column == prev_level_exp) {
					if (record[i] != null) {
						m.PrevLevelExp = Convert.ToInt32(record[i]);
					}
				} else if (column == ap) {
					if (record[i] != null) {
						m.Ap = Convert.ToInt32(record[i]);
					}
				} else if (column == id) {
					if (record[i] != null) {
						m.Id = Convert.ToInt32(record[i]);
					}
				} else if (column == os) {
					if (record[i] != null) {
						m.Os = Convert.ToInt32(record[i]);
					}
				} else if (column == level) {
					if (record[i] != null) {
						m.Level = Convert.ToInt32(record[i]);
					}
				} else if (column == exp) {
					if (record[i] != null) {
						m.Exp = Convert.ToInt32(record[i]);
					}
				} else if (column == stamina) {
					if (record[i] != null) {
						m.Stamina = Convert.ToInt32(record[i]);
					}
				} else if (column == up_cost) {
					if (record[i] != null) {
						m.UpCost = Convert.ToInt32(record[i]);
					}
				} else if (column == max_deck_cost) {
					if (record[i] != null) {
						m.MaxDeckCost = Convert.ToInt32(record[i]);
					}
				} else if (column == max_deck_cost_beast) {
					if (record[i] != null) {
						m.MaxDeckCostBeast = Convert.ToInt32(record[i]);
					}
				} else if (column == max_skill_cost) {
					if (record[i] != null) {
						m.MaxSkillCost = Convert.ToInt32(record[i]);
					}
				} else if (column == max_ap) {
					if (record[i] != null) {
						m.MaxAp = Convert.ToInt32(record[i]);
					}
				} else if (column == atk_dfn_sum) {
					if (record[i] != null) {
						m.AtkDfnSum = Convert.ToInt32(record[i]);
					}
				} else if (column == limit_cards_count) {
					if (record[i] != null) {
						m.LimitCardsCount = Convert.ToInt32(record[i]);
					}
				} else if (column == add_battle_hp) {
					if (record[i] != null) {
						m.AddBattleHp = Convert.ToInt32(record[i]);
					}
				} else if (column == add_raid_hp) {
					if (record[i] != null) {
						m.AddRaidHp = Convert.ToInt32(record[i]);
					}
				} else if (column == last_update_stamina) {
					if (record[i] != null) {
						m.LastUpdateStamina = Data.ToDateTime(record[i]);
					}
				} else if (column == last_recovered_daily_ap_at) {
					if (record[i] != null) {
						m.LastRecoveredDailyApAt = Data.ToDateTime(record[i]);
					}
				} else if (column == last_recovered_battle_ap_at) {
					if (record[i] != null) {
						m.LastRecoveredBattleApAt = Data.ToDateTime(record[i]);
					}
				} else if (column == leader_card_id) {
					if (record[i] != null) {
						m.LeaderCardId = Convert.ToInt32(record[i]);
					}
				} else if (column == powerup_user_card_id) {
					if (record[i] != null) {
						m.PowerupUserCardId = Convert.ToInt32(record[i]);
					}
				} else if (column == powerup_user_beast_id) {
					if (record[i] != null) {
						m.PowerupUserBeastId = Convert.ToInt32(record[i]);
					}
				} else if (column == evol_user_card_id) {
					if (record[i] != null) {
						m.EvolUserCardId = Convert.ToInt32(record[i]);
					}
				} else if (column == evol_user_beast_id) {
					if (record[i] != null) {
						m.EvolUserBeastId = Convert.ToInt32(record[i]);
					}
				} else if (column == slime_p) {
					if (record[i] != null) {
						m.SlimeP = Convert.ToInt64(record[i]);
					}
				} else if (column == deck_open_type) {
					if (record[i] != null) {
						m.DeckOpenType = Convert.ToInt32(record[i]);
					}
				} else if (column == max_deck_card_count) {
					if (record[i] != null) {
						m.MaxDeckCardCount = Convert.ToInt32(record[i]);
					}
				} else if (column == max_deck_beast_count) {
					if (record[i] != null) {
						m.MaxDeckBeastCount = Convert.ToInt32(record[i]);
					}
				} else if (column == limit_beasts_count) {
					if (record[i] != null) {
						m.LimitBeastsCount = Convert.ToInt32(record[i]);
					}
				} else if (column == bang) {
					if (record[i] != null) {
						m.Bang = Convert.ToBoolean(record[i]);
					}
				} else if (column == invited_user_id) {
					if (record[i] != null) {
						m.InvitedUserId = Convert.ToInt32(record[i]);
					}
				} else if (column == invited_datetime) {
					if (record[i] != null) {
						m.InvitedDatetime = Data.ToDateTime(record[i]);
					}
				} else if (column == tutorial_finished_at) {
					if (record[i] != null) {
						m.TutorialFinishedAt = Data.ToDateTime(record[i]);
					}
				} else if (column == accepting_guild_battle_id) {
					if (record[i] != null) {
						m.AcceptingGuildBattleId = Convert.ToInt32(record[i]);
					}
				} else if (column == first_deck_finished) {
					if (record[i] != null) {
						m.FirstDeckFinished = Convert.ToBoolean(record[i]);
					}
				} else if (column == access_at) {
					if (record[i] != null) {
						m.AccessAt = Data.ToDateTime(record[i]);
					}
				} else if (column == free_powder_used_at) {
					if (record[i] != null) {
						m.FreePowderUsedAt = Data.ToDateTime(record[i]);
					}
				}
			}
			return m;
		});
	}
	
	
	/// <summary>
	/// The same reference is equal; otherwise both objects must have exactly the same runtime type
	/// and the same Id.
	/// </summary>
	public override bool Equals(System.Object obj)
	{
		if (base.Equals(obj)) {
			return true;
		} else {
			return obj != null && obj.GetType() == this.GetType() ? ((User)obj).Id == Id : false;
		}
	}
	
	/// <summary>
	/// Uses only the type and Id, matching Equals. Any User with Id 0 hashes to 0.
	/// </summary>
	public override int GetHashCode()
	{
		return this.GetType().GetHashCode() * Id.GetHashCode();
	}
	
	public override string ToString()
	{
		// Os and DeckOpenType are printed as their raw stored ints, not as enum names.
		return string.Format("[User: Birthday={0}, Caption={1}, SearchedCaption={2}, PresentsCount={3}, InviteCode={4}, Label={5}, FavsCount={6}, GuildUserScoutsCount={7}, BattleStartAt={8}, BattleEndAt={9}, BattleLossTime={10}, NextLevelExp={11}, PrevLevelExp={12}, Ap={13}, Id={14}, Os={15}, Level={16}, Exp={17}, Stamina={18}, UpCost={19}, MaxDeckCost={20}, MaxDeckCostBeast={21}, MaxSkillCost={22}, MaxAp={23}, AtkDfnSum={24}, LimitCardsCount={25}, AddBattleHp={26}, AddRaidHp={27}, LastUpdateStamina={28}, LastRecoveredDailyApAt={29}, LastRecoveredBattleApAt={30}, LeaderCardId={31}, PowerupUserCardId={32}, PowerupUserBeastId={33}, EvolUserCardId={34}, EvolUserBeastId={35}, SlimeP={36}, DeckOpenType={37}, MaxDeckCardCount={38}, MaxDeckBeastCount={39}, LimitBeastsCount={40}, Bang={41}, InvitedUserId={42}, InvitedDatetime={43}, TutorialFinishedAt={44}, AcceptingGuildBattleId={45}, FirstDeckFinished={46}, AccessAt={47}, FreePowderUsedAt={48}]", Birthday, Caption, SearchedCaption, PresentsCount, InviteCode, Label, FavsCount, GuildUserScoutsCount, BattleStartAt, BattleEndAt, BattleLossTime, NextLevelExp, PrevLevelExp, Ap, Id, Os, Level, Exp, Stamina, UpCost, MaxDeckCost, MaxDeckCostBeast, MaxSkillCost, MaxAp, AtkDfnSum, LimitCardsCount, AddBattleHp, AddRaidHp, LastUpdateStamina, LastRecoveredDailyApAt, LastRecoveredBattleApAt, LeaderCardId, PowerupUserCardId, PowerupUserBeastId, EvolUserCardId, EvolUserBeastId, SlimeP, DeckOpenType, MaxDeckCardCount, MaxDeckBeastCount, LimitBeastsCount, Bang, InvitedUserId, InvitedDatetime, TutorialFinishedAt, AcceptingGuildBattleId, FirstDeckFinished, AccessAt, FreePowderUsedAt);
	}
}
