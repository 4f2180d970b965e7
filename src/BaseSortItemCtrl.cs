/*
 * A toggleable sort-popup item that keeps a selected flag and shows one of two optional sprites to
 * match it; subclasses override the click handler to veto or extend the toggle.
 */
using UnityEngine;

public abstract class BaseSortItemCtrl : MonoBehaviour
{
	#region Serialize

	[SerializeField]
	protected bool isSelected;

	[SerializeField]
	private GameObject selectedSprite;

	[SerializeField]
	private GameObject notSelectedSprite;

	#endregion

	protected SortPopup sortPopup;

	public void Init(SortPopup sortPopup)
	{
		UIButton btn;

		//自分にボタンコンポーネントがあれば登録する
		if ((btn = GetComponent<UIButton>()) != null)
		{
			EventDelegate.Add(btn.onClick, OnClickItem);
		}

		// Applies the Inspector-set starting state to the sprites; either sprite may be
		// unassigned.
		SetSelected(isSelected);
		this.sortPopup = sortPopup;
	}

	public void SetSelected(bool isSelected)
	{
		this.isSelected = isSelected;

		if (selectedSprite != null)
		{
			selectedSprite.SetActive(isSelected);
		}

		if (notSelectedSprite != null)
		{
			notSelectedSprite.SetActive(!isSelected);
		}
	}

	protected virtual void OnClickItem()
	{
		SetSelected(!isSelected);
	}

	public bool IsSelected
	{
		get
		{
			return isSelected;
		}
	}
}
