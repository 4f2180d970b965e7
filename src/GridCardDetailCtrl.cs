/*
 * Forwards a unit with no footer or callbacks, or an empty placeholder, to the base class's update
 * methods.
 */
using UnityEngine;


/// <summary>
/// ドレアトリス詳細画面用のカードアイテム ：　スキル説明表示
/// </summary>
public class GridCardDetailCtrl : BaseCardItemCtrl
{
	public void Init(IUserUnit userUnit)
	{
		UpdateUnit(userUnit, CardItemLayoutCtrl.FOOTER_TYPE.None, null, null, true, true, false);
	}

	public void InitEmpty(bool isBeast)
	{
		UpdateEmptyUnit(isBeast);
	}

}
