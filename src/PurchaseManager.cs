/*
 * Runs in-app purchases through an IPurchaseService added at Start, and keeps each store receipt
 * on the device until the game server has verified it. Callers first run PreParePurchase or
 * ShowPurchasePopup. These request the store's product list, wait for ReceivedtPurchaseProductList
 * to compare receipts with the server's known transaction ids, and retry verification of any
 * receipt still pending. ShowPurchasePopup then opens the product list popup, with an agreement
 * popup first for users not marked adult. A chosen item goes through StartPurchase to a
 * confirmation dialog and then to the service. The public handlers receive results, and most
 * outcomes end in FinishPurchaseImpl, which shows a dialog and then runs the caller's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;

/// <summary>
/// PurchaseManager.cs
/// 課金マネージャー
/// </summary>
public class PurchaseManager : WhSingletonMonoBehaviour<PurchaseManager>
{
	#region Public constant/variable

	/// <summary>
	/// 保持してる購入済レシートデータのストア保持用キー
	/// </summary>
	public const string PLATFORM_PURCHASED_RECEIPT_STORED_KEY = "last_purchasing_recipt";

	/// <summary>
	/// 保持してるトランザクションIDのストア保持用キー
	/// </summary>
	public const string PLATFORM_PURCHASED_TRANSACTION_STORED_KEY = "last_purchasing_transaction";

	/// <summary>
	/// 保持してるオーダーIDのストア保持用キー
	/// </summary>
	public const string PLATFORM_PURCHASED_ORDERID_STORED_KEY = "last_purchasing_order_id";

	/// <summary>
	/// 保持してる商品IDのストア保持用キー
	/// </summary>
	public const string PLATFORM_PURCHASED_PRODUCT_ID_KEY = "last_purchasing_product_id";

	#endregion Public constant/variable

	#region Private variable

	/// <summary>
	/// 課金マネージャーのサービス
	/// </summary>
	private IPurchaseService _service;

	/// <summary>
	/// ProductIdリスト
	/// </summary>
	private string[] _productIds;

	/// <summary>
	/// クラウド側に保存する保持しているデータ
	/// </summary>
	private List<PlatformProductInfo> _platformProductions = new List<PlatformProductInfo>();

	/// <summary>
	/// 未検証レシートリスト
	/// </summary>
	private List<PurchaseReceiptObject> _yetPurchaseReceipt = new List<PurchaseReceiptObject>();

	/// <summary>
	/// 決済状態のポップアップを表示にしているか
	/// </summary>
	private bool _isShowPurchasePopup;

	/// <summary>
	/// 決済の途中であるか
	/// </summary>
	private bool _purchasingFlg;

	/// <summary>
	/// 商品情報をリクエストしているか
	/// </summary>
	private bool _isRequestingProductsList;

	/// <summary>
	/// 購入時の購入アイテム
	/// </summary>
	private Purchase _currentPurchase;

	/// <summary>
	/// 顧客側の購入完了
	/// </summary>
	private Action<Purchase> _purchaseSuccessCallback;

	/// <summary>
	/// 顧客側の購入失敗
	/// </summary>
	private Action<Purchase> _purchaseFailedCallback;

	/// <summary>
	/// 顧客側の購入キャンセル
	/// </summary>
	private Action _purchaseCanselCallback;

	#endregion Private variable

	#region Public functions

	/// <summary>
	/// Built once and cached. The first read where Purchase.Models is non-null stores the product
	/// ids of Purchase.ByOS() sorted by Currency ascending, so items priced 480 and 120 give the
	/// 120 item's id first. Before Models is set it returns null and tries again on the next read.
	/// </summary>
	public string[] ProductIds
	{
		get
		{
			if(this._productIds != null)
			{
				return this._productIds;
			}

			if(Purchase.Models != null)
			{
				this._productIds = Purchase.ByOS().OrderBy(x => x.Currency).Select(x => x.ProductId).ToArray();
			}

			return this._productIds;
		}
	}

	/// <summary>
	/// Unlike ProductIds this is rebuilt on every read, with the same ascending Currency order, so
	/// it follows later changes to the Purchase models.
	/// </summary>
	public List<Purchase> PurchaseItemList
	{
		get
		{
			return Purchase.ByOS().OrderBy(x => x.Currency).ToList();
		}
	}

	#endregion Public functions

	#region Lifecycle

	/// <summary>
	/// MonoBehaviorクラス
	/// </summary>
	private void Start()
	{
		// 端末の直課金機能が無効な場合、マネージャ初期化をスキップ
		if(!LocalSetting.GetForceDevicePurchase())
		{
			// With device purchasing off no service is created and _service stays null; the
			// coroutine entry points repeat this setting check before touching it.
			return;
		}

		// サービスの実装
		this._service = this.gameObject.AddComponent<AndroidPurchaseService>();
		this._service.Init(this);
	}

	#endregion Lifecycle

	#region Coroutine

	/// <summary>
	/// 決済の事前準備を行う
	/// </summary>
	public IEnumerator PreParePurchase()
	{
		// 端末の直課金機能が無効な場合、決済の事前準備をスキップ
		if(!LocalSetting.GetForceDevicePurchase())
		{
			yield break;
		}

		// そもそも、端末が購入処理を出来ない場合、事前準備をスキップ
		if(!this._service.CanPurchasing())
		{
			// CanPurchasing is only reached when the setting is on, which is the case in which
			// Start created _service.
			yield break;
		}

		// 商品情報をリクエストする処理を開始する
		yield return StartCoroutine(this.RequestPurchaseProductList());
		// 未検証レシートがあり、且つ保存してあるレシートがリトライ成功していない場合は、保存してあるレシートを再検証する
		if(this.HasYetPurchaseReceipt())
		{
			yield return StartCoroutine(this.FixStoredPurchase());
		}
	}

	/// <summary>
	/// 商品一覧をリクエストする処理を開始する
	/// </summary>
	private IEnumerator RequestPurchaseProductList()
	{
		// Set before the request so the wait loop below runs. ReceivedtPurchaseProductList clears
		// it once the store reply and the server transaction check are done, whether or not the
		// server call returned an error.
		this._isRequestingProductsList = true;
		this._service.RequestPurchaseProducts();

		// 10秒間、ProductIdリストを待ち受け
		var timeOutAt = DateTime.Now.AddSeconds(10);
		// ProductIdリスト受け取りのレスポンスを待ち受ける
		while(this._isRequestingProductsList)
		{
			// Polls once per frame. After 10 seconds without a reply it stops waiting and
			// continues, leaving _yetPurchaseReceipt as it was.
			if(timeOutAt <= DateTime.Now)
			{
				break;
			}

			yield return null;
		}

		// Reset here as well, so that after a timeout the flag is false again for the next
		// request.
		this._isRequestingProductsList = false;
	}

	/// <summary>
	/// 課金ポップアップを表示
	/// </summary>
	public IEnumerator ShowPurchasePopup(Action<Purchase> successCallback = null, Action<Purchase> failedCallback = null, Action cancelCallback = null)
	{
		// 端末の直課金機能が無効な場合、決済ポップアップ表示をスキップ
		if(!LocalSetting.GetForceDevicePurchase())
		{
			yield break;
		}

		// すでに決済が進行状態の場合、ポップアップの表示要求を破棄
		if(this._isShowPurchasePopup)
		{
			// The flag blocks a second popup flow while one is open; the callbacks built below set
			// it back to false.
			yield break;
		}

		this._isShowPurchasePopup = true;

		// The loading overlay covers the product request and any receipt retry, and it is hidden
		// on both of the paths that follow.
		WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Show(WhLoading.LoadingType.Loading, false);

		// 商品情報をリクエストする処理を開始する
		yield return StartCoroutine(this.RequestPurchaseProductList());

		// 未検証レシートがあり、且つ保存してあるレシートがリトライ成功していない場合は、保存してあるレシートを再検証して、
		// アラートで知らせて一連の決済フローを終了する
		if(this.HasYetPurchaseReceipt())
		{
			// A pending receipt takes over the whole flow. It is re-verified, the caller's success
			// or failure callback gets the retried product, and no product list is shown this
			// time.
			yield return StartCoroutine(PurchaseManager.Instance.FixStoredPurchase(
				(bool successed, Purchase purchase) =>
				{
					this._isShowPurchasePopup = false;

					if(successed)
					{
						successCallback?.Invoke(purchase);
					}
					else
					{
						failedCallback?.Invoke(purchase);
					}
				}
				));
			WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();

			yield break;
		}

		WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();

		// Each wrapper clears _isShowPurchasePopup before forwarding to the caller, so the next
		// ShowPurchasePopup call is accepted.
		Action cancelAction = () =>
		{
			this._isShowPurchasePopup = false;

			cancelCallback?.Invoke();
		};

		Action<Purchase> successAction = (Purchase p) =>
		{
			this._isShowPurchasePopup = false;

			successCallback?.Invoke(p);
		};

		Action<Purchase> failedAction = (Purchase p) =>
		{
			this._isShowPurchasePopup = false;

			failedCallback?.Invoke(p);
		};

		// 直課金アイテム一覧の表示
		Action showPurchaseList = () =>
		{
			Hashtable parameters = new Hashtable();
			// The popup receives its actions through a Hashtable keyed by name. Choosing an item
			// runs StartPurchase with the wrapped callbacks.
			parameters.Add("purchaseAction", new Action<Purchase>(purchase =>
			{
				this.StartPurchase(purchase, successAction, failedAction, cancelAction);
			}));
			parameters.Add("cancelPurchaseListAction", cancelAction);
			// The close callback also clears the flag, so closing the popup without choosing
			// anything ends the flow.
			WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Purchase/PurchasePopupCtrl", parameters, () =>
			{
				this._isShowPurchasePopup = false;
			});
		};
		Action openPopup = showPurchaseList;
		// Users not marked adult see the agreement popup first. Its showPurchaseListAction opens
		// the same list, so both paths reach StartPurchase the same way.
		if(!User.Me.UserSetting.Adult)
		{
			// 未成年の場合、注釈を表示して課金処理を継続するか確認
			openPopup = () =>
			{
				Hashtable parameters = new Hashtable();
				parameters.Add("showPurchaseListAction", showPurchaseList);
				parameters.Add("cancelPurchaseListAction", cancelAction);
				WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Purchase/PurchaseAgreementPopupCtrl", parameters, () =>
				{
					this._isShowPurchasePopup = false;
				});
			};
		}

		openPopup();
	}

	/// <summary>
	/// 課金ポップアップが表示されている場合、Trueを返却
	/// </summary>
	public bool IsShowPurchasePopup()
	{
		return this._isShowPurchasePopup;
	}

	#endregion Coroutine
	// --------------------------------------------------------------------------------

	#region Public functions

	/// <summary>
	/// 直コンストアから商品情報が返却されたときのハンドリング
	/// </summary>
	public IEnumerator ReceivedtPurchaseProductList(List<PlatformProductInfo> products, List<PurchaseReceiptObject> purchasedReceipts)
	{
		// Handles the store's product reply. Its final step releases the wait loop in
		// RequestPurchaseProductList.
		WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("Purchase", string.Format(
			"ReceivedtPurchaseProductList products.Count:{0} receipts.Count:{1}", products.Count, purchasedReceipts.Count
			));

		this._platformProductions = products;

		// Fetches the transaction ids the server already knows, to tell which successful store
		// receipts were never verified.
		var loadTransactionData = PurchasesApi.Transactions();
		yield return loadTransactionData.Wait;
		var res = loadTransactionData.Value;

		WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("Purchase", "PurchasesApi.Transactions done");

		if(!ApiCommon.HasError(res))
		{
			WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("Purchase", "PurchasesApi.Transactions no error");

			var serverTransactionIds = res["transaction_ids"].As<List<string>>();
			// Successful receipts are split by whether the server has their transaction id. For
			// example, receipts with ids a, b and c, where the server lists b, give a true group
			// [b] and a false group [a, c].
			var grouped = purchasedReceipts
				.Where(x => x.IsSuccessed)
				.GroupBy(x => serverTransactionIds.Contains(x.TransactionId))
				.ToDictionary(x => x.Key, x => x.ToList());

			// Only the unknown group is kept as pending. When every receipt is known the false key
			// is absent and an empty list is used. On a server error the previous list stays.
			this._yetPurchaseReceipt = grouped.GetValueOrDefault(false, new List<PurchaseReceiptObject>());

			WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("Purchase", "Yet PurchaseReceipt.Count:" + this._yetPurchaseReceipt.Count);
		}

		// Cleared last, after the server wait, so the waiting loop does not resume before
		// _yetPurchaseReceipt is updated.
		this._isRequestingProductsList = false;
	}

	/// <summary>
	/// 決済処理開始
	/// </summary>
	private void StartPurchase(Purchase product, Action<Purchase> successCallback, Action<Purchase> failedCallback, Action cancelCallback)
	{
		// デバッグビルドでなく、端末が購入処理を出来ない状態の場合、エラーメッセージを表示するだけ
		if(!(Debug.isDebugBuild) && !this._service.CanPurchasing())
		{
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog("購入処理が開始できません。\n端末の決済機能が有効か確認してください。");
			return;
		}

		// 購入処理が進行中の場合、アラートを出力して処理を終了
		if(this._purchasingFlg)
		{
			// Refuses while _purchasingFlg is set; FinishPurchaseImpl is where that flag is
			// cleared.
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog("他の決済処理が進行中です。");
			return;
		}

		// The callbacks and the product are kept in fields because the result arrives later
		// through the public handlers, which read them when finishing.
		this._purchaseSuccessCallback = successCallback;
		this._purchaseFailedCallback = failedCallback;
		this._purchaseCanselCallback = cancelCallback;
		this._currentPurchase = product;

		// 購入確認のメッセージをクライアント側表示する
		string message = string.Format("{0}{1}を[FFA290]{2}[-]{3}で購入します。\nよろしいですか？\n\n[FFA290]※必ず、通信状況の良い所でご購入下さい。[-]",
			product.Jewel, Item.TypesBy(Item.Types.Jewel).Label, String.Format("{0:####}", product.Currency), "円"
		);
		// {0:####} prints the price with no separators or decimals, so 1200 shows as 1200.
		// Confirming starts the store purchase; declining runs the cancel path.
		WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(message,
			() =>
			{
				// The loading overlay is shown only for services that ask for it, and
				// FinishPurchaseImpl checks the same property to hide it.
				if(this._service.IsShowLoadingInPurchasing)
				{
					WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Show(WhLoading.LoadingType.Loading, false);
				}
				this._service.StartPurchase(product.ProductId);
			},
			() =>
			{
				// Declining goes through the cancel handler with an empty reason, so the cancel
				// dialog and callback run as they would for a store cancel.
				this.CanceledPurchase(string.Empty);
			}
		);
	}

	/// <summary>
	/// 決済処理終了
	/// </summary>
	private void FinishPurchase(PurchaseResultMessage message, Action<Purchase> callback = null)
	{
		// The caller's callback is deferred. It becomes the dialog's close action, and on close it
		// is passed to StartWaitingCoroutine with 0.2f. It receives _currentPurchase as that field
		// stands at that moment.
		Action action = callback != null
			? new Action(() =>
			{
				this.StartWaitingCoroutine(() =>
				{
					callback(this._currentPurchase);
				}, 0.2f);
			})
			: null;

		this.FinishPurchaseImpl(message, action);
	}

	/// <summary>
	/// 決済処理終了
	/// </summary>
	private void FinishPurchase(PurchaseResultMessage message, Action callback = null)
	{
		// Same as the overload above, for callbacks that take no Purchase. CanceledPurchase
		// resolves to this overload because its field is a plain Action.
		Action action = callback != null
			? new Action(() =>
			{
				this.StartWaitingCoroutine(() =>
				{
					callback();
				}, 0.2f);
			})
			: null;

		this.FinishPurchaseImpl(message, action);
	}

	private void FinishPurchaseImpl(PurchaseResultMessage message, Action closeAction)
	{
		// Cleared before any dialog, so a new purchase can start as soon as this result is shown.
		this._purchasingFlg = false;

		if(this._service.IsShowLoadingInPurchasing)
		{
			WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
		}

		// HasError selects an alert dialog over a normal one; cancels are flagged as errors too.
		if(message.HasError)
		{
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(message.Message, closeAction);
		}
		else
		{
			WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(message.Message, closeAction);
		}
	}

	/// <summary>
	/// Only logs. Since _isRequestingProductsList is not cleared here, the wait in
	/// RequestPurchaseProductList ends by its 10-second timeout.
	/// </summary>
	public void FailedReceivedProducts(string error)
	{
		WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("Purchase", "Failed to load produtct lists. [" + error + "]");
	}

	/// <summary>
	/// 決済処理失敗
	/// </summary>
	public void FailedPurchase(string error)
	{
		WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("Purchase", "Failed to perchase product. [" + error + "]");

		// 「購入処理に失敗しました。\n購入処理はキャンセルされました。\n時間を置いてもう一度お試し下さい。」が表示をクライアント側表示する
		this.FinishPurchase(new PurchaseResultMessage(
			"購入処理に失敗しました。\n購入処理はキャンセルされました。\n時間を置いてもう一度お試し下さい。", true
		), this._purchaseFailedCallback);
	}

	/// <summary>
	/// 決済処理キャンセル
	/// </summary>
	public void CanceledPurchase(string error)
	{
		WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("Purchase", "Canceled perchase product. [" + error + "]");

		// 「購入処理をキャンセルしました。」が表示をクライアント側表示する
		this.FinishPurchase(new PurchaseResultMessage("購入処理をキャンセルしました。", true), this._purchaseCanselCallback);
	}

	/// <summary>
	/// 決済処理込みの購入完了
	/// </summary>
	public void SuccessPurchased(PurchaseReceiptObject receipt)
	{
		// UnityEditor上、または端末の課金機能が無効状態の場合
		if(Application.isEditor || !LocalSetting.GetForceDevicePurchase())
		{
			// モックの購入の場合
			if(PurchaseMockSetting.MockCase == PurchaseMockSetting.PurchaseMockCase.ServerFailed)
			{
				// ベリファイ失敗フローを起動する
				this.FailedVerityOnServer(receipt);
				// In the mock ServerFailed case only the verify-failure alert appears, and none of
				// the stored caller callbacks run.
				return;
			}

			WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("Purchase", "purchase mock mode end");

			// 「購入処理に成功しました。」が表示をクライアント側表示する
			this.FinishPurchase(new PurchaseResultMessage(
				"購入処理に成功しました。\n\n※Mock版ダミー決済", false
			), this._purchaseSuccessCallback);
			return;
		}

		// The price for analytics comes from the matching Purchase item; an unknown product id
		// skips tracking but not the save or verification.
		var purchase = this.PurchaseItemList.FirstOrDefault(x => x.ProductId == receipt.ProductId);
		if(purchase != null)
		{
			// Currency is cast to int and reported with the fixed code JPY.
			WhSingletonMonoBehaviour<AnalyticsManager>.Instance.TrackPurchase(receipt.ProductId, (int)purchase.Currency, "JPY");
		}

		// 端末ストアの決済処理が成功した時点で、レシートを端末に保持する
		this.StorePurechasedReceipt(receipt);

		// レシート検証
		WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("VerifyPurchase", string.Format("## Start at {0}. ##", DateTime.Now));
		// The receipt was saved just above, so a failed or interrupted verify leaves it on the
		// device for the retry in PreParePurchase or ShowPurchasePopup.
		this.VerifyServer(receipt,
			reciptData =>
			{
				// クライアント側には、「購入処理に成功しました。」表示する
				this.FinishPurchase(new PurchaseResultMessage(
					"購入処理に成功しました。", false
				), this._purchaseSuccessCallback);
			},
			reciptData =>
			{
				// 「購入処理に失敗しました。\n次回起動時にリトライ処理されます。\n\nお手数ですが、端末の再起動をお試し下さい。
				//	\nそれでも成功しない場合、大変お手数ですがお問い合わせからご連絡下さい。」を表示する
				this.FinishPurchase(new PurchaseResultMessage(
					"購入処理に失敗しました。\n次回起動時にリトライ処理されます。\n\nお手数ですが、端末の再起動をお試し下さい。\nそれでも成功しない場合、大変お手数ですがお問い合わせからご連絡下さい。", true
				), this._purchaseFailedCallback);
			});
	}

	/// <summary>
	/// レシートベリファイの処理
	/// </summary>
	private void VerifyServer(PurchaseReceiptObject receipt, Action<PurchaseReceiptObject> successCallback = null, Action<PurchaseReceiptObject> failedCallback = null)
	{
		// Sends the receipt and transaction id to the server. On success the service may restore
		// the purchase, and the device copy is cleared only when its transaction id matches, so a
		// different stored receipt survives. On failure an alert is shown before the failure
		// callback runs.
		PurchasesApi.Verify(receipt.Receipt, receipt.TransactionId,
			data =>
			{
				// レシートの消費のフローが続けてある場合
				if(this._service.IsRestoreAfterPurchase)
				{
					// restore処理をする
					this._service.RestorePurchase(receipt);
				}

				var storedReceipt = this.GetStoredPerchasedReceipt();
				if(storedReceipt != null && storedReceipt.TransactionId == receipt.TransactionId)
				{
					this.ClearStoredPurchacedReceipt();
				}

				successCallback?.Invoke(receipt);
				// Both handlers return null, as the delegates Verify takes return a value.
				return null;
			},
			(data, e) =>
			{
				this.FailedVerityOnServer(receipt);

				failedCallback?.Invoke(receipt);
				return null;
			});
	}

	/// <summary>
	/// トランザクションの終了処理
	/// </summary>
	/// <param name="restored"></param>
	private void FinishRestoreTransaction(PurchaseReceiptObject restored)
	{
		// 購入した後で消費済みで無いトランザクション残っている場合、restoreをしていく
		if(!this._yetPurchaseReceipt.Any(x => x.TransactionId == restored.TransactionId))
		{
			// Only receipts in the pending list from ReceivedtPurchaseProductList are restored; a
			// receipt found only in device storage is not.
			return;
		}

		this._service.RestorePurchase(restored);
	}

	/// <summary>
	/// Handles a completed restore. A receipt whose transaction id is not in the pending list is
	/// ignored.
	/// </summary>
	public void SuccessRestored(PurchaseReceiptObject restored)
	{
		if(this._yetPurchaseReceipt.Any(x => x.TransactionId == restored.TransactionId))
		{
			WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("Purchase", "Success Restored");
			this._yetPurchaseReceipt.Remove(restored);
		}
	}

	/// <summary>
	/// レシートベリファイ - 失敗
	/// </summary>
	/// <param name="receipt"></param>
	private void FailedVerityOnServer(PurchaseReceiptObject receipt)
	{
		// string.Format has no arguments here and only joins the two string pieces.
		string message = string.Format("購入処理に失敗しました。\n次回起動時にリトライ処理されます。\n\nお手数ですが、端末の再起動をお試し下さい。\nそれでも成功しない場合、大変お手数ですがお問い合わせからご" +
			"連絡下さい。"
		);
		WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(message);
	}

	/// <summary>
	/// レシート情報の保持キーが存在しているか
	/// </summary>
	private bool ExistsStorePurchasedData()
	{
		// All four keys must exist; a partly saved or partly deleted receipt counts as no stored
		// receipt.
		bool ret = ES2.Exists(PLATFORM_PURCHASED_RECEIPT_STORED_KEY)
			&& ES2.Exists(PLATFORM_PURCHASED_TRANSACTION_STORED_KEY)
			&& ES2.Exists(PLATFORM_PURCHASED_ORDERID_STORED_KEY)
			&& ES2.Exists(PLATFORM_PURCHASED_PRODUCT_ID_KEY);
		if(ret)
		{
			WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("Purchase", "Exists Store Purchased Data: true");
		}
		else
		{
			WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("Purchase", "Exists Store Purchased Data: false");
		}
		return ret;
	}

	/// <summary>
	/// 未検証のレシートが存在しているか
	/// </summary>
	private bool HasYetPurchaseReceipt()
	{
		// Checks the in-memory pending list first and falls back to device storage, so either
		// source triggers a retry.
		if(this._yetPurchaseReceipt.Count > 0)
		{
			WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("Purchase", "Has Yet Purchase Receipt: true");
			return true;
		}

		return this.ExistsStorePurchasedData();
	}

	/// <summary>
	/// 保持してるレシート情報を再検証する
	/// </summary>
	private IEnumerator FixStoredPurchase(Action<bool, Purchase> callback = null)
	{
		// Device storage is checked before the pending list, so a receipt saved at purchase time
		// is retried before any receipt the server lacked. With nothing found, the callback is not
		// called.
		var receipt = GetYetPurchaseReceipt();
		if(receipt == null)
		{
			yield return null;
			yield break;
		}

		// Null when no Purchase item has this product id; the callback then receives that null.
		var targetPurchase = Purchase.ByOS().FirstOrDefault(x => x.ProductId == receipt.ProductId);

		// この時のレシートはクラウド側にあるベリファイアPGを利用して、検証する
		bool procesing = true;
		bool successed = true;
		this.VerifyServer(receipt,
			receiteData =>
			{
				// Restores the receipt through the service when it is in the pending list.
				this.FinishRestoreTransaction(receiteData);

				// 処理に成功したら、「前回失敗した購入処理をリトライしました。\n購入処理に成功しました。」をクライアント側表示して終了
				WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog(
					"前回失敗した購入処理をリトライしました。\n購入処理に成功しました。", () =>
					{
						procesing = false;
					});
			},
			receiptData =>
			{
				successed = false;
				WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(
					"購入処理のリトライに失敗しました。\n時間を置いてもう一度お試し下さい。\nそれでも成功しない場合、大変お手数ですがお問い合わせからご連絡下さい。", () =>
					{
						procesing = false;
					});
			});

		// Waits one frame at a time until the dialog closes, with no timeout.
		while(procesing)
		{
			yield return null;
		}

		if(callback != null)
		{
			callback(successed, targetPurchase);
		}

		yield return null;
	}

	#endregion Private functions
	// --------------------------------------------------------------------------------

	#region Save functions

	/// <summary>
	/// 未検証のレシートを取得する
	/// </summary>
	private PurchaseReceiptObject GetYetPurchaseReceipt()
	{
		// 端末ストックの保存してある情報を参照
		var storedObject = this.GetStoredPerchasedReceipt();
		if(storedObject != null)
		{
			return storedObject;
		}

		if(this._yetPurchaseReceipt.Count > 0)
		{
			WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("Purchase", "Get Yet Purchase Receipt");
			// Only the first pending receipt is handed out; any others wait for later retries.
			return this._yetPurchaseReceipt.First();
		}

		return null;
	}

	/// <summary>
	/// ストックしてある購入時のレシートオブジェクトを取得
	/// </summary>
	public PurchaseReceiptObject GetStoredPerchasedReceipt()
	{
		// 端末ストックにデータを保持しているか
		if(!this.ExistsStorePurchasedData())
		{
			return null;
		}

		WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("Purchase", "Stored purchase receipt");
		// Rebuilt from the four stored strings; the success flag is not stored, so it is set here.
		return PurchaseReceiptObject.CreateInstance(
			ES2.Load<string>(PLATFORM_PURCHASED_RECEIPT_STORED_KEY),
			ES2.Load<string>(PLATFORM_PURCHASED_TRANSACTION_STORED_KEY),
			ES2.Load<string>(PLATFORM_PURCHASED_ORDERID_STORED_KEY),
			ES2.Load<string>(PLATFORM_PURCHASED_PRODUCT_ID_KEY),
			false // 取得専用関数なので決め打ちでfalse
		);
	}

	// 購入したレシートデータを保持するメソッド
	private void StorePurechasedReceipt(PurchaseReceiptObject purchased)
	{
		// Makes up to five attempts (i = 5 down to 1) at the four saves, leaving the loop on the
		// first attempt where all four succeed.
		for(int i = 5; i > 0; i--)
		{
			try
			{
				// 例え、一時的な処理であってもアプリの起動データに常時存在する
				// クリア処理は常にベリファイヤー処理の後、または終了処理の中でクリアする
				ES2.Save(purchased.Receipt, PLATFORM_PURCHASED_RECEIPT_STORED_KEY);
				ES2.Save(purchased.TransactionId, PLATFORM_PURCHASED_TRANSACTION_STORED_KEY);
				ES2.Save(purchased.OrderId, PLATFORM_PURCHASED_ORDERID_STORED_KEY);
				ES2.Save(purchased.ProductId, PLATFORM_PURCHASED_PRODUCT_ID_KEY);

				WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("Purchase", "Saved purchase receipt");
			}
			catch(Exception ex)
			{
				if(i > 0)
				{
					// iOS端末の動作上の問題でなんらかの理由によりレシートの保持処理がエラーになる場合があるため、5回以内リトライする
					continue;
				}

				throw new AvalonPurchaseException(purchased, ex);
			}

			// 保持処理が成功した場合はループから抜ける
			break;
		}
	}

	/// <summary>
	/// 保持してるレシート情報のクリア
	/// </summary>
	private void ClearStoredPurchacedReceipt()
	{
		// Deleting all four keys makes ExistsStorePurchasedData false, which ends the device-side
		// retry.
		ES2.Delete(PLATFORM_PURCHASED_RECEIPT_STORED_KEY);
		ES2.Delete(PLATFORM_PURCHASED_TRANSACTION_STORED_KEY);
		ES2.Delete(PLATFORM_PURCHASED_ORDERID_STORED_KEY);
		ES2.Delete(PLATFORM_PURCHASED_PRODUCT_ID_KEY);
	}

	#endregion Save functions
	// --------------------------------------------------------------------------------

	#region Menbers

	/// <summary>
	/// プラットフォームに購入成功した時点でのレシートに関する保持オブジェクト
	/// </summary>
	[Serializable]
	public class PurchaseReceiptObject
	{
		#region Constructor

		/// <summary>
		/// Setters are protected, so outside code sets the values only through this factory, used
		/// for both store results and receipts loaded from storage.
		/// </summary>
		public static PurchaseReceiptObject CreateInstance(string receipt, string transactionId, string orderId, string productId, bool successed)
		{
			var ret = new PurchaseReceiptObject();
			ret.Receipt = receipt;
			ret.TransactionId = transactionId;
			ret.OrderId = orderId;
			ret.ProductId = productId;
			ret.IsSuccessed = successed;
			return ret;
		}

		#endregion Constructor

		#region Public properties

		/// <summary>
		/// レシート
		/// </summary>
		public string Receipt { get; protected set; }

		/// <summary>
		/// トランザクションID
		/// </summary>
		public string TransactionId { get; protected set; }

		/// <summary>
		/// オーダーID
		/// </summary>
		public string OrderId { get; protected set; }

		/// <summary>
		/// プロダクトID
		/// </summary>
		public string ProductId { get; protected set; }

		/// <summary>
		/// 購入処理が成功しているか
		/// </summary>
		public bool IsSuccessed { get; protected set; }

		#endregion Public properties

		#region Public functions

		/// <summary>
		/// Transaction id and receipt are URL-escaped; order id and product id are inserted as they
		/// are.
		/// </summary>
		public string ToInspect()
		{
			return string.Format("transaction_id:{0},receipt:{1},order_id:{2},product_id:{3}",
				WWW.EscapeURL(this.TransactionId), WWW.EscapeURL(this.Receipt), this.OrderId, this.ProductId);
		}

		#endregion Public functions
	}

	/// <summary>
	/// Product id and price as reported by the store; the manager keeps the latest list in
	/// _platformProductions.
	/// </summary>
	public class PlatformProductInfo
	{
		#region Public operators

		public string ProductId { get; protected set; }
		public string Price { get; protected set; }

		#endregion Public operators

		#region Public functions

		public static PlatformProductInfo CreateInstance(string productId, string price)
		{
			var ret = new PlatformProductInfo();
			ret.ProductId = productId;
			ret.Price = price;
			return ret;
		}

		#endregion Public functions
	}

	/// <summary>
	/// Carries dialog text plus HasError, which FinishPurchaseImpl reads to choose the dialog type.
	/// </summary>
	private class PurchaseResultMessage
	{
		#region Public properties

		public string Message { get; protected set; }

		public bool HasError { get; protected set; }

		#endregion Public properties

		#region Constructor

		public PurchaseResultMessage(string message, bool hasError = false)
		{
			Message = message;
			HasError = hasError;
		}

		#endregion Constructor
	}

	/// <summary>
	/// 独自実装の決済例外クラス。
	/// 課金完了後のレシート保持処理で例外が発生した際にキックされる。
	/// </summary>
	public class AvalonPurchaseException : Exception
	{
		/// <summary>
		/// The message includes the transaction id and receipt, and the failed save's exception
		/// becomes the inner exception.
		/// </summary>
		public AvalonPurchaseException(PurchaseReceiptObject purchase, Exception ex) : base(
			string.Format("決済失敗後のレシート保持処理に失敗。TransactionID=[{0}] Receipt=[{1}]", purchase.TransactionId, purchase.Receipt),
			ex
		)
		{
			// なにもしない
		}
	}

	#endregion Menbers
}
