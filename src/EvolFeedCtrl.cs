using UnityEngine;

/// <summary>
/// 進化素材カードの表示コントローラ
/// </summary>
public class EvolFeedCtrl : BaseCardItemCtrl
{
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name='feedUserCard'>Feed user card.</param>
	/// <param name='baseUserCard'>Base user card.</param>
	/// <param name='OnDecide'>On decide.</param>
	public void Init(UserCard feedUserCard, UserCard baseUserCard, System.Action OnDecide)
	{
		// The three false flags and null callback are passed through unchanged; their meaning
		// lives in UpdateUnit.
		UpdateUnit(feedUserCard, CardItemLayoutCtrl.FOOTER_TYPE.Evol, OnDecide, null, false, false, false);
		int myPenny		= User.Me.Amount(Item.Types.Penny);		// 所持ギル
		int usePenny	= baseUserCard.EvolPenny;				// 消費ギル
		layoutCtrl.evolMyPennyLabel.text	= myPenny.ToString();
		layoutCtrl.evolUsePennyLabel.text	= usePenny.ToString();
		// The cost shown is the base card's per-feed price, so each feed row shows the same number
		// and the same colour.
		if(myPenny < usePenny)
		{	// 所持ギルが足りない場合
			layoutCtrl.evolUsePennyLabel.color = CustomLabelSetting.TextColor(CustomLabelSetting.COLOR_TYPE.PINK);
		}
		else
		{
			layoutCtrl.evolUsePennyLabel.color = Color.white;
		}
	}
}
