/*
 * Renders one guild member row in one of four modes set by DISPLAY_TYPE. Normal is the member
 * list, MasterChangeList and MasterChangePopup are used to pass on the master role, and Requests
 * lists join applications. Init fills the labels and sprites. It then decides which buttons appear
 * from the mode, the isLock flag, and how this member relates to the local player, meaning same
 * guild, self, and master role. The click handlers act on the stored GuildUser and navigate to
 * pages or call the guild APIs. Approving, denying, and passing leadership each end by clearing
 * all popups.
 */
using System;
using System.Collections;
using Object = UnityEngine.Object;
using UnityEngine;

public class ListItemMemberCtrl : MonoBehaviour
{
	//docs:on
	public enum DISPLAY_TYPE
	{
		Normal = 0,
		MasterChangeList,
		MasterChangePopup,
		Requests
	}

	private DISPLAY_TYPE type;
	//docs:off

	[SerializeField]
	private UISprite RankImage;
	[SerializeField]
	private UILabel RankLabel;
	[SerializeField]
	private UILabel NameLabel;
	[SerializeField]
	private UILabel LevelLabel;
	[SerializeField]
	private UILabel LastAccessLabel;
	[SerializeField]
	private UILabel AtkDfnSumLabel;
	[SerializeField]
	private UILabel PositionLabel;
	[SerializeField]
	private UISprite PositionUnderline;
	[SerializeField]
	private UILabel BattleRateLabel;
	[SerializeField]
	private UISprite RarityImage;
	[SerializeField]
	private UILabel ServicePLabel;
	[SerializeField]
	private UITexture IconTexture;
	[SerializeField]
	private UISprite FrameBG;
	[SerializeField]
	private UIButton RemoveButton;
	[SerializeField]
	private UIButton HelloButton;
	[SerializeField]
	private UIButton profileButton;
	[SerializeField]
	private UIButton MasterChangeButton;
	[SerializeField]
	private UIButton requestApprovalButton;
	[SerializeField]
	private UIButton requestDenyButton;
	[SerializeField]
	private UIButton profileSmallButton;

	public GameObject aceIcon;
	//（NEW ギルド）自分のみ、確認用
	public GameObject meIcon;

	private GuildUser _guildUser;

	private Action<ListItemMemberCtrl> onChanged;

	/// <summary>
	/// All click handlers depend on the GuildUser, mode and callback stored here. onChanged is only
	/// invoked after a join request is denied.
	/// </summary>
	public void Init(GuildUser guildUser, bool isLock, DISPLAY_TYPE type, Action<ListItemMemberCtrl> onChanged = null)
	{
		this._guildUser = guildUser;
		this.type = type;
		this.onChanged = onChanged;
		
		// Ranks 1 to 3 show a medal sprite such as "rank_2". Any other value, including 0, shows a
		// text rank such as "5位", and that text is hidden in Requests mode.
		if (this._guildUser.AtkDfnRank > 0 && this._guildUser.AtkDfnRank < 4)
		{
			RankImage.spriteName = string.Format("rank_{0}"
				, this._guildUser.AtkDfnRank);
			RankLabel.gameObject.SetActive(false);
		}
		else
		{
			RankImage.gameObject.SetActive(false);
			RankLabel.gameObject.SetActive(type != DISPLAY_TYPE.Requests);
			RankLabel.text = string.Format("{0}位"
				, this._guildUser.AtkDfnRank);
		}		
		if (type == DISPLAY_TYPE.Requests)
		{
			// Request rows have no rank column, so the name is shifted left.
			NameLabel.transform.SetLocalX(-315f);
		}

		NameLabel.text = string.Format("{0}"
			, guildUser.Label);

		LevelLabel.text = string.Format("Lv.{0}"
			, guildUser.Level);

		AtkDfnSumLabel.text = string.Format("{0}"
			, guildUser.AtkDfnSum);

		ServicePLabel.text = string.Format("{0}"
			, guildUser.ServeP);

		// Members without a position get placeholder text without a gradient. That text is hidden
		// for requests, and the underline appears only in Normal mode for members of the local
		// player's own guild.
		if (_guildUser.GuildPosition != null)
		{
			PositionLabel.text = _guildUser.GuildPosition.Position.Label;
		}
		else
		{
			PositionLabel.text = "役職未設定";
			PositionLabel.applyGradient = false;
			PositionLabel.gameObject.SetActive(type != DISPLAY_TYPE.Requests);
			PositionUnderline.gameObject.SetActive(
				(type == DISPLAY_TYPE.Normal) && isDispPositionUnderLine(isLock)
				);
		}


		aceIcon.SetActive(this._guildUser.Ace);
		if (this._guildUser.UserId == User.Me.Id)
		{
			meIcon.gameObject.SetActive(true);
		}

		// The Remove button needs Normal mode plus every condition in isDispRemoveButton. The
		// Hello button shows in Normal mode for anyone except the local player.
		RemoveButton.gameObject.SetActive(
			(type == DISPLAY_TYPE.Normal) &&
			isDispRemoveButton(isLock));
		HelloButton.gameObject.SetActive(type == DISPLAY_TYPE.Normal
			&& !(guildUser.UserId == User.Me.Id));

		profileButton.gameObject.SetActive(
			type == DISPLAY_TYPE.Normal
			|| type == DISPLAY_TYPE.MasterChangeList
			|| type == DISPLAY_TYPE.MasterChangePopup
			);

		MasterChangeButton.gameObject.SetActive(
			type == DISPLAY_TYPE.MasterChangeList
			|| type == DISPLAY_TYPE.MasterChangePopup
			);

		requestApprovalButton.gameObject.SetActive(
			type == DISPLAY_TYPE.Requests
			&& isDispApplyButton(isLock));
		requestDenyButton.gameObject.SetActive(
			type == DISPLAY_TYPE.Requests
			&& isDispApplyButton(isLock));
		profileSmallButton.gameObject.SetActive(type == DISPLAY_TYPE.Requests);

		// This condition matches the Remove button's visibility, with Requests rows added, so the
		// wider "auth" frame is used exactly when action buttons occupy the row. In the other
		// case, the access time and rate labels move to x = 290.
		if ((type == DISPLAY_TYPE.Normal && isDispRemoveButton(isLock))
			|| type == DISPLAY_TYPE.Requests)
		{
			FrameBG.spriteName = "frame_member_auth";
		}
		else
		{
			FrameBG.spriteName = "frame_member";
			this.LastAccessLabel.transform.SetLocalX(290f);
			this.BattleRateLabel.transform.SetLocalX(290f);
		}

		// Last access time is formatted relative to Times.Now.
		LastAccessLabel.text = guildUser.LoginAt.ToAccessTimeString(Times.Now);
		BattleRateLabel.text = string.Format("{0}％"
			, guildUser.CurrentAttendRate);

		base.StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(guildUser.LeaderCard, CARD_PING_TYPE.Face256, IconTexture));
		// The rarity frame sprite name combines evolution step and rarity. For example, step 2 and
		// rarity 4 give "guild_evol_2_r4".
		RarityImage.spriteName = string.Format("guild_evol_{0}_r{1}"
			, guildUser.LeaderCard.EvolStep
			, guildUser.LeaderCard.Rarity);
	}

	public void OnClickPosition()
	{
		WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/PositionPage", PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force, false, true);
	}

	public void OnClickRemoveButton()
	{
		// Assumes a GuildPage exists in the scene and lets it handle removing this member.
		GameObject.FindObjectOfType<GuildPage>().GetComponent<GuildPage>().removeButtonPushed(this._guildUser);
	}

	public void OnClickProfileButton()
	{
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup();
		var param = new Hashtable();
		param["user_id"] = _guildUser.UserId;
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/ProfilePage", param, PageManager.REFRESH_TYPE.Force, false, true);
	}

	public void OnClickHelloButton()
	{
		FavActions.Hello(this._guildUser.UserId, this._guildUser.Label);
	}

	public void OnClickRequetApprovalButton()
	{
		// A confirm dialog comes first. On API success, the "approved" dialog is shown and all
		// popups are cleared at once. GuildPage is reloaded only when that dialog is dismissed.
		WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(string.Format("{0}からの加入申請を承認しますか？", _guildUser.Label), () =>
		{
			GuildsApi.Join(User.Me.JoinedGuild().Id, _guildUser.UserId, data =>
			{
				WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("承認しました。", () =>
				{
					WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GuildPage", PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force, false, true);
				});
				WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup();
				// The API callback returns an object, and null is passed back here.
				return null;
			});
		});
	}

	public void OnClickRequestDenyButton()
	{
		WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(string.Format("{0}からの加入申請を拒否しますか？", _guildUser.Label), () =>
		{
			// After a denial, onChanged lets the owning list react, for example by removing this
			// row. Unlike approval, no page reload happens.
			GuildsApi.RefuseRequest(User.Me.JoinedGuild().Id, _guildUser.UserId, data =>
			{
				WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("拒否しました。", null);
				WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup();
				if (onChanged != null)
				{
					onChanged(this);
				}
				return null;
			});
		});
	}

	public void OnClickChangeGuildMasterButton()
	{
		// In list mode the click opens a confirmation popup that receives this member under the
		// key "GuildUser". In popup mode it calls PassLeader directly. Other modes do nothing.
		switch(type)
		{
			case DISPLAY_TYPE.MasterChangeList:
				var param = new Hashtable();
				param["GuildUser"] = _guildUser;
				WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/ChangeGuildMaster/ChangeGuildMasterPopup", param);
				break;
			case DISPLAY_TYPE.MasterChangePopup:
				MyGuildsApi.PassLeader(_guildUser.UserId, data =>
				{
					WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(string.Format("{0}にマスターを引き継ぎました。", this._guildUser.Label), () =>
					{
						WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/GuildPage", PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force, false, true);
					});
					WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup();
					return null;
				});
				break;
		}
		
	}

	/// <summary>
	/// Returns true only when the member is in the local player's guild. isLock is not consulted.
	/// </summary>
	private bool isDispPositionUnderLine(bool isLock)
	{
		var dif = false;
		if(_guildUser.GuildId != User.Me.GuildUser.GuildId)
		{
			dif = false;
		}
		else
		{
			dif = true;
		}
		return dif;
	}

	/// <summary>
	/// Each later check can only clear the flag. The button shows only if the local player has the
	/// master role, the target is not the leader, the target is in the same guild, the target is
	/// not the local player, and the list is not locked.
	/// </summary>
	private bool isDispRemoveButton(bool isLock)
	{
		var dif = false;
		if (User.Me.GuildUser.HasGuildMasterRole)
		{
			dif = true;
		}
		if (_guildUser.GuildPosition != null && _guildUser.GuildPosition.Position.IsLeader)
		{
			dif = false;
		}
		if (_guildUser.GuildId != User.Me.GuildUser.GuildId)
		{
			dif = false;
		}
		if (_guildUser.UserId == User.Me.GuildUser.UserId)
		{
			dif = false;
		}
		if (isLock)
		{
			dif = false;
		}
		return dif;
	}

	/// <summary>
	/// Approve and deny are offered only to players with the master role, and only while the list
	/// is not locked.
	/// </summary>
	private bool isDispApplyButton(bool isLock)
	{
		var dif = false;
		var guildUser = User.Me.GuildUser;
		if (guildUser.HasGuildMasterRole)
		{
			dif = true;
		}
		if (isLock)
		{
			dif = false;
		}
		return dif;
	}
}
