using UnityEngine;

/// <summary>
/// Grid evol card page.
/// </summary>
public class GridEvolCardPage : BaseGridPage
{
		/// <summary>
		/// The type of the sort.
		/// </summary>
		protected override SortPopup.SORT_TYPE SortType {
				// Only the sort preset differs from BaseGridPage.
				get { return SortPopup.SORT_TYPE.EvolBase; }
		}
}
