/*
 * Wraps purchase receipt verification and the transaction listing as static calls into the
 * WhNetworkApiManager singleton.
 */
using UnityEngine;
using System.Collections;

public class PurchasesApi {
	/// <summary>
	/// transaction_id_or_signature is sent under the single key transaction_id, whichever of the
	/// two it holds.
	/// </summary>
	public static Coroutine<Data> Verify(string receipt, string transaction_id_or_signature,
	                                     WhCallBack.WhNetworkAPICallback cb = null,
	                                     WhCallBack.WhNetworkAPIErrorCallback error = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("purchases/verify", ApiCommon.CreateParam(
				"receipt", receipt, "transaction_id", transaction_id_or_signature)
			               ,cb, error);
	}

	public static Coroutine<Data> Transactions() {
		// A fresh header table with ignoreAlert set to true goes with null callbacks and 0, so
		// results reach the caller only through the returned coroutine.
		var hash = new Hashtable ()
		{
			{"ignoreAlert", true}
		};
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("purchases/transactions", ApiCommon.CreateParam()
			               , null, null, 0, hash);
	}
}
