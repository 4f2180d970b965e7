using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ビンゴのクイズミッション(○×クイズ)。HomeBingoMissionPopup.GotoQuizScene から param["mission"] で開く。
/// 正解数は Setting.HomeMission.QuizProgression に控え、全問正解で bingo_missions/done を送ってホームへ戻る。
/// </summary>
public class QuizPage : BasePage
{
	public UILabel QuestionLabel;
	public UILabel ResultLabel;
	public UILabel CommentLabel;
	public UILabel ProgressLabel;

	private Mission mission;
	private List<MissionQuizQuestion> questions;
	private int current;

	public override IEnumerator Init(Hashtable param)
	{
		yield return StartCoroutine(base.Init(param));
		mission = (Mission)param["mission"];
		questions = mission.MissionQuiz.MissionQuizQuestions;
		current = Setting.HomeMission.IsQuizProgressionExist(mission.Id) ? (int)Setting.HomeMission.QuizProgression(mission.Id) : 0;
		if (current >= questions.Count) {
			current = 0;
		}
		ShowQuestion();
	}

	private void ShowQuestion()
	{
		ProgressLabel.text = string.Format("{0}/{1}問正解！", current, questions.Count);
		QuestionLabel.text = current < questions.Count ? questions[current].Text : string.Empty;
	}

	public void OnClickMaru()
	{
		Answer(true);
	}

	public void OnClickBatsu()
	{
		Answer(false);
	}

	private void Answer(bool maru)
	{
		if (current >= questions.Count) return;
		var question = questions[current];
		CommentLabel.text = question.Comment;
		if (maru ? !question.IsMaru : !question.IsBatsu) {
			ResultLabel.text = "不正解…";
			return;
		}
		ResultLabel.text = "正解！";
		current++;
		Setting.HomeMission.SaveQuizProgression(mission.Id, current);
		ShowQuestion();
		if (current == questions.Count) {
			HomeApi.ClearQuizMission(mission.Id, (data) => {
				GoHome();
				return null;
			});
		}
	}

	public void GoHome()
	{
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
			"HomeQuest",
			"Prefab/Page/HomeQuestPage",
			null,
			PageManager.REFRESH_TYPE.Force);
	}
}
