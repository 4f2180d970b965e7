/*
 * Implements IPurchaseService with timed coroutines instead of a store, reporting every result to
 * the PurchaseManager given to Init, which has to be called before any other method. The outcome
 * follows PurchaseMockSetting.MockCase. Product lists arrive after one second. Purchases fail or
 * succeed after about two seconds with randomly generated receipt strings. Restores succeed at
 * once with the transaction they are given.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;



public class MockPurchaseService : MonoBehaviour , IPurchaseService {

	PurchaseManager _manager;
	
    
	public bool IsShowLoadingInPurchasing {
		get {
			return true;
		}
	}
    
	public bool IsRestoreAfterPurchase {
		get {
			return false;
		}
	}

	public void Init(PurchaseManager manager) {
		_manager = manager;
	}

	public void RequestPurchaseProducts() {
		// After a one-second wait the product list is built from Purchase.ByOS, each product's
		// currency turned into a string, and sent with an empty receipt list.
		MonoBehaviorExt.StartWaitingCoroutine (this, () => {
			StartCoroutine(_manager.ReceivedtPurchaseProductList(Purchase.ByOS().Select(x  =>PurchaseManager.PlatformProductInfo.CreateInstance(x.ProductId , x.Currency.ToString())).ToList(),new List<PurchaseManager.PurchaseReceiptObject>()));
		}, 1.0f);
	}

	public bool CanPurchasing() {
		return PurchaseMockSetting.MockCase != PurchaseMockSetting.PurchaseMockCase.CantPurchaseFeature;
    }

	public void StartPurchase(string productId) {
		// This case reports through FailedReceivedProducts at once, with no delay and no purchase
		// coroutine.
		if ( PurchaseMockSetting.MockCase == PurchaseMockSetting.PurchaseMockCase.FailedLoadProductionList) {
			_manager.FailedReceivedProducts("not found transaction. by mock");
			return;
		}
		// The wait runs as a coroutine on the manager rather than on this component.
		_manager.StartCoroutine(Waiter(productId));
	}


	public void RestorePurchase(PurchaseManager.PurchaseReceiptObject transaction) {
		_manager.SuccessRestored(transaction);
	}
	
	
	IEnumerator Waiter(string productId) {
		yield return new WaitForSeconds(2.0f);
		// A success takes about 2.2 seconds in total: the 2.0 second wait, receipt creation, then
		// 0.2 seconds more before SuccessPurchased.
		if(PurchaseMockSetting.MockCase == PurchaseMockSetting.PurchaseMockCase.Failed) {
			_manager.FailedPurchase("failed purchase on platforms, by mock.");
			yield return null;
			yield break;
		}
		
		var receipt = CreateDummyPurchase(productId , true);	
		
		yield return new WaitForSeconds(0.2f);
		_manager.SuccessPurchased(receipt);
		yield return null;
	}



	PurchaseManager.PurchaseReceiptObject CreateDummyPurchase(string productId , bool succesed)
	{
		
		var chars = new char[]{'1','2','3','4','5','6','7','8','9','0','a','b','c','d','e','f','g','h','i','j','k','l','n','m','o','p','q','r','s','t','u','v','w','x','z'};
		
		// The transaction id is 15 random characters from the table, and the receipt wraps it
		// together with 31 more. The third value is another 10.
		var transactionId = chars.RandomStream().Take(15).CharsToString();
		var receipt = "{" + string.Format("transaction_id:{0},receipt:{1}",transactionId,chars.RandomStream().Take(31).CharsToString()) + "}";
		return PurchaseManager.PurchaseReceiptObject.CreateInstance(receipt , transactionId , chars.RandomStream().Take(10).CharsToString() , productId,succesed);
	}
	
}
