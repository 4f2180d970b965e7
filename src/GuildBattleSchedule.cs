/*
 * Loads guild battle schedule rows from tabular data into a static Models collection and works out
 * which battle comes next. Creator builds each instance by matching hashed column names to
 * properties, and Reload swaps in a newly built collection. Stored start and end times supply only
 * a time of day. StartAt, EndAt and JoinBlockAt place those times on today's date from Times.Now,
 * so their values move with the current day.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;

public class GuildBattleSchedule : IModel
{
	/// <summary>
	/// JoinBlockAt is this many minutes before StartAt, e.g. a 20:00 start gives 19:30.
	/// </summary>
	public const int PRE_MATCH_MINUTES = 30;
	public const int FIRST_BATTLE = 1;
	public const int SECOND_BATTLE = 2;
	public const int THIRD_BATTLE = 3;

	public GuildBattleSchedule() { }

	/// <summary>
	/// Starts from a one-cell table holding "id" until Reload replaces the collection.
	/// </summary>
	private static Models<GuildBattleSchedule> _models = new Models<GuildBattleSchedule>(new object[,]{
		{ "id" }
	}, Creator());
	
	public bool IsFirstBattle {
		get {
			return Id == FIRST_BATTLE;
		}
	}
	
	public bool IsSecondBattle {
		get {
			return Id == SECOND_BATTLE;
		}
	}
	
	public bool IsThirdBattle {
		get {
			return Id == THIRD_BATTLE;
		}
	}

	public int BattleNum {
		get {
			return Id;
		}
	}

	/// <summary>
	/// Compares only times of day. With includeAlredyStarted true, a battle counts until its end
	/// passes; otherwise it counts only until its start. Example: for battles at 12:00–12:30 and
	/// 20:00–20:30 with now at 12:10, true gives 12:00 and false gives 20:00. At 21:00 none
	/// qualify, so both fall back to the earliest start, 12:00.
	/// </summary>
	public static GuildBattleSchedule NextBattle(bool includeAlredyStarted) {
		if ( Models == null || Models.Count == 0 ) {
			return null;
		}

		var now = Times.Now.TimeOfDay;
		var schedules = Models
			.Where(s => {
				if ( includeAlredyStarted ) {
					return s.EndAt.TimeOfDay > now;
				} else {
					return s.StartAt.TimeOfDay > now;
				}
			})
			.ToList()
			.SortBy(s => s.StartAt);

		var sched = schedules
			.FirstOrDefault();

		if ( sched == null ) {
			sched = Models.ToList().SortBy(s => s.StartAt).FirstOrDefault();
		}

		return sched;
	}

	public System.DateTime StartAt {
		get {
			// Today's midnight plus the stored time of day in seconds, e.g. 20:30 adds 73800
			// seconds.
			return Times.Now.Date.AddSeconds(StartAtTime.TimeOfDay.TotalSeconds);
		}
	}	

	public System.DateTime JoinBlockAt {
		get {
			return StartAt.AddMinutes(-PRE_MATCH_MINUTES);
		}
	}
	
	public System.DateTime EndAt {
		get {
			return Times.Now.Date.AddSeconds(EndAtTime.TimeOfDay.TotalSeconds);
		}
	}	

	public System.DateTime EndAtTime { get; protected set; }

	public string Label { get; protected set; }

	public int Id { get; protected set; }

	public int? GuildBattleTextId { get; protected set; }

	public System.DateTime StartAtTime { get; protected set; }
	
	public static IEnumerable<GuildBattleSchedule> Where(Func<GuildBattleSchedule, bool> func) {
		return Models.Where(func);
	}
	
	public static GuildBattleSchedule Find(int? id) {
		return Models.Find(id);
	}
	
	public static GuildBattleSchedule First() {
		return Models.FirstOrDefault();
	}
	
	public static GuildBattleSchedule Last() {
		return Models.LastOrDefault();
	}
	
	public static Models<GuildBattleSchedule> Models {
		get { return _models; }
	}
	
	public static void Reload(object[,] data) {
		_models = new Models<GuildBattleSchedule>(data, Creator());
	}
	
	public static Models<GuildBattleSchedule>.Creator Creator() {
		// Columns are matched by string hash code; unmatched columns are skipped, and null cells
		// leave the property at its default.
		int endAtTimeKey = "end_at_time".GetHashCode();
		int labelKey = "label".GetHashCode();
		int idKey = "id".GetHashCode();
		int guildBattleTextIdKey = "guild_battle_text_id".GetHashCode();
		int startAtTimeKey = "start_at_time".GetHashCode();
		
		return new Models<GuildBattleSchedule>.Creator((int[] columns, object[] record) => {
			GuildBattleSchedule model = new GuildBattleSchedule();

			for(int i=0; i<columns.Length; i++) {
				int col = columns[i];
				
				if(col == endAtTimeKey) {
					if(record[i] != null) model.EndAtTime = Data.ToDateTime(record[i]);
				}
				
				else if(col == labelKey) {
					if(record[i] != null) model.Label = Convert.ToString(record[i]);
				}
				
				else if(col == idKey) {
					if(record[i] != null) model.Id = Convert.ToInt32(record[i]);
				}
				
				else if(col == guildBattleTextIdKey) {
					if(record[i] != null) model.GuildBattleTextId = Convert.ToInt32(record[i]);
				}
				
				else if(col == startAtTimeKey) {
					if(record[i] != null) model.StartAtTime = Data.ToDateTime(record[i]);
				} 
			}

			return model;
		});
	}
	/// <summary>
	/// Two schedules are equal when their runtime types and Ids match, which keeps GetHashCode
	/// consistent.
	/// </summary>
	public override bool Equals(object obj) {
		if(base.Equals(obj)) {
			return true;
		}
		if(obj == null || !obj.GetType().Equals(this.GetType())) {
			return false;
		}

		return ((GuildBattleSchedule)obj).Id == this.Id;
	}
	
	public override int GetHashCode() {
		return this.GetType().GetHashCode() * Id.GetHashCode();
	}
	
	public override string ToString() {
		return string.Format("[GuildBattleSchedule: EndAtTime={0}, Label={1}, Id={2}, GuildBattleTextId={3}, StartAtTime={4}]", EndAtTime, Label, Id, GuildBattleTextId, StartAtTime);
	}
}
