/*
 * Shows one player entry of a user search list: name, level, stats, guild service values, last
 * login, the player's search conditions and comment. Init does all the work in one pass. It sizes
 * the comment box to its text, starts the leader card face download on the ImageDownloadManager
 * singleton, and binds the two buttons to the callbacks the caller passes.
 */
using UnityEngine;
using System;

public class InfoUserSearchItemCtrl : MonoBehaviour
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
    private UIButton scoutButton;
    [SerializeField]
    private UITexture iconTexture;
    [SerializeField]
    private UISprite RarityImage;
    [SerializeField]
    private UISprite bGSprite;

    private User user;

    public void Init(UserSearch userSearch, User user, GuildUser guildUser, DISPLAY_TYPE type, Action onClickDecide, Action onClickCancel)
    {

        userNameLabel.text = user.Label;
        levelLabel.text = string.Format("Lv.{0}", user.Level);
        atkDfnSumLabel.text = string.Format("{0}", user.AtkDfnSum);
        servePLabel.text = string.Format("{0}", guildUser.ServeP);
        battleRateLabel.text = string.Format("{0}％", guildUser.CurrentAttendRate);
        // A null login time shows --; otherwise the time is formatted relative to Times.Now.
        lastLoginLabel.text = user.LoginAt == null ? "--" : ((DateTime)user.LoginAt).ToAccessTimeString(Times.Now);
        // With no UserSearch record, both condition labels read 指定無し.
        moodsLabel1.text = userSearch == null ? "指定無し" : userSearch.NeededUserCountStr;
        moodsLabel2.text = userSearch == null ? "指定無し" : userSearch.MoodStr;
        commentLabel.text = user.SearchedCaption;

        // The background grows 10 more than the comment box: for addHeight 24, the buttons move
        // down 24, the backdrop grows 24 and the background grows 34.
        var addHeight = WhCommon.CalcAddTextHeight(commentLabel, user.SearchedCaption); ;
        buttonArea.transform.SetLocalY(buttonArea.transform.localPosition.y - addHeight);
        commentLabelBGSprite.height  += addHeight;
        bGSprite.height += addHeight + 10;

        WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(Card.Find(user.LeaderCardId), CARD_PING_TYPE.Face256, iconTexture));

        // onClick lists are replaced rather than added to, so a repeat Init keeps only the latest
        // callbacks. The profile button calls onClickCancel, not a profile action of its own.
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
        // The profile button shows only for SearchResult; the scout button's visibility is not set
        // here.
        profileButton.gameObject.SetActive(type == DISPLAY_TYPE.SearchResult);
        // The sprite name comes from the guild user's leader card, while the face image above
        // comes from user.LeaderCardId.
        RarityImage.spriteName = string.Format("guild_evol_{0}_r{1}",guildUser.LeaderCard.EvolStep,guildUser.LeaderCard.Rarity);
    }
}
