/*
 * Keeps the game's local settings and progress flags as static properties, grouped into nested
 * structs that serve only as scopes. Each property saves through ES2, Unity's PlayerPrefs or
 * PlayerPrefsX under a string key. The key is often a struct's BASE_KEY plus a dotted suffix. A
 * few members are plain static auto-properties that live only for the running process, such as
 * Home's Saved values, ScoutEvent.ViewGateP and JustEncounted. Missing keys are handled per
 * property: some getters check existence first and others pass a default, and the Reset methods
 * write empty values over a group at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;











public class Setting
{
    #region ユーザ固有

    /// <summary>
    /// Per-user state stored through ES2: tutorial progress, a user key, which mini tutorials have
    /// been seen and whether the home menu was left open.
    /// </summary>
    public struct User
    {


        const string TUTORIAL_PROGRESS = "TutorialProgress";
        const string USER_KEY = "UserKey";

        /// <summary>
        /// Process-lifetime cache of mini-tutorial flags, filled by IsShowedMiniTutorial when a
        /// stored value is found and by SaveShowedMinitutorial; nothing in this class ever clears
        /// it.
        /// </summary>
        static Dictionary<MiniTutorialType, bool> _miniTutorialStatusSet = new Dictionary<MiniTutorialType, bool>();

        public static TutorialData.TutorialProgress TutorialProgress
        {
            // The enum is stored as its int value. Unlike most getters here there is no existence
            // check, so ExistsTutorialProgress is the guard to consult before reading.
            get { return (TutorialData.TutorialProgress)ES2.Load<int>(TUTORIAL_PROGRESS); }
            set { ES2.Save((int)value, TUTORIAL_PROGRESS); }
        }
        public static bool ExistsTutorialProgress { get { return ES2.Exists(TUTORIAL_PROGRESS); } }
        public static void DeleteTutorialProgress() { ES2.Delete(TUTORIAL_PROGRESS); }

        public static bool ExistsUserKey { get { return ES2.Exists(USER_KEY); } }
        public static void DeleteUserKey() { ES2.Delete(USER_KEY); }

        public static string UserKey
        {
            // Also read without an existence check; ExistsUserKey is the matching guard.
            get { return ES2.Load<string>(USER_KEY); }
            set { ES2.Save(value, USER_KEY); }
        }

        /// <summary>
        /// Looks in the cache first, then in ES2 under the enum member's name (for Boss the key is
        /// "Boss"); a found value is cached and returned. A missing key returns false without
        /// caching, so a later save is still picked up.
        /// </summary>
        public static bool IsShowedMiniTutorial(MiniTutorialType miniTutorialType) {
            bool result = false;

            if (_miniTutorialStatusSet.TryGetValue(miniTutorialType, out result)) {
                return result;
            }

            // Because the key is the enum member's name, renaming a MiniTutorialType member makes
            // its stored flag unreachable.
            if (ES2.Exists(miniTutorialType.ToString())) {
                result = ES2.Load<bool>(miniTutorialType.ToString());
                _miniTutorialStatusSet[miniTutorialType] = result;

                return result;
            }

            return false;
        }

        /// <summary>
        /// Writes both to storage and to the cache, so later IsShowedMiniTutorial calls return true
        /// without touching storage.
        /// </summary>
        public static void SaveShowedMinitutorial(MiniTutorialType miniTutorialType) {
            ES2.Save(true, miniTutorialType.ToString());
            _miniTutorialStatusSet[miniTutorialType] = true;
        }

        const string IS_OPEN_HOME_MENU = "IsOpenHomeMenu";
        public static bool IsOpenHomeMenu() {
            // A missing key gives false, and the && skips the Load in that case.
            return ES2.Exists(IS_OPEN_HOME_MENU) && ES2.Load<bool>(IS_OPEN_HOME_MENU);
        }
        public static void SaveIsOpenHomeMenu(bool isOpenHomeMenu) {
            ES2.Save(isOpenHomeMenu, IS_OPEN_HOME_MENU);
        }

        /// <summary>
        /// Member names are used directly as ES2 keys by the two mini-tutorial methods above.
        /// </summary>
        public enum MiniTutorialType {
            Devil,
            Boss,
            Mission,
            Deck,
            OrbPowerup,
            BeastPowerup,
        }
    }
    #endregion

    #region ギルドバトル



    /// <summary>
    /// Counts lesson views and guild battle joins on the device to decide whether the upper lesson
    /// prompt still shows.
    /// </summary>
    public struct GuildBattleLesson
    {
        static string BATTLE_LESSON_1_COUNT_KEY = "battle_lesson_1_count_key";
        static int BattleLEsson1Count
        {
            get
            {
                // A missing key reads as 0, so the first increment stores 1.
                if  (!ES2.Exists(BATTLE_LESSON_1_COUNT_KEY)) { return 0; }
                return ES2.Load<int>(BATTLE_LESSON_1_COUNT_KEY);
            }
            set { ES2.Save(value, BATTLE_LESSON_1_COUNT_KEY); }
        }

        static string BATTLE_LESSON_2_COUNT_KEY = "battle_lesson_2_count_key";
        static int BattleLEsson2Count
        {
            get
            {
                if  (!ES2.Exists(BATTLE_LESSON_2_COUNT_KEY)) { return 0; }
                return ES2.Load<int>(BATTLE_LESSON_2_COUNT_KEY);
            }
            set { ES2.Save(value, BATTLE_LESSON_2_COUNT_KEY); }
        }

        static string BATTLE_JOIN_COUNT_KEY = "battle_join_count_key";
        static int BattleLJoinCount
        {
            get
            {
                if (!ES2.Exists(BATTLE_JOIN_COUNT_KEY)) 
                { 
                    return 0; 
                }

                return ES2.Load<int>(BATTLE_JOIN_COUNT_KEY);
            }
            set { ES2.Save(value, BATTLE_JOIN_COUNT_KEY); }
        }

        static string BATTLE_LAST_START_AT_KEY = "battle_last_start_at_key";
        static long BattleLastStartAt
        {
            get
            {
                if (!ES2.Exists(BATTLE_LAST_START_AT_KEY))
                {
                    return 0;
                }
                return ES2.Load<long>(BATTLE_LAST_START_AT_KEY);
            }
            set { ES2.Save(value, BATTLE_LAST_START_AT_KEY); }
        }

        /// <summary>
        /// Thresholds for ShowBattleLessonUpper: the prompt stays until lesson 1 and lesson 2 are
        /// each counted once and three joins are counted.
        /// </summary>
        static int LESS_BATTLE_LESSON_1_COUNT = 1;
        static int LESS_BATTLE_LESSON_2_COUNT = 1;
        static int LESS_BATTLE_JOIN_COUNT = 3;

        /// <summary>
        /// Returns true while any counter is below its threshold. Example: counts 1, 1, 2 give true
        /// at the join check (2 &lt; 3); counts 1, 1, 3 fall through to false.
        /// </summary>
        public static bool ShowBattleLessonUpper
        {
            get
            {
                if (BattleLEsson1Count < LESS_BATTLE_LESSON_1_COUNT)
                {
                    return true;
                }
                
                if (BattleLEsson2Count < LESS_BATTLE_LESSON_2_COUNT)
                {
                    return true;
                }

                if (BattleLJoinCount < LESS_BATTLE_JOIN_COUNT)
                {
                    return true;
                }

                return false;
            }
        }

        public static void AddBattleLesson1Count()
        {
            // The ++ on the property loads the stored value, adds one and saves it back.
            BattleLEsson1Count++;
        }

        public static void AddBattleLesson2Count()
        {
            BattleLEsson2Count++;
        }

        /// <summary>
        /// Counts a join only when startAt differs from the last recorded start, so repeated calls
        /// for the same battle count once. Only the latest start is remembered: starts 100, 100,
        /// 200 count two joins, while 100, 200, 100 count three. While nothing is stored, a startAt
        /// of 0 is not counted, since the missing key reads as 0.
        /// </summary>
        public static void AddBattleJoinCount(long startAt)
        {
            if (startAt != BattleLastStartAt)
            {
                BattleLJoinCount++;
                BattleLastStartAt = startAt;
            }
        }
    }

    public struct GuildBattleMetaps
    {
        /// <summary>
        /// Stored as DateTime.ToBinary, which keeps the DateTime's Kind; when unset it reads as one
        /// day before Times.Now.
        /// </summary>
        public static DateTime LastSentDate
        {
            get { return DateTime.FromBinary(PlayerPrefsX.GetLong("BattleJoinedAtForMetaps", Times.Now.AddDays(-1d).ToBinary())); }
            set { PlayerPrefsX.SetLong("BattleJoinedAtForMetaps", value.ToBinary()); }
        }
    }
    #endregion

    /// <summary>
    /// Four automatic feed toggles, each saved through PlayerPrefsX under "PowerupFeedAuto." plus
    /// its property name.
    /// </summary>
    public struct PowerupFeedAuto
    {
        public static bool Level1
        {
            get { return PlayerPrefsX.GetBool("PowerupFeedAuto.Level1"); }
            set { PlayerPrefsX.SetBool("PowerupFeedAuto.Level1", value); }
        }
        public static bool Evoled
        {
            get { return PlayerPrefsX.GetBool("PowerupFeedAuto.Evoled"); }
            set { PlayerPrefsX.SetBool("PowerupFeedAuto.Evoled", value); }
        }
        public static bool R2
        {
            get { return PlayerPrefsX.GetBool("PowerupFeedAuto.R2"); }
            set { PlayerPrefsX.SetBool("PowerupFeedAuto.R2", value); }
        }
        public static bool R3
        {
            get { return PlayerPrefsX.GetBool("PowerupFeedAuto.R3"); }
            set { PlayerPrefsX.SetBool("PowerupFeedAuto.R3", value); }
        }
    }

    /// <summary>
    /// Same pattern as PowerupFeedAuto, under keys prefixed "UnitSellSelectAuto.".
    /// </summary>
    public struct UnitSellSelectAuto
    {
        public static bool Level1
        {
            get { return PlayerPrefsX.GetBool("UnitSellSelectAuto.Level1"); }
            set { PlayerPrefsX.SetBool("UnitSellSelectAuto.Level1", value); }
        }

        public static bool Evoled
        {
            get { return PlayerPrefsX.GetBool("UnitSellSelectAuto.Evoled"); }
            set { PlayerPrefsX.SetBool("UnitSellSelectAuto.Evoled", value); }
        }

        public static bool R2
        {
            get { return PlayerPrefsX.GetBool("UnitSellSelectAuto.R2"); }
            set { PlayerPrefsX.SetBool("UnitSellSelectAuto.R2", value); }
        }

        public static bool HasSkill
        {
            get { return PlayerPrefsX.GetBool("UnitSellSelectAuto.HasSkill"); }
            set { PlayerPrefsX.SetBool("UnitSellSelectAuto.HasSkill", value); }
        }
    }

    public struct PlayedMovie
    {
        const string PlayedMovieIdsKey = "PlayedMovie.MovieIds";

        public static List<int> PlayedMovieIds {
            // ToList builds a new list on each read, so changing the returned list changes nothing
            // stored; assign the list back through the setter to save it.
            get { return PlayerPrefsX.GetIntArray(PlayedMovieIdsKey, 0, 0).ToList(); }
            set { PlayerPrefsX.SetIntArray(PlayedMovieIdsKey, value.ToArray()); }
        }
    }

    #region ゲーム全体

    public struct Audio
    {


        /// <summary>
        /// Falls back to 1.0 when nothing is saved; no range is enforced here, for this or
        /// BGMVolume.
        /// </summary>
        public static float SEVolume
        {
            get { return PlayerPrefs.GetFloat("Audio.SEVolume", 1.0f); }
            set { PlayerPrefs.SetFloat("Audio.SEVolume", value); }
        }

        public static float BGMVolume
        {
            get { return PlayerPrefs.GetFloat("Audio.BGMVolume", 1.0f); }
            set { PlayerPrefs.SetFloat("Audio.BGMVolume", value); }
        }
    }
    #endregion

    #region ホーム
    public struct Home
    {
        const string NEED_SHOW_TREASURE_EFFECT = "Home.NeedShowTreasureEffect";
        /// <summary>
        /// A missing key reads as false without calling Load.
        /// </summary>
        public static bool NeedShowTreasureEffect {
            get { return ES2.Exists(NEED_SHOW_TREASURE_EFFECT) && ES2.Load<bool>(NEED_SHOW_TREASURE_EFFECT); }
            set { ES2.Save(value, NEED_SHOW_TREASURE_EFFECT); }
        }


        /// <summary>
        /// These Saved values are in memory only: nothing here writes them to storage, so they
        /// start at 0 (SavedRareToken at null) in each run.
        /// </summary>
        public static int SavedExp { get; set; }

        public static int SavedPenny { get; set; }

        public static int SavedGachaP { get; set; }

        public static int SavedSlimeHuntCount { get; set; }

        public static int SavedCaptureP { get; set; }

        public static int SavedSlashedEventSlimeCount { get; set; }

        /// <summary>
        /// Nullable so that "not set" (null) differs from a real 0.
        /// </summary>
        public static int? SavedRareToken { get; set; }

        const string LAST_LEVELUP_KEY = "Home.LastLevelup";
        /// <summary>
        /// Returns 0 when the key is missing; any exception from ES2 is logged in debug builds and
        /// swallowed to 0, so unreadable stored data does not throw into callers.
        /// </summary>
        public static int LastLevelup
        {
            get
            {
                try {
                    if (ES2.Exists(LAST_LEVELUP_KEY)) {
                        return ES2.Load<int>(LAST_LEVELUP_KEY);
                    }
                    return 0;
                } catch(Exception e) {
                    if (Debug.isDebugBuild) { Debug.Log(e); }
                    return 0;
                }   
            }
            set { ES2.Save(value, LAST_LEVELUP_KEY); }
        }

        const string BEFORE_USER_ID_KEY = "Home.BeforeUserId";
        /// <summary>
        /// Same missing-key and exception handling as LastLevelup.
        /// </summary>
        public static int BeforeUserId {
            get {
                try {
                    if (ES2.Exists(BEFORE_USER_ID_KEY)) {
                        return ES2.Load<int>(BEFORE_USER_ID_KEY);
                    }
                    return 0;
                } catch (Exception e) {
                    if (Debug.isDebugBuild) { Debug.Log(e); }
                    return 0;
                } 
            }
            set { ES2.Save(value, BEFORE_USER_ID_KEY); }
        }

        const string LAST_CHEKCED_USER_MISSION_ID = "Home.LastCheckedUserMissionId";
        public static int LastCheckedUserMissionId {
            // PlayerPrefs returns the given 0 when the key is unset.
            get { return PlayerPrefs.GetInt(LAST_CHEKCED_USER_MISSION_ID, 0); }
            set { PlayerPrefs.SetInt(LAST_CHEKCED_USER_MISSION_ID, value); }
        }

        const string CURRENT_PARTITION_NO_KEY = "Home.CurrentPartitionId";
        public static int CurrentPartitionId {
            get { return PlayerPrefs.GetInt(CURRENT_PARTITION_NO_KEY, 0); }
            set { PlayerPrefs.SetInt(CURRENT_PARTITION_NO_KEY, value); }
        }

        const string DISPLAYED_HOME_INFO_NO_KEY = "Home.DisplayedTopInfomationIds";
        /// <summary>
        /// The setter writes only non-empty lists, so assigning an empty list leaves the previously
        /// saved ids in place; as with PlayedMovieIds, each read returns a new list.
        /// </summary>
        public static List<int> DisplayedHomeInfoIds {
            get { return PlayerPrefsX.GetIntArray(DISPLAYED_HOME_INFO_NO_KEY).ToList(); }
            set { if (value.Count > 0) { PlayerPrefsX.SetIntArray(DISPLAYED_HOME_INFO_NO_KEY, value.ToArray()); } }
        }
    }
    #endregion

    #region メニュー

    #region ミッション
    /// <summary>
    /// Mission flags under keys built as "Home.Mission" plus a suffix.
    /// </summary>
    public struct HomeMission
    {
        const string BASE_KEY = "Home.Mission";

        public const string SHOWED_BINGO_PANEL_MISSION = ".ShowedBingoPanelMission";
        public static bool ShowedBingoPanelMission {
            get { return PlayerPrefsX.GetBool(BASE_KEY + SHOWED_BINGO_PANEL_MISSION, false); }
            set { PlayerPrefsX.SetBool(BASE_KEY + SHOWED_BINGO_PANEL_MISSION, value); }
        }


        const string QUIZ_PROGRESSION = ".QuizProgression";
        /// <summary>
        /// Keys are per mission: mission 12 reads "Home.Mission.QuizProgression.12". It returns -1
        /// when nothing is stored.
        /// </summary>
        public static long QuizProgression(int missionId)
        {
            return PlayerPrefsX.GetLong(BASE_KEY + QUIZ_PROGRESSION + "." + missionId.ToString(), -1);
        }

        /// <summary>
        /// Same lookup as QuizProgression, so a stored -1 is reported as not existing.
        /// </summary>
        public static bool IsQuizProgressionExist(int missionId) {
            var progression = PlayerPrefsX.GetLong(BASE_KEY + QUIZ_PROGRESSION + "." + missionId.ToString(), -1);
            return progression != -1;
        }

        /// <summary>
        /// The int progression is widened to long for storage.
        /// </summary>
        public static void SaveQuizProgression(int missionId, int progression) {
            PlayerPrefsX.SetLong(BASE_KEY + QUIZ_PROGRESSION + "." + missionId.ToString(), progression);
        }
    }
    #endregion

    #region 漆黒の流星
    /// <summary>
    /// Event values under keys built as "CaptureEvent" plus a suffix, for example
    /// "CaptureEvent.FeverAt".
    /// </summary>
    public struct CaptureEvent
    {
        const string BASE_KEY = "CaptureEvent";

        const string FEVER_AT_KEY = ".FeverAt";
        public static string FeverAt {
            // Kept as a string; an empty string means nothing was saved.
            get { return PlayerPrefs.GetString(BASE_KEY + FEVER_AT_KEY, string.Empty); }
            set { PlayerPrefs.SetString(BASE_KEY + FEVER_AT_KEY, value); }
        }

        const string FEVER_SHOWED_STORY_EVENT_ID = ".ShowedStoryEventId";
        public static int ShowedStoryEventId {
            get { return PlayerPrefs.GetInt(BASE_KEY + FEVER_SHOWED_STORY_EVENT_ID, 0); }
            set { PlayerPrefs.SetInt(BASE_KEY + FEVER_SHOWED_STORY_EVENT_ID, value); }
        }
    }
    #endregion

    #region スプライザー
    /// <summary>
    /// Mixes persisted values with process-only ones (ViewGateP, JustEncounted); Reset clears both
    /// kinds together.
    /// </summary>
    public struct ScoutEvent
    {
        const string BASE_KEY = "ScoutEvent";

        const string SAVED_DATA_EVENT_ID = ".SavedDataEventId";
        public static int SavedDataEventId {
            get { return PlayerPrefs.GetInt(BASE_KEY + SAVED_DATA_EVENT_ID, 0); }
            set { PlayerPrefs.SetInt(BASE_KEY + SAVED_DATA_EVENT_ID, value); }
        }

        const string FEVER_SHOWED_STORY_EVENT_ID_HOME = ".ShowedStoryEventId_Home";
        public static int ShowedStoryEventId_Home {
            get { return PlayerPrefs.GetInt(BASE_KEY + FEVER_SHOWED_STORY_EVENT_ID_HOME, 0); }
            set { PlayerPrefs.SetInt(BASE_KEY + FEVER_SHOWED_STORY_EVENT_ID_HOME, value); }
        }

        const string FEVER_SHOWED_STORY_EVENT_ID_GATE = ".ShowedStoryEventId_Gate";
        public static int ShowedStoryEventId_Gate {
            get { return PlayerPrefs.GetInt(BASE_KEY + FEVER_SHOWED_STORY_EVENT_ID_GATE, 0); }
            set { PlayerPrefs.SetInt(BASE_KEY + FEVER_SHOWED_STORY_EVENT_ID_GATE, value); }
        }

        const string SHOWED_TALK_TUTORIAL_EVENT_ID = ".ShowedTalkTutorialEventId";
        public static int ShowedTalkTutorialEventId {
            get { return PlayerPrefs.GetInt(BASE_KEY + SHOWED_TALK_TUTORIAL_EVENT_ID, 0); }
            set { PlayerPrefs.SetInt(BASE_KEY + SHOWED_TALK_TUTORIAL_EVENT_ID, value); }
        }

        const string DATA_GATE_P = ".DataGateP";
        /// <summary>
        /// ViewGateP is in memory only, unlike DataGateP below, which is persisted.
        /// </summary>
        public static int ViewGateP { get; set; }
        public static int DataGateP {
            get { return PlayerPrefs.GetInt(BASE_KEY + DATA_GATE_P, 0); }
            set { PlayerPrefs.SetInt(BASE_KEY + DATA_GATE_P, value); }
        }

        const string SCOUT_IS_ENCOUNT_KEY = ".IsEncount";
        /// <summary>
        /// Persisted, while JustEncounted below lasts only for this run; Reset clears both.
        /// </summary>
        public static bool IsEncouted {
            get { return PlayerPrefsX.GetBool(BASE_KEY + SCOUT_IS_ENCOUNT_KEY, false); }
            set { PlayerPrefsX.SetBool(BASE_KEY + SCOUT_IS_ENCOUNT_KEY, value); }
        }
        public static bool JustEncounted { get; set; }

        const string BETWEEN_ENCOUNT_AND_SCOUT = ".BetweenEncountAndScout";
        public static bool BetweenEncountAndScout {
            get { return PlayerPrefsX.GetBool(BASE_KEY + BETWEEN_ENCOUNT_AND_SCOUT, false); }
            set { PlayerPrefsX.SetBool(BASE_KEY + BETWEEN_ENCOUNT_AND_SCOUT, value); }
        }

        const string PREV_SCOUT_REWARD_POINT = ".PrevScoutRewardPoint";
        public static int PrevScoutRewardPoint {
            get { return PlayerPrefs.GetInt(BASE_KEY + PREV_SCOUT_REWARD_POINT, 0); }
            set { PlayerPrefs.SetInt(BASE_KEY + PREV_SCOUT_REWARD_POINT, value); }
        }

        const string LAST_APPEARED_AT = ".LastAppearedAt";
        /// <summary>
        /// Stores only the ticks, so the value read back has DateTimeKind.Unspecified whatever Kind
        /// was saved. 0 ticks stands for null in both directions, so DateTime.MinValue also reads
        /// back as null.
        /// </summary>
        public static DateTime? LastAppearedAt {
            get {
                var ticks = PlayerPrefsX.GetLong(BASE_KEY + LAST_APPEARED_AT, 0);
                if (ticks == 0) { return null; }
                return new DateTime(ticks);
            }
            set { PlayerPrefsX.SetLong(BASE_KEY + LAST_APPEARED_AT, (value == null) ? 0 : value.Value.Ticks); }
        }

        /// <summary>
        /// Clears gate points and encounter flags in memory and in storage; the story and tutorial
        /// ids, PrevScoutRewardPoint and LastAppearedAt are kept.
        /// </summary>
        public static void Reset() {
            Setting.ScoutEvent.ViewGateP = 0;
            Setting.ScoutEvent.DataGateP = 0;
            Setting.ScoutEvent.IsEncouted = false;
            Setting.ScoutEvent.JustEncounted = false;
            Setting.ScoutEvent.BetweenEncountAndScout = false;
        }
    }

    /// <summary>
    /// Values under "ScoutDataBridge" keys, cleared together by Reset.
    /// </summary>
    public struct ScoutDataBridge
    {
        const string BASE_KEY = "ScoutDataBridge";

        const string EXPECTED_DAMAGE = ".ExpectedDamage";
        public static int ExpectedDamage {
            get { return PlayerPrefs.GetInt(BASE_KEY + EXPECTED_DAMAGE, 0); }
            set { PlayerPrefs.SetInt(BASE_KEY + EXPECTED_DAMAGE, value); }
        }

        const string DO_BEST = ".DoBest";
        public static bool DoBest {
            get { return PlayerPrefsX.GetBool(BASE_KEY + DO_BEST); }
            set { PlayerPrefsX.SetBool(BASE_KEY + DO_BEST, value); }
        }

        const string ESCAPE_AT = ".EscapeAt";
        public static DateTime EscapeAt {
            // Unset reads as 0 ticks, that is DateTime.MinValue, the same value Reset writes; the
            // Kind is not kept.
            get { return new DateTime(PlayerPrefsX.GetLong(BASE_KEY + ESCAPE_AT, 0)); }
            set { PlayerPrefsX.SetLong(BASE_KEY + ESCAPE_AT, value.Ticks); }
        }

        public static void Reset() {
            Setting.ScoutDataBridge.ExpectedDamage = 0;
            Setting.ScoutDataBridge.DoBest = false;
            Setting.ScoutDataBridge.EscapeAt = DateTime.MinValue;
        }
    }

    /// <summary>
    /// Fields of one scout card persisted under "UserScoutCard" keys and cleared together by Reset.
    /// </summary>
    public struct UserScoutCard
    {
        const string BASE_KEY = "UserScoutCard";

        const string TEXT = ".Text";
        public static string Text {
            get { return PlayerPrefs.GetString(BASE_KEY + TEXT, string.Empty); }
            set { PlayerPrefs.SetString(BASE_KEY + TEXT, value); }
        }

        const string ESCAPE_SECS = ".EscapeSecs";
        public static int EscapeSecs {
            get { return PlayerPrefs.GetInt(BASE_KEY + ESCAPE_SECS, 0); }
            set { PlayerPrefs.SetInt(BASE_KEY + ESCAPE_SECS, value); }
        }

        const string STALK_PENNY = ".StalkPenny";
        public static int StalkPenny {
            get { return PlayerPrefs.GetInt(BASE_KEY + STALK_PENNY, 0); }
            set { PlayerPrefs.SetInt(BASE_KEY + STALK_PENNY, value); }
        }

        const string ID = ".Id";
        public static int Id {
            get { return PlayerPrefs.GetInt(BASE_KEY + ID, 0); }
            set { PlayerPrefs.SetInt(BASE_KEY + ID, value); }
        }

        const string USER_SCOUT_ID = ".UserScoutId";
        /// <summary>
        /// null is stored as 0 and 0 reads back as null, so an id of 0 cannot be kept; ScoutCardId
        /// below follows the same rule.
        /// </summary>
        public static int? UserScoutId {
            get { 
                var id = PlayerPrefs.GetInt(BASE_KEY + USER_SCOUT_ID, 0);
                if (id != 0) { return id; }
                return null;
            }
            set { PlayerPrefs.SetInt(BASE_KEY + USER_SCOUT_ID, (value == null) ? 0 : value.Value); }
        }

        const string SCOUT_CARD_ID = ".ScoutCardId";
        public static int? ScoutCardId {
            get { 
                var id = PlayerPrefs.GetInt(BASE_KEY + SCOUT_CARD_ID, 0);
                if (id != 0) { return id; }
                return null;
            }
            set { PlayerPrefs.SetInt(BASE_KEY + SCOUT_CARD_ID, (value == null) ? 0 : value.Value); }
        }

        const string LEVEL = ".Level";
        public static int Level {
            get { return PlayerPrefs.GetInt(BASE_KEY + LEVEL, 0); }
            set { PlayerPrefs.SetInt(BASE_KEY + LEVEL, value); }
        }

        const string HP = ".Hp";
        public static int Hp {
            get { return PlayerPrefs.GetInt(BASE_KEY + HP, 0); }
            set { PlayerPrefs.SetInt(BASE_KEY + HP, value); }
        }

        const string MAX_HP = ".MaxHp";
        public static int MaxHp {
            get { return PlayerPrefs.GetInt(BASE_KEY + MAX_HP, 0); }
            set { PlayerPrefs.SetInt(BASE_KEY + MAX_HP, value); }
        }

        const string SCOUT_COUNT = ".ScoutCount";
        public static int ScoutCount {
            get { return PlayerPrefs.GetInt(BASE_KEY + SCOUT_COUNT, 0); }
            set { PlayerPrefs.SetInt(BASE_KEY + SCOUT_COUNT, value); }
        }

        const string APPEARED_AT = ".AppearedAt";
        public static DateTime? AppearedAt {
            get { return new DateTime(PlayerPrefsX.GetLong(BASE_KEY + APPEARED_AT, 0)); }
            // A null value is stored as 0 ticks.
            set { PlayerPrefsX.SetLong(BASE_KEY + APPEARED_AT, value == null ? 0 : value.Value.Ticks); }
        }

        /// <summary>
        /// Writes the empty value of every field in this struct; the nullable ids become 0 in
        /// storage.
        /// </summary>
        public static void Reset() {
            Text = null;
            EscapeSecs = 0;
            StalkPenny = 0;
            Id = 0;
            UserScoutId = null;
            ScoutCardId = null;
            Level = 0;
            Hp = 0;
            MaxHp = 0;
            ScoutCount = 0;
            AppearedAt = null;
        }
    }
    #endregion

    #region ギルドランキングバトル
    public struct GuildRankingBattle
    {
        const string BASE_KEY = "GuildRankingBattle";

        const string GUILD_RANKING_BATTLE_SHOWED_STORY_EVENT_ID = ".ShowedStoryEventId";
        /// <summary>
        /// Single story-event id under "GuildRankingBattle.ShowedStoryEventId", 0 when unset.
        /// </summary>
        public static int ShowedStoryEventId {
            get { return PlayerPrefs.GetInt(BASE_KEY + GUILD_RANKING_BATTLE_SHOWED_STORY_EVENT_ID, 0); }
            set { PlayerPrefs.SetInt(BASE_KEY + GUILD_RANKING_BATTLE_SHOWED_STORY_EVENT_ID, value); }
        }
    }
    #endregion 

    #region ギルドバトル(王戦)
    /// <summary>
    /// Hint-shown markers per king event under "GuildBattleEventKing" keys.
    /// </summary>
    public struct GuildBattleEventKing
    {
        const string BASE_KEY = "GuildBattleEventKing";

        const string HINT_ANGRY_KEY = ".HintAngry";
        public static int ShowedHintAngryGuildBattleEventKingId {
            // -1 marks that no hint has been shown, so any real id, 0 included, differs from the
            // unset value; the three hints below use the same default.
            get { return PlayerPrefs.GetInt(BASE_KEY + HINT_ANGRY_KEY, -1); }
            set { PlayerPrefs.SetInt(BASE_KEY + HINT_ANGRY_KEY, value); }
        }

        const string HINT_ASSAULT_BARRIER_KEY = ".HintAssaultBarrier";
        public static int ShowedHintAssaultBarrierGuildBattleEventKingId {
            get { return PlayerPrefs.GetInt(BASE_KEY + HINT_ASSAULT_BARRIER_KEY, -1); }
            set { PlayerPrefs.SetInt(BASE_KEY + HINT_ASSAULT_BARRIER_KEY, value); }
        }

        const string HINT_MAGIC_BARRIER_KEY = ".HintMagicBarrier";
        public static int ShowedHintMagicBarrierGuildBattleEventKingId {
            get { return PlayerPrefs.GetInt(BASE_KEY + HINT_MAGIC_BARRIER_KEY, -1); }
            set { PlayerPrefs.SetInt(BASE_KEY + HINT_MAGIC_BARRIER_KEY, value); }
        }

        const string HINT_BREAK_KEY = ".HintBreak";
        public static int ShowedHintBreakGuildBattleEventKingId {
            get { return PlayerPrefs.GetInt(BASE_KEY + HINT_BREAK_KEY, -1); }
            set { PlayerPrefs.SetInt(BASE_KEY + HINT_BREAK_KEY, value); }
        }
    }
    #endregion

	#endregion
}
