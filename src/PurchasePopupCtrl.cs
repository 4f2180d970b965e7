/*
 * Purchase list popup. Init reads the purchase and cancel callbacks, then shows the jewels owned
 * and adds one PurchaseItemCtrl row per entry in PurchaseManager's list. Submitting a row hides
 * the popup, runs the purchase callback, marks that a choice was made and closes. OnClickClose
 * runs the cancel callback only when no purchase was chosen.
 */
using UnityEngine;
using System;
using System.Collections;

using System.Linq;

public class PurchasePopupCtrl : BasePopup {

    //インスペクターで指定
    //購入項目のプレファブ
    public PurchaseItemCtrl PurchaseItemPrefab;

    public UITable ListItemTable;

    public UILabel HasJewelLable;

    bool _isSelectedPurchase;

    Action<Purchase> _purchaseAction;

    Action _cancelAction;

    public override void Init(Hashtable param)
    {
        _purchaseAction = param.GetValueOrDefault("purchaseAction", (Action<Purchase>)null);
        _cancelAction = param.GetValueOrDefault("cancelPurchaseListAction", (Action)null);

        DispCtrl();
    }

    // 所持している通貨と購入項目の表示
    void DispCtrl()
    {
        //userItemsから所持している宝石を取得
        var item = User.Me.UserItems.FirstOrDefault(x => x.Item.IsJewel());
        // With no jewel entry in the user's items, 0 is shown.
        HasJewelLable.text = (item == null ? 0 : item.Amount).ToString();
        
        //購入可能な項目をＬｉｓｔで表示を行う。
        var counter = 0;

        foreach (var purchase in WhSingletonMonoBehaviour<PurchaseManager>.Instance.PurchaseItemList)
        {
            var listPanel = NGUITools.AddChild(ListItemTable.gameObject, PurchaseItemPrefab.gameObject);
            // Rows are numbered from 1, giving names such as 01_1_PurchaseItem.
            listPanel.name = string.Format("01_{0}_PurchaseItem", counter + 1);
            var ctrl = listPanel.GetComponent<PurchaseItemCtrl>();


            // Rows start stacked downward by the prefab height, so with height 100 the third row
            // sits at -200; Reposition then lays out the table.
            listPanel.transform.SetLocalY(-counter * ctrl.GetHeight());

            ctrl.Init(this, purchase);
            counter++;
        }
        ListItemTable.Reposition();
    }


    public void OnSubmitPuchase(Purchase purchase) 
    {
        WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("PurchasePopup", "call purchase id:" + purchase.Id);
        this.gameObject.SetActive(false);//この段階でポップアップを閉じないとうまくいかない。
        _purchaseAction(purchase);

        // Set before OnClickClose so the cancel callback is skipped.
        _isSelectedPurchase = true;

        OnClickClose();
    }

    public void OnShowLocalReceipt()
    {
        //保存済みの購入レシートを表示
        var rec = WhSingletonMonoBehaviour<PurchaseManager>.Instance.GetStoredPerchasedReceipt();
        WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(rec != null ? rec.ToInspect() : "レシートナシ", null);
    }

    public void OnAggreement()
    {
        Hashtable param = new Hashtable( );
        param.Add("UrlString", WhConst.WEB_PAGE_URL_AGREEMENTS_GEM);
        
        //遷移前にポップアップを閉じる。
        OnClickClose();

        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/AgreementsGemPage", param,
          PageManager.REFRESH_TYPE.ForcePage, false, true);
    }

    public override void OnClickClose()
    {
        //キャンセルが押されキャンセルが定義されていたら実行
        if (!_isSelectedPurchase && _cancelAction != null)
        {
            _cancelAction();
        }
        base.OnClickClose();
    }
}
