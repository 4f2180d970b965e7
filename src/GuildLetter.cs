/*
 * A letter addressed to a guild, carrying a page link, a label, timestamps and a numeric kind
 * code. Like the other models it sits in a static Models store, which the initializer or Reload
 * fills through the delegate from Creator. The kind code is read through KindEnum or the Is flags.
 * Each static Read helper picks the first stored letter of one kind and hands it to Letter.Read.
 * ReadAt alone has a public setter, and equality and hashing rest on runtime type and Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Schema;

[System.Serializable, ES2ReferenceProperties(new[] { "Guild" }, new[] { true })]
public class GuildLetter : ILetter, IModel, IPageLink
{
	#region Properties
	public string PageName { get; protected set; }
	public string LinkUrl { get; protected set; }
	public string Label { get; protected set; }
	public DateTime LetteredAt { get; protected set; }
	public DateTime? ReadAt { get; set; }
	public int Id { get; protected set; }
	protected int? Kind { get; set; }
	// Maps the stored code onto KIND; for example, Kind 3 gives Tactics. A null Kind, or any code
	// outside 1 to 4, gives default(KIND), which is 0 and matches none of the named values.
	public KIND KindEnum { get{
			switch (Kind) {
				case (int)KIND.Talk:
					return KIND.Talk;
				case (int)KIND.Request:
					return KIND.Request;
				case (int)KIND.Tactics:
					return KIND.Tactics;
				case (int)KIND.NewCommer:
					return KIND.NewCommer;					
				default:
					return default(KIND);
			}
		}
	}
	public int? Amount { get; protected set; }
	public int? DeliverUserId { get; protected set; }
	public int? GuildId { get; protected set; }

	// Projects GuildId as it stands, so a letter with no guild yields null.
	public static Func<GuildLetter, int?> _ByGuildId = (a) => a.GuildId;

	private static Models<GuildLetter> _models = new Models<GuildLetter> (new object[,] {{"id"}}, Creator ());

	public static IEnumerable<GuildLetter> Where(Func<GuildLetter, bool> func) {
		return Models.Where (func);
	}

	public static GuildLetter Find(int? id) {
		return Models.Find (id);
	}

	public static GuildLetter First () {
		return Models.FirstOrDefault ();
	}

	public static GuildLetter Last () {
		return Models.LastOrDefault ();
	}

	public static Models<GuildLetter> Models { get { return _models; } }

	public static void Reload(object[,] data) {
		_models = new Models<GuildLetter> (data, Creator ());
	}

	public static Models<GuildLetter>.Creator Creator() {
		var	page_name = "page_name".GetHashCode();
		var	link_url = "link_url".GetHashCode();
		var	label = "label".GetHashCode();
		var	lettered_at = "lettered_at".GetHashCode();
		var	id = "id".GetHashCode();
		var	kind = "kind".GetHashCode();
		var	amount = "amount".GetHashCode();
		var	deliver_user_id = "deliver_user_id".GetHashCode();
		var	guild_id = "guild_id".GetHashCode();
		// Each record is an array aligned with columns, so record[i] belongs to the column whose
		// name hash is columns[i]. lettered_at is converted with the ToDateTime extension. A null
		// cell skips its field, so Kind, Amount, DeliverUserId and GuildId stay null and
		// LetteredAt stays DateTime.MinValue.
		return delegate(int[] columns, object[] record) {
			var instance = new GuildLetter();
			for (var i = 0; i < columns.Length; i++) { var column = columns[i];
				if (column == page_name) { if (record[i] != null) instance.PageName = System.Convert.ToString(record[i]); }
				else if (column == link_url) { if (record[i] != null) instance.LinkUrl = System.Convert.ToString(record[i]); }
				else if (column == label) { if (record[i] != null) instance.Label = System.Convert.ToString(record[i]); }
				else if (column == lettered_at) { if (record[i] != null) instance.LetteredAt = record[i].ToDateTime(); }
				else if (column == id) { if (record[i] != null) instance.Id = System.Convert.ToInt32(record[i]); }
				else if (column == kind) { if (record[i] != null) instance.Kind = System.Convert.ToInt32(record[i]); }
				else if (column == amount) { if (record[i] != null) instance.Amount = System.Convert.ToInt32(record[i]); }
				else if (column == deliver_user_id) { if (record[i] != null) instance.DeliverUserId = System.Convert.ToInt32(record[i]); }
				else if (column == guild_id) { if (record[i] != null) instance.GuildId = System.Convert.ToInt32(record[i]); }
			}
			return instance;
		};
	}
	#endregion

	#region Logic

	public enum KIND
	{
		Talk = 1,
		Request = 2,
		Tactics = 3,
		NewCommer = 4,
	};

	public bool IsTalk {get{
			// This is a nullable comparison, so a null Kind gives false for all four flags.
			return Kind == (int)KIND.Talk;
		}
	}

	public bool IsRequest {get{
			return Kind == (int)KIND.Request;
		}
	}

	public bool IsTactics {get{
			return Kind == (int)KIND.Tactics;
		}
	}
	public bool IsNewCommer {get{
			return Kind == (int)KIND.NewCommer;
		}
	}

	public static void ReadTalk() {
		// Takes the first talk letter in the store's enumeration order and reads nothing if there
		// is none; the other three Read methods follow the same pattern for their own kind.
		var model = Where(l => l.IsTalk).FirstOrDefault();
		if (model != null) {
			Letter.Read (model);
		}
	}

	public static void ReadRequest() {
		var model = Where(l => l.IsRequest).FirstOrDefault();
		if (model != null) {
			Letter.Read (model);
		}
	}

	public static void ReadTactics() {
		var model = Where(l => l.IsTactics).FirstOrDefault();
		if (model != null) {
			Letter.Read (model);
		}
	}

	public static void ReadNewCommer() {
		var model = Where(l => l.IsNewCommer).FirstOrDefault();
		if (model != null) {
			Letter.Read (model);
		}
	}

	#endregion
	#region External Models

	private Guild _Guild;
	public Guild Guild {
		// The result is not cached unless assigned, and a null GuildId is passed straight to the
		// lookup.
		get { return _Guild ?? Guild.Models.Find(GuildId); }
		protected set { _Guild = value; }
	}

	#endregion

	public override bool Equals(object obj)
	{
		if(base.Equals(obj)) return true;
		return obj == null || obj.GetType() != base.GetType() ? false : ((GuildLetter)obj).Id == Id;
	}

	public override int GetHashCode()
	{
		// An int hashes to itself, so an Id of 0 gives 0 and an Id of 2 gives twice the type's
		// hash.
		return base.GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[GuildLetter: PageName={0}, LinkUrl={1}, Label={2}, LetteredAt={3}, Id={4}, Kind={5}, Amount={6}, DeliverUserId={7}, GuildId={8}]", PageName, LinkUrl, Label, LetteredAt, Id, Kind, Amount, DeliverUserId, GuildId);
	}
}
