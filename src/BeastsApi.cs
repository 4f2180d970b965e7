/*
 * Wraps the beast endpoints. Each method packs its arguments into a CreateParam factory, posts it
 * to a fixed beasts/ path through the WhNetworkApiManager singleton, and returns that call's
 * Coroutine<Data>, passing on the optional success and error callbacks. The factory defers
 * building the form and token until it is invoked.
 */
using System.Collections.Generic;

public class BeastsApi 
{
    /// <summary>
    /// feed_user_beast_ids is posted as repeated feed_user_beast_ids[] fields; an empty list adds
    /// no field, and a null list leaves the key out.
    /// </summary>
    public static Coroutine<Data> Powerup(int powerup_user_beast_id, List<int> feed_user_beast_ids, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("beasts/powerup",
                            ApiCommon.CreateParam("powerup_user_beast_id", powerup_user_beast_id, "feed_user_beast_ids", feed_user_beast_ids),
                            cb = cb, onError: onError);
    }

    /// <summary>
    /// Each bool becomes "1" or "0", so feed_select_r2 = true sends feed_select_r2=1, and a false
    /// flag still sends 0 rather than being omitted; limit is sent as its decimal string.
    /// </summary>
    public static Coroutine<Data> FeedSelect(int user_beast_id, bool feed_select_level1, bool feed_select_evoled, bool feed_select_r2, bool feed_select_r3, int limit, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("beasts/feed_select",
                            ApiCommon.CreateParam("user_beast_id", user_beast_id, "feed_select_level1", feed_select_level1, "feed_select_evoled", feed_select_evoled,
                                                  "feed_select_r2", feed_select_r2, "feed_select_r3", feed_select_r3, "limit", limit),
                            cb = cb,
                            onError: onError);
    }

    /// <summary>
    /// PowerupByItem, EvolupByItem, SkillupByItem and Burst share one shape: user_beast_id, item_id
    /// and amount as plain integer fields, differing only in the endpoint path.
    /// </summary>
    public static Coroutine<Data> PowerupByItem(int user_beast_id, int item_id, int amount, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("beasts/powerup_by_item",
                            ApiCommon.CreateParam("user_beast_id", user_beast_id, "item_id", item_id, "amount", amount),
                            cb = cb,
                            onError: onError);
    }

    public static Coroutine<Data> EvolupByItem(int user_beast_id, int item_id, int amount, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("beasts/evolup_by_item",
                            ApiCommon.CreateParam("user_beast_id", user_beast_id, "item_id", item_id, "amount", amount),
                            cb = cb,
                            onError: onError);
    }
    public static Coroutine<Data> SkillupByItem(int user_beast_id, int item_id, int amount, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("beasts/skillup_by_item", 
                            ApiCommon.CreateParam("user_beast_id", user_beast_id, "item_id", item_id, "amount", amount),
                            cb = cb, 
                            onError: onError);
    }

    public static Coroutine<Data> Burst(int user_beast_id, int item_id, int amount, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("beasts/burst",
                            ApiCommon.CreateParam("user_beast_id", user_beast_id, "item_id", item_id, "amount", amount),
                            cb = cb,
                            onError: onError);
    }

    /// <summary>
    /// Sell posts each ID as a user_beast_ids[] field, but the signature covers only the greatest
    /// ID string, so [5, 40] signs "5".
    /// </summary>
    public static Coroutine<Data> Sell(List<int> user_beast_ids, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("beasts/sell", ApiCommon.CreateParam("user_beast_ids", user_beast_ids), cb: cb, onError: onError);
    }
}
