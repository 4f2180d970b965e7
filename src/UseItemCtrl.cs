/*
 * Panel for choosing how many of one item to use: InitParams fills it from a user item, the picker
 * sets useNum, and OnClickUse passes useNum to the stored callback.
 */
using System;
using System.Linq;
using UnityEngine;

public class UseItemCtrl : MonoBehaviour
{
	private UserItem userItem;

	[SerializeField]
	private UILabel NameLabel;
	[SerializeField]
	private UILabel DescLabel;
	[SerializeField]
	private UILabel AmountLabel;
	[SerializeField]
	private UILabel UseAmountLabel;
	[SerializeField]
	private UITexture itemTexture;

	public UISprite SelectAmountButton;
	public UISprite Button;
	public UILabel CoutionLabel;
	public UISprite CoutionBG;

	private int useNum;
	private int maxUseNum;

	protected Action<int> OnDecide;

	void Awake()
	{
	}

	public void InitParams(UserItem userItem, Action<int> OnDecide, int maxUseNum = 20)
	{
		this.OnDecide = OnDecide;
		this.maxUseNum = maxUseNum;

		// Resets local x and y to 0 and keeps z.
		var pos = this.transform.localPosition;
		pos.x = 0;
		pos.y = 0;
		this.transform.localPosition = pos;
	
		// With no item, the labels are not filled and useNum keeps its current value.
		if (userItem == null)
		{
			return;
		}
			
		this.userItem = userItem;
		this.NameLabel.text = userItem.Item.Label;
		this.AmountLabel.text = userItem.Amount.ToString();
		useNum = 1;
		this.UseAmountLabel.text = useNum.ToString();
		this.DescLabel.text = userItem.Item.FlavorText;
		StartCoroutine(ImageDownloadManager.Instance.LoadTexture(userItem.Item, ICON_PING_TYPE.Small, this.itemTexture));
	}

	public void OnClickUseNum()
	{
		if (userItem == null)
		{
			return;
		}
		// Caps the choices at the smaller of the owned amount and maxUseNum, e.g. 50 owned with a
		// cap of 20 gives 20.
		int amount = userItem.Amount >= maxUseNum ? maxUseNum : userItem.Amount;
		// Keeps the amount itself, every value up to 15, even values up to 25, and multiples of 5
		// from 25 upward; for 20 this leaves up to 15, then 16, 18 and 20.
		string[] itemList = Extentions.Times(amount).Where(x => x == amount || (x <= 15 || 25 >= x && x % 2 == 0) || (x >= 25 && x % 5 == 0)).Select(x => x.ToString()).ToArray();

		new Picker().show(
			itemList,
			useNum - 1,
			(long idx) => {
				useNum = 1;

				var val = itemList[idx];
				// The selected string is parsed back into useNum and shown in the label.
				int.TryParse(val, out useNum);
				this.UseAmountLabel.text = useNum.ToString();
			},
			"個数選択"
		);

	}

	public void OnClickUse()
	{
		OnDecide(useNum);
	}
}
