/*
 * Loads game data tables into their model classes, either from a server response or from local ES2
 * files, and writes them back to disk. LoadFrom reloads each table under "_reloads" and stores the
 * "_versions" map in the shared static lv. ReloadCapture, a MiniMessagePack map capture, keeps
 * each table's raw bytes. CreateSaveCoroutine writes those bytes and lv to disk, and
 * VerifyChecksum can check the user_slimes bytes against a server checksum. LoadFromCache reverses
 * the save by starting from the saved version keys. ModelNames links short keys to table names,
 * and Load sends a table name to the matching Reload.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;

public class ModelLoader {
    /// <summary>
    /// Collects the raw bytes of each entry directly under "_reloads", keyed by table name.
    /// CreateSaveCoroutine later saves these exact bytes and VerifyChecksum hashes them.
    /// </summary>
    public class ReloadCapture : MiniMessagePack.MapCapture {
        private Dictionary<string, byte[]> _raw = new Dictionary<string, byte[]>();

        public Dictionary<string, byte[]> RawData {
            get {
                return _raw;
            }
        }

        /// <summary>
        /// Accepts only paths exactly two levels deep whose first level is "_reloads". For example,
        /// ["_reloads", "items"] matches, but ["_reloads"] and ["_reloads", "items", "0"] do not.
        /// </summary>
        public bool Capture(List<string> levels) {
            return (levels.Count == 2 && levels[0] == "_reloads");
        }

        public void Captured(List<string> levels, byte[] bytes) {
            // A repeated table name overwrites the bytes captured earlier.
            _raw[levels[1]] = bytes;
        }
    }

    /// <summary>
    /// Prefix for ES2 file names. For example, the items table is stored as "models?tag=items".
    /// </summary>
    const string MODEL_FILE = "models?tag=";
    private static Dictionary<string, string> lv = new Dictionary<string, string>();
    /// <summary>
    /// Once ClearVersions has set lv to null, this returns a fresh empty dictionary on each read,
    /// so anything written to it is not kept.
    /// </summary>
    public static Dictionary<string, string> LoadedVersions {
        get {
            return lv ?? new Dictionary<string, string>(0);
        }
    }

    /// <summary>
    /// Maps short keys to full table names. LoadFromCache reads it forward and CreateSaveCoroutine
    /// reads it in reverse. Tables that Load accepts but that are absent here, such as users,
    /// guilds and user_slimes, are never saved to or restored from the cache.
    /// </summary>
    private static Dictionary<string, string> ModelNames = new Dictionary<string, string>() {
        { "i", "items" }, { "c", "cards" }, { "b", "beasts" }, { "gr", "grades" }, { "trophy", "trophies" }, { "pu", "purchases" }, { "atlas_images", "atlas_images" }, { "banners", "banners" }, { "bh", "beast_hearts" }, { "bmb", "bingo_mission_boards" }, { "bmbr", "bingo_mission_board_rewards" }, { "boss", "bosses" }, { "bchaf", "boss_chain_attack_factors" }, { "boss_re", "boss_rewards" }, { "cev", "capture_events" }, { "cr", "capture_rewards" }, { "cs", "card_skills" }, { "event_slimes", "event_slimes" }, { "es", "event_stories" }, { "gacha", "gachas" }, { "ggde", "gacha_group_dart_effects" }, { "gls", "global_settings" }, { "gb_events", "guild_battle_events" }, { "gbk_events", "guild_battle_event_kings" }, { "gbkr", "guild_battle_event_king_rewards" }, { "gb_event_rewards", "guild_battle_event_rewards" }, { "gb_event_rules", "guild_battle_event_rules" }, { "gbe_rules", "guild_battle_event_schedules" }, { "king", "kings" }, { "h", "hearts" }, { "s", "skills" }, { "special", "specials" }, { "gbri", "guild_battle_reward_items" }, { "gbs", "guild_battle_schedules" }, { "ggb", "guild_grade_borders" }, { "sp", "stamps" }, { "p", "positions" }, { "gr_battle", "guild_ranking_battles" }, { "nl", "needed_levels" }, { "m", "moods" }, { "gso", "guild_search_orders" }, { "hef", "heart_effects" }, { "hints", "hints" }, { "hose", "home_settings" }, { "icon", "icons" }, { "king_hpa", "king_hp_actions" }, { "king_parameters", "king_parameters" }, { "king_pat", "king_patterns" }, { "king_skill", "king_skills" }, { "lore", "login_rewards" }, { "lri", "login_reward_items" }, { "mo", "makeovers" }, { "miss", "missions" }, { "missq", "mission_quizzes" }, { "missqq", "mission_quiz_questions" }, { "missre", "mission_rewards" }, { "mv", "movies" }, { "nuc", "needed_users_counts" }, { "pso", "position_search_orders" }, { "pot", "potentials" }, { "potst", "potential_steps" }, { "sc", "scout_cards" }, { "se", "scout_events" }, { "sr", "scout_rewards" }, { "sw", "scout_words" }, { "stm", "sell_terms" }, { "skille", "skill_effects" }, { "sse", "skill_side_effects" }, { "slime", "slimes" }, { "sou", "sounds" }, { "srgbt", "special_reward_guild_battle_terms" }, { "sg", "stamp_groups" }, { "tip", "tips" }, { "t", "titles" }, { "ua", "unity_assets" }, { "uso", "user_search_orders" }, { "user_captures", "user_captures" }, { "uc", "user_cards" }, { "ub", "user_beasts" }, { "uf", "user_favs" }, { "usm", "user_missions" }, { "ubdic", "user_beast_dictionaries" }, { "ubh", "user_beast_hearts" }, { "ubmb", "user_bingo_mission_boards" }, { "ublock", "user_blocks" }, { "uboss", "user_bosses" }, { "ucdic", "user_card_dictionaries" }, { "ucs", "user_card_skills" }, { "ud", "user_decks" }, { "udb", "user_deck_beasts" }, { "udc", "user_deck_cards" }, { "udh", "user_deck_hearts" }, { "uds", "user_deck_skills" }, { "ugb", "user_guild_battle_histories" }, { "ui", "user_items" }, { "u_letter", "user_letters" }, { "ulore", "user_login_rewards" }, { "umr", "user_mission_rewards" }, { "up", "user_potentials" }, { "ust", "user_scouts" }, { "us", "user_searches" }, { "ug", "user_settings" }, { "usy", "user_summaries" }, { "u_titles", "user_titles" }, { "utp", "user_twitter_parameters" }, { "g_trophies", "guild_trophies" }, { "daily_want_backs", "daily_want_backs" }, { "gu", "guild_users" }, { "gh", "guild_battle_histories" }, { "gl", "guild_letters" }, { "gp", "guild_positions" }, { "gs", "guild_searches" }, { "gsy", "guild_summaries" },

    };

    /// モデルのバージョンを反映にロード
    public static List<string> LoadFrom(Data response) {
        var reloads = response["_reloads"];
        var loaded = new List<string>(reloads.Count);
        //モデル更新
        foreach(string key in reloads.Keys) {
            // Each key under "_reloads" is a full table name and goes straight to Load.
            var data = reloads[key].To2DArray();
            // Keys that Load does not recognise are left out of the returned list.
            if(Load(key, data)) {
                loaded.Add(key);
            }
        }

        //バージョン番号更新
        var versions = response["_versions"];
        // When the response has no "_versions", lv keeps its previous contents. Otherwise lv is
        // replaced wholesale, not merged, and the values are converted to strings.
        if(versions != null) {
            lv = versions.ToObject().ToDictionary(item => item.Key, item => item.Value.ToString());
        }
        // These names are what CreateSaveCoroutine expects as its loaded list.
        return loaded;
    }

    /// 保存済のモデルをロード
    public static Dictionary<string, string> LoadFromCache() {
        Dictionary<string, string> ret = new Dictionary<string,string>();
        // Saved keys are treated as ModelNames short keys. Unknown keys, and keys with no saved
        // file, are dropped.
        var versions = SavedVersions();
        MiniMessagePack.MiniMessagePacker unpacker = new MiniMessagePack.MiniMessagePacker();
        foreach (string item in versions.Keys) {
            if (!(ModelNames.ContainsKey(item))) {
                continue;
            }
            string path = ModelNames[item];
            string filename = MODEL_FILE + path;
            if (!ES2.Exists(filename)) {
                continue;
            }
            var bytes = ES2.LoadArray<byte>(filename);
            // Undoes the scrambling in place before unpacking. CreateSaveCoroutine writes the
            // captured bytes unchanged, so each file holds exactly the bytes captured from the
            // response.
            bytes.DeScramble(3291);
            if (Load(path, new ObjectWrapper(unpacker.Unpack(bytes)).To2DArray())) {
                // Only tables that actually reloaded keep their version, so ret lists exactly what
                // is now in memory from the cache.
                ret.Add(item, versions[item]);
            }
        }
        // Assigning to lv drops any saved version whose table could not be restored, so a later
        // save does not record it.
        return lv = ret;
    }

    /// バージョン情報を初期化
    public static void ClearVersions() {
        // After this, LoadedVersions reports an empty map until a LoadFrom with "_versions", or a
        // LoadFromCache, sets lv again.
        lv = null;
    }

    /// モデル情報を出力
    public static IEnumerator CreateSaveCoroutine(List<string> loaded, Dictionary<string, byte[]> rawData) {
        // models
        foreach (string item in loaded) {
            // Reverse lookup from full table name to short key; rawData is keyed by the full table name.
            var key = ModelNames.Where(a => a.Value == item).Select(a => a.Key).FirstOrDefault();
            // Skips tables that have no short key in ModelNames or no captured bytes.
            if (key == null || !rawData.ContainsKey(item)) {
                continue;
            }
            var bytes = rawData[item];
            var filename = MODEL_FILE + item;
            // The file is named by the full table name, which LoadFromCache rebuilds from the
            // short key.
            ES2.Save(bytes, filename);
            // Yielding after each file spreads the writes over several frames when this runs as a
            // Unity coroutine.
            yield return null;
        }

        // versions
        Debug.Log("保存");
        // Versions are written only after every model file, so a coroutine stopped early leaves
        // the previous versions file in place.
        ES2.Save(lv, "versions");
        yield break;
    }

    /// データ一貫性検証
    public static bool VerifyChecksum(ObjectWrapper data, Dictionary<string, byte[]> rawData) {
        // Only user_slimes is checked, and only when its raw bytes were captured. If they were not
        // captured, the check passes.
        string[] checkList = {"user_slimes"};
        foreach (var item in checkList) {
            if (!rawData.ContainsKey(item)) {
                continue;
            }
            // The expected value comes from the response field named after the table plus
            // "_checksum", for example "user_slimes_checksum".
            var cs = data[item + "_checksum"];
            if (cs != null) {
                var md5 = MD5.Create();
                // First step: the MD5 of the raw bytes, written as 32 lowercase hex characters.
                var v = System.BitConverter.ToString(md5.ComputeHash(rawData[item])).ToLower().Replace("-", string.Empty);
                // Second step: a fixed string is put in front of that hex text, and the UTF-8
                // bytes of the result are hashed with MD5 again.
                var p = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes("<CHECKSUM_SALT>" + v));
                // Keeps the first 5 lowercase hex characters of the second hash. These must equal
                // the server value's string form.
                var checksum = System.BitConverter.ToString(p).ToLower().Replace("-", string.Empty).Substring(0, 5);
                Debug.Log("server:" + cs + ", computed:" + checksum);
                if (cs.ToString() != checksum) {
                    return false;
                }
            } else {
                // チェックサムがない
                return false;
            }
        }

        // Reached only when every checked table present in rawData matched.
        return true;
    }

    private static Dictionary<string, string> SavedVersions() {
        // The ignore-version setting makes the cache look empty, so LoadFromCache restores
        // nothing.
        if (LocalSetting.GetIgnoreVersion()) {
            return new Dictionary<string, string>();
        } else if (ES2.Exists("versions")) {
            return ES2.LoadDictionary<string, string>("versions");
        } else {
            return new Dictionary<string, string>();
        }
    }

    /// <summary>
    /// Sends a table name to its model class's Reload, which replaces that class's rows. Returns
    /// false for names not listed, and callers use that result to decide whether to record the
    /// table as loaded.
    /// </summary>
    private static bool Load(string modelName, object[, ] data) {
        switch (modelName) {
        case "items":
            Item.Reload(data);
            break;
        case "cards":
            Card.Reload(data);
            break;
        case "beasts":
            Beast.Reload(data);
            break;
        case "grades":
            Grade.Reload(data);
            break;
        case "trophies":
            Trophy.Reload(data);
            break;
        case "purchases":
            Purchase.Reload(data);
            break;
        case "atlas_images":
            AtlasImage.Reload(data);
            break;
        case "banners":
            Banner.Reload(data);
            break;
        case "beast_hearts":
            BeastHeart.Reload(data);
            break;
        case "bingo_mission_boards":
            BingoMissionBoard.Reload(data);
            break;
        case "bingo_mission_board_rewards":
            BingoMissionBoardReward.Reload(data);
            break;
        case "bosses":
            Boss.Reload(data);
            break;
        case "boss_chain_attack_factors":
            BossChainAttackFactor.Reload(data);
            break;
        case "boss_rewards":
            BossReward.Reload(data);
            break;
        case "capture_events":
            CaptureEvent.Reload(data);
            break;
        case "capture_rewards":
            CaptureReward.Reload(data);
            break;
        case "card_skills":
            CardSkill.Reload(data);
            break;
        case "event_slimes":
            EventSlime.Reload(data);
            break;
        case "event_stories":
            EventStory.Reload(data);
            break;
        case "gachas":
            Gacha.Reload(data);
            break;
        case "gacha_group_dart_effects":
            GachaGroupDartEffect.Reload(data);
            break;
        case "global_settings":
            GlobalSetting.Reload(data);
            break;
        case "guild_battle_events":
            GuildBattleEvent.Reload(data);
            break;
        case "guild_battle_event_kings":
            GuildBattleEventKing.Reload(data);
            break;
        case "guild_battle_event_king_rewards":
            GuildBattleEventKingReward.Reload(data);
            break;
        case "guild_battle_event_rewards":
            GuildBattleEventReward.Reload(data);
            break;
        case "guild_battle_event_rules":
            GuildBattleEventRule.Reload(data);
            break;
        case "guild_battle_event_schedules":
            GuildBattleEventSchedule.Reload(data);
            break;
        case "kings":
            King.Reload(data);
            break;
        case "hearts":
            Heart.Reload(data);
            break;
        case "skills":
            Skill.Reload(data);
            break;
        case "specials":
            Special.Reload(data);
            break;
        case "guild_battle_reward_items":
            GuildBattleRewardItem.Reload(data);
            break;
        case "guild_battle_schedules":
            GuildBattleSchedule.Reload(data);
            break;
        case "guild_grade_borders":
            GuildGradeBorder.Reload(data);
            break;
        case "stamps":
            Stamp.Reload(data);
            break;
        case "positions":
            Position.Reload(data);
            break;
        case "guild_ranking_battles":
            GuildRankingBattle.Reload(data);
            break;
        case "needed_levels":
            NeededLevel.Reload(data);
            break;
        case "moods":
            Mood.Reload(data);
            break;
        case "guild_search_orders":
            GuildSearchOrder.Reload(data);
            break;
        case "heart_effects":
            HeartEffect.Reload(data);
            break;
        case "hints":
            Hint.Reload(data);
            break;
        case "home_settings":
            HomeSetting.Reload(data);
            break;
        case "icons":
            Icon.Reload(data);
            break;
        case "king_hp_actions":
            KingHpAction.Reload(data);
            break;
        case "king_parameters":
            KingParameter.Reload(data);
            break;
        case "king_patterns":
            KingPattern.Reload(data);
            break;
        case "king_skills":
            KingSkill.Reload(data);
            break;
        case "login_rewards":
            LoginReward.Reload(data);
            break;
        case "login_reward_items":
            LoginRewardItem.Reload(data);
            break;
        case "makeovers":
            Makeover.Reload(data);
            break;
        case "missions":
            Mission.Reload(data);
            break;
        case "mission_quizzes":
            MissionQuiz.Reload(data);
            break;
        case "mission_quiz_questions":
            MissionQuizQuestion.Reload(data);
            break;
        case "mission_rewards":
            MissionReward.Reload(data);
            break;
        case "movies":
            Movie.Reload(data);
            break;
        case "needed_users_counts":
            NeededUsersCount.Reload(data);
            break;
        case "position_search_orders":
            PositionSearchOrder.Reload(data);
            break;
        case "potentials":
            Potential.Reload(data);
            break;
        case "potential_steps":
            PotentialStep.Reload(data);
            break;
        case "scout_cards":
            ScoutCard.Reload(data);
            break;
        case "scout_events":
            ScoutEvent.Reload(data);
            break;
        case "scout_rewards":
            ScoutReward.Reload(data);
            break;
        case "scout_words":
            ScoutWord.Reload(data);
            break;
        case "sell_terms":
            SellTerm.Reload(data);
            break;
        case "skill_effects":
            SkillEffect.Reload(data);
            break;
        case "skill_side_effects":
            SkillSideEffect.Reload(data);
            break;
        case "slimes":
            Slime.Reload(data);
            break;
        case "sounds":
            Sound.Reload(data);
            break;
        case "special_reward_guild_battle_terms":
            SpecialRewardGuildBattleTerm.Reload(data);
            break;
        case "stamp_groups":
            StampGroup.Reload(data);
            break;
        case "tips":
            Tip.Reload(data);
            break;
        case "titles":
            Title.Reload(data);
            break;
        case "unity_assets":
            UnityAsset.Reload(data);
            break;
        case "user_search_orders":
            UserSearchOrder.Reload(data);
            break;
        case "user_captures":
            UserCapture.Reload(data);
            break;
        case "users":
            User.Reload(data);
            break;
        case "user_cards":
            UserCard.Reload(data);
            break;
        case "user_beasts":
            UserBeast.Reload(data);
            break;
        case "user_favs":
            UserFav.Reload(data);
            break;
        case "user_missions":
            UserMission.Reload(data);
            break;
        case "user_beast_dictionaries":
            UserBeastDictionary.Reload(data);
            break;
        case "user_beast_hearts":
            UserBeastHeart.Reload(data);
            break;
        case "user_bingo_mission_boards":
            UserBingoMissionBoard.Reload(data);
            break;
        case "user_blocks":
            UserBlock.Reload(data);
            break;
        case "user_bosses":
            UserBoss.Reload(data);
            break;
        case "user_card_dictionaries":
            UserCardDictionary.Reload(data);
            break;
        case "user_card_skills":
            UserCardSkill.Reload(data);
            break;
        case "user_decks":
            UserDeck.Reload(data);
            break;
        case "user_deck_beasts":
            UserDeckBeast.Reload(data);
            break;
        case "user_deck_cards":
            UserDeckCard.Reload(data);
            break;
        case "user_deck_hearts":
            UserDeckHeart.Reload(data);
            break;
        case "user_deck_skills":
            UserDeckSkill.Reload(data);
            break;
        case "user_guild_battle_histories":
            UserGuildBattleHistory.Reload(data);
            break;
        case "user_items":
            UserItem.Reload(data);
            break;
        case "user_letters":
            UserLetter.Reload(data);
            break;
        case "user_login_rewards":
            UserLoginReward.Reload(data);
            break;
        case "user_mission_rewards":
            UserMissionReward.Reload(data);
            break;
        case "user_potentials":
            UserPotential.Reload(data);
            break;
        case "user_scouts":
            UserScout.Reload(data);
            break;
        case "user_searches":
            UserSearch.Reload(data);
            break;
        case "user_settings":
            UserSetting.Reload(data);
            break;
        case "user_slimes":
            UserSlime.Reload(data);
            break;
        case "user_summaries":
            UserSummary.Reload(data);
            break;
        case "user_titles":
            UserTitle.Reload(data);
            break;
        case "user_twitter_parameters":
            UserTwitterParameter.Reload(data);
            break;
        case "guilds":
            Guild.Reload(data);
            break;
        case "guild_trophies":
            GuildTrophy.Reload(data);
            break;
        case "daily_want_backs":
            DailyWantBack.Reload(data);
            break;
        case "guild_users":
            GuildUser.Reload(data);
            break;
        case "guild_battle_histories":
            GuildBattleHistory.Reload(data);
            break;
        case "guild_letters":
            GuildLetter.Reload(data);
            break;
        case "guild_positions":
            GuildPosition.Reload(data);
            break;
        case "guild_searches":
            GuildSearch.Reload(data);
            break;
        case "guild_summaries":
            GuildSummary.Reload(data);
            break;
        // An unknown name changes no model.
        default:
            return false;
        }
        return true;
    }
}
