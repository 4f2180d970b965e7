/*
 * Sort popup item that, after the base click handling, reports its configured sort rule to the
 * popup.
 */
using UnityEngine;

public class SortRuleCtrl : BaseSortItemCtrl {
    [SerializeField] public SortPopup.SORT_RULE sortRule;

    protected override void OnClickItem() {
        base.OnClickItem ();
        sortPopup.OnClickSortRule (sortRule);
    }
}
