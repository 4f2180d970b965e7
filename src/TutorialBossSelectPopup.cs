/*
 * Tutorial popup that shows the first cards of the user's used deck and a fixed total power label,
 * then sends the player to the boss page. Init fills the thumbnails and fades in.
 * OnClickAttackBossSearch closes the popup and loads the HomeBoss scene with a forced refresh.
 */
using UnityEngine;
using System.Collections;

public class TutorialBossSelectPopup : BasePopup
{
	private int VISIBLE = 0;
	
	[SerializeField] private UITexture bg;
	[SerializeField] private UILabel totalPowerLabel;
	[SerializeField] private ThumbCardCtrl[] thumbCardCtrls;
	
	private UITweener[] fadeTweeners;
	
	private UITweener[] FadeTweeners {
		get {
			if (this.fadeTweeners == null) {
				this.fadeTweeners = base.GetComponents<UITweener>();
			}
			return this.fadeTweeners;
		}
	}
	
	public override void Init(Hashtable param)
	{
		ImageDownloadManager.Instance.StartCoroutine(
			ImageDownloadManager.Instance.LoadTexture(
				BackGroundUtil.HomeHeaderBgKind,
				bg)
		);

		// Fills at most four slots, bounded by both the deck size and 4; a deck of 2 fills slots 0
		// and 1 and leaves the rest as they were. thumbCardCtrls needs at least that many entries.
		for (int i = 0; i < User.Me.UsedDeck.UserDeckCards.Count && i < 4; i++)
		{
			UserCard userCard = User.Me.UsedDeck.UserDeckCards[i].UserCard;
			thumbCardCtrls[i].gameObject.SetActive(true);
			thumbCardCtrls[i].Init(userCard, ThumbCardCtrl.DISPLAY_TYPE.CardKind, ThumbCardCtrl.DECK_ICON.None);
			thumbCardCtrls[i].transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		}
	
		totalPowerLabel.text = "414";
		
		FadeTweeners[VISIBLE].ResetToBeginning();
		FadeTweeners[VISIBLE].PlayForward();
	}

	public void OnClickAttackBossSearch()
	{
		Hashtable param = new Hashtable();
		OnClickClose();
		PageManager.Instance.GoScene("HomeBoss", 
			"Prefab/Page/HomeBossPage", param, 
			PageManager.REFRESH_TYPE.Force);
	}
}
