/*
 * Fills one guild entry of a guild search list from a Guild model, and holds the actions for that
 * entry. Init must run first. It stores the mode and the guild, and writes the labels from the
 * Grade, NeededLevel and Mood master tables. It also starts the leader card face download and
 * grows the comment box and background to fit the appeal text, pushing the bottom buttons down by
 * the same amount. The button handlers open the recruit popup or, after a server delete call,
 * reload the guild search page on its member search tab.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;

public class InfoGuildSearchItem : MonoBehaviour
{
    [SerializeField]
    private UILabel GuildName;
    [SerializeField]
    private UILabel GradeLabel;
    [SerializeField]
    private UILabel MemberAmount;
    [SerializeField]
    private UILabel AverageLevel;
    [SerializeField]
    private UILabel Condition1;
    [SerializeField]
    private UILabel Condition2;
    [SerializeField]
    private UILabel Condition3;
    [SerializeField]
    private UILabel Condition4;
    [SerializeField]
    private UILabel CommentLabel;
    [SerializeField]
    private UISprite commentLabelBGSprite;
    [SerializeField]
    private UIButton GuildInfoButton;
    [SerializeField]
    private GameObject BottomButtons;
    [SerializeField]
    private GameObject SearchButtons;
    [SerializeField]
    private UITexture IconTexture;
    [SerializeField]
    private UISprite RarityImage;
    [SerializeField]
    private UIButton ApplyButton;
    [SerializeField]
    private UISprite bGSprite;

    private GuildSearchTopPage.EXECUTE_MODE _execMode;
    private Guild _guild;

    /// <summary>
    /// guildInfoBtn shows or hides the guild info button, and applyBtnCenter moves the apply button
    /// to local x 0. The search buttons are only switched on here, in search mode, and never
    /// switched off, so in other modes they keep the prefab's state.
    /// </summary>
    public void Init(Guild guild ,GuildSearchTopPage.EXECUTE_MODE execMode,bool guildInfoBtn = true, bool applyBtnCenter = false)
    {
        _execMode = execMode;
        _guild = guild;

        GuildName.text = guild.Label;
        var grade = Grade.Models.Find(guild.GradeId);
        // An unknown grade id still writes the rank caption, with no grade name after it.
        if(grade != null)
        {
            GradeLabel.text = "ギルドランク：" + grade.Label;
        }
        else
        {
            GradeLabel.text = "ギルドランク：";
        }
        AverageLevel.text = guild.GuildSearch.AvgLevel.ToString();
        MemberAmount.text = guild.UsersCount.ToString();
        GuildInfoButton.gameObject.SetActive(guildInfoBtn);
        if (applyBtnCenter)
        {
            ApplyButton.gameObject.transform.SetLocalX(0);
        }
        Condition1.text = (guild.GuildSearch.Rookie == true ? "初心者OK" : "初心者NG");
        int neededLevelID = (int)guild.GuildSearch.NeededLevelId;
        var neededLevelIDList = NeededLevel.Models.Select(a => a.Id).ToList();
        // The label is looked up only when the id exists in the NeededLevel table; an id missing
        // from the table leaves the condition blank.
        Condition2.text = neededLevelIDList.Contains(neededLevelID) ? NeededLevel.Models.Find(neededLevelID).Label : string.Empty;
        int firstMoodID = (int)guild.GuildSearch.FirstMoodId;
        // One id list serves both mood conditions, so the two mood labels are checked against the
        // same table.
        var moodIDList = Mood.Models.Select(a => a.Id).ToList();
        Condition3.text = moodIDList.Contains(firstMoodID) ? Mood.Models.Find(firstMoodID).Label : string.Empty;
        int secondMoodID = (int)guild.GuildSearch.SecondMoodId; ;
        Condition4.text = moodIDList.Contains(secondMoodID) ? Mood.Models.Find(secondMoodID).Label : string.Empty;
        CommentLabel.text = guild.GuildSearch.Appeal;
        var cardID = guild.LeaderCardId;
        // With no leader card, no face is loaded and the rarity sprite below is left unchanged.
        if(cardID != null)
        {
            WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(Card.Find(cardID), CARD_PING_TYPE.Face256, IconTexture));
        }
        if (_execMode == GuildSearchTopPage.EXECUTE_MODE.search)
        {
            SearchButtons.gameObject.SetActive(true);
        }
        // addHeight is the extra height WhCommon.CalcAddTextHeight returns for the appeal text.
        // For addHeight 30, the bottom buttons move down 30, the comment backdrop grows 30, and
        // the entry background grows 40.
        var addHeight = WhCommon.CalcAddTextHeight(CommentLabel, guild.GuildSearch.Appeal);
        BottomButtons.transform.SetLocalY(BottomButtons.transform.localPosition.y - addHeight);
        commentLabelBGSprite.height += addHeight;
        bGSprite.height += addHeight + 10;
        if (cardID != null)
        {
            // The sprite name joins the leader card's evolution step and rarity; step 2 and rarity
            // 3 give guild_evol_2_r3.
            RarityImage.spriteName = string.Format("guild_evol_{0}_r{1}", Card.Find(cardID).EvolStep, Card.Find(cardID).Rarity);
        }

    }

    public void OnClickRecruit()
    {
        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Guild/RecruitPopup");
    }
    public void DelegateRegistMyGuild()
    {
        StartCoroutine(deleteRegistMyGuild());
    }

    /// <summary>
    /// Waits for the server call. On an API error it stops and stays on the page. Otherwise it
    /// reopens GuildSearchTopPage with tab_member_search set and a forced refresh.
    /// </summary>
    private IEnumerator deleteRegistMyGuild()
    {
        var routine = MyGuildsApi.DeleteRegistMyGuild();
        yield return routine.Wait;
        var data = routine.Value;
        if (ApiCommon.HasError(data)) yield break;
        var param = new Hashtable();
        param.Add("tab_member_search", true);

        WhSingletonMonoBehaviour<PageManager>.Instance.Go(
            "Prefab/Page/GuildSearchTopPage",
            PageManager.ANIME.Black,
            param,
            PageManager.REFRESH_TYPE.Force
        );
    }
    public void hideButtonMember()
    {
        BottomButtons.SetActive(false);
        SearchButtons.SetActive(false);
        // Takes a fixed 84 off the background after hiding both button rows; each call subtracts
        // again.
        bGSprite.height -= 84;
    }
}
