/*
 * Holds one mission row from a static table store and answers questions about it. Creator turns
 * each record into a Mission by matching column-name hashes to properties. The static _models
 * store built from Creator backs Where, Find, First, Last and NextMissionDateTime, and Reload
 * swaps that store out wholesale. The integer Kind and Category columns are read through the Is…
 * flags and the KindEnum and CategoryEnum mappings. The related board, quiz and reward rows come
 * from a field cached by the protected setters, or else are looked up by id in the other types'
 * stores on each get.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System;

public class Mission : IModel, IPageLink{
	
	private BingoMissionBoard _BingoMissionBoard;

	/// <summary>
	/// Key selector that exposes BingoMissionBoardId as a nullable int. It has the same shape as
	/// the _By…Id selectors passed to _One and _Many below.
	/// </summary>
	public static Func<Mission, int?> _ByBingoMissionBoardId = a => a.BingoMissionBoardId;

	private MissionQuiz _MissionQuiz;

	private List<MissionReward> _MissionRewards;

	/// <summary>
	/// Initial store, built from a one-cell table containing only "id". Reload replaces it, and
	/// every static query reads whichever store is current when it is called.
	/// </summary>
	private static Models<Mission> _models = new Models<Mission>(new object[,]  {{"id"}}
	, Creator());

	/// <summary>
	/// Keeps only missions whose StartAt lies strictly after Times.Now, so missions with no StartAt
	/// are skipped. It orders them with SortBy on StartAt and returns the first one's StartAt, or
	/// null when none qualifies. Example: starts at 09:00 and 12:00 with now at 10:00 leave only
	/// 12:00, which is returned.
	/// </summary>
	public static DateTime? NextMissionDateTime()
	{
		var missions = Mission.Models.Where(a => a.StartAt != null && a.StartAt.Value > Times.Now).ToList();
		// The empty check returns before any sorting. The later null check covers
		// FirstOrDefaultSafe yielding nothing.
		if (missions.Count == 0){ return null; }
		var next = missions.SortBy(a => a.StartAt.Value).FirstOrDefaultSafe();
		if (next == null){ return null; }
		return next.StartAt;
	}

	/// <summary>
	/// True only for the three battle codes 40, 41 and 45. Any other Kind gives false.
	/// </summary>
	public bool IsBattleMission()
	{
		return IsBattleJoin || IsBattleJoinChain || IsBattleWin;
	}

	/// <summary>
	/// Each Is… flag compares the raw Kind to one distinct KIND code. At most one flag can be true,
	/// and none is true for a Kind outside the table.
	/// </summary>
	public bool IsSlime { 
		get {
			return (this.Kind == 10);
		}
	}

	public bool IsBoss { 
		get {
			return (this.Kind == 20);
		}
	}

	public bool IsBattleJoin { 
		get {
			return (this.Kind == 40);
		}
	}

	public bool IsBattleJoinChain { 
		get {
			return (this.Kind == 41);
		}
	}

	public bool IsBattleWin { 
		get {
			return (this.Kind == 45);
		}
	}

	public bool IsCombo { 
		get {
			return (this.Kind == 50);
		}
	}

	public bool IsComboFront { 
		get {
			return (this.Kind == 51);
		}
	}

	public bool IsComboBack { 
		get {
			return (this.Kind == 52);
		}
	}

	public bool IsDefeat { 
		get {
			return (this.Kind == 60);
		}
	}

	public bool IsDefeatAsFront { 
		get {
			return (this.Kind == 61);
		}
	}

	public bool IsDefeatAsBack { 
		get {
			return (this.Kind == 62);
		}
	}

	public bool IsDeckChange { 
		get {
			return (this.Kind == 70);
		}
	}

	public bool IsDeckChangeCardManually { 
		get {
			return (this.Kind == 71);
		}
	}

	public bool IsDeckChangeDragonManually { 
		get {
			return (this.Kind == 72);
		}
	}

	public bool IsDeckChangeSkillManually { 
		get {
			return (this.Kind == 73);
		}
	}

	public bool IsUserLevel { 
		get {
			return (this.Kind == 80);
		}
	}

	public bool IsUserLevelReach { 
		get {
			return (this.Kind == 81);
		}
	}

	public bool IsUserCostUp { 
		get {
			return (this.Kind == 90);
		}
	}

	public bool IsItemSlimePowder { 
		get {
			return (this.Kind == 100);
		}
	}

	public bool IsCountGachap { 
		get {
			return (this.Kind == 200);
		}
	}

	public bool IsCountAp { 
		get {
			return (this.Kind == 201);
		}
	}

	public bool IsCountCheer { 
		get {
			return (this.Kind == 202);
		}
	}

	public bool IsCountPowerup { 
		get {
			return (this.Kind == 203);
		}
	}

	public bool IsCountEvolution { 
		get {
			return (this.Kind == 204);
		}
	}

	public bool IsCountHello { 
		get {
			return (this.Kind == 205);
		}
	}

	public bool IsCountGuildTalk { 
		get {
			return (this.Kind == 206);
		}
	}

	public bool IsCountCardDaemon { 
		get {
			return (this.Kind == 211);
		}
	}

	public bool IsCountCardHuman { 
		get {
			return (this.Kind == 212);
		}
	}

	public bool IsCountCardGod { 
		get {
			return (this.Kind == 213);
		}
	}

	public bool IsCountCardMax { 
		get {
			return (this.Kind == 220);
		}
	}

	public bool IsCountCardBurst { 
		get {
			return (this.Kind == 221);
		}
	}

	public bool IsCountPowerupBeast { 
		get {
			return (this.Kind == 230);
		}
	}

	public bool IsCountReview { 
		get {
			return (this.Kind == 300);
		}
	}

	public bool IsQuiz { 
		get {
			return (this.Kind == 400);
		}
	}

	/// <summary>
	/// The category flags work the same way on the raw Category. A Category other than 0, 1 or 2
	/// makes all three false, even though CategoryEnum reports Normal for it.
	/// </summary>
	public bool IsNormal { 
		get {
			return (this.Category == 0);
		}
	}

	public bool IsRookie { 
		get {
			return (this.Category == 1);
		}
	}

	public bool IsBingoPanel { 
		get {
			return (this.Category == 2);
		}
	}

	public string PageName { get; protected set; }
	public string LinkUrl { get; protected set; }
	public int Id { get; protected set; }
	public string Label { get; protected set; }
	public int Level { get; protected set; }
	public int ParentId { get; protected set; }
	/// <summary>
	/// Raw kind code, kept protected. Outside code reads it through the Is… flags or KindEnum.
	/// </summary>
	protected int Kind { get; set; }
	public enum KIND {
		Slime = 10,
		Boss = 20,
		BattleJoin = 40,
		BattleJoinChain = 41,
		BattleWin = 45,
		Combo = 50,
		ComboFront = 51,
		ComboBack = 52,
		Defeat = 60,
		DefeatAsFront = 61,
		DefeatAsBack = 62,
		DeckChange = 70,
		DeckChangeCardManually = 71,
		DeckChangeDragonManually = 72,
		DeckChangeSkillManually = 73,
		UserLevel = 80,
		UserLevelReach = 81,
		UserCostUp = 90,
		ItemSlimePowder = 100,
		CountGachap = 200,
		CountAp = 201,
		CountCheer = 202,
		CountPowerup = 203,
		CountEvolution = 204,
		CountHello = 205,
		CountGuildTalk = 206,
		CountCardDaemon = 211,
		CountCardHuman = 212,
		CountCardGod = 213,
		CountCardMax = 220,
		CountCardBurst = 221,
		CountPowerupBeast = 230,
		CountReview = 300,
		Quiz = 400,
	}

	/// <summary>
	/// Maps the raw code to KIND one case at a time. A Kind with no case yields default(KIND), the
	/// number 0, which no named member carries. This includes 0 itself, which is what a null or
	/// absent kind cell leaves.
	/// </summary>
	public KIND KindEnum {
		get {
			switch(this.Kind) {
				case 10: 
				return KIND.Slime;
				case 20: 
				return KIND.Boss;
				case 40: 
				return KIND.BattleJoin;
				case 41: 
				return KIND.BattleJoinChain;
				case 45: 
				return KIND.BattleWin;
				case 50: 
				return KIND.Combo;
				case 51: 
				return KIND.ComboFront;
				case 52: 
				return KIND.ComboBack;
				case 60: 
				return KIND.Defeat;
				case 61: 
				return KIND.DefeatAsFront;
				case 62: 
				return KIND.DefeatAsBack;
				case 70: 
				return KIND.DeckChange;
				case 71: 
				return KIND.DeckChangeCardManually;
				case 72: 
				return KIND.DeckChangeDragonManually;
				case 73: 
				return KIND.DeckChangeSkillManually;
				case 80: 
				return KIND.UserLevel;
				case 81: 
				return KIND.UserLevelReach;
				case 90: 
				return KIND.UserCostUp;
				case 100: 
				return KIND.ItemSlimePowder;
				case 200: 
				return KIND.CountGachap;
				case 201: 
				return KIND.CountAp;
				case 202: 
				return KIND.CountCheer;
				case 203: 
				return KIND.CountPowerup;
				case 204: 
				return KIND.CountEvolution;
				case 205: 
				return KIND.CountHello;
				case 206: 
				return KIND.CountGuildTalk;
				case 211: 
				return KIND.CountCardDaemon;
				case 212: 
				return KIND.CountCardHuman;
				case 213: 
				return KIND.CountCardGod;
				case 220: 
				return KIND.CountCardMax;
				case 221: 
				return KIND.CountCardBurst;
				case 230: 
				return KIND.CountPowerupBeast;
				case 300: 
				return KIND.CountReview;
				case 400: 
				return KIND.Quiz;
			}
			return default(KIND);
		}
	}
	public int Goal { get; protected set; }
	public int? Rarity { get; protected set; }
	public int Step { get; protected set; }
	public int MaxStep { get; protected set; }
	public string Unit { get; protected set; }
	/// <summary>
	/// Daily, Weekly and OneTime are independent booleans read from separate columns, and nothing
	/// here keeps them exclusive.
	/// </summary>
	public bool Daily { get; protected set; }
	public bool Weekly { get; protected set; }
	public bool OneTime { get; protected set; }
	/// <summary>
	/// StartAt and EndAt stay null when their cells are null. Only StartAt feeds
	/// NextMissionDateTime.
	/// </summary>
	public DateTime? StartAt { get; protected set; }
	public DateTime? EndAt { get; protected set; }
	protected int Category { get; set; }
	public enum CATEGORY {
		Normal = 0,
		Rookie = 1,
		BingoPanel = 2,
	}

	/// <summary>
	/// Unknown Category values fall back to Normal, so CategoryEnum cannot tell them apart from 0.
	/// </summary>
	public CATEGORY CategoryEnum {
		get {
			switch(this.Category) {
				case 0: 
				return CATEGORY.Normal;
				case 1: 
				return CATEGORY.Rookie;
				case 2: 
				return CATEGORY.BingoPanel;
			}
			return CATEGORY.Normal;
		}
	}
	public string Description { get; protected set; }
	public int BingoMissionBoardId { get; protected set; }
	public int BingoMissionBoardLocation { get; protected set; }

	/// <summary>
	/// Returns the board given to the setter. Otherwise it looks the board up by
	/// BingoMissionBoardId on every get and does not store the result.
	/// </summary>
	public BingoMissionBoard BingoMissionBoard {
		get {
			return this._BingoMissionBoard ?? global::BingoMissionBoard.Models.Find(BingoMissionBoardId);
		}
		protected set {
			this._BingoMissionBoard = value;
		}
	}

	/// <summary>
	/// Without a cached quiz, picks the one MissionQuiz whose MissionId equals this Id through _One
	/// and _ByMissionId.
	/// </summary>
	public MissionQuiz MissionQuiz {
		get {
			return this._MissionQuiz ?? global::MissionQuiz.Models._One(global::MissionQuiz._ByMissionId, Id);
		}
		// Besides caching, writes this mission into the quiz's Mission property by reflection, so
		// each side points at the other. A null value clears the cache and skips the back link.
		protected set {
			this._MissionQuiz = value;
			if (value != null) {
				var _invs = PropertyCache.GetProperty(typeof(MissionQuiz), "Mission");
				if (_invs != null) {
					_invs.SetValue(value, this, null);}}
		}
	}

	/// <summary>
	/// Without a cached list, gathers the MissionReward rows whose MissionId equals this Id through
	/// _Many. That lookup runs again on each get.
	/// </summary>
	public List<MissionReward> MissionRewards {
		get {
			return this._MissionRewards ?? MissionReward.Models._Many(MissionReward._ByMissionId, Id);
		}
		// Caches the list and back-links each reward's Mission property. The value is enumerated
		// whenever that property is found, so it must not be null then.
		protected set {
			this._MissionRewards = value;
			var _invs = PropertyCache.GetProperty(typeof(MissionReward), "Mission");
			if (_invs != null) {
				foreach (var _inv in value) {
				_invs.SetValue(_inv, this, null);}}
		}
	}

	/// <summary>
	/// The static queries delegate to the current store, so after Reload they see the new data.
	/// </summary>
	public static IEnumerable<Mission> Where (Func<Mission, bool> func)
	{
		return Models.Where (func);
	}

	public static Mission Find (int? id)
	{
		return Models.Find (id);
	}

	public static Mission First ()
	{
		return Models.FirstOrDefault ();
	}

	public static Mission Last()
	{
		return Models.LastOrDefault();
	}

	public static Models<Mission> Models {
		get {
			return Mission._models;
		}
	}

	/// <summary>
	/// Replaces the store with one built from data by a fresh Creator. Instances handed out earlier
	/// keep their old values.
	/// </summary>
	public static void Reload (object [,] data)
	{
		Mission._models = new Models<Mission> (data, Mission.Creator ());
	}

	/// <summary>
	/// Hashes each column name once, then returns a record converter. The converter walks the
	/// columns in order and assigns the matching property. It ignores columns it does not know and
	/// leaves a property at its default when the cell is null.
	/// </summary>
	public static Models<Mission>.Creator Creator ()
	{
		// Columns arrive as name hashes, so the caller must hash names with string.GetHashCode in
		// the same process for them to match.
		int page_name = "page_name".GetHashCode();
		int link_url = "link_url".GetHashCode();
		int id = "id".GetHashCode();
		int label = "label".GetHashCode();
		int level = "level".GetHashCode();
		int parent_id = "parent_id".GetHashCode();
		int kind = "kind".GetHashCode();
		int goal = "goal".GetHashCode();
		int rarity = "rarity".GetHashCode();
		int step = "step".GetHashCode();
		int max_step = "max_step".GetHashCode();
		int unit = "unit".GetHashCode();
		int daily = "daily".GetHashCode();
		int weekly = "weekly".GetHashCode();
		int one_time = "one_time".GetHashCode();
		int start_at = "start_at".GetHashCode();
		int end_at = "end_at".GetHashCode();
		int category = "category".GetHashCode();
		int description = "description".GetHashCode();
		int bingo_mission_board_id = "bingo_mission_board_id".GetHashCode();
		int bingo_mission_board_location = "bingo_mission_board_location".GetHashCode();

		return new Models<Mission>.Creator ((int[] columns, object[] record) => {
			var m = new Mission ();
			// If a column appears twice, the later cell overwrites the earlier one.
			for (int i = 0; i < columns.Length; i++) {
				var c = columns [i];
				if (c == page_name) {
					if (record [i] != null) {
						m.PageName = Convert.ToString(record [i]);
					}
				} else if (c == link_url) {
					if (record [i] != null) {
						m.LinkUrl = Convert.ToString(record [i]);
					}
				} else if (c == id) {
					if (record [i] != null) {
						m.Id = Convert.ToInt32 (record [i]);
					}
				} else if (c == label) {
					if (record [i] != null) {
						m.Label = Convert.ToString(record [i]);
					}
				} else if (c == level) {
					if (record [i] != null) {
						m.Level = Convert.ToInt32 (record [i]);
					}
				} else if (c == parent_id) {
					if (record [i] != null) {
						m.ParentId = Convert.ToInt32 (record [i]);
					}
				} else if (c == kind) {
					if (record [i] != null) {
						m.Kind = Convert.ToInt32 (record [i]);
					}
				} else if (c == goal) {
					if (record [i] != null) {
						m.Goal = Convert.ToInt32 (record [i]);
					}
				} else if (c == rarity) {
					// Rarity is the only nullable int, so a null cell keeps it null rather than 0.
					if (record [i] != null) {
						m.Rarity = Convert.ToInt32 (record [i]);
					}
				} else if (c == step) {
					if (record [i] != null) {
						m.Step = Convert.ToInt32 (record [i]);
					}
				} else if (c == max_step) {
					if (record [i] != null) {
						m.MaxStep = Convert.ToInt32 (record [i]);
					}
				} else if (c == unit) {
					if (record [i] != null) {
						m.Unit = Convert.ToString(record [i]);
					}
				} else if (c == daily) {
					if (record [i] != null) {
						m.Daily = Convert.ToBoolean (record [i]);
					}
				} else if (c == weekly) {
					if (record [i] != null) {
						m.Weekly = Convert.ToBoolean (record [i]);
					}
				} else if (c == one_time) {
					if (record [i] != null) {
						m.OneTime = Convert.ToBoolean (record [i]);
					}
				} else if (c == start_at) {
					if (record [i] != null) {
						m.StartAt = Data.ToDateTime (record [i]);
					}
				} else if (c == end_at) {
					if (record [i] != null) {
						m.EndAt = Data.ToDateTime (record [i]);
					}
				} else if (c == category) {
					if (record [i] != null) {
						m.Category = Convert.ToInt32 (record [i]);
					}
				} else if (c == description) {
					if (record [i] != null) {
						m.Description = Convert.ToString(record [i]);
					}
				} else if (c == bingo_mission_board_id) {
					if (record [i] != null) {
						m.BingoMissionBoardId = Convert.ToInt32 (record [i]);
					}
				} else if (c == bingo_mission_board_location) {
					if (record [i] != null) {
						m.BingoMissionBoardLocation = Convert.ToInt32 (record [i]);
					}
				}
			}
			return m;
		});
	}

	/// <summary>
	/// True for the same reference, or for another object of exactly the same runtime type with the
	/// same Id. A subclass instance never equals a plain Mission with the same Id.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (base.Equals(obj)) {
			return true;
		}
		return (obj != null) && (obj.GetType() == GetType()) && (((Mission) obj).Id == Id);
	}

	/// <summary>
	/// An int's hash is its own value, so this is the type hash times Id, and equal objects hash
	/// alike. Every Id of 0 hashes to 0. The product wraps on overflow unless checked arithmetic is
	/// on.
	/// </summary>
	public override int GetHashCode()
	{
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	/// <summary>
	/// Prints the raw Kind and Category codes, not their enum names.
	/// </summary>
	public override string ToString()
	{
		return string.Format("[Mission: PageName={0}, LinkUrl={1}, Id={2}, Label={3}, Level={4}, ParentId={5}, Kind={6}, Goal={7}, Rarity={8}, Step={9}, MaxStep={10}, Unit={11}, Daily={12}, Weekly={13}, OneTime={14}, StartAt={15}, EndAt={16}, Category={17}, Description={18}, BingoMissionBoardId={19}, BingoMissionBoardLocation={20}]", this.PageName , this.LinkUrl , this.Id , this.Label , this.Level , this.ParentId , this.Kind , this.Goal , this.Rarity , this.Step , this.MaxStep , this.Unit , this.Daily , this.Weekly , this.OneTime , this.StartAt , this.EndAt , this.Category , this.Description , this.BingoMissionBoardId , this.BingoMissionBoardLocation);
	}
}
