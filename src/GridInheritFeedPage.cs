using UnityEngine;

/// <summary>
/// Grid inherit feed page.
/// </summary>
public class GridInheritFeedPage : BaseGridPage {
		/// <summary>
		/// The type of the sort.
		/// </summary>
		protected override SortPopup.SORT_TYPE SortType {
				// Only the sort preset differs from BaseGridPage.
				get { return SortPopup.SORT_TYPE.InheritFeed; }
		}
}
