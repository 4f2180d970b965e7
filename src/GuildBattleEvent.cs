/*
 * Describes guild battle events loaded from tabular data and answers whether a given moment falls
 * inside one. EnemyExt gives checked downcasts from GuildBattleEnemy to its match and king kinds.
 * Event rows are built by Creator through column-name hash matching, kept in a static store that
 * Reload replaces, and each event reaches its schedules either from an assigned list or from the
 * schedule store keyed by its Id.
 */
using System.Xml.Serialization;
using UnityEngine;
using System.Collections;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
public static class EnemyExt{
	/// <summary>
	/// Returns the instance when it is a GuildBattleMatch, otherwise throws InvalidCastException,
	/// including for null because the is test fails on null.
	/// </summary>
	public static GuildBattleMatch AsMatch(this GuildBattleEnemy me)
	{
		if (me is GuildBattleMatch) {
			return me as GuildBattleMatch;
		} else {
			throw new InvalidCastException ();
		}
	}

	/// <summary>
	/// Same checked cast for GuildBattleKing.
	/// </summary>
	public static GuildBattleKing AsKing(this GuildBattleEnemy me)
	{
		if (me is GuildBattleKing) {
			return me as GuildBattleKing;
		} else {
			throw new InvalidCastException ();
		}
	}
}

public class GuildBattleEvent : IModel
{
	private List<GuildBattleEventSchedule> _GuildBattleEventSchedules;

	/// <summary>
	/// Static event store, first built from a one-cell table holding "id"; Reload replaces it.
	/// </summary>
	private static Models<GuildBattleEvent> _models = new Models<GuildBattleEvent>(new object[,] { { "id" } }, Creator());

	/// <summary>
	/// Checks the current time from Times.Now; the DateTime overload holds the rule.
	/// </summary>
	public static bool InTerm() {
		var time = Times.Now;
		return InTerm(time);
	}

	/// <summary>
	/// Both bounds are exclusive and both must be set: with StartAt 10:00 and EndAt 12:00, 10:00
	/// gives false and 11:00 gives true. Events lacking either bound never match, and an empty
	/// store gives false.
	/// </summary>
	public static bool InTerm(DateTime time) {
		foreach (var model in Models) {
			if (model.StartAt.HasValue && model.EndAt.HasValue && model.StartAt < time && time < model.EndAt) {
				return true;
			}
		}
		return false;
	}

	public static GuildBattleEvent CurrentEvent() {
		var time = Times.Now;
		return CurrentEvent(time);
	}


	/// <summary>
	/// Same window test as InTerm, but returns the first matching event in store order, or null
	/// when none contains the time.
	/// </summary>
	public static GuildBattleEvent CurrentEvent(DateTime time) {
		foreach (var model in Models) {
			if (model.StartAt.HasValue && model.EndAt.HasValue && model.StartAt < time && time < model.EndAt) {
				return model;
			}
		}
		return null;
	}

	/// <summary>
	/// Linear scan returning the first schedule with the given id, or null.
	/// </summary>
	public GuildBattleEventSchedule GuildBattleEventScheduleFromGuildBattleScheduleId(int guildBattleScheduleId) {
		foreach (var a in GuildBattleEventSchedules) {
			if (a.GuildBattleScheduleId == guildBattleScheduleId) {
				return a;
			}
		}
		return null;
	}

	public int Id { get; protected set; }

	public DateTime? OpenAt { get; protected set; }

	public DateTime? StartAt { get; protected set; }

	public DateTime? EndAt { get; protected set; }

	public DateTime? CloseAt { get; protected set; }

	public string Label { get; protected set; }

	public string Description { get; protected set; }

	public int? Kind { get; protected set; }

	public float? Factor { get; protected set; }

	public List<GuildBattleEventSchedule> GuildBattleEventSchedules {
		get {
			// Uses the assigned list if present, otherwise queries the schedule store by this
			// event's Id on every read.
			return _GuildBattleEventSchedules ?? GuildBattleEventSchedule.Models._Many (GuildBattleEventSchedule._ByGuildBattleEventId, Id);
		}
		protected set {
			_GuildBattleEventSchedules = value;
			// Points each schedule's GuildBattleEvent property back at this event through
			// reflection, when that property exists.
			var property = PropertyCache.GetProperty (typeof(GuildBattleEventSchedule), "GuildBattleEvent");
			if (property != null) {
				foreach (var item in value) {
					property.SetValue (item, this, null);
				}
			}
		}
	}

	public static IEnumerable<GuildBattleEvent> Where (Func<GuildBattleEvent, bool> func)
	{
		return Enumerable.Where (Models, func);
	}

	public static GuildBattleEvent Find (int? id)
	{
		return Models.Find (id);
	}

	public static GuildBattleEvent First ()
	{
		return Enumerable.FirstOrDefault (Models);
	}

	public static GuildBattleEvent Last ()
	{
		return Enumerable.LastOrDefault (Models);
	}

	public static Models<GuildBattleEvent> Models {
		get {
			return _models;
		}
	}

	public static void Reload (object[,] data)
	{
		_models = new Models<GuildBattleEvent> (data, Creator ());
	}

	/// <summary>
	/// Column names are hashed once per call, and the returned delegate matches each column by
	/// hash, skipping null cells and unknown columns so their properties keep defaults.
	/// </summary>
	public static Models<GuildBattleEvent>.Creator Creator ()
	{
		int id = "id".GetHashCode ();
		int open_at = "open_at".GetHashCode ();
		int start_at = "start_at".GetHashCode ();
		int end_at = "end_at".GetHashCode ();
		int close_at = "close_at".GetHashCode ();
		int label = "label".GetHashCode ();
		int description = "description".GetHashCode ();
		int kind = "kind".GetHashCode ();
		int factor = "factor".GetHashCode ();

		return (columns, record) => {
			var model = new GuildBattleEvent ();
			for (int i = 0; i < columns.Length; i++) {
				var value = record [i];
				if (value == null)
					continue;

				int column = columns [i];
				if (column == id)
					model.Id = Convert.ToInt32 (value);
				else if (column == open_at)
					model.OpenAt = Data.ToDateTime (value);
				else if (column == start_at)
					model.StartAt = Data.ToDateTime (value);
				else if (column == end_at)
					model.EndAt = Data.ToDateTime (value);
				else if (column == close_at)
					model.CloseAt = Data.ToDateTime (value);
				else if (column == label)
					model.Label = Convert.ToString (value);
				else if (column == description)
					model.Description = Convert.ToString (value);
				else if (column == kind)
					model.Kind = Convert.ToInt32 (value);
				else if (column == factor)
					model.Factor = Convert.ToSingle (value);
			}
			return model;
		};
	}

	/// <summary>
	/// Equal by reference, or by identical runtime type and Id; GetHashCode uses the same fields so
	/// equal events hash alike.
	/// </summary>
	public override bool Equals (object obj)
	{
		if (base.Equals (obj))
			return true;

		return obj != null && obj.GetType () == GetType () && ((GuildBattleEvent)obj).Id == Id;
	}

	public override int GetHashCode ()
	{
		return GetType ().GetHashCode () * Id.GetHashCode ();
	}

	public override string ToString ()
	{
		return string.Format ("[GuildBattleEvent: Id={0}, OpenAt={1}, StartAt={2}, EndAt={3}, CloseAt={4}, Label={5}, Description={6}, Kind={7}, Factor={8}]",
			Id, OpenAt, StartAt, EndAt, CloseAt, Label, Description, Kind, Factor);
	}
}
