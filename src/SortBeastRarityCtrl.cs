/*
 * A beast rarity toggle that will not switch off while the popup's CanOffBeastRarity returns
 * false; switching on is never blocked.
 */
using UnityEngine;

public class SortBeastRarityCtrl : BaseSortItemCtrl
{
	#region serialize
	[SerializeField] public Beast.RARITY beastRarity;
	
	#endregion

	protected override void OnClickItem()
	{
		if (!sortPopup.CanOffBeastRarity() && isSelected)
		{
			return;
		}

		base.OnClickItem();
	}
}
