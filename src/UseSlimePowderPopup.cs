/*
 * Shows a popup that offers to use a slime powder, the Potion item type. Init fades in, then loads
 * the background and item icon. It then fills in the owned count, name and description, and picks
 * one of three states: free daily use, paid use, or a buy button when none are owned. The use
 * button calls the free or paid API and waits for the reply. On success it closes the popup and
 * then calls the onUse callback from Init. Cancel plays the fade-out tweener, EndFadeOut closes
 * the popup, and buy clears all popups and opens the shop page.
 */
using System;
using System.Collections;

using UnityEngine;


public class UseSlimePowderPopup : BasePopup
{
	// 表示・非表示用の定数
	private readonly int VISIBLE = 0;  // 表示用
	/// <summary>
	/// VISIBLE and INVISIBLE index the array from GetComponents&lt;UITweener&gt;, so the object
	/// needs at least two tweeners, with the fade-in first.
	/// </summary>
	private readonly int INVISIBLE = 1;	// 非表示用

	[SerializeField]
	private UITexture	bg;
	[SerializeField]
	private UISprite	useButton;
	[SerializeField]
	private GameObject	buyButton;
	[SerializeField]
	private GameObject	cancelButton;

	[SerializeField]
	private UILabel		descriptionLabel;	// 説明文

	[SerializeField]
	private GameObject	itemTexture;
	[SerializeField]
	private GameObject	itemNameLabel;
	[SerializeField]
	private GameObject	itemDescriptionLabel;
	[SerializeField]
	private GameObject	itemCountLabel;


	private HomeQuestPage	homeQuestPage;


	private bool	canChase;		// ボスを追跡可能か
	private UserBoss markedUserBoss;


	private GameObject	contents;
	private HomeQuestPage HomeQuestPage {
		get {
			return this.homeQuestPage ?? (
				this.homeQuestPage = GameObject.FindWithTag("Home").GetComponent<HomeQuestPage>());
		}
	}


	private UITweener[]	fadeTweeners;
	private UITweener[] FadeTweeners {
		get {
			if (this.fadeTweeners == null) {
				// Fetched once on first access and cached.
				this.fadeTweeners = this.GetComponents<UITweener>();
			}
			return this.fadeTweeners;
		}
	}


	private bool isGoDroprate;
	private Action onUse;


	public override void Init(Hashtable param)
	{
		// param must hold "onUse" as an Action. A missing key leaves onUse null, and calling it
		// after a successful use would then throw.
		this.onUse = (Action)param["onUse"];

		ImageDownloadManager.Instance.StartCoroutine(ImageDownloadManager.Instance.LoadTexture(BackGroundUtil.HomeHeaderBgKind, this.bg));

		// 表示
		this.FadeTweeners[this.VISIBLE].ResetToBeginning();
		this.FadeTweeners[this.VISIBLE].PlayForward();

		var	item = Item.FindItem(Item.Types.Potion);
		var	amount = User.Me.Amount(Item.Types.Potion);

		this.itemCountLabel.GetComponent<UILabel>().text = amount.ToString();
		this.itemNameLabel.GetComponent<UILabel>().text = item.Label;
		this.itemDescriptionLabel.GetComponent<UILabel>().text = item.FlavorText;
		StartCoroutine(ImageDownloadManager.Instance.LoadTexture(
						item, ICON_PING_TYPE.Small, itemTexture.GetComponent<UITexture>()));

		// The free daily use is checked first, so it wins even when powders are owned. Buy only
		// appears when there is no free use and the amount is 0.
		if (User.Me.UsableFreeSlimePowder) {
			this.descriptionLabel.text = "◆1日1回スライムパウダー消費なしで使用できます。";
			this.useButton.spriteName = "btn_use_free_slime_powder";
			this.useButton.gameObject.SetActive(true);
			this.buyButton.SetActive(false);
		}
		else
		if (amount > 0) {
			this.descriptionLabel.text = "◆スライムパウダーを1個使用します。";
			this.useButton.spriteName = "btn_use_slime_power";
			this.useButton.gameObject.SetActive(true);
			this.buyButton.SetActive(false);
		}
		else {
			this.descriptionLabel.text = "[ff9daf]◆スライムパウダーを所持していません。[-]";
			this.useButton.gameObject.SetActive(false);
			this.buyButton.SetActive(true);
		}
	}



	// 非表示　アニメーション開始
	public void FadeOut()
	{
		this.FadeTweeners[this.INVISIBLE].ResetToBeginning();
		this.FadeTweeners[this.INVISIBLE].PlayForward();
	}



	// 非表示 アニメーション終了
	public void EndFadeOut()
	{
		this.OnClickClose();
	}


	public void OnClickUseButton()
	{
		StartCoroutine(this.onClickUseButtonImpl());
	}
	private IEnumerator onClickUseButtonImpl()
	{
		// Re-reads the free-use flag at click time, so the API chosen follows the current state,
		// not the state at Init.
		if (User.Me.UsableFreeSlimePowder) {
			var result = HomeApi.UseFreePowder();
			yield return result.Wait;

			if (ApiCommon.HasError(result.Value)) {
				yield break;
			}
		}
		else {
			// Consumes one powder, sending the Potion type as its integer id.
			var result = HomeApi.UsePowder((int)Item.Types.Potion, 1);
			yield return result.Wait;

			if (ApiCommon.HasError(result.Value)) {
				yield break;
			}
		}

		// The popup closes before onUse runs, and neither happens when the API reports an error.
		OnClickClose();

		this.onUse();
	}


	public void OnClickBuyButton()
	{
		var	param = new Hashtable();

		param.Add("UrlString", WhConst.WEB_PAGE_URL_SHOP);

		// All popups are destroyed before the scene change, so none stay above the shop page.
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyAllPopup();

		WhSingletonMonoBehaviour<PageManager>.Instance.GoScene(
			"01_Home", "Prefab/Page/ShopPage", param, PageManager.REFRESH_TYPE.Force, false, true);
	}




	/// <summary>
	/// とじる
	/// </summary>
	public void OnClickCancel()
	{
		this.FadeOut();
	}

}
