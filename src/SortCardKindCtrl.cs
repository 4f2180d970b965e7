/*
 * A card kind toggle that cannot be switched off while CanOffCardKind returns false; switching on
 * is never blocked.
 */
using UnityEngine;

public class SortCardKindCtrl : BaseSortItemCtrl
{
	#region serialize
	[SerializeField] public Card.KIND cardKind;

	#endregion

	protected override void OnClickItem()
	{
		if (!sortPopup.CanOffCardKind() && isSelected)
		{
			return;
		}

		base.OnClickItem();
	}
}
