/*
 * Holds one question row of a quiz, built from table records by a hashed-column Creator and kept
 * in a static store that Reload swaps out. The raw Answer code is read through AnswerEnum and the
 * IsMaru and IsBatsu flags. Each question points back to its MissionQuiz by MissionQuizId.
 * MissionQuiz gathers its questions with _ByMissionQuizId.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class MissionQuizQuestion : IModel{
	
	private MissionQuiz _MissionQuiz;

	/// <summary>
	/// Key selector that MissionQuiz.MissionQuizQuestions passes to _Many.
	/// </summary>
	public static Func<MissionQuizQuestion, int?> _ByMissionQuizId = a => a.MissionQuizId;

	private static Models<MissionQuizQuestion> _models = new Models<MissionQuizQuestion>(new object[,]  {{"id"}}
	, Creator());

	public int Id { get; protected set; }
	public int MissionQuizId { get; protected set; }
	public string Text { get; protected set; }
	/// <summary>
	/// Raw answer code, where 0 maps to Maru and 1 to Batsu. A null or missing answer cell leaves
	/// 0, which reads as Maru.
	/// </summary>
	protected int Answer { get; set; }
	public enum ANSWER {
		Maru = 0,
		Batsu = 1,
	}

	/// <summary>
	/// Any code other than 0 or 1 falls back to Maru, so AnswerEnum cannot tell it apart from 0.
	/// IsMaru and IsBatsu both return false for such a code.
	/// </summary>
	public ANSWER AnswerEnum {
		get {
			switch(this.Answer) {
				case 0: 
				return ANSWER.Maru;
				case 1: 
				return ANSWER.Batsu;
			}
			return ANSWER.Maru;
		}
	}

	public string Comment { get; protected set; }
	public string Destination { get; protected set; }

	/// <summary>
	/// Returns the quiz written by MissionQuiz's setter through reflection. Otherwise it looks the
	/// quiz up by MissionQuizId on each get.
	/// </summary>
	public MissionQuiz MissionQuiz {
		get {
			return this._MissionQuiz ?? global::MissionQuiz.Models.Find(MissionQuizId);
		}
		protected set {
			this._MissionQuiz = value;
		}
	}

	public static IEnumerable<MissionQuizQuestion> Where (Func<MissionQuizQuestion, bool> func)
	{
		return Models.Where (func);
	}

	public static MissionQuizQuestion Find (int? id)
	{
		return Models.Find (id);
	}

	public static MissionQuizQuestion First ()
	{
		return Models.FirstOrDefault ();
	}

	public static MissionQuizQuestion Last()
	{
		return Models.LastOrDefault();
	}

	public bool IsMaru { 
		get {
			return (this.Answer == 0);
		}
	}

	public bool IsBatsu { 
		get {
			return (this.Answer == 1);
		}
	}

	public static Models<MissionQuizQuestion> Models {
		get {
			return MissionQuizQuestion._models;
		}
	}

	public static void Reload (object [,] data)
	{
		MissionQuizQuestion._models = new Models<MissionQuizQuestion> (data, MissionQuizQuestion.Creator ());
	}

	/// <summary>
	/// Maps id, mission_quiz_id, text, answer, comment and destination by name hash. Other columns
	/// are ignored, and null cells keep their defaults.
	/// </summary>
	public static Models<MissionQuizQuestion>.Creator Creator ()
	{
		int id = "id".GetHashCode();
		int mission_quiz_id = "mission_quiz_id".GetHashCode();
		int text = "text".GetHashCode();
		int answer = "answer".GetHashCode();
		int comment = "comment".GetHashCode();
		int destination = "destination".GetHashCode();

		return new Models<MissionQuizQuestion>.Creator ((int[] columns, object[] record) => {
			var m = new MissionQuizQuestion ();
			for (int i = 0; i < columns.Length; i++) {
				var c = columns [i];
				if (c == id) {
					if (record [i] != null) {
						m.Id = Convert.ToInt32 (record [i]);
					}
				} else if (c == mission_quiz_id) {
					if (record [i] != null) {
						m.MissionQuizId = Convert.ToInt32 (record [i]);
					}
				} else if (c == text) {
					if (record [i] != null) {
						m.Text = Convert.ToString(record [i]);
					}
				} else if (c == answer) {
					if (record [i] != null) {
						m.Answer = Convert.ToInt32 (record [i]);
					}
				} else if (c == comment) {
					if (record [i] != null) {
						m.Comment = Convert.ToString(record [i]);
					}
				} else if (c == destination) {
					if (record [i] != null) {
						m.Destination = Convert.ToString(record [i]);
					}
				}
			}
			return m;
		});
	}

	/// <summary>
	/// True for the same reference, or for the same exact type and Id.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (base.Equals(obj)) {
			return true;
		}
		return (obj != null) && (obj.GetType() == GetType()) && (((MissionQuizQuestion) obj).Id == Id);
	}

	/// <summary>
	/// Type hash times Id, so Id 0 hashes to 0.
	/// </summary>
	public override int GetHashCode()
	{
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	/// <summary>
	/// Prints the raw Answer number, not its enum name.
	/// </summary>
	public override string ToString()
	{
		return string.Format("[MissionQuizQuestion: Id={0}, MissionQuizId={1}, Text={2}, Answer={3}, Comment={4}, Destination={5}]", this.Id , this.MissionQuizId , this.Text , this.Answer , this.Comment , this.Destination);
	}
}
