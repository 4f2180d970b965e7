using UnityEngine;

/// <summary>
/// Grid Powerup card page.
/// </summary>
public class GridPowerupCardBasePage : BaseGridPage
{
		/// <summary>
		/// The type of the sort.
		/// </summary>
		protected override SortPopup.SORT_TYPE SortType {
				// Only the sort preset differs from BaseGridPage.
				get { return SortPopup.SORT_TYPE.PowerupCardBase; }
		}
}
