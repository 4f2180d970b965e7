/*
 * Renders one guild chat row from a GuildMessage. Init fills the time and user name, then picks a
 * layout: a stamp image when the message has a positive StampId, otherwise a text bubble. It also
 * starts loading the sender's face thumbnail. Each layout writes heightWidget, and GetHeight
 * reports that value so the list can size the row. The two click handlers use the stored message:
 * one passes its Id to the delete callback, the other opens the sender's profile.
 */
using System;
using System.Collections;
using Object = UnityEngine.Object;
using UnityEngine;

public class ListGuildChatCtrl : MonoBehaviour
{
	[SerializeField]
	private UILabel timeLabel;
	[SerializeField]
	private UILabel userNameLabel;
	[SerializeField]
	private UILabel messageLabel;
	[SerializeField]
	private UISprite messageBGSprite;
	[SerializeField]
	private UITexture userThumb;
	[SerializeField]
	private UIWidget heightWidget;
	[SerializeField]
	private UISprite stampSprite;

	private GuildMessage guildMessage;
	private Action<int> onClickDelete;
	/// <summary>
	/// Must run before GetHeight or either click handler, since they read the message and callback
	/// stored here.
	/// </summary>
	public void Init(GuildMessage guildMessage, Action<int> onClickDelete)
	{
		this.guildMessage = guildMessage;
		this.onClickDelete = onClickDelete;
		timeLabel.text = guildMessage.TimeString;

		userNameLabel.text = guildMessage.User.Label;
		// StampId is nullable, so a null or non-positive id both fall through to the plain text
		// layout.
		if (guildMessage.StampId != null && guildMessage.StampId > 0)
		{
			ShowStamp();
		}
		else
		{
			ShowMessage();
		}
		WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine
			(
			WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture
			(
			guildMessage.User.LeaderCard,
			CARD_PING_TYPE.FaceUp,
			userThumb
			));
	}

	private void ShowMessage()
	{
		stampSprite.gameObject.SetActive(false);
		messageLabel.gameObject.SetActive(true);
		messageBGSprite.gameObject.SetActive(true);

		messageLabel.text = guildMessage.Text;

		// Grows the bubble by the extra height the text needs. For example, a bubble of 80 with an
		// extra 40 becomes 120, and the row becomes at least 180 tall.
		var addBheight = WhCommon.CalcAddTextHeight(messageLabel, messageLabel.text, 1);
		messageBGSprite.height = messageBGSprite.height + addBheight;
		// Math.Max only lets the row grow, never shrink, to fit the bubble plus a 60-unit margin.
		heightWidget.height = Math.Max(heightWidget.height, messageBGSprite.height + 60);
	}
	
	private void ShowStamp()
	{
		stampSprite.gameObject.SetActive(true);
		messageLabel.gameObject.SetActive(false);
		messageBGSprite.gameObject.SetActive(false);

		// The atlas arrives asynchronously, so the sprite name is set only in the callback, after
		// the atlas it names has been assigned.
		WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(
			WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.CreateAtlas(guildMessage.Stamp.StampGroup, atlas =>
		{
			stampSprite.atlas = atlas;
			stampSprite.spriteName = guildMessage.Stamp.SpriteName;
		}
			)
			);
		// Uses the stamp sprite's height as it stands right now, not after the atlas loads.
		heightWidget.height = stampSprite.height + 60;
	}

	public int GetHeight() {
		return heightWidget.height;
	}

    public void OnClickDelete()
    {
        if(onClickDelete != null)
        {
            onClickDelete(guildMessage.Id);
        }
    }

	public void OnClickMemberInfoButton()	
	{
		// NPC senders and the local player's own messages have no profile to open, so the click is
		// ignored for them.
		if (guildMessage.User.LeaderCard.IsNpc)
		{
			return;
		}
		if (guildMessage.UserId == User.Me.Id)
		{
			return;
		}
		var param = new Hashtable();
		param.Add("user_id", guildMessage.UserId);
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/ProfilePage", param, PageManager.REFRESH_TYPE.Force, false, true);
	}
}
