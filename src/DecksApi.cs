
/// <summary>
/// Posts deck edits to decks/ endpoints via the WhNetworkApiManager singleton, packing arguments
/// with CreateParam and returning the manager's Coroutine&lt;Data&gt;. ReplaceCard and ReplaceBeast
/// name a deck slot and take a nullable target; the other direct posts send the deck number no,
/// sometimes with a user card or beast ID. The form builder skips a null target, so RemoveCard and
/// RemoveBeast, which pass null, post only the slot ID: RemoveCard(42) sends
/// from_user_deck_card_id=42 and no to_user_card_id field. Callbacks pass through with the same
/// values.
/// </summary>
public class DecksApi 
{
    public static Coroutine<Data> AutoEdit(int no, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("decks/auto", ApiCommon.CreateParam("no", no),
                            cb = cb,
                            onError: onError);
    }

    public static Coroutine<Data> Use(int no, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("decks/use", ApiCommon.CreateParam("no", no),
                            cb = cb, 
                            onError: onError);
    }

    public static Coroutine<Data> UpdateLeaderCard(int no, int user_card_id, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("decks/update_leader_card", ApiCommon.CreateParam("no", no, "user_card_id", user_card_id),
                            cb = cb, 
                            onError: onError);
    }

    public static Coroutine<Data> UpdateLeaderBeast(int no, int user_beast_id, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("decks/update_leader_beast", ApiCommon.CreateParam("no", no, "user_beast_id", user_beast_id),
                            cb = cb,
                            onError: onError);
    }

    public static Coroutine<Data> ReplaceCard(int from_user_deck_card_id, int? to_user_card_id, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("decks/replace_card", ApiCommon.CreateParam("from_user_deck_card_id", from_user_deck_card_id, "to_user_card_id", to_user_card_id),
                            cb = cb,
                            onError: onError);
    }

    public static Coroutine<Data> ReplaceBeast(int from_user_deck_beast_id, int? to_user_beast_id, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("decks/replace_beast", ApiCommon.CreateParam("from_user_deck_beast_id", from_user_deck_beast_id, "to_user_beast_id", to_user_beast_id),
                            cb = cb,
                            onError: onError);
    }

    public static Coroutine<Data> RemoveCard(int from_user_deck_card_id, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return ReplaceCard(from_user_deck_card_id, null, cb, onError);
    }

    public static Coroutine<Data> RemoveBeast(int from_user_deck_beast_id, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return ReplaceBeast(from_user_deck_beast_id, null, cb, onError);
    }

    public static Coroutine<Data> AddCard(int no, int user_card_id, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("decks/add_card", ApiCommon.CreateParam("no", no, "user_card_id", user_card_id),
                            cb: cb, 
                            onError: onError);
    }

    public static Coroutine<Data> AddBeast(int no, int user_beast_id, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("decks/add_beast", ApiCommon.CreateParam("no", no, "user_beast_id", user_beast_id),
                            cb: cb,
                            onError: onError);
    }
}
