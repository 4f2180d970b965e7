/*
 * A sort order toggle that flips its own state first, then tells the popup which order was tapped.
 */
using UnityEngine;

public class SortOrderCtrl : BaseSortItemCtrl {

	[SerializeField] public SortPopup.SORT_ORDER sortOrder;

	protected override void OnClickItem()
	{
		base.OnClickItem();

		sortPopup.OnClickSortOrder(sortOrder);
	}
}
