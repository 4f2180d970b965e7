/*
 * Turns rows of a table into Gacha objects kept in a static store, whose properties only the class
 * and its subclasses can set. Creator builds a lambda that fills each property by matching hashed
 * column names. Reload swaps in a store built from new raw data, and the static finders read
 * whichever store is current. The integer Func code feeds both the Is* flags and FuncEnum, which
 * treat a missing code differently. Equality rests on runtime type plus Id.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class Gacha : IModel
{
	/// <summary>
	/// Seeded when the type loads with a one-cell table of just "id", built through the same
	/// Creator that Reload uses. Rows from loaded data reach the finders only after Reload replaces
	/// this field.
	/// </summary>
	private static Models<Gacha> _models = new Models<Gacha>(new object[,] { { "id" } }, Creator());

	/// <summary>
	/// A null Func gives 0 from GetValueOrDefault, which equals Normal, so the null check is what
	/// keeps IsNormal false in that case. FuncEnum still reports Normal for a null Func.
	/// </summary>
	public bool IsNormal
	{
		get
		{
			int? value = Func;
			return value.GetValueOrDefault() == ((int)FUNC.Normal) && value != null;
		}
	}

	/// <summary>
	/// Same pattern as IsNormal: each Is* flag is true only when Func is non-null and exactly its
	/// code. For example, Func 1 makes IsExtra true and every other flag false.
	/// </summary>
	public bool IsExtra
	{
		get
		{
			int? value = Func;
			return value.GetValueOrDefault() == ((int)FUNC.Extra) && value != null;
		}
	}

	public bool IsRare
	{
		get
		{
			int? value = Func;
			return value.GetValueOrDefault() == ((int)FUNC.Rare) && value != null;
		}
	}

	public bool IsStepup
	{
		get
		{
			int? value = Func;
			return value.GetValueOrDefault() == ((int)FUNC.Stepup) && value != null;
		}
	}

	public bool IsPoint
	{
		get
		{
			int? value = Func;
			return value.GetValueOrDefault() == ((int)FUNC.Point) && value != null;
		}
	}

	public bool IsSlot
	{
		get
		{
			int? value = Func;
			return value.GetValueOrDefault() == ((int)FUNC.Slot) && value != null;
		}
	}

	public bool IsTicket
	{
		get
		{
			int? value = Func;
			return value.GetValueOrDefault() == ((int)FUNC.Ticket) && value != null;
		}
	}

	public bool IsPanel
	{
		get
		{
			int? value = Func;
			return value.GetValueOrDefault() == ((int)FUNC.Panel) && value != null;
		}
	}

	public bool IsWonder
	{
		get
		{
			int? value = Func;
			return value.GetValueOrDefault() == ((int)FUNC.Wonder) && value != null;
		}
	}

	public bool IsScratch
	{
		get
		{
			int? value = Func;
			return value.GetValueOrDefault() == ((int)FUNC.Scratch) && value != null;
		}
	}

	public bool IsLottery
	{
		get
		{
			int? value = Func;
			return value.GetValueOrDefault() == ((int)FUNC.Lottery) && value != null;
		}
	}

	public bool IsDart
	{
		get
		{
			int? value = Func;
			return value.GetValueOrDefault() == ((int)FUNC.Dart) && value != null;
		}
	}

	public bool IsStamp
	{
		get
		{
			int? value = Func;
			return value.GetValueOrDefault() == ((int)FUNC.Stamp) && value != null;
		}
	}

	/// <summary>
	/// Codes stored in the func column. Apart from Normal and Extra they step by 100, and a value
	/// between them, such as 150, matches no member.
	/// </summary>
	public enum FUNC
	{
		Normal = 0,
		Extra = 1,
		Rare = 100,
		Stepup = 200,
		Point = 300,
		Slot = 400,
		Ticket = 500,
		Panel = 600,
		Wonder = 700,
		Scratch = 800,
		Lottery = 900,
		Dart = 1000,
		Stamp = 1100,
	}

	public int Id { get; protected set; }
	public string Label { get; protected set; }
	protected int? Func { get; set; }

	/// <summary>
	/// Falls back to Normal both for a null Func and for any unlisted code, so Func 150 and a null
	/// Func both read as Normal. Use IsNormal to tell a real 0 apart.
	/// </summary>
	public FUNC FuncEnum
	{
		get
		{
			int? value = Func;
			if (value == null)
			{
				return FUNC.Normal;
			}

			switch ((int)value)
			{
				case ((int)FUNC.Normal): return FUNC.Normal;
				case ((int)FUNC.Extra): return FUNC.Extra;
				case ((int)FUNC.Rare): return FUNC.Rare;
				case ((int)FUNC.Stepup): return FUNC.Stepup;
				case ((int)FUNC.Point): return FUNC.Point;
				case ((int)FUNC.Slot): return FUNC.Slot;
				case ((int)FUNC.Ticket): return FUNC.Ticket;
				case ((int)FUNC.Panel): return FUNC.Panel;
				case ((int)FUNC.Wonder): return FUNC.Wonder;
				case ((int)FUNC.Scratch): return FUNC.Scratch;
				case ((int)FUNC.Lottery): return FUNC.Lottery;
				case ((int)FUNC.Dart): return FUNC.Dart;
				case ((int)FUNC.Stamp): return FUNC.Stamp;
				default: return FUNC.Normal;
			}
		}
	}

	public int? EventNumber { get; protected set; }
	public int? PayItemId { get; protected set; }
	public int? PayAmount { get; protected set; }
	public int? LotCount { get; protected set; }
	public int? Rarity { get; protected set; }
	public int? MaxCount { get; protected set; }
	/// <summary>
	/// Unlike the other amounts this is not nullable, so a missing or null cell leaves it at 0.
	/// </summary>
	public int InitialPayAmount { get; protected set; }
	public string Description { get; protected set; }
	public int? SortOrder { get; protected set; }
	public DateTime? StartAt { get; protected set; }
	public DateTime? EndAt { get; protected set; }
	public string TermGroupName { get; protected set; }
	public DateTime? ExtendAt { get; protected set; }

	#region Model Find methods
	/// <summary>
	/// Filters the store that is current at the moment of the call. A sequence obtained before
	/// Reload keeps reading the previous store.
	/// </summary>
	public static IEnumerable<Gacha> Where(Func<Gacha, bool> func)
	{
		return Models.Where(func);
	}

	public static Gacha Find(int? id)
	{
		return Models.Find(id);
	}

	public static Gacha First()
	{
		return Models.FirstOrDefault();
	}

	public static Gacha Last()
	{
		return Models.LastOrDefault();
	}

	public static Models<Gacha> Models { get { return _models; } }
	#endregion
	#region Model Creator methods
	/// <summary>
	/// Replaces the whole store in one assignment rather than merging, so rows absent from data are
	/// gone afterwards. A store reference taken earlier from Models still points at the previous
	/// one.
	/// </summary>
	public static void Reload(object[,] data)
	{
		_models = new Models<Gacha>(data, Creator());
	}

	/// <summary>
	/// Hashes each known column name once per call, then returns a lambda that builds one Gacha per
	/// record. The entries of columns must be hashes made by string.GetHashCode in the same
	/// runtime; otherwise nothing matches and the object keeps its defaults.
	/// </summary>
	public static Models<Gacha>.Creator Creator()
	{
		int id = ("id").GetHashCode();
		int label = ("label").GetHashCode();
		int func = ("func").GetHashCode();
		int event_number = ("event_number").GetHashCode();
		int pay_item_id = ("pay_item_id").GetHashCode();
		int pay_amount = ("pay_amount").GetHashCode();
		int lot_count = ("lot_count").GetHashCode();
		int rarity = ("rarity").GetHashCode();
		int max_count = ("max_count").GetHashCode();
		int initial_pay_amount = ("initial_pay_amount").GetHashCode();
		int description = ("description").GetHashCode();
		int sort_order = ("sort_order").GetHashCode();
		int start_at = ("start_at").GetHashCode();
		int end_at = ("end_at").GetHashCode();
		int term_group_name = ("term_group_name").GetHashCode();
		int extend_at = ("extend_at").GetHashCode();

		return (columns, record) => {
			Gacha obj = new Gacha();
			for (int i=0; i < columns.Length; i++) {
				int column = columns[i];
				// A null cell is skipped, so the property keeps its default: 0 for Id, null for
				// nullable fields. An unknown column falls through every branch and is ignored,
				// and a repeated column overwrites the earlier value.
				if (column == id) {
					if (record[i] != null) obj.Id = Convert.ToInt32(record[i]);
				} else if (column == label) {
					if (record[i] != null) obj.Label = Convert.ToString(record[i]);
				} else if (column == func) {
					if (record[i] != null) obj.Func = Convert.ToInt32(record[i]);
				} else if (column == event_number) {
					if (record[i] != null) obj.EventNumber = Convert.ToInt32(record[i]);
				} else if (column == pay_item_id) {
					if (record[i] != null) obj.PayItemId = Convert.ToInt32(record[i]);
				} else if (column == pay_amount) {
					if (record[i] != null) obj.PayAmount = Convert.ToInt32(record[i]);
				} else if (column == lot_count) {
					if (record[i] != null) obj.LotCount = Convert.ToInt32(record[i]);
				} else if (column == rarity) {
					if (record[i] != null) obj.Rarity = Convert.ToInt32(record[i]);
				} else if (column == max_count) {
					if (record[i] != null) obj.MaxCount = Convert.ToInt32(record[i]);
				} else if (column == initial_pay_amount) {
					if (record[i] != null) obj.InitialPayAmount = Convert.ToInt32(record[i]);
				} else if (column == description) {
					if (record[i] != null) obj.Description = Convert.ToString(record[i]);
				} else if (column == sort_order) {
					if (record[i] != null) obj.SortOrder = Convert.ToInt32(record[i]);
				} else if (column == start_at) {
					if (record[i] != null) obj.StartAt = Data.ToDateTime(record[i]);
				} else if (column == end_at) {
					if (record[i] != null) obj.EndAt = Data.ToDateTime(record[i]);
				} else if (column == term_group_name) {
					if (record[i] != null) obj.TermGroupName = Convert.ToString(record[i]);
				} else if (column == extend_at) {
					if (record[i] != null) obj.ExtendAt = Data.ToDateTime(record[i]);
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

		return obj != null && obj.GetType() == GetType() && ((Gacha)obj).Id == this.Id;
	}

	/// <summary>
	/// Uses only the type and Id, so it agrees with Equals. An int hashes to itself, so an Id of 0
	/// (for example from a null id cell) always yields 0.
	/// </summary>
	public override int GetHashCode()
	{
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		// string.Format renders null arguments as empty text, so unset nullable fields show as
		// blanks, e.g. "EventNumber=,".
		return string.Format("[Gacha: Id={0}, Label={1}, Func={2}, EventNumber={3}, PayItemId={4}, PayAmount={5}, LotCount={6}, Rarity={7}, MaxCount={8}, InitialPayAmount={9}, Description={10}, SortOrder={11}, StartAt={12}, EndAt={13}, TermGroupName={14}, ExtendAt={15}]", Id, Label, Func, EventNumber, PayItemId, PayAmount, LotCount, Rarity, MaxCount, InitialPayAmount, Description, SortOrder, StartAt, EndAt, TermGroupName, ExtendAt);
	}
	#endregion
}
