
/// <summary>
/// Posts deck-heart edits to deck_hearts/ endpoints via the WhNetworkApiManager singleton, turning
/// integers into plain form fields through CreateParam and returning the manager's
/// Coroutine&lt;Data&gt;. Every call names the deck by no. AutoEdit and RemoveAll need nothing
/// else, Remove targets a heart_id, Add places a user_beast_id, and Replace swaps the slot given by
/// user_deck_heart_id for a user_beast_id. The callbacks are handed on with the same values, and
/// _token, _os and _sign come from CreateParam's factory.
/// </summary>
public class DeckHeartsApi 
{
    public static Coroutine<Data> AutoEdit(int no, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("deck_hearts/auto", ApiCommon.CreateParam("no", no),
                            cb = cb,
                            onError: onError);
    }

    public static Coroutine<Data> RemoveAll(int no, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("deck_hearts/remove_all", ApiCommon.CreateParam("no", no),
                            cb = cb,
                            onError: onError);
    }

    public static Coroutine<Data> Remove(int no, int heart_id, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("deck_hearts/remove", ApiCommon.CreateParam("no", no, "heart_id", heart_id),
                            cb = cb,
                            onError: onError);
    }

    public static Coroutine<Data> Add(int no, int user_beast_id, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {                                 
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("deck_hearts/add", ApiCommon.CreateParam("no", no, "user_beast_id", user_beast_id),
                            cb = cb,
                            onError: onError);
    }

    public static Coroutine<Data> Replace(int no, int user_deck_heart_id, int user_beast_id, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("deck_hearts/replace", ApiCommon.CreateParam("no", no, "user_deck_heart_id", user_deck_heart_id, "user_beast_id", user_beast_id),
                            cb = cb,
                            onError: onError);
    }
}
