/*
 * A grid cell for one user unit that shows a beast or card thumbnail, a deck label and a click
 * hook. Init must run first: it picks the thumbnail branch from IsBeast, instantiates the matching
 * static template under its root and stores the click callback. LoadUnitTexture then fills that
 * thumbnail, and SetSelectedActive forwards the selection and its number to it. The static
 * templates must be assigned before any Init call.
 */
using System;
using UnityEngine;

public class GridUnitItemCtrl : MonoBehaviour
{
	#region enum

	public enum INFO_TYPE
	{
		NotDisplay,		//Not Displayed
		Lv,				//Lv
		Cost,			//Card cost
		TotalPower,		//Total power
		AssaultAtk,		//Assault attack
		AssaultDfn,		//Assault defense
		MagicAtk,		//Magic attack
		MagicDfn,		//Magic defense
	}

	public enum DECK_ICON
	{
		Main,
		Sub,

		None,
	}

	#endregion

	#region Serialize

	[SerializeField]
	private UISprite imageSprite;

	[SerializeField]
	private GameObject cardThumbRoot;

	[SerializeField]
	private GameObject beastThumbRoot;

	[SerializeField]
	private UILabel infoLabel;

	[SerializeField]
	private UISprite deckSprite;

	[SerializeField]
	private GameObject root;

	#endregion

	ThumbCardCtrl thumbCardCtrl;

	ThumbBeastCtrl thumbBeastCtrl;

	//使用するユニット
	private IUserUnit userUnit;

	//タップされたときのイベント
	private Action<GridUnitItemCtrl> onClickItem;

	//すでにテクスチャをロード済みか
	protected bool isTextureAlloc;

	public IUserUnit UserUnit
	{
		get
		{
			return userUnit;
		}
	}

	//初期化を行う
	public void Init(IUserUnit userUnit, UIAtlas atlas, Action<GridUnitItemCtrl> onClickItem, INFO_TYPE infoType, DECK_ICON deckIcon)
	{
		this.userUnit = userUnit;
		this.onClickItem = onClickItem;

		// The label is turned on first, so only DECK_ICON.None leaves it hidden.
		deckSprite.gameObject.SetActive(true);

		switch (deckIcon)
		{
			case DECK_ICON.Main:
				deckSprite.spriteName = "label_deck_main";
				break;
			case DECK_ICON.Sub:
				deckSprite.spriteName = "label_deck_sub";
				break;
			case DECK_ICON.None:
				deckSprite.gameObject.SetActive(false);
				break;
			default:
				break;
		}

		if (userUnit.IsBeast)
		{
			thumb = NGUITools.AddChild(beastThumbRoot, thumbBeastTemplate);
			thumbBeastCtrl = thumb.GetComponent<ThumbBeastCtrl>();
		}
		else
		{
			thumb = NGUITools.AddChild(cardThumbRoot, thumbCardTemplate);
			thumbCardCtrl = thumb.GetComponent<ThumbCardCtrl>();
		}
	}

	//画像ロードを行う
	//ロードしたテクスチャを反映させる
	public virtual void LoadUnitTexture()
	{
		if (userUnit.IsBeast)
		{
			// Beasts pass the wrapped Unit, while cards pass the user unit itself cast to
			// UserCard.
			thumbBeastCtrl.Init(((Beast)userUnit.Unit), ThumbBeastCtrl.DECK_ICON.None);
		}
		else
		{
			thumbCardCtrl.Init(((UserCard)userUnit), ThumbCardCtrl.DISPLAY_TYPE.Skill, ThumbCardCtrl.DECK_ICON.None);
		}

		isTextureAlloc = true;
	}

	//アイテムがタップされた時に呼ばれる
	public void OnClickItem()
	{
		// Throws if Init was not called or was given a null callback.
		onClickItem(this);
	}

	//要素の表示・非表示を行う
	public void SetContentActive(bool isActive)
	{
		root.SetActive(isActive);
	}

	//選択状態の切り替えを行う
	public void SetSelectedActive(bool isActive, int count = 0)
	{
		// Count is the 1-based selection number from the container; 0 is the default when no
		// number is given.
		if (userUnit.IsBeast)
		{
			thumbBeastCtrl.SetSelected(isActive, count);
		}
		else
		{
			thumbCardCtrl.SetSelected(isActive, count);
		}
	}

	public ThumbBeastCtrl GetThumbBeastCtrl()
	{
		return thumbBeastCtrl;
	}

	public ThumbCardCtrl GetThumbCardCtrl()
	{
		return thumbCardCtrl;
	}
	public static GameObject thumbBeastTemplate;
	public static GameObject thumbCardTemplate;
	private GameObject thumb;
}
