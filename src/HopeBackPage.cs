/*
 * Shows three guild-battle schedule slots. For each slot it shows the start time, the predicted
 * rank with front or back placement, and whether the user asked for the back side. Init fills the
 * times, the back-side toggles and the rank displays in that order. A slot click sends the
 * inverted current back-side flag for that schedule to the server, then waits for the reply. Only
 * when the reply has no "_errors" entry does it redraw the toggles and ranks. Slots 1 to 3 map to
 * schedule ids 1 to 3 and to WantBackSide1 to WantBackSide3.
 */
using System.Collections;
using UnityEngine;

public class HopeBackPage : GuildBattlePrepareBasePage {

	public	GameObject	FirstPositionFront;
	public	GameObject	FirstPositionBack;

	public	GameObject	SecondPositionFront;
	public	GameObject	SecondPositionBack;

	public	GameObject	ThirdPositionFront;
	public	GameObject	ThirdPositionBack;


	public	UILabel	FirstRankLabel;
	public	UILabel	SecondRankLabel;
	public	UILabel	ThirdRankLabel;



	public	UILabel	FirstTimeLabel;
	public	UILabel	SecondTimeLabel;
	public	UILabel	ThirdTimeLabel;

	public	UISprite Btn_BackHope_on1;
	public	UISprite Btn_BackHope_on2;
	public	UISprite Btn_BackHope_on3;

	//===========


	public override IEnumerator Init(Hashtable param = null)
	{
		dispBatteStartTime();
		firstDispCheck();

		changeInitDisp();

		yield return null;
	}

	private void changeInitDisp() {

		// The number passed in is the schedule slot; the same slot numbers are used for
		// GuildBattleSchedule.Find and the WantBackSide flags.
		GuildBattleRank rank1 = User.Me.GuildUser.ExpectRankWithoutDaily(1);

		// Exactly one of the front and back objects is active, chosen by IsFront.
		FirstPositionFront.SetActive(rank1.IsFront());
		FirstPositionBack.SetActive(!rank1.IsFront());

		// The rank number is wrapped in NGUI color tags, so a rank of 3 shows "3" in the tagged
		// color followed by the suffix text.
		FirstRankLabel.GetComponent<UILabel>().text = string.Format("[FCF60E]{0}位[-]で参加予定", rank1.Rank());

		GuildBattleRank rank2 = User.Me.GuildUser.ExpectRankWithoutDaily(2);

		SecondPositionFront.SetActive(rank2.IsFront());
		SecondPositionBack.SetActive(!rank2.IsFront());

		SecondRankLabel.GetComponent<UILabel>().text = string.Format("[FCF60E]{0}位[-]で参加予定", rank2.Rank());

		GuildBattleRank rank3 = User.Me.GuildUser.ExpectRankWithoutDaily(3);

		ThirdPositionFront.SetActive(rank3.IsFront());
		ThirdPositionBack.SetActive(!rank3.IsFront());

		ThirdRankLabel.GetComponent<UILabel>().text = string.Format("[FCF60E]{0}位[-]で参加予定", rank3.Rank());
	}

	private IEnumerator btnClickImpl(bool hopeBack,int scheduleId)
	{
		var registerWantBack = MyGuildsApi.RegisterWantBack(hopeBack, scheduleId);
		yield return registerWantBack.Wait;

		// The toggles and ranks are redrawn only after a reply without errors. On error, the
		// display keeps the old state.
		if (registerWantBack.Value["_errors"] == null) {
			firstDispCheck();
			changeInitDisp();
		}
	}

	private void dispBatteStartTime() {
		GuildBattleSchedule scheduleObj1 = GuildBattleSchedule.Find(1);
		// Shows the schedule label, two spaces, then the 24-hour start time, for example "Label
		// 19:30".
		FirstTimeLabel.text = scheduleObj1.Label + "  " + scheduleObj1.StartAt.ToString("HH:mm");

		GuildBattleSchedule scheduleObj2 = GuildBattleSchedule.Find(2);
		SecondTimeLabel.text = scheduleObj2.Label + "  " + scheduleObj2.StartAt.ToString("HH:mm");

		GuildBattleSchedule scheduleObj3 = GuildBattleSchedule.Find(3);
		ThirdTimeLabel.text = scheduleObj3.Label + "  " + scheduleObj3.StartAt.ToString("HH:mm");
	}

	private void firstDispCheck() {
		Btn_BackHope_on1.gameObject.SetActive(User.Me.GuildUser.WantBackSide1);
		Btn_BackHope_on2.gameObject.SetActive(User.Me.GuildUser.WantBackSide2);
		Btn_BackHope_on3.gameObject.SetActive(User.Me.GuildUser.WantBackSide3);
	}

	private void btnClick1() {
		// Sends the negation of the current flag, so each click requests the opposite of what the
		// user now has.
		StartCoroutine(btnClickImpl(!User.Me.GuildUser.WantBackSide1,1));
	}
	private void btnClick2() {
		StartCoroutine(btnClickImpl(!User.Me.GuildUser.WantBackSide2,2));
	}
	private void btnClick3() {
		StartCoroutine(btnClickImpl(!User.Me.GuildUser.WantBackSide3,3));
	}
}
