/*
 * A card rarity toggle for burst items that stays on while CanOffBurstItemCardRarity returns
 * false; switching on is never blocked.
 */
using UnityEngine;

public class SortBurstCardCtrl : BaseSortItemCtrl
{
	#region serialize
	[SerializeField] public Card.RARITY cardRarity;

	#endregion

	protected override void OnClickItem()
	{
		if (!sortPopup.CanOffBurstItemCardRarity() && isSelected)
		{
			return;
		}

		base.OnClickItem();
	}
}
