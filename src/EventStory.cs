/*
 * Holds lines of event story script: speaker, expression, screen position, text and flags, tied to
 * an event by EventId. Chara, Face and Position arrive as raw ints and are exposed three ways:
 * cast straight to Story's enums, tested one value at a time by the Is properties, and switched
 * onto this class's own enums. Rows load through Reload and Creator into a replaceable static
 * store read by Where, Find, First and Last.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class EventStory : IModel
{
	private static Models<EventStory> _models = new Models<EventStory>(
		new object[,]{
			{"id"},
		},
		Creator()
	);
	
	
	
	public int Id { get; protected set; }

	protected int Chara { get; set; }
	/// <summary>
	/// Plain cast with no range check, so an unlisted value passes through as an unnamed
	/// Story.CHARA.
	/// </summary>
	public Story.CHARA StoryChara { get { return (Story.CHARA)Chara; } }
	public enum CHARA {
		Arena = 1,
		Limina = 2,
		Devil = 3,
	}

	protected int Face { get; set; }
	/// <summary>
	/// Same unchecked cast into Story.Face; 0 comes through when the face cell was null.
	/// </summary>
	public Story.Face StoryFace { get { return (Story.Face)Face; } }
	public enum FACE {
		Normal = 1,
		Smiling = 2,
		Smiling2 = 3,
		Sorry = 4,
		Serious = 5,
	}

	protected int Position { get; set; }
	/// <summary>
	/// Same unchecked cast into Story.CHARA_POS.
	/// </summary>
	public Story.CHARA_POS StoryPos { get { return (Story.CHARA_POS)Position; } }
	public enum POSITION {
		Left = 1,
		Right = 2,
		Center = 3,
	}

	public int EventId { get; protected set; }

	public string Text { get; protected set; }

	public bool HideOnEnd { get; protected set; }

	public bool HideBlackSheet { get; protected set; }

	public bool IsMiniTutorialLast { get; protected set; }

	public string StoryName { get; protected set; }
	public enum StoryNameEnum {
		Capture = 0,
		Guild_Ranking_Battle = 1,
		Scout_Home = 2,
		Scout_Gate = 3,
	}

	
	public bool IsArena { get {
		// Each Is property tests the raw int, so all of them are false for a 0 left by a null
		// cell.
		return Chara == 1;
	} }

	public bool IsLimina { get {
		return Chara == 2;
	} }

	public bool IsDevil { get {
		return Chara == 3;
	} }

	public bool IsNormal { get {
		return Face == 1;
	} }

	public bool IsSmiling { get {
		return Face == 2;
	} }

	public bool IsSmiling2 { get {
		return Face == 3;
	} }

	public bool IsSorry { get {
		return Face == 4;
	} }

	public bool IsSerious { get {
		return Face == 5;
	} }

	public bool IsLeft { get {
		return Position == 1;
	} }

	public bool IsRight { get {
		return Position == 2;
	} }

	public bool IsCenter { get {
		return Position == 3;
	} }

	/// <summary>
	/// Unlike the Story casts, these switches map any unlisted value to 0, which names no member of
	/// the local enums.
	/// </summary>
	public EventStory.CHARA CharaEnum { get { switch(this.Chara) {
		case 1: return CHARA.Arena;
		case 2: return CHARA.Limina;
		case 3: return CHARA.Devil;
		default: return 0;
	} } }

	public EventStory.FACE FaceEnum { get { switch(this.Face) {
		case 1: return FACE.Normal;
		case 2: return FACE.Smiling;
		case 3: return FACE.Smiling2;
		case 4: return FACE.Sorry;
		case 5: return FACE.Serious;
		default: return 0;
	} } }

	public EventStory.POSITION PositionEnum { get { switch(this.Position) {
		case 1: return POSITION.Left;
		case 2: return POSITION.Right;
		case 3: return POSITION.Center;
		default: return 0;
	} } }

	
	public static IEnumerable<EventStory> Where(Func<EventStory, bool> func) {
		return Models.Where(func);
	}
	
	public static EventStory Find(int? id) {
		return Models.Find(id);
	}
	
	public static EventStory First() {
		// FirstOrDefault gives null when the store is empty; Last behaves the same way.
		return Models.FirstOrDefault();
	}
	
	public static EventStory Last() {
		return Models.LastOrDefault();
	}
	
	
	public static Models<EventStory> Models {
		get {
			return _models;
		}
	}
	
	
	public static void Reload(object[,] data) {
		// Replaces the whole store; code holding the old Models object keeps the old rows.
		_models = new Models<EventStory>(data, Creator());
	}
	
	/// <summary>
	/// Only these ten columns are read. When their cells are null, boolean flags stay false,
	/// strings stay null and the raw ints stay 0.
	/// </summary>
	public static Models<EventStory>.Creator Creator() {
		int id                  = "id".GetHashCode();
		int chara               = "chara".GetHashCode();
		int face                = "face".GetHashCode();
		int position            = "position".GetHashCode();
		int event_id            = "event_id".GetHashCode();
		int text                = "text".GetHashCode();
		int hide_on_end         = "hide_on_end".GetHashCode();
		int hide_black_sheet    = "hide_black_sheet".GetHashCode();
		int is_mini_tutorial_last= "is_mini_tutorial_last".GetHashCode();
		int story_name          = "story_name".GetHashCode();
		
		return (columns, record) => {
			EventStory model = new EventStory();
			for (int i=0; i < columns.Length; ++i) { int column = columns[i];
				if (column == id) {
					if (record[i] != null) model.Id = System.Convert.ToInt32(record[i]);
				}
				else if (column == chara) {
					if (record[i] != null) model.Chara = System.Convert.ToInt32(record[i]);
				}
				else if (column == face) {
					if (record[i] != null) model.Face = System.Convert.ToInt32(record[i]);
				}
				else if (column == position) {
					if (record[i] != null) model.Position = System.Convert.ToInt32(record[i]);
				}
				else if (column == event_id) {
					if (record[i] != null) model.EventId = System.Convert.ToInt32(record[i]);
				}
				else if (column == text) {
					if (record[i] != null) model.Text = System.Convert.ToString(record[i]);
				}
				else if (column == hide_on_end) {
					if (record[i] != null) model.HideOnEnd = System.Convert.ToBoolean(record[i]);
				}
				else if (column == hide_black_sheet) {
					if (record[i] != null) model.HideBlackSheet = System.Convert.ToBoolean(record[i]);
				}
				else if (column == is_mini_tutorial_last) {
					if (record[i] != null) model.IsMiniTutorialLast = System.Convert.ToBoolean(record[i]);
				}
				else if (column == story_name) {
					if (record[i] != null) model.StoryName = System.Convert.ToString(record[i]);
				}
			}
			return model;
		};
	}

	public override bool Equals(object obj)
	{
		if (base.Equals(obj)) return true;
		// Same reference, or same runtime type with an equal Id, which matches GetHashCode below.
		return (obj != null && obj.GetType() == this.GetType() && ((EventStory)obj).Id == this.Id);
	}

	public override int GetHashCode()
	{
		// The hash is 0 for Id 0, whatever the type.
		return this.GetType().GetHashCode() * this.Id.GetHashCode();
	}

	public override string ToString()
	{
		// Prints the raw Chara, Face and Position numbers rather than enum names.
		return string.Format("[EventStory: Id={0}, Chara={1}, Face={2}, Position={3}, EventId={4}, Text={5}, HideOnEnd={6}, HideBlackSheet={7}, IsMiniTutorialLast={8}, StoryName={9}]", new object[]{this.Id, this.Chara, this.Face, this.Position, this.EventId, this.Text, this.HideOnEnd, this.HideBlackSheet, this.IsMiniTutorialLast, this.StoryName});
	}
}
