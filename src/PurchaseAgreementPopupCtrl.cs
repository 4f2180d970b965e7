/*
 * An age gate shown before the purchase list. Init reads two callbacks from the parameter table
 * and shows the age panel. Confirming over 20 first records adult status through MyApi if it is
 * not yet set, then continues. Choosing under 20 swaps to the minors' panel, where parental
 * permission continues and no permission cancels; either way the callback runs and the popup is
 * destroyed.
 */
using UnityEngine;
using System.Collections;
using System;

public class PurchaseAgreementPopupCtrl  : BasePopup {

    public new UILabel Title;

    [Header("年齢確認")]
    public GameObject AgeConfirmPanel;

    [Header("未成年表示")]
    public GameObject DocumentForChildPanel;

    private Action _showPurchaseListAction;
    private Action _cancelPurchaseListAction;

    public override void Init(Hashtable param)
    {
        // A missing key yields null, and both callbacks are later invoked without a check, so
        // callers must supply both.
        _showPurchaseListAction = param.GetValueOrDefault("showPurchaseListAction", (Action)null);
        _cancelPurchaseListAction = param.GetValueOrDefault("cancelPurchaseListAction", (Action)null);

        AgeConfirmPanel.SetActive(true);
        DocumentForChildPanel.SetActive(false);


    }

    void ShowPurchaseList()
    {
        _showPurchaseListAction();
        WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(this.gameObject);    
    }

    void CancelShowPurchaseList()
    {
        _cancelPurchaseListAction();
        WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(this.gameObject);    
    }

    public void OnOver20()
    {
        if (!User.Me.UserSetting.Adult)
        {
            // The list opens only after the API reply arrives.
            MyApi.SetAdult( (d)=> { 
                ShowPurchaseList();
                return null;
            });    
            return;
        }
        ShowPurchaseList();
    }

    public void OnUnder20()
    {
        StartCoroutine(ChangePanel());
    }

    IEnumerator ChangePanel()
    {
        Title.text = "20歳未満の方へ";

        //表示が切り替わるのを見せないようにする。

        var scale = this.transform.localScale;
        // Scaling to zero hides the popup while the panels swap; after 0.3 seconds the saved scale
        // is restored.
        this.transform.localScale = Vector3.zero;

        yield return new WaitForSeconds(0.3f);

        AgeConfirmPanel.SetActive(false);
        DocumentForChildPanel.SetActive(true);

        this.transform.localScale = scale;
    }

    public void OnWithoutParentsPermit()
    {
        CancelShowPurchaseList();
    }

    public void OnParrentsPermit()
    {
        ShowPurchaseList();
    }

}
