using UnityEngine;

/// <summary>
/// Grid powerup beast base page.
/// </summary>
public class GridPowerupBeastBasePage : BaseGridPage
{
		/// <summary>
		/// The type of the sort.
		/// </summary>
		protected override SortPopup.SORT_TYPE SortType {
				// Only the sort preset differs from BaseGridPage.
				get { return SortPopup.SORT_TYPE.PowerupBeastBase; }
		}
}
