/*
 * Loads reward rule rows from a two-dimensional object table into a static Models store, and
 * offers static query helpers over it. Creator builds a delegate that turns one record into an
 * instance, matching each column code against the hashes of known column names. Null cells and
 * unknown columns leave defaults in place. Reload swaps in a whole new store.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildBattleReward : IModel
{
	public static IEnumerable<GuildBattleReward> Where(Func<GuildBattleReward, bool> func)
	{
		return Models.Where(func);
	}

	public static GuildBattleReward Find(int? id)
	{
		return Models.Find(id);
	}

	public static GuildBattleReward First()
	{
		return Models.FirstOrDefault();
	}
	public static GuildBattleReward Last()
	{
		return Models.LastOrDefault();
	}

	/// <summary>
	/// Starts from a table whose only cell is "id" until Reload supplies data.
	/// </summary>
	static Models<GuildBattleReward> _models = new Models<GuildBattleReward>(new object[,] { { "id" } }, Creator());
	public static Models<GuildBattleReward> Models { get { return _models; } }
	/// <summary>
	/// Replaces the store reference. A caller still holding the old Models keeps the old rows.
	/// </summary>
	public static void Reload(object[,] data)
	{
		_models = new Models<GuildBattleReward>(data, Creator());
	}

	public static Models<GuildBattleReward>.Creator Creator()
	{
		// Column codes are matched against string.GetHashCode of each name, so they must come from
		// the same hash function. The hashes are computed once per Creator call, not once per
		// record.
		var _id = "id".GetHashCode();
		var _event_category = "event_category".GetHashCode();
		var _win_kind = "win_kind".GetHashCode();
		var _from = "from".GetHashCode();
		var _to = "to".GetHashCode();
		var _start_at = "start_at".GetHashCode();
		var _end_at = "end_at".GetHashCode();
		var _set_id = "set_id".GetHashCode();

		return (int[] columns, object[] record) =>
		{
			var m = new GuildBattleReward();
			for (int i = 0; i < columns.Length; i++)
			{
				var c = columns[i];
				if (c == _id)
				{
					// Null cells are skipped, leaving the property at its default, such as 0 or
					// DateTime.MinValue.
					if (record[i] != null)
					{
						m.Id = Convert.ToInt32(record[i]);
					}
				}
				else if (c == _event_category)
				{
					if (record[i] != null)
					{
						m.EventCategory = Convert.ToInt32(record[i]);
					}
				}
				else if (c == _win_kind)
				{
					if (record[i] != null)
					{
						m.WinKind = Convert.ToInt32(record[i]);
					}
				}
				else if (c == _from)
				{
					if (record[i] != null)
					{
						m.From = Convert.ToInt32(record[i]);
					}
				}
				else if (c == _to)
				{
					if (record[i] != null)
					{
						m.To = Convert.ToInt32(record[i]);
					}
				}
				else if (c == _start_at)
				{
					if (record[i] != null)
					{
						m.StartAt = Data.ToDateTime(record[i]);
					}
				}
				else if (c == _end_at)
				{
					if (record[i] != null)
					{
						m.EndAt = Data.ToDateTime(record[i]);
					}
				}
				else if (c == _set_id)
				{
					if (record[i] != null)
					{
						m.SetId = Convert.ToInt32(record[i]);
					}
				}
			}
			return m;
		};
	}

	public enum WIN_KIND
	{
		Win = 1,
		Lose = 2,
		Draw = 0
	}
	/// <summary>
	/// WinKind is a plain int, so a row without a win_kind value keeps 0 and IsDraw is true.
	/// </summary>
	public bool IsWin { get { return WinKind == 1; } }
	public bool IsLose { get { return WinKind == 2; } }
	public bool IsDraw { get { return WinKind == 0; } }

	public int Id { get; protected set; }
	public int EventCategory { get; protected set; }
	protected int WinKind { get; set; }
	public WIN_KIND WinKindEnum
	{
		get
		{
			// Any value other than 1 or 2 is reported as Draw.
			switch (WinKind)
			{
				case 1: return WIN_KIND.Win;
				case 2: return WIN_KIND.Lose;
				case 0: return WIN_KIND.Draw;
				default: return WIN_KIND.Draw;
			}
		}
	}
	public int From { get; protected set; }
	public int To { get; protected set; }
	public DateTime StartAt { get; protected set; }
	public DateTime EndAt { get; protected set; }
	public int SetId { get; protected set; }

	#region Overrides
	public override bool Equals(object obj)
	{
		if (base.Equals(obj))
		{
			return true;
		}

		// Equal when base.Equals accepts the object, or when it has the same runtime type and Id.
		return (obj != null && obj.GetType() == GetType() && ((GuildBattleReward)obj).Id == Id);
	}

	public override int GetHashCode()
	{
		// Product of the type hash and the Id hash, matching the Equals rule.
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		return
			string.Format(
				"[GuildBattleReward: Id={0}, EventCategory={1}, WinKind={2}, From={3}, To={4}, StartAt={5}, EndAt={6}, SetId={7}]", Id, EventCategory, WinKind,
				From, To, StartAt, EndAt, SetId
			);
	}
	#endregion
}
