/*
 * A single skill category tab. A click reports the tab's configured category to OnClickAction.
 * UpdateSelected shows the highlight and disables the collider on the matching tab, so the
 * selected tab can't be clicked again.
 */
using UnityEngine;

public class SkillKindTabCtrl : MonoBehaviour {

	public enum TAB_KIND
	{
		FrontAll = 0,
		Assault,
		Magic,
		Heal,
		FrontReactive,
		BackAll,
		Backup,
		Shoot,
		Yell,
		BackReactive
	}

	[SerializeField]
	TAB_KIND category;

	[SerializeField]
	GameObject imageObj;
	[SerializeField]
	Collider tabCollider;

	public System.Action<TAB_KIND> OnClickAction;

	void OnClick()
	{
		if( OnClickAction != null )
		{
			OnClickAction( category );
		}
	}

	public void UpdateSelected( TAB_KIND kind )
	{
		bool isSelected = kind == category;
		imageObj.SetActive( isSelected );
		tabCollider.enabled = !isSelected;
	}
}
