/*
 * Fills one member slot in a guild overview. A null GuildUser shows the empty placeholder instead
 * of the member view. Occupied slots get a rank display (sprite for 1 to 3, otherwise text), a
 * role badge, a self marker, a loading portrait, and a rarity frame. Empty slots in another
 * player's guild show a "no members" message and disable the button. In the player's own guild,
 * that button leads to user search through OnClickNoMemberButton.
 */
using System;
using System.Collections;
using Object = UnityEngine.Object;
using UnityEngine;

public class MemberLoopCtrl : MonoBehaviour 
{
	[SerializeField]
	private UILabel RankLabel;
	[SerializeField]
	private UISprite RankImage;
	[SerializeField]
	private UITexture IconTexture;
	[SerializeField]
	private UISprite roleBadge;
	[SerializeField]
	private UISprite MeIconBadge;
	[SerializeField]
	private UISprite RarityImage;
	[SerializeField]
	private GameObject Member;
	[SerializeField]
	private GameObject Empty;
	[SerializeField]
	private UILabel emptyLabel;
	[SerializeField]
	private UIButton emptyButton;

	
	/// <summary>
	/// Stays null for empty slots, and OnClickMemberInfoButton reads it without a check.
	/// </summary>
	public GuildUser guildUser { get; set; }

	public void Init(GuildUser gu, bool isMyGuild)
	{
		this.guildUser = gu;
		// Exactly one of the member view and the empty view is active.
		Member.SetActive(gu != null);
		Empty.SetActive(gu == null);
		if (gu != null)
		{
 
			if (gu.AtkDfnRank > 0 && gu.AtkDfnRank < 4)
			{
				RankImage.spriteName = string.Format("rank_{0}" ,gu.AtkDfnRank);
				RankLabel.gameObject.SetActive(false);
			}
			else
			{
				RankImage.gameObject.SetActive(false);
 
				RankLabel.text = string.Format("{0}位", gu.AtkDfnRank);
			}
			if(gu.GuildPosition != null)
            {
				// PositionId 1 maps to the master badge and 2 to the sub-master badge. Any other
				// id, or no position at all, hides the badge.
				if (gu.GuildPosition.PositionId == 1)
				{
					roleBadge.spriteName = "badge_master";
				}
				else if (gu.GuildPosition.PositionId == 2)
				{
					roleBadge.spriteName = "badge_sub_master";
				}
				else
				{
					roleBadge.gameObject.SetActive(false);
				}
			}
            else
            {
				roleBadge.gameObject.SetActive(false);
			}

			if (gu.UserId == User.Me.Id)
			{
				MeIconBadge.gameObject.SetActive(true);
			}

			WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(gu.LeaderCard, CARD_PING_TYPE.Upper, IconTexture));

			RarityImage.spriteName = string.Format("guild_evol_{0}_r{1}"
				, gu.LeaderCard.EvolStep
				, gu.LeaderCard.Rarity);
		}
		else if(!isMyGuild)
		{
			emptyLabel.text = "メンバー\nが\nいません";
			emptyButton.enabled = false;
		}
	}

	public void OnClickMemberInfoButton()
	{
		Hashtable param = new Hashtable();
		param.Add("user_id", guildUser.UserId);
		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/ProfilePage", param, PageManager.REFRESH_TYPE.Force, false, true);
	}

	public void OnClickNoMemberButton()
	{
		WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/UserSearchPage", PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force, false, true);
	}
}
