/*
 * A card rarity toggle that cannot be switched off while CanOffCardRarity returns false; switching
 * on is never blocked.
 */
using UnityEngine;

public class SortCardRarityCtrl : BaseSortItemCtrl
{
	#region serialize
	[SerializeField] public Card.RARITY cardRarity;

	#endregion

	protected override void OnClickItem()
	{
		if (!sortPopup.CanOffCardRarity() && isSelected)
		{
			return;
		}

		base.OnClickItem();
	}
}
