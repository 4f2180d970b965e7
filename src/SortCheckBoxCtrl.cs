/*
 * A plain toggle tagged with a checkbox value; clicks just flip its selected state.
 */
using UnityEngine;

public class SortCheckBoxCtrl : BaseSortItemCtrl
{
	#region serialize
	[SerializeField] public SortPopup.CHECK_BOX checkBox;
	#endregion
}
