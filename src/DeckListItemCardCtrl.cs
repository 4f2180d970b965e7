/*
 * Thin list-item wrapper whose Init passes the unit, the footer type (change and remove by
 * default) and both click callbacks to the base UpdateUnit.
 */
using System;

public class DeckListItemCardCtrl : BaseCardItemCtrl
{
    public void Init(IUserUnit userUnit, Action onClickChange, Action onClickRemove, CardItemLayoutCtrl.FOOTER_TYPE footerType = CardItemLayoutCtrl.FOOTER_TYPE.ChangRemove)
    {
        UpdateUnit(userUnit, footerType, onClickChange, onClickRemove);
    }
}
