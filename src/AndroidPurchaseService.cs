/*
 * Connects the Google Play in-app billing plugin (GoogleIAB calls, GoogleIABManager static events)
 * to a PurchaseManager. Init stores the manager, attaches the handlers and then starts billing.
 * RequestPurchaseProducts, StartPurchase and RestorePurchase only issue plugin calls, and the
 * outcomes of the first two come back later through the attached handlers. A successful purchase
 * is reported to the manager as a receipt and consumed a frame later; the purchase is kept in a
 * field so that a failed consume can be retried. Dispose detaches the same nine handlers and
 * unbinds the service, so Init must come before the other calls and each Init should pair with one
 * Dispose.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Android 課金システムのサービスです。
/// </summary>
public class AndroidPurchaseService : MonoBehaviour, System.IDisposable, IPurchaseService {

	#region fields

	private GoogleIABManager _iAb;
	/// <summary>
	/// GooglePlay 課金課金システムのリスナー用オブジェクト.
	/// </summary>
	private GoogleIABEventListener _listener;

	/// <summary>
	/// Starts true, so CanPurchasing reports true before the plugin has said anything; only
	/// BillingSupported and BillingNoSupported change it.
	/// </summary>
	private bool _canPurchasing = true;

	/// <summary>
	/// 課金マネージャー.
	/// </summary>
	private PurchaseManager _manager;

	private bool _consuming;
	
	/// <summary>
	/// 購入中の商品ID.
	/// </summary>
	private string _purchasingProductId;

	/// <summary>
	/// 消化用の購入情報.
	/// </summary>
	private GooglePurchase _purchased;

	/// <summary>
	/// 消化API実行リトライカウンター. 
	/// </summary>
	private int _consumeRetryCount;

	#endregion

	#region properties

	/// <summary>
	/// プラットフォーム固有の購入処理を初期化する前にインジケータを表示するかどうか.
	/// </summary>
	public bool IsShowLoadingInPurchasing {
		get { return false; }
	}

	/// <summary>
	/// 購入処理を開始する前に復帰させるかどうか.
	/// </summary>
	public bool IsRestoreAfterPurchase {
		get { return false; }
	}

	#endregion

	#region methods

	/// <summary>
	/// Must run before any other member, because the others read _manager and rely on the handlers
	/// attached here.
	/// </summary>
	public void Init(PurchaseManager manager)
	{
		_manager = manager;
		// Handlers are attached before GoogleIAB.init so that the supported or not supported
		// result that init reports already has a listener.
		ApplyEvents();

		// ロギング設定
		if (Debug.isDebugBuild) GoogleIAB.enableLogging(true);

		// 課金整合確認は初回にまとめて実施
		GoogleIAB.setAutoVerifySignatures(true);

		// 課金システム初期化
		GoogleIAB.init(LocalSetting.GOOGLE_PUBLIC_KEY);
	}

	/// <summary>
	/// 購入対象となる商品情報を取得することを依頼する.
	/// </summary>
	public void RequestPurchaseProducts()
	{
		// The answer arrives only through SuccessedProductListQuery or FailedProductListQuery.
		GoogleIAB.queryInventory(_manager.ProductIds);
	}

    /// <summary>
    /// イベントを紐づける
    /// </summary>
    void ApplyEvents()
    {
		GoogleIABManager.billingSupportedEvent += BillingSupported;
		GoogleIABManager.billingNotSupportedEvent += BillingNoSupported;
		GoogleIABManager.queryInventorySucceededEvent += SuccessedProductListQuery;
		GoogleIABManager.queryInventoryFailedEvent += FailedProductListQuery;
		GoogleIABManager.purchaseSucceededEvent += SuccessedPurchase;
		GoogleIABManager.purchaseFailedEvent += FailedPuchase;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += Verificationed;
        GoogleIABManager.consumePurchaseSucceededEvent += SuccessedConsumePurchase;
        GoogleIABManager.consumePurchaseFailedEvent += FailedConsumePurchase;
    }
    
    //--- Billing Supported ------------------------------------------
    /// <summary>
    /// 課金システムが使用可能であることが認識された時に呼ばれる.
    /// </summary>
    void BillingSupported()
    {
		WhLogManager.Instance.Log("AndroidPurchase", "Billing enable.");
        _canPurchasing = true;
    }

    /// <summary>
    /// 課金システムが使用不可であることが認識されたとき呼ばれる.
    /// </summary>
    void BillingNoSupported(string error)
    {
		WhLogManager.Instance.Log("AndroidPurchase", "Billing unenable.");
        _canPurchasing = false;
    }
    
    //--- Product list Query------------------------------------------
    /// <summary>
    /// 商品情報と、保持していた消化されていない商品情報の取得が成功した時に呼ばれる.
    /// </summary>
    /// <param name="purchaseList">未消化の商品情報.</param>
    /// <param name="skus">登録されている商品情報.</param>
    void SuccessedProductListQuery(List<GooglePurchase> purchaseList, List<GoogleSkuInfo> skus)
    {
		WhLogManager.Instance.Log("AndroidPurchase", "##SucessedReceivingProductList## ");

        // 未消化の商品は消化し商品を所持させる
        if (purchaseList.Any()) {
			// Duplicates are removed before the consume request, so two pending purchases of the
			// same product id yield one id in the array.
			GoogleIAB.consumeProducts(purchaseList.Select(x => x.productId).Distinct().ToArray());
        }
        
        // Receipts are built from the full list straight away, without waiting for the consume
        // results, which come in later through the consume events.
        var receipts = purchaseList.Select(x => MakeAppReceiptObject(x)).ToList();
        var productInfo = skus.Select(x => MakeAppPlatformProfuctInfo(x)).ToList();
        // The manager's method is a coroutine, so it is run on this MonoBehaviour and stops if
        // this object is destroyed.
        StartCoroutine(_manager.ReceivedtPurchaseProductList(productInfo, receipts));
    }

    /// <summary>
    /// 商品情報と、保持していた消化されていない商品情報の取得が失敗した時に呼ばれる.
    /// </summary>
    /// <param name="error">エラーメッセージ.</param>
    void FailedProductListQuery(string error)
    {
		// The failure is only logged and the manager is not notified, so the product list stays as
		// it was until another query is made.
		WhLogManager.Instance.Log("AndroidPurchase", string.Format("Failed request to get product lists. error=[{0}]## ", error));
    }
    //----------------------------------------------------------------

    /// <summary>
    /// 商品の購入処理を開始する.
    /// </summary>
    /// <param name="productId">購入する商品のID.</param>
    public void StartPurchase(string productId)
    {
        // The result arrives through SuccessedPurchase or FailedPuchase.
        _purchasingProductId = productId;
        GoogleIAB.purchaseProduct(_purchasingProductId);
    }

	/// <summary>
	/// 商品の購入が成功した時に呼ばれる.
	/// </summary>
	/// <param name="purchase">購入成功した情報.</param>
  	private void SuccessedPurchase(GooglePurchase purchase)
	{
		// キャンセル時、キャンセルとして通知する
		if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Canceled) {
			// Canceled and Refunded both go to CanceledPurchase with texts such as
			// "status:Canceled". _purchased is not updated and nothing is consumed.
			_manager.CanceledPurchase("status:" + purchase.purchaseState.ToString());
			return;
		}

		// 払い戻し時、キャンセルとして通知する
		if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Refunded) {
			_manager.CanceledPurchase("status:" + purchase.purchaseState.ToString());
			return;
		}

		// 購入完了したので消化ビーフに積む
		_purchased = purchase;

        // The manager gets the receipt before consumption is even requested, so granting does not
        // depend on the consume succeeding.
        _manager.SuccessPurchased(MakeAppReceiptObject(purchase));

        StartCoroutine(AfterPurchase(purchase));
    }

    private System.Collections.IEnumerator AfterPurchase(GooglePurchase purchase)
    {
        //android3.2.0対応
        //内部処理不備により（たまにキューが空に？）レースコンディションが発生した。
        //消化で課金を行うインジケータを外していたが、それに伴ってrequestPendingを解除しているのが処理漏れっぽい。
        //以下だと発生せず返金も無くなった
        yield return new WaitForEndOfFrame();
        // The result of this consume comes back through SuccessedConsumePurchase or
        // FailedConsumePurchase.
        GoogleIAB.consumeProduct(purchase.productId);
    }

	/// <summary>
	/// 商品の購入がキャンセルされた時に呼ばれる.
	/// </summary>
	private void FailedPuchase(string error, int errCode)
	{
		var err = string.Format(
			"{0} errCode={1}",
			 error,
			 errCode);
		// For an error "User canceled" with code 1, the manager receives "User canceled
		// errCode=1".
		_manager.FailedPurchase(err);
	}

    /// <summary>
    /// 未消化の商品情報を取得した際の、署名の確認が成功した時に呼ばれるイベントハンドラ.
    /// </summary>
    /// <param name="purchaseData">購入成功した商品情報.</param>
    /// <param name="signature">署名.</param>
    void Verificationed(string purchaseData, string signature)
    {
		// Only logs the signature and pretty-prints the data. Nothing is passed on to the manager.
		WhLogManager.Instance.Log("AndroidPurchase", string.Format("Verify: Successed. siginature=[{0}]", signature));
        Prime31.Utils.prettyPrintJson(purchaseData);
    }

	/// <summary>
	/// 購入処理の消化に成功した時に呼ばれる.
	/// </summary>
	/// <param name="purchase">消化に成功した購入情報.</param>
	void SuccessedConsumePurchase(GooglePurchase purchase)
    {
		WhLogManager.Instance.Log("AndroidPurchase", string.Format("ConsumPurchase: Successed. orderId=[{0}]", purchase.orderId));
    }

	/// <summary>
	/// 購入処理の消化に失敗した時に呼ばれる.
	/// </summary>
	/// <param name="error">エラー内容.</param>
	void FailedConsumePurchase(string error)
    {
        // The counter is never reset, so it counts failures across the whole lifetime of this
        // instance. Failures 1 to 3 (counter 0, 1 and 2) retry. From the fourth failure on, the
        // error is logged. Each retry uses _purchased, the last purchase SuccessedPurchase stored,
        // whichever consume actually failed.
        if (_consumeRetryCount++ < 3) {
            // 消化ビーフに積んでおいた購入情報を渡してリトライ
            GoogleIAB.consumeProduct(_purchased.productId);
            return;
        }

		WhLogManager.Instance.LogError(
			"AndroidPurchase",
			string.Format("ConsumPurchase: Failed. productId=[{0}], orderId=[{1}], error=[{2}]",
			              _purchased.productId, _purchased.orderId, error));
    }

	/// <summary>
	/// 内部形式の情報に変換する.
	/// </summary>
	/// <returns>The apple app receipt object.</returns>
	/// <param name="transaction">Transaction.</param>
	PurchaseManager.PurchaseReceiptObject MakeAppReceiptObject(GooglePurchase transaction) {
		// consumed is true for Purchased and Refunded and false for Canceled and any other state.
		var consumed =
			new GooglePurchase.GooglePurchaseState[]{
			GooglePurchase.GooglePurchaseState.Purchased,
			GooglePurchase.GooglePurchaseState.Refunded,
		}.Contains(transaction.purchaseState);
		return PurchaseManager.PurchaseReceiptObject.CreateInstance(
			transaction.originalJson,
			transaction.signature,
			transaction.orderId,
			transaction.productId,
			consumed);
	}

	/// <summary>
	/// 商品情報を内部形式の情報に変換する.
	/// </summary>
	/// <param name="product">商品情報.</param>
	PurchaseManager.PlatformProductInfo MakeAppPlatformProfuctInfo(GoogleSkuInfo product) {
		// Only the product id and the price are carried over from the SKU.
		return PurchaseManager.PlatformProductInfo.CreateInstance(product.productId, product.price);
	}

	/// <summary>
	/// リストア処理をする.
	/// </summary>
	/// <param name="receipt">商品情報.</param>
	public void RestorePurchase(PurchaseManager.PurchaseReceiptObject receipt)
	{
    	// The restore is reported to the manager at once, without waiting for the consume result.
    	GoogleIAB.consumeProduct(receipt.ProductId);
    	_manager.SuccessRestored(receipt);
	}

	/// <summary>
	/// 購入処理が可能かどうか.
	/// </summary>
	public bool CanPurchasing() {
		return _canPurchasing;
	}

	#endregion

	#region implements Disposable

	/// <summary>
	/// Removes the same nine handlers that ApplyEvents added, so the static events no longer reach
	/// this instance.
	/// </summary>
	public void Dispose()
	{
		// イベントをアンバインド
		GoogleIABManager.billingSupportedEvent -= BillingSupported;
		GoogleIABManager.billingNotSupportedEvent -= BillingNoSupported;
		GoogleIABManager.queryInventorySucceededEvent -= SuccessedProductListQuery;
		GoogleIABManager.queryInventoryFailedEvent -= FailedProductListQuery;
		GoogleIABManager.purchaseSucceededEvent -= SuccessedPurchase;
		GoogleIABManager.purchaseFailedEvent -= FailedPuchase;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= Verificationed;
        GoogleIABManager.consumePurchaseSucceededEvent -= SuccessedConsumePurchase;
        GoogleIABManager.consumePurchaseFailedEvent -= FailedConsumePurchase;

		GoogleIAB.unbindService();
	}

	#endregion

}
