/*
 * Displays the before, after and gain values that AutoStatusAllocateConfirmPopup put in param. It
 * offers two exits that close the popup and then either step back a page or open the deck page,
 * both with a forced refresh.
 */
using System.Collections;
using UnityEngine;
public class AutoStatusAllocateFinishPopup : BasePopup
{

	[SerializeField]
	private UILabel OrbContentLabel;

	[SerializeField]
	private UILabel DragonContentLabel;

	[SerializeField]
	private UILabel SkillContentLabel;


	public override void Init(Hashtable param = null)
	{
		base.Init();

		// The nine keys read here are the ones filled in by the confirm popup's finishImpl.
		OrbContentLabel.text = string.Format("{0} → [fff481]{1}(+{2})[-]", param["beforeOrb"], param["afterOrb"], param["orbUpCost"]);
		DragonContentLabel.text = string.Format("{0} → [fff481]{1}(+{2})[-]", param["beforeDragon"], param["afterDragon"], param["dragonUpCost"]);
		SkillContentLabel.text = string.Format("{0} → [fff481]{1}(+{2})[-]", param["beforeSkill"], param["afterSkill"], param["skillUpCost"]);
	}

	public void GoBeforePage()
	{
		PopupManager.Instance.DestroyPopup(gameObject);
		PageManager.Instance.Back(PageManager.ANIME.Black, null, PageManager.REFRESH_TYPE.Force);
	}

	public void GoDeckPage()
	{
		PopupManager.Instance.DestroyPopup(gameObject);
		PageManager.Instance.GoScene("01_Home", "Prefab/Page/DeckPage", null, PageManager.REFRESH_TYPE.Force, false, true);
	}


}
