/*
 * Fills one reward row with the item name and a line such as "3個獲得しました。" built from amount and
 * unit, then loads the item icon by coroutine.
 */
using UnityEngine;

public class BattleResultPresentItemCtrl : MonoBehaviour {

	[SerializeField]
	UILabel presentNameLabel;

	[SerializeField]
	UILabel presentAmountLabel;

	[SerializeField]
	UITexture iconTexture;

	public void Init (ItemAmount itemAmount)
	{
		presentNameLabel.text = itemAmount.Item.Label;

		presentAmountLabel.text = string.Format ("{0}{1}獲得しました。",itemAmount.Amount,itemAmount.Item.Unit);

		StartCoroutine (ImageDownloadManager.Instance.LoadTexture (itemAmount.Item,ICON_PING_TYPE.Small,iconTexture));
	}
}
