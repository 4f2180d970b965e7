/*
 * One purchase row: Init stores the parent popup and the purchase and fills the jewel, price and
 * seal labels, and submitting hands the purchase back to the parent's OnSubmitPuchase.
 */
using UnityEngine;

public class PurchaseItemCtrl : MonoBehaviour {

    public UILabel JewelNumLabel;

    public UILabel priceLabel;

    public UILabel sealLabel;

    public UIWidget CtrlWidget;

    Purchase _purchase;

    private PurchasePopupCtrl _parent;

    public void Init(PurchasePopupCtrl parent, Purchase purchase)
    {
        _parent = parent;
        //プライスと宝石ラベルを詰めてある
        _purchase = purchase;
        DispCtrl();
    }

    void DispCtrl()
    {
        var jewelItem = Item.Jewel;
        //宝石...
        JewelNumLabel.text = string.Format("{0}{1}{2}", jewelItem.Label, _purchase.Jewel, jewelItem.Unit);
        //値段...
        priceLabel.text = string.Format(" ￥{0:####}", _purchase.Currency);
        //シール...
        sealLabel.text = string.Format("{0}", _purchase.Seal); 
    }

    public void OnPurchaseSubmit()
    {
        _parent.OnSubmitPuchase(_purchase);
    }

    public int GetHeight()
    {
        // The parent reads this before Init to stack rows.
        return CtrlWidget.height; 
    }

}
