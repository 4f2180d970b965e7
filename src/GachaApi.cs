/*
 * Posts a caller-built dictionary to gachas/lots; CreateParam sends its entries as top-level
 * fields and drops the data key itself.
 */
using System.Collections.Generic;

public class GachaApi {
  public static Coroutine<Data> lots(Dictionary<string, string> data, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null) {
    return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
      .PostApiConnect("gachas/lots", ApiCommon.CreateParam("data", data), cb, onError);
  }
}
