/*
 * Holds game-wide settings rows in a static store that is read mainly through its first row. Both
 * instance and AppChangeDayHour take the first entry, so with several rows only that one counts
 * for them. Creator maps column-name hashes to typed properties, including a float rate, a boolean
 * flag and a nullable day-switch hour. After Reload swaps the store, both accessors read the new
 * first row.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class GlobalSetting : IModel
{
	/// <summary>
	/// Seeded with a one-cell table of just "id". The instance and AppChangeDayHour accessors
	/// reflect loaded settings only after Reload replaces this field.
	/// </summary>
	private static Models<GlobalSetting> _models = new Models<GlobalSetting>(new object[,] { { "id" } }, Creator());

	/// <summary>
	/// The getter fetches the store's first row on every read, with no caching, and the result can
	/// be null when the store yields nothing. The empty setter discards any assigned value, so an
	/// assignment never changes what later reads return.
	/// </summary>
	public static GlobalSetting instance {
		get {
			return Models.FirstOrDefault();
		}
		set{}
	}

	public int Id { get; protected set; }
	public int MaxFav { get; protected set; }
	public int BurstLevel { get; protected set; }
	public float LeaderIncreaseRate { get; protected set; }
	public int MaxDeckCount { get; protected set; }
	public int MaxDeckCountBeast { get; protected set; }
	public int MaxHeartCount { get; protected set; }
	public int GuildBattleBackground1StartHour { get; protected set; }
	public int GuildBattleBackground2StartHour { get; protected set; }
	public int GuildBattleBackground3StartHour { get; protected set; }
	public int GuildBattlePreSeconds { get; protected set; }
	public int? SwitchDayHour { get; protected set; }
	public bool EnableTwitter { get; protected set; }

	/// <summary>
	/// Returns 0 both when there is no row and when SwitchDayHour is null, so a missing setting and
	/// an explicit 0 read the same. For example, SwitchDayHour 5 gives 5, and an empty store gives
	/// 0. First yields the same row that instance does.
	/// </summary>
	public static int AppChangeDayHour
	{
		get
		{
			GlobalSetting data = First();
			if(data == null)
			{
				return 0;
			}
			return (data.SwitchDayHour == null ? 0 : (int)data.SwitchDayHour);
		}
	}

	#region Model Find methods
	public static IEnumerable<GlobalSetting> Where(Func<GlobalSetting, bool> func)
	{
		return Models.Where(func);
	}

	public static GlobalSetting Find(int? id)
	{
		return Models.Find(id);
	}

	public static GlobalSetting First()
	{
		return Models.FirstOrDefault();
	}

	public static GlobalSetting Last()
	{
		return Models.LastOrDefault();
	}

	public static Models<GlobalSetting> Models { get { return _models; } }
	#endregion
	#region Model Creator methods
	/// <summary>
	/// Rebuilds the store from data in one assignment; settings read earlier through instance
	/// remain the old object.
	/// </summary>
	public static void Reload(object[,] data)
	{
		_models = new Models<GlobalSetting>(data, Creator());
	}

	public static Models<GlobalSetting>.Creator Creator()
	{
		int id = ("id").GetHashCode();
		int max_fav = ("max_fav").GetHashCode();
		int burst_level = ("burst_level").GetHashCode();
		int leader_increase_rate = ("leader_increase_rate").GetHashCode();
		int max_deck_count = ("max_deck_count").GetHashCode();
		int max_deck_count_beast = ("max_deck_count_beast").GetHashCode();
		int max_heart_count = ("max_heart_count").GetHashCode();
		int guild_battle_background1_start_hour = ("guild_battle_background1_start_hour").GetHashCode();
		int guild_battle_background2_start_hour = ("guild_battle_background2_start_hour").GetHashCode();
		int guild_battle_background3_start_hour = ("guild_battle_background3_start_hour").GetHashCode();
		int guild_battle_pre_seconds = ("guild_battle_pre_seconds").GetHashCode();
		int switch_day_hour = ("switch_day_hour").GetHashCode();
		int enable_twitter = ("enable_twitter").GetHashCode();

		return (columns, record) => {
			GlobalSetting obj = new GlobalSetting();
			for (int i=0; i < columns.Length; i++) {
				int column = columns[i];
				if (column == id) {
					if (record[i] != null) obj.Id = Convert.ToInt32(record[i]);
				} else if (column == max_fav) {
					if (record[i] != null) obj.MaxFav = Convert.ToInt32(record[i]);
				} else if (column == burst_level) {
					if (record[i] != null) obj.BurstLevel = Convert.ToInt32(record[i]);
				} else if (column == leader_increase_rate) {
					// When the cell is text, Convert.ToSingle parses it with the current culture,
					// so a value such as "1.5" depends on that culture's decimal separator.
					// Non-numeric text throws.
					if (record[i] != null) obj.LeaderIncreaseRate = Convert.ToSingle(record[i]);
				} else if (column == max_deck_count) {
					if (record[i] != null) obj.MaxDeckCount = Convert.ToInt32(record[i]);
				} else if (column == max_deck_count_beast) {
					if (record[i] != null) obj.MaxDeckCountBeast = Convert.ToInt32(record[i]);
				} else if (column == max_heart_count) {
					if (record[i] != null) obj.MaxHeartCount = Convert.ToInt32(record[i]);
				} else if (column == guild_battle_background1_start_hour) {
					if (record[i] != null) obj.GuildBattleBackground1StartHour = Convert.ToInt32(record[i]);
				} else if (column == guild_battle_background2_start_hour) {
					if (record[i] != null) obj.GuildBattleBackground2StartHour = Convert.ToInt32(record[i]);
				} else if (column == guild_battle_background3_start_hour) {
					if (record[i] != null) obj.GuildBattleBackground3StartHour = Convert.ToInt32(record[i]);
				} else if (column == guild_battle_pre_seconds) {
					if (record[i] != null) obj.GuildBattlePreSeconds = Convert.ToInt32(record[i]);
				} else if (column == switch_day_hour) {
					// Set only for a non-null cell, so SwitchDayHour stays null when the column is
					// absent or null, which AppChangeDayHour turns into 0.
					if (record[i] != null) obj.SwitchDayHour = Convert.ToInt32(record[i]);
				} else if (column == enable_twitter) {
					// Convert.ToBoolean treats any nonzero number as true and zero as false. Text
					// must read True or False, ignoring case, so a text cell holding "1" throws.
					if (record[i] != null) obj.EnableTwitter = Convert.ToBoolean(record[i]);
				}
			}
			return obj;
		};
	}
	#endregion
	#region Object override Methods

	public override bool Equals(object obj)
	{
		if (base.Equals(obj))
		{
			return true;
		}

		// Compares only runtime type and Id, so two settings rows with the same Id are equal
		// whatever their values.
		return obj != null && obj.GetType() == GetType() && ((GlobalSetting)obj).Id == this.Id;
	}

	public override int GetHashCode()
	{
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[GlobalSetting: Id={0}, MaxFav={1}, BurstLevel={2}, LeaderIncreaseRate={3}, MaxDeckCount={4}, MaxDeckCountBeast={5}, MaxHeartCount={6}, GuildBattleBackground1StartHour={7}, GuildBattleBackground2StartHour={8}, GuildBattleBackground3StartHour={9}, GuildBattlePreSeconds={10}, SwitchDayHour={11}, EnableTwitter={12}]", Id, MaxFav, BurstLevel, LeaderIncreaseRate, MaxDeckCount, MaxDeckCountBeast, MaxHeartCount, GuildBattleBackground1StartHour, GuildBattleBackground2StartHour, GuildBattleBackground3StartHour, GuildBattlePreSeconds, SwitchDayHour, EnableTwitter);
	}
	#endregion
}
