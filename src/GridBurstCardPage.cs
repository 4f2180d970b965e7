/// <summary>
/// Grid Burst card page.
/// </summary>
public class GridBurstCardPage : BaseGridPage {
		/// <summary>
		/// The type of the sort.
		/// </summary>
		protected override SortPopup.SORT_TYPE SortType {
				// Only chooses the sort preset; selection and decide behaviour come from
				// BaseGridPage.
				get { return SortPopup.SORT_TYPE.BurstBase; }
		}
}
