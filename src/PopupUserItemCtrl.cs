using UnityEngine;

/// <summary>
/// ポップアップ時に表示するアイテムコントローラ（継承の素材カードの表示名情報、所持金表示）
/// </summary>
public class PopupUserItemCtrl : MonoBehaviour
{
	[SerializeField] UILabel	myPennyLabel;
	[SerializeField] UILabel	usePennyLabel;
	[SerializeField] UILabel	itemNameLabel;
	[SerializeField] UILabel	amountLabel;
	[SerializeField] UITexture	itemTexture;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name='userUnit'>User unit.</param>
	/// <param name='userItem'>User item.</param>
	/// <param name='usePenny'>Use penny.</param>
	/// <param name='amount'>Amount.</param>
	public void Init(IUserUnit userUnit, UserItem userItem, int usePenny, int amount)
	{	// 合成用
		// Init is used by the inheritance popup. The amount shown is the player's current money,
		// not checked against the cost.
		myPennyLabel.text = User.Me.Amount(Item.Types.Penny).ToString();									// 所持ギルの取得
		// The cost is the unit price times the amount, e.g. 500 times 1 is 500.
		usePennyLabel.text = (usePenny*amount).ToString();													// 消費ギルの取得
		itemNameLabel.text = userItem.Item.Label;															// アイテム情報の取得
		// userUnit is not used.
		amountLabel.text = string.Format("{0}個消費します。", amount);										// 個数の取得
		StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(userItem.Item, ICON_PING_TYPE.Small, itemTexture));
	}
}
