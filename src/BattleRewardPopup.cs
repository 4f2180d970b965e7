/*
 * Shows the reward table for win, lose and draw. After the base initialisation, Init starts one
 * coroutine per texture to load the small item icon into it. The lose group has no guild-penny
 * texture, so eleven icons are loaded, and the same item's icon is loaded once for each texture
 * that shows it.
 */
using UnityEngine;
using System.Collections;

public class BattleRewardPopup : BasePopup 
{
	[SerializeField]
	UITexture	winGuildPennyTexture;

	[SerializeField]
	UITexture	winMedalTexture;

	[SerializeField]
	UITexture	winGachaPTexture;

	[SerializeField]
	UITexture	winPennyTexture;

	[SerializeField]
	UITexture	loseMedalTexture;

	[SerializeField]
	UITexture	loseGachaPTexture;

	[SerializeField]
	UITexture	losePennyTexture;

	[SerializeField]
	UITexture	drawGuildPennyTexture;

	[SerializeField]
	UITexture	drawMedalTexture;

	[SerializeField]
	UITexture	drawGachaPTexture;

	[SerializeField]
	UITexture	drawPennyTexture;

	public override void Init (System.Collections.Hashtable param)
	{
		// The base initialisation receives the same parameter table before any icon loads start.
		base.Init (param);

		// Each coroutine runs on this component, so Unity stops it if the popup's GameObject is
		// destroyed or deactivated before loading ends.
		StartCoroutine(ImageDownloadManager.Instance.LoadTexture(Item.FindItem(Item.Types.GuildPenny), ICON_PING_TYPE.Small, winGuildPennyTexture));
		StartCoroutine(ImageDownloadManager.Instance.LoadTexture(Item.FindItem(Item.Types.Medal), ICON_PING_TYPE.Small, winMedalTexture));
		StartCoroutine(ImageDownloadManager.Instance.LoadTexture(Item.FindItem(Item.Types.Gachap), ICON_PING_TYPE.Small, winGachaPTexture));
		StartCoroutine(ImageDownloadManager.Instance.LoadTexture(Item.FindItem(Item.Types.Penny), ICON_PING_TYPE.Small, winPennyTexture));
	
		StartCoroutine(ImageDownloadManager.Instance.LoadTexture(Item.FindItem(Item.Types.Medal), ICON_PING_TYPE.Small, loseMedalTexture));
		StartCoroutine(ImageDownloadManager.Instance.LoadTexture(Item.FindItem(Item.Types.Gachap), ICON_PING_TYPE.Small, loseGachaPTexture));
		StartCoroutine(ImageDownloadManager.Instance.LoadTexture(Item.FindItem(Item.Types.Penny), ICON_PING_TYPE.Small, losePennyTexture));

		StartCoroutine(ImageDownloadManager.Instance.LoadTexture(Item.FindItem(Item.Types.GuildPenny), ICON_PING_TYPE.Small, drawGuildPennyTexture));
		StartCoroutine(ImageDownloadManager.Instance.LoadTexture(Item.FindItem(Item.Types.Medal), ICON_PING_TYPE.Small, drawMedalTexture));
		StartCoroutine(ImageDownloadManager.Instance.LoadTexture(Item.FindItem(Item.Types.Gachap), ICON_PING_TYPE.Small, drawGachaPTexture));
		StartCoroutine(ImageDownloadManager.Instance.LoadTexture(Item.FindItem(Item.Types.Penny), ICON_PING_TYPE.Small, drawPennyTexture));
	}
}
