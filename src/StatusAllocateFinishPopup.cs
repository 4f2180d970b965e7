/*
 * Shows the result of a single cost allocation from the same param the confirm popup received. It
 * offers buttons that close it, open the deck page, go to the home quest page or step back a page.
 */
using System.Collections;
using UnityEngine;

public class StatusAllocateFinishPopup : BasePopup
{
	[SerializeField]
	private UILabel HeadlineLabel;

	[SerializeField]
	private UILabel ContentLabel;

	[SerializeField]
	private UISprite CloseButton;

	[SerializeField]
	private UISprite CloseGoBeforeButton;



	public override void Init(Hashtable param = null)
	{
		base.Init();

		StatusAllocatePage.AllocateStatusType allocateType = (StatusAllocatePage.AllocateStatusType)param["statusType"];
		if (allocateType == StatusAllocatePage.AllocateStatusType.Orb)
		{
			HeadlineLabel.text = "オーブコスト";
		}
		else if (allocateType == StatusAllocatePage.AllocateStatusType.Dragon)
		{
			HeadlineLabel.text = "ドラゴンコスト";
		}
		else if (allocateType == StatusAllocatePage.AllocateStatusType.Skill)
		{
			HeadlineLabel.text = "スキルコスト";
		}



		ContentLabel.text = string.Format(
			"{0}→[fff481]{1}(+{2})[-]",
			param["before"].ToString(),
			param["after"].ToString(),
			param["gain"].ToString());



		// When no UpCost points remain, the plain close button is swapped for CloseGoBeforeButton;
		// otherwise the plain close button stays, so the user can close and keep allocating.
		if (User.Me.UpCost == 0)
		{
			CloseButton.gameObject.SetActive(false);
			CloseGoBeforeButton.gameObject.SetActive(true);
		}
		else
		{
			CloseButton.gameObject.SetActive(true);
			CloseGoBeforeButton.gameObject.SetActive(false);
		}
	}

	public void Close()
	{
		PopupManager.Instance.DestroyPopup(gameObject);
	}

	public void GoDeck()
	{
		PopupManager.Instance.DestroyPopup(gameObject);
		// Uses REFRESH_TYPE.ForcePage, while the other transitions here use Force.
		PageManager.Instance.GoScene("01_Home", "Prefab/Page/DeckPage", null, PageManager.REFRESH_TYPE.ForcePage, false, true);
	}

	public void GoHome()
	{
		PopupManager.Instance.DestroyPopup(gameObject);
		PageManager.Instance.GoScene("HomeQuest", "Prefab/Page/HomeQuestPage", null, PageManager.REFRESH_TYPE.Force, true, true);
	}

	public void GoBeforePage()
	{
		PopupManager.Instance.DestroyPopup(gameObject);
		// If there is no previous page, this falls back to the home quest page, the same target as
		// GoHome.
		if (PageManager.Instance.CanGoBack())
		{
			PageManager.Instance.Back(PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force);
		}
		else
		{
			PageManager.Instance.GoScene("HomeQuest", "Prefab/Page/HomeQuestPage", null, PageManager.REFRESH_TYPE.Force, true, true);
		}
	}
}
