/*
 * A selectable card row in a list that shows or hides its root as it enters or leaves the visible
 * area, and reports taps to its owner with its index. Init is a coroutine that stores the index
 * and callback, waits one frame, fills the card through UpdateUnit and then shows the row.
 */
using System;
using System.Collections;

using UnityEngine;

public class ListItemCardCtrl : BaseCardItemCtrl
{
	private const int WIDGET_HEIGHT = 352;

	private int index;

	public GameObject root;
	public UISprite selectedSp;
	public UISprite spButtonBlack;
	public UISprite selectButton;

	private bool clickSelectOnFlag = false;
	private Action<int, ListItemCardCtrl, bool> onSelect;

	private enum AREA
	{
		//Do not change the order!
		InVisibleOver = 0,
		Visible = 1,
		InVisibleUnder = 2,
		Unknown = 3
	}
	private AREA area = AREA.Unknown;

	private Transform cameraTransform;

	private bool _IsStayVisible = false;

	public int Index
	{
		get
		{
			return this.index;
		}
	}

	private AREA Area
	{
		set
		{
			// Only a change of area fires a callback, so assigning the same area again does
			// nothing; both invisible areas hide the row, and Unknown does nothing.
			if (this.area != value)
			{
				this.area = value;

				switch (this.area)
				{
					case AREA.Visible:
						this.OnBecameVisible();
						break;
					case AREA.InVisibleOver:
						this.OnBecameInvisible();
						break;
					case AREA.InVisibleUnder:
						this.OnBecameInvisible();
						break;
				}
			}
		}

	}

	public void Hide()
	{
		root.SetActive(false);
	}

	public void Show()
	{
		root.SetActive(true);
	}

	public bool IsShowing
	{
		get
		{
			return root.activeSelf;
		}
	}

	private void OnBecameVisible()
	{
		Show();
	}

	private void OnBecameInvisible()
	{
		Hide();
	}

	public void ResizeWidgetBeforeInit(UserCard userCard)
	{
		root.SetActive(false);
	}

	public IEnumerator Init(int index, UserCard userCard, Action<int, ListItemCardCtrl, bool> callback, bool selectButtonOnFlag = true)
	{
		this.index = index;
		this.onSelect = callback;
		this.clickSelectOnFlag = selectButtonOnFlag;
		this.selectButton.gameObject.SetActive(selectButtonOnFlag);

		yield return 0;

		UpdateUnit(userCard, CardItemLayoutCtrl.FOOTER_TYPE.None, null, null, false, false, false);

		Show();
	}

	public void OnClickCard()
	{
		if (this.clickSelectOnFlag)
		{
			// The third argument tells the owner whether the row was already selected when tapped,
			// read from the selected sprite.
			this.onSelect(this.index, GetComponent<ListItemCardCtrl>(), this.selectedSp.gameObject.activeSelf);
		}
	}

	public void Select()
	{
		this.selectedSp.gameObject.SetActive(true);
	}

	public void UnSelect()
	{
		this.selectedSp.gameObject.SetActive(false);
	}
}
