/*
 * Holds one quiz row tied to a mission and builds it from table records as Mission does, with a
 * static store that Reload replaces. The raw LessonKind code is read through Is… flags and
 * LessonKindEnum. The quiz links back to its Mission by MissionId. It links forward to its
 * questions by matching their MissionQuizId to this Id.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System;

public class MissionQuiz : IModel{
	
	private Mission _Mission;

	/// <summary>
	/// Key selector that Mission.MissionQuiz passes to _One to find the quiz for a mission.
	/// </summary>
	public static Func<MissionQuiz, int?> _ByMissionId = a => a.MissionId;

	private List<MissionQuizQuestion> _MissionQuizQuestions;

	private static Models<MissionQuiz> _models = new Models<MissionQuiz>(new object[,]  {{"id"}}
	, Creator());

	/// <summary>
	/// Each flag tests LessonKind against one LESSON_KIND code, so at most one of them is true.
	/// </summary>
	public bool IsBattleLessonBase { 
		get {
			return (this.LessonKind == 10);
		}
	}

	public bool IsBattleLessonVan { 
		get {
			return (this.LessonKind == 11);
		}
	}

	public bool IsBattleLessonRear { 
		get {
			return (this.LessonKind == 12);
		}
	}

	public bool IsBattleLessonDragon { 
		get {
			return (this.LessonKind == 13);
		}
	}

	public bool IsBattleSecretCom { 
		get {
			return (this.LessonKind == 20);
		}
	}

	public int Id { get; protected set; }
	public int MissionId { get; protected set; }
	public string Panel { get; protected set; }
	public string Popup { get; protected set; }
	protected int LessonKind { get; set; }
	public enum LESSON_KIND {
		BattleLessonBase = 10,
		BattleLessonVan = 11,
		BattleLessonRear = 12,
		BattleLessonDragon = 13,
		BattleSecretCom = 20,
	}

	/// <summary>
	/// Unlisted codes give default(LESSON_KIND), the number 0, which no named member has. This
	/// includes 0 from a null or missing cell.
	/// </summary>
	public LESSON_KIND LessonKindEnum {
		get {
			switch(this.LessonKind) {
				case 10: 
				return LESSON_KIND.BattleLessonBase;
				case 11: 
				return LESSON_KIND.BattleLessonVan;
				case 12: 
				return LESSON_KIND.BattleLessonRear;
				case 13: 
				return LESSON_KIND.BattleLessonDragon;
				case 20: 
				return LESSON_KIND.BattleSecretCom;
			}
			return default(LESSON_KIND);
		}
	}

	/// <summary>
	/// Returns the mission cached by the setter, such as the one Mission's MissionQuiz setter
	/// writes by reflection. Otherwise it looks the mission up by MissionId on each get.
	/// </summary>
	public Mission Mission {
		get {
			return this._Mission ?? global::Mission.Models.Find(MissionId);
		}
		protected set {
			this._Mission = value;
		}
	}

	public List<MissionQuizQuestion> MissionQuizQuestions {
		get {
			// Without a cached list, gathers the questions whose MissionQuizId equals this Id.
			return this._MissionQuizQuestions ?? MissionQuizQuestion.Models._Many(MissionQuizQuestion._ByMissionQuizId, Id);
		}
		// Caches the list and writes this quiz into each question's MissionQuiz property by
		// reflection. The value must be non-null whenever that property is found.
		protected set {
			this._MissionQuizQuestions = value;
			var _invs = PropertyCache.GetProperty(typeof(MissionQuizQuestion), "MissionQuiz");
			if (_invs != null) {
				foreach (var _inv in value) {
				_invs.SetValue(_inv, this, null);}}
		}
	}

	public static IEnumerable<MissionQuiz> Where (Func<MissionQuiz, bool> func)
	{
		return Models.Where (func);
	}

	public static MissionQuiz Find (int? id)
	{
		return Models.Find (id);
	}

	public static MissionQuiz First ()
	{
		return Models.FirstOrDefault ();
	}

	public static MissionQuiz Last()
	{
		return Models.LastOrDefault();
	}

	public static Models<MissionQuiz> Models {
		get {
			return MissionQuiz._models;
		}
	}

	public static void Reload (object [,] data)
	{
		MissionQuiz._models = new Models<MissionQuiz> (data, MissionQuiz.Creator ());
	}

	/// <summary>
	/// Uses the same column-hash matching as Mission.Creator: null cells keep defaults, unknown
	/// columns are skipped, and a repeated column lets the last cell win.
	/// </summary>
	public static Models<MissionQuiz>.Creator Creator ()
	{
		int id = "id".GetHashCode();
		int mission_id = "mission_id".GetHashCode();
		int panel = "panel".GetHashCode();
		int popup = "popup".GetHashCode();
		int lesson_kind = "lesson_kind".GetHashCode();

		return new Models<MissionQuiz>.Creator ((int[] columns, object[] record) => {
			var m = new MissionQuiz ();
			for (int i = 0; i < columns.Length; i++) {
				var c = columns [i];
				if (c == id) {
					if (record [i] != null) {
						m.Id = Convert.ToInt32 (record [i]);
					}
				} else if (c == mission_id) {
					if (record [i] != null) {
						m.MissionId = Convert.ToInt32 (record [i]);
					}
				} else if (c == panel) {
					if (record [i] != null) {
						m.Panel = Convert.ToString(record [i]);
					}
				} else if (c == popup) {
					if (record [i] != null) {
						m.Popup = Convert.ToString(record [i]);
					}
				} else if (c == lesson_kind) {
					if (record [i] != null) {
						m.LessonKind = Convert.ToInt32 (record [i]);
					}
				}
			}
			return m;
		});
	}

	/// <summary>
	/// Equality follows Mission: the same reference, or the same exact type and Id.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (base.Equals(obj)) {
			return true;
		}
		return (obj != null) && (obj.GetType() == GetType()) && (((MissionQuiz) obj).Id == Id);
	}

	/// <summary>
	/// Type hash times Id, so an Id of 0 hashes to 0.
	/// </summary>
	public override int GetHashCode()
	{
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[MissionQuiz: Id={0}, MissionId={1}, Panel={2}, Popup={3}, LessonKind={4}]", this.Id , this.MissionId , this.Panel , this.Popup , this.LessonKind);
	}
}
