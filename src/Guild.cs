/*
 * Holds one guild record loaded from tabular data and derives roster and grade figures from it. A
 * static store built from Creator maps each row to a Guild by matching column-name hash codes, and
 * Reload swaps that store. Related collections (users, positions, battle histories, trophies,
 * summary, search) come from fields set through protected setters, or else from the related type's
 * store keyed by this guild's Id. Ace, AtkDfnAvg, RankedGuildUsers and the position sort all read
 * these properties, so they see whichever source is active.
 */
using System.Xml.Serialization;
using UnityEngine;
using System.Collections;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

public class Guild : IModel
{
	/// <summary>
	/// Cached related data; while a field is null, the matching property getter queries the related
	/// type's store instead, so assigning through the setter overrides that lookup.
	/// </summary>
	private List<GuildUser> _GuildUsers;
	private List<GuildPosition> _GuildPositions;
	private List<GuildBattleHistory> _GuildBattleHistories;
	private List<GuildTrophy> _GuildTrophies;
	private GuildSummary _GuildSummary;
	private GuildSearch _GuildSearch;

	/// <summary>
	/// Static store of every loaded Guild, first built from a one-cell table holding "id" so Models
	/// is not null before any Reload; Creator supplies the row-to-object mapping.
	/// </summary>
	private static Models<Guild> _models = new Models<Guild>(new object[,] { { "id" } }, Creator());

	/// <summary>
	/// Picks the member with the highest AtkDfnSum; ties go to the lowest UserId, and an empty
	/// roster gives null.
	/// </summary>
	public GuildUser Ace()
	{
		return GuildUsers.OrderByDescending(a => a.AtkDfnSum).ThenBy(a => a.UserId).FirstOrDefault();
	}

	/// <summary>
	/// Integer mean of AtkDfnSum, truncated: sums 10 and 11 give 21 / 2 = 10.
	/// </summary>
	public int AtkDfnAvg()
	{
		// Read once into a local so the count and the sum come from the same list, since each
		// GuildUsers read may run a fresh store query.
		var guild_users = GuildUsers;
		if (guild_users.Count == 0)
			return 0;

		return guild_users.Select(gu => gu.AtkDfnSum).Sum() / guild_users.Count;
	}

	public int PassDays {
		get {
			return Times.DaysFrom (Birthday);
		}
	}

	public const int MAX_FORWARDS_COUNT = 5;
	/// <summary>
	/// Walks members in the order SortByDesc yields for AtkDfnSum, placing up to MAX_FORWARDS_COUNT
	/// members for whom wantBack is false first, then every other member in their sorted order.
	/// With ranks 1 to 7 and only rank 2 flagged, the result is 1, 3, 4, 5, 6, then 2, 7.
	/// </summary>
	public System.Collections.Generic.List<GuildUser> RankedGuildUsers(Func<GuildUser, bool> wantBack)
	{
		var result = new List<GuildUser>(MAX_FORWARDS_COUNT);
		var twosome = new List<GuildUser>();
		foreach (var gu in GuildUsers.SortByDesc(gu => gu.AtkDfnSum)) {
			var isTwosome = wantBack (gu);

			// Once five forwards are taken, unflagged members also go to the back list, so the
			// front block never exceeds the constant.
			if (isTwosome || result.Count >= MAX_FORWARDS_COUNT) {
				twosome.Add (gu);
			} else {
				result.Add (gu);
			}
		}
		result.AddRange (twosome);

		return result;
	}

	/// <summary>
	/// Free places left; goes negative when UsersCount exceeds Capacity, and HasRemainMembers then
	/// reports false.
	/// </summary>
	public int RemainMembersConnt {
		get {
			return Capacity - UsersCount;
		}
	}

	public bool HasRemainMembers {
		get {
			return RemainMembersConnt > 0;
		}
	}

	/// <summary>
	/// First member with the matching UserId, or null when none matches.
	/// </summary>
	public GuildUser GuildUserFromUserId(int userId) {
		return GuildUsers.Where (gu => gu.UserId == userId).FirstOrDefault ();
	}


	/// <summary>
	/// Point scaled to a fraction and clamped to 0..1: Point 45 gives 0.45, 150 gives 1, and -5
	/// gives 0.
	/// </summary>
	public float GradeBorderRate {
		get {
			var rate = Point / 100f;
			if (rate < 0f) {
				rate = 0f;
			} else if (rate > 1f) {
				rate = 1f;
			}
			return rate;
		}
	}

	/// <summary>
	/// Scans the grade border store for this GradeId; Enumerable.First throws
	/// InvalidOperationException when no border matches.
	/// </summary>
	public GuildGradeBorder GuildGradeBorder {
		get {
			return global::GuildGradeBorder.Models.Where (a => a.GradeId == GradeId).First ();
		}
	}

	public Grade Grade {
		get
		{
			return global::Grade.Models.Find(GradeId);
		}
	}

	/// <summary>
	/// Leader positions are always excluded. Order ids 1 to 4 pick the sort key; any other id
	/// returns the filtered positions in their stored order.
	/// </summary>
	public List<GuildPosition> GetSortedGuildPositions (PositionSearchOrder positionSearchOrder)
	{
		var positions = GuildPositions.Where (x => !x.Position.IsLeader).ToList ();
		switch (positionSearchOrder.Id) {
		case 1:
			positions = positions.SortByDesc (a => a.GainDay);
			break;
		case 2:
			// Coop rates scale with the current member count: rate 0.1 plus coop rate 0.02 with 10
			// members sorts by 0.3.
			positions = positions.SortByDesc (a => a.Position.SlimeExpRate + a.Position.SlimeExpCoopRate * UsersCount);
			break;
		case 3:
			positions = positions.SortByDesc (a => a.Position.SlimeGachapRate + a.Position.SlimeGachapCoopRate * UsersCount);
			break;
		case 4:
			positions = positions.SortByDesc (a => a.Position.SlimePennyRate + a.Position.SlimePennyCoopRate * UsersCount);
			break;
		}

		return positions;
	}

	/// <summary>
	/// Has no store fallback and Creator never sets it, so it stays null unless assigned through
	/// the protected setter.
	/// </summary>
	public List<GuildMessage> GuildMessages { get; protected set; }

	public GuildTrophy RepresentGuildTrophy ()
	{
		return GuildTrophies.Where (a => a.Represent).FirstOrDefault ();
	}

	public DateTime Birthday { get; protected set; }

	public int RequestsCount { get; protected set; }

	public string Label { get; protected set; }

	public string Caption { get; protected set; }

	public string Tactics { get; protected set; }

	public string Secret { get; protected set; }

	public int GuildTrophiesCount { get; protected set; }

	public int Id { get; protected set; }

	public bool AutoApproval { get; protected set; }

	public int GuildPenny { get; protected set; }

	public int Capacity { get; protected set; }

	public int UsersCount { get; protected set; }

	public int InteriorsCount { get; protected set; }

	public int TitlesCount { get; protected set; }

	public int? LeaderCardId { get; protected set; }

	public int? GradeId { get; protected set; }

	public float WinRate { get; protected set; }

	public float AttendRate { get; protected set; }

	public int MaxGainedBp { get; protected set; }

	public int MaxDamage { get; protected set; }

	public bool JustKicked { get; protected set; }

	public int Point { get; protected set; }

	public DateTime? GradedAt { get; protected set; }

	public int AttendScore { get; protected set; }

	public List<GuildUser> GuildUsers {
		get {
			// Returns the assigned list if present, otherwise queries GuildUser.Models by this
			// guild's Id on every read.
			return _GuildUsers ?? GuildUser.Models._Many (GuildUser._ByGuildId, Id);
		}
		protected set {
			_GuildUsers = value;
			// Points each member's Guild property back at this instance through reflection; if
			// GuildUser has no such property, the list is stored without back-references.
			var property = PropertyCache.GetProperty (typeof(GuildUser), "Guild");
			if (property != null) {
				foreach (var item in value) {
					property.SetValue (item, this, null);
				}
			}
		}
	}

	public List<GuildPosition> GuildPositions {
		get {
			return _GuildPositions ?? GuildPosition.Models._Many (GuildPosition._ByGuildId, Id);
		}
		protected set {
			_GuildPositions = value;
			var property = PropertyCache.GetProperty (typeof(GuildPosition), "Guild");
			if (property != null) {
				foreach (var item in value) {
					property.SetValue (item, this, null);
				}
			}
		}
	}

	public List<GuildBattleHistory> GuildBattleHistories {
		get {
			return _GuildBattleHistories ?? GuildBattleHistory.Models._Many (GuildBattleHistory._ByGuildId, Id);
		}
		protected set {
			_GuildBattleHistories = value;
			var property = PropertyCache.GetProperty (typeof(GuildBattleHistory), "Guild");
			if (property != null) {
				foreach (var item in value) {
					property.SetValue (item, this, null);
				}
			}
		}
	}

	public List<GuildTrophy> GuildTrophies {
		get {
			return _GuildTrophies ?? GuildTrophy.Models._Many (GuildTrophy._ByGuildId, Id);
		}
		// Unlike the other collection setters, this one assigns no back-reference to the trophies.
		protected set {
			_GuildTrophies = value;
		}
	}

	public GuildSummary GuildSummary {
		get {
			return _GuildSummary ?? global::GuildSummary.Models._One (global::GuildSummary._ByGuildId, Id);
		}
		protected set {
			_GuildSummary = value;
			// A null value just clears the cached summary, so later reads fall back to the store
			// lookup.
			if (value != null) {
				var property = PropertyCache.GetProperty (typeof(GuildSummary), "Guild");
				if (property != null) {
					property.SetValue (value, this, null);
				}
			}
		}
	}

	public GuildSearch GuildSearch {
		get {
			return _GuildSearch ?? global::GuildSearch.Models._One (global::GuildSearch._ByGuildId, Id);
		}
		protected set {
			_GuildSearch = value;
			if (value != null) {
				var property = PropertyCache.GetProperty (typeof(GuildSearch), "Guild");
				if (property != null) {
					property.SetValue (value, this, null);
				}
			}
		}
	}

	/// <summary>
	/// Deferred filter over the store held at call time; a later Reload does not change an
	/// enumeration already created.
	/// </summary>
	public static IEnumerable<Guild> Where (Func<Guild, bool> func)
	{
		return Enumerable.Where (Models, func);
	}

	public static Guild Find (int? id)
	{
		return Models.Find (id);
	}

	public static Guild First ()
	{
		return Enumerable.FirstOrDefault (Models);
	}

	public static Guild Last ()
	{
		return Enumerable.LastOrDefault (Models);
	}

	public static Models<Guild> Models {
		get {
			return _models;
		}
	}

	/// <summary>
	/// Replaces the whole store; later Models, Find, First, Last and Where calls see only the new
	/// rows.
	/// </summary>
	public static void Reload (object[,] data)
	{
		_models = new Models<Guild> (data, Creator ());
	}

	/// <summary>
	/// Column-name hash codes are computed once per Creator call, and the returned delegate
	/// compares each column entry with them, so the columns must carry the string hash codes this
	/// runtime produces.
	/// </summary>
	public static Models<Guild>.Creator Creator ()
	{
		int birthday = "birthday".GetHashCode ();
		int requests_count = "requests_count".GetHashCode ();
		int label = "label".GetHashCode ();
		int caption = "caption".GetHashCode ();
		int tactics = "tactics".GetHashCode ();
		int secret = "secret".GetHashCode ();
		int guild_trophies_count = "guild_trophies_count".GetHashCode ();
		int id = "id".GetHashCode ();
		int auto_approval = "auto_approval".GetHashCode ();
		int guild_penny = "guild_penny".GetHashCode ();
		int capacity = "capacity".GetHashCode ();
		int users_count = "users_count".GetHashCode ();
		int interiors_count = "interiors_count".GetHashCode ();
		int titles_count = "titles_count".GetHashCode ();
		int leader_card_id = "leader_card_id".GetHashCode ();
		int grade_id = "grade_id".GetHashCode ();
		int win_rate = "win_rate".GetHashCode ();
		int attend_rate = "attend_rate".GetHashCode ();
		int max_gained_bp = "max_gained_bp".GetHashCode ();
		int max_damage = "max_damage".GetHashCode ();
		int just_kicked = "just_kicked".GetHashCode ();
		int point = "point".GetHashCode ();
		int graded_at = "graded_at".GetHashCode ();
		int attend_score = "attend_score".GetHashCode ();

		return (columns, record) => {
			var model = new Guild ();
			for (int i = 0; i < columns.Length; i++) {
				var value = record [i];
				// Null cells are skipped, leaving the property at its default (0, false, null or
				// DateTime.MinValue), and columns matching no name are ignored.
				if (value == null)
					continue;

				int column = columns [i];
				if (column == birthday)
					model.Birthday = Data.ToDateTime (value);
				else if (column == requests_count)
					model.RequestsCount = Convert.ToInt32 (value);
				else if (column == label)
					model.Label = Convert.ToString (value);
				else if (column == caption)
					model.Caption = Convert.ToString (value);
				else if (column == tactics)
					model.Tactics = Convert.ToString (value);
				else if (column == secret)
					model.Secret = Convert.ToString (value);
				else if (column == guild_trophies_count)
					model.GuildTrophiesCount = Convert.ToInt32 (value);
				else if (column == id)
					model.Id = Convert.ToInt32 (value);
				else if (column == auto_approval)
					model.AutoApproval = Convert.ToBoolean (value);
				else if (column == guild_penny)
					model.GuildPenny = Convert.ToInt32 (value);
				else if (column == capacity)
					model.Capacity = Convert.ToInt32 (value);
				else if (column == users_count)
					model.UsersCount = Convert.ToInt32 (value);
				else if (column == interiors_count)
					model.InteriorsCount = Convert.ToInt32 (value);
				else if (column == titles_count)
					model.TitlesCount = Convert.ToInt32 (value);
				else if (column == leader_card_id)
					model.LeaderCardId = Convert.ToInt32 (value);
				else if (column == grade_id)
					model.GradeId = Convert.ToInt32 (value);
				else if (column == win_rate)
					model.WinRate = Convert.ToSingle (value);
				else if (column == attend_rate)
					model.AttendRate = Convert.ToSingle (value);
				else if (column == max_gained_bp)
					model.MaxGainedBp = Convert.ToInt32 (value);
				else if (column == max_damage)
					model.MaxDamage = Convert.ToInt32 (value);
				else if (column == just_kicked)
					model.JustKicked = Convert.ToBoolean (value);
				else if (column == point)
					model.Point = Convert.ToInt32 (value);
				else if (column == graded_at)
					model.GradedAt = Data.ToDateTime (value);
				else if (column == attend_score)
					model.AttendScore = Convert.ToInt32 (value);
			}
			return model;
		};
	}

	/// <summary>
	/// Two guilds are equal when they are the same reference or share both runtime type and Id.
	/// </summary>
	public override bool Equals (object obj)
	{
		if (base.Equals (obj))
			return true;

		return obj != null && obj.GetType () == GetType () && ((Guild)obj).Id == Id;
	}

	public override int GetHashCode ()
	{
		// Guilds equal by type and Id hash alike, which keeps hashed collections consistent with
		// Equals; Id 0 always gives 0.
		return GetType ().GetHashCode () * Id.GetHashCode ();
	}

	public override string ToString ()
	{
		return string.Format ("[Guild: Birthday={0}, RequestsCount={1}, Label={2}, Caption={3}, Tactics={4}, Secret={5}, GuildTrophiesCount={6}, Id={7}, AutoApproval={8}, GuildPenny={9}, Capacity={10}, UsersCount={11}, InteriorsCount={12}, TitlesCount={13}, LeaderCardId={14}, GradeId={15}, WinRate={16}, AttendRate={17}, MaxGainedBp={18}, MaxDamage={19}, JustKicked={20}, Point={21}, GradedAt={22}, AttendScore={23}]",
			Birthday, RequestsCount, Label, Caption, Tactics, Secret, GuildTrophiesCount, Id, AutoApproval, GuildPenny,
			Capacity, UsersCount, InteriorsCount, TitlesCount, LeaderCardId, GradeId, WinRate, AttendRate, MaxGainedBp, MaxDamage,
			JustKicked, Point, GradedAt, AttendScore);
	}
}
