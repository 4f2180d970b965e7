/*
 * Shows one player entry for user search or for scout confirmation, with stats, last login, search
 * conditions and comment. Init fills every label and grows the comment area to fit the text. It
 * runs the leader face download as a coroutine on this item and binds the profile, cancel and
 * scout buttons to the passed callbacks. The display type decides which of the profile and cancel
 * buttons is visible.
 */
using UnityEngine;
using System;

public class UserSearchItemCtrl : MonoBehaviour
{
    public enum DISPLAY_TYPE
    {
        SearchResult,
        ConfirmScout
    }
    [SerializeField]
    private UILabel userNameLabel;
    [SerializeField]
    private UILabel levelLabel;
    [SerializeField]
    private UILabel atkDfnSumLabel;
    [SerializeField]
    private UILabel servePLabel;
    [SerializeField]
    private UILabel battleRateLabel;
    [SerializeField]
    private UILabel lastLoginLabel;
    [SerializeField]
    private UILabel moodsLabel1;
    [SerializeField]
    private UILabel moodsLabel2;
    [SerializeField]
    private UILabel commentLabel;
    [SerializeField]
    private UISprite commentLabelBGSprite;
    [SerializeField]
    private GameObject buttonArea;
    [SerializeField]
    private UIButton profileButton;
    [SerializeField]
    private UIButton cancelButton;
    [SerializeField]
    private UIButton scoutButton;
    [SerializeField]
    private UITexture iconTexture;
    [SerializeField]
    private UISprite RarityImage;
    [SerializeField]
    private UISprite bGSprite;

    private User user;

    /// <summary>
    /// Init is the only entry point; user and guildUser must not be null, but userSearch may be.
    /// </summary>
    public void Init(UserSearch userSearch, User user, GuildUser guildUser, DISPLAY_TYPE type, Action onClickDecide, Action onClickCancel)
    {
        
        userNameLabel.text = user.Label;
        levelLabel.text = string.Format("Lv.{0}", user.Level);
        atkDfnSumLabel.text = string.Format("{0}", user.AtkDfnSum);
        servePLabel.text = string.Format("{0}", guildUser.ServeP);
        battleRateLabel.text = string.Format("{0}％", guildUser.CurrentAttendRate);
        // A null login time shows --; otherwise it is shown relative to Times.Now.
        lastLoginLabel.text = user.LoginAt == null ? "--" : ((DateTime)user.LoginAt).ToAccessTimeString(Times.Now);
        // With no UserSearch record, both condition labels read 指定無し.
        moodsLabel1.text = userSearch == null ? "指定無し" : userSearch.NeededUserCountStr;
        moodsLabel2.text = userSearch == null ? "指定無し" : userSearch.MoodStr;
        commentLabel.text = user.SearchedCaption;

        // Unlike the info variant, the background grows by exactly addHeight, so for 24 the
        // buttons drop 24 and both backdrop and background grow 24.
        var addHeight = WhCommon.CalcAddTextHeight(commentLabel, user.SearchedCaption);
        buttonArea.transform.SetLocalY(buttonArea.transform.localPosition.y - addHeight);
        commentLabelBGSprite.height += addHeight;
        bGSprite.height += addHeight;

        // The coroutine runs on this item, so Unity stops the download if this object is destroyed
        // or deactivated.
        StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(Card.Find(user.LeaderCardId), CARD_PING_TYPE.Face256, iconTexture));

        // Cancel and profile both call onClickCancel. The lists are replaced, so a repeat Init
        // keeps only the newest callbacks.
        cancelButton.onClick = new System.Collections.Generic.List<EventDelegate>() {
                new EventDelegate(() => {
                    onClickCancel();
                })
            };
        profileButton.onClick = new System.Collections.Generic.List<EventDelegate>() {
                new EventDelegate(() => {
                    onClickCancel();
                })
            };
        scoutButton.onClick = new System.Collections.Generic.List<EventDelegate>() {
                new EventDelegate(() => {
                    onClickDecide();
                })
            };
        // The two display types split the buttons: SearchResult shows profile and hides cancel,
        // and ConfirmScout does the reverse.
        profileButton.gameObject.SetActive(type == DISPLAY_TYPE.SearchResult);
        cancelButton.gameObject.SetActive(type == DISPLAY_TYPE.ConfirmScout);
        RarityImage.spriteName = string.Format("guild_evol_{0}_r{1}",guildUser.LeaderCard.EvolStep,guildUser.LeaderCard.Rarity);
    }
}
