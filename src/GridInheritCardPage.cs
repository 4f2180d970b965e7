/*
 * Base-selection grid for inheriting that sorts in the InheritBase order and keeps the base decide
 * behaviour.
 */
using UnityEngine;

public class GridInheritCardPage : BaseGridPage
{
		#region implemented abstract members of BaseGridPage

		protected override SortPopup.SORT_TYPE SortType {
				get { return SortPopup.SORT_TYPE.InheritBase; }
		}
    
    protected override void OnClickDecide ()
		{
        base.OnClickDecide();
		}

		#endregion
}
