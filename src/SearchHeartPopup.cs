/*
 * Lets the user pick a heart sort order from a picker and reports it to the caller. Init takes the
 * listener from the iSearchHeartPopup key. Search closes the popup and passes the chosen order to
 * the listener, while Cancel only closes it.
 */
using System;
using System.Collections;
using UnityEngine;

public class SearchHeartPopup : BasePopup
{
    public UILabel heartCategoryLabel;
    public UILabel heartOrderLabel;
    private SearchHeartPopup.HEART_ORDER selectedHeartOrder;
    private SearchHeartPopup.ISearchHeartPopup iSearchHeartPopup;

    public interface ISearchHeartPopup
    {
        void OnSearchHeart(SearchHeartPopup.HEART_ORDER selectedHeartOrder);
    }

    public enum HEART_ORDER
    {
        NONE,
        HIGH_SKILL_POINT,
        LOW_SKILL_POINT,
        HIGH_AP,
        LOW_AP,
        HIGH_USE_COUNT,
        LOW_USE_COUNT,
        HIGH_MAX_USE_COUNT,
        LOW_MAX_USE_COUNT
    }

    public override void Init(Hashtable param = null)
    {
        if (param != null)
        {
            this.iSearchHeartPopup = (SearchHeartPopup.ISearchHeartPopup)param["iSearchHeartPopup"];
        }
        base.Init(null);
    }

    private void Start()
    {
        this.UpdateHeartCategoryLabel();
        this.UpdateHeartOrderLabel();
    }

    private void Update()
    {
    }

    private void UpdateHeartCategoryLabel()
    {
    }

    private void UpdateHeartOrderLabel()
    {
        // Shows the raw enum name, for example HIGH_AP.
        this.heartOrderLabel.text = this.selectedHeartOrder.ToString();
    }

    public void OnHeartOrderClicked()
    {
        Picker picker = new Picker();
        Action<long> onDone = delegate(long idx)
        {
            Debug.Log("callback " + idx);
            // The enum's values run 0 to 8 in declaration order, matching the picker's GetNames
            // list, so the picked index maps straight to the order.
            this.selectedHeartOrder = (SearchHeartPopup.HEART_ORDER)Enum.GetValues(typeof(SearchHeartPopup.HEART_ORDER)).GetValue(idx);
            this.UpdateHeartOrderLabel();
        };
        picker.show(Enum.GetNames(typeof(SearchHeartPopup.HEART_ORDER)), onDone, null);
    }

    public void OnSearchClicked()
    {
        WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(base.gameObject);
        // With no listener, Search just closes the popup.
        if (this.iSearchHeartPopup != null) {
            this.iSearchHeartPopup.OnSearchHeart(selectedHeartOrder);
        }
    }

    public void OnCancelClicked()
    {
        WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(base.gameObject);
    }
}
