using UnityEngine;

/// <summary>
/// Grid powerup beast feed page.
/// </summary>
public class GridPowerupBeastFeedPage : GridPowerupCardFeedPage {
		/// <summary>
		/// The selectable count.
		/// </summary>
		protected override int SelectableCount { get { return 8; } }

		/// <summary>
		/// The type of the sort.
		/// </summary>
		protected override SortPopup.SORT_TYPE SortType {
				// Beast sort preset used on top of the inherited card feed behaviour.
				get { return SortPopup.SORT_TYPE.PowerupBeastFeed; }
		}
}
