/*
 * Fills one guild row in the guild search list and routes its buttons. Init copies the guild's
 * details and appeal text into labels, starts the leader card icon download, picks a button group
 * from the execute mode, and grows the row to fit the text. Apply and approve invoke the callback
 * given to Init. Deny goes through the scene's GuildSearchPage, and the info button opens the
 * guild page.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Linq;

public class GuildSearchItem : MonoBehaviour {

	[SerializeField] UILabel GuildName;
	[SerializeField] UILabel GradeLabel;
	[SerializeField] UILabel MemberAmount;
	[SerializeField] UILabel AverageLevel;
	[SerializeField] UILabel Condition1;
	[SerializeField] UILabel Condition2;
	[SerializeField] UILabel Condition3;
	[SerializeField] UILabel Condition4;
	[SerializeField] UILabel CommentLabel;
	[SerializeField] UISprite commentLabelBGSprite;
	
	[SerializeField] UIButton GuildInfoButton;
	[SerializeField] GameObject BottomButtons;
	[SerializeField] GameObject ApplyButtons;
	[SerializeField] GameObject ScoutButtons;
	[SerializeField] GameObject SearchButtons;
	[SerializeField] UITexture IconTexture;
	[SerializeField] UISprite RarityImage;
	[SerializeField] UIButton ApplyButton;
	[SerializeField] UIButton JoinButton;
	[SerializeField] UISprite bGSprite;
	 
	private GuildSearchTopPage.EXECUTE_MODE _execMode;
    private Guild _guild;
    private Action<Guild> _onClickApplyBtn;

	public void Init(Guild guild, GuildSearchTopPage.EXECUTE_MODE execMode, Action<Guild> applyAction, bool guildInfoBtn = true, bool applyBtnCenter  = false)
	{
		_execMode = execMode;
		_guild = guild;
		_onClickApplyBtn = applyAction;

		GuildName.text = guild.Label;

		// If the grade id is not in Grade.Models, the label shows only its prefix.
		var grade = Grade.Models.Find(guild.GradeId);
		if(grade != null)
		{
			GradeLabel.text = "ギルドランク：" +  grade.Label;
		}
		else
		{
			GradeLabel.text = "ギルドランク：";
		}

		AverageLevel.text = guild.GuildSearch.AvgLevel.ToString();
		MemberAmount.text = guild.UsersCount.ToString();
		GuildInfoButton.gameObject.SetActive(guildInfoBtn);
		if(applyBtnCenter)
			ApplyButton.gameObject.transform.SetLocalX(0.0f);
		// The same sprite goes to both ApplyButton and JoinButton. Setting normalSprite as well
		// makes the button's normal state use it too.
		string spriteName = guild.AutoApproval
			? "btn_join"
			: "btn_apply";
		ApplyButton.GetComponent<UISprite>().spriteName = spriteName;
		ApplyButton.GetComponent<UIButton>().normalSprite = spriteName;

		JoinButton.GetComponent<UISprite>().spriteName = spriteName;
		JoinButton.GetComponent<UIButton>().normalSprite = spriteName;

		Condition1.text = guild.GuildSearch.Rookie ? "初心者OK" : "初心者NG";
		var needed = guild.GuildSearch.NeededLevelId;
		int need_level_id = (int)needed;
 		// If an id is not among the models, the condition label is left empty. The two mood
 		// conditions below follow the same rule.
 		Condition2.text = NeededLevel.Models.Select(a => a.Id).Contains(need_level_id) ? NeededLevel.Models.Find(need_level_id).Label : string.Empty;
 		var mood_one = guild.GuildSearch.FirstMoodId;
		int mood_1 = (int)mood_one;
		Condition3.text =  Mood.Models.Select(a => a.Id).Contains(mood_1) ? Mood.Models.Find(mood_1).Label : string.Empty;
 		var mood_two = guild.GuildSearch.SecondMoodId;
		int mood_2 = (int)mood_two;
 		Condition4.text = Mood.Models.Select(a => a.Id).Contains(mood_2) ? Mood.Models.Find(mood_2).Label : string.Empty;

		CommentLabel.text = guild.GuildSearch.Appeal;

		// ギルドアイコンイメージ
		int? leaderCardId = guild.LeaderCardId;
        // Without a leader card, the icon and rarity sprite keep their prefab values. The
        // coroutine runs on this component, so it stops if the row is destroyed first.
        if (leaderCardId != null)
		{
			StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(Card.Find(leaderCardId) , CARD_PING_TYPE.Face256, IconTexture));
		}

		// Search and recommend show the search buttons, and scouted shows the scout buttons.
		// ApplyButtons stays hidden in all three modes, and any other mode leaves the groups as
		// the prefab set them.
		if(_execMode == GuildSearchTopPage.EXECUTE_MODE.search)
		{
			ApplyButtons.gameObject.SetActive(false);
			ScoutButtons.gameObject.SetActive(false);
			SearchButtons.gameObject.SetActive(true);
		}
		else if(_execMode == GuildSearchTopPage.EXECUTE_MODE.recommend)
		{
			ApplyButtons.gameObject.SetActive(false);
			ScoutButtons.gameObject.SetActive(false);
			SearchButtons.gameObject.SetActive(true);
		}
		else if(_execMode == GuildSearchTopPage.EXECUTE_MODE.scouted) 
		{
			ApplyButtons.gameObject.SetActive(false);
			ScoutButtons.gameObject.SetActive(true);
			SearchButtons.gameObject.SetActive(false);
		}
		

		// キャプションtextの高さに応じて、ギルドアイテムの各要素の位置を調整する
		var baseTextHeight =  WhCommon.CalcAddTextHeight(CommentLabel, guild.GuildSearch.Appeal);
		TransformExt.SetLocalY(BottomButtons.transform, BottomButtons.transform.localPosition.y - baseTextHeight);
		commentLabelBGSprite.height = commentLabelBGSprite.height + baseTextHeight;
		bGSprite.height = bGSprite.height + baseTextHeight;

		if(_execMode == GuildSearchTopPage.EXECUTE_MODE.scouted)
		{
			// Scouted rows get another 72 of background height on top of the text adjustment.
			bGSprite.height = bGSprite.height + 72;
		}
		
		if (leaderCardId != null)
			RarityImage.spriteName = string.Format("guild_evol_{0}_r{1}", Card.Find(leaderCardId).EvolStep.ToString(), Card.Find(leaderCardId).Rarity.ToString());
	}

	public void PushApplyButton()
	{
        // マスターを引き継がない場合は別ギルドに加入不可
        if (!User.Me.GuildUser.IsMoveableOtherGuild()) {
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("マスターを引き継がないと他のギルドに加入できません。");
            return;
        }
        
		_onClickApplyBtn(_guild);
	}
	
	public void OnClickApprove()
	{
		_onClickApplyBtn(_guild);
	}

	public void OnClickDeny()
	{
		// This needs a GuildSearchPage in the scene, and the deny is sent through it with this
		// row's guild id.
		var guildSearchController = FindObjectOfType<GuildSearchPage>().GetComponent<GuildSearchPage>();
		guildSearchController.ScoutDeny(_guild.Id);
	}

	public void OnClickGuildInfoButton()
	{
		var hash = new Hashtable();
		hash.Add("guild_id", _guild.Id);
		WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GuildPage", PageManager.ANIME.Black, hash, PageManager.REFRESH_TYPE.Force, false, true);
	}
}
