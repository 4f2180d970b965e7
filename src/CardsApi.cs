/*
 * Wraps the card endpoints. Arguments go through CreateParam, the factory is posted to a cards/
 * path via the WhNetworkApiManager singleton, and the returned Coroutine<Data> comes from that
 * call, with both callbacks passed on. List parameters become repeated name[] fields and bools
 * become 1 or 0.
 */
using System.Collections.Generic;

public class CardsApi 
{
    /// <summary>
    /// Both IDs of [9, 10] are posted, but only the greatest feed ID string is signed: the list
    /// sorts to "10","9" and signs "9".
    /// </summary>
    public static Coroutine<Data> Powerup(int powerup_user_card_id, List<int> feed_user_card_ids, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("cards/powerup",
                            ApiCommon.CreateParam("powerup_user_card_id", powerup_user_card_id, "feed_user_card_ids", feed_user_card_ids),
                            cb: cb, onError: onError);
    }

    /// <summary>
    /// limit is sent as its decimal string, and each false flag still sends 0 rather than being
    /// omitted.
    /// </summary>
    public static Coroutine<Data> FeedSelect(int user_card_id, bool feed_select_level1, bool feed_select_evoled, bool feed_select_r2, bool feed_select_r3, int limit, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("cards/feed_select", 
                            ApiCommon.CreateParam("user_card_id", user_card_id, "feed_select_level1", feed_select_level1, "feed_select_evoled", feed_select_evoled,
                                                  "feed_select_r2", feed_select_r2, "feed_select_r3", feed_select_r3, "limit", limit),
                            cb: cb, 
                            onError: onError);
    }

    /// <summary>
    /// The item-based operations send user_card_id, item_id and amount as three plain integer
    /// fields.
    /// </summary>
    public static Coroutine<Data> PowerupByItem(int user_card_id, int item_id, int amount, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("cards/powerup_by_item", 
                            ApiCommon.CreateParam("user_card_id", user_card_id, "item_id", item_id, "amount", amount),
                            cb: cb,
                            onError: onError);
    }

    public static Coroutine<Data> SkillupByItem(int user_card_id, int item_id, int amount, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("cards/skillup_by_item", 
                            ApiCommon.CreateParam("user_card_id", user_card_id, "item_id", item_id, "amount", amount),
                            cb = cb, 
                            onError: onError);
    }

    /// <summary>
    /// Evol takes one feed card as a plain field, while EvolByFeeds takes a list sent as
    /// feed_user_card_ids[].
    /// </summary>
    public static Coroutine<Data> Evol(int evol_user_card_id, int feed_user_card_id, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("cards/evol", 
                            ApiCommon.CreateParam("evol_user_card_id", evol_user_card_id, "feed_user_card_id", feed_user_card_id),
                            cb = cb,
                            onError: onError);
    }

    /// <summary>
    /// Uses the same evol_user_card_id key as Evol but posts to evol_by_feeds; an empty list adds
    /// no feed field, yet the list is still hashed into _token.
    /// </summary>
    public static Coroutine<Data> EvolByFeeds(int evolUserCardId, List<int> feedUserCardIds, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("cards/evol_by_feeds", 
                            ApiCommon.CreateParam("evol_user_card_id", evolUserCardId, "feed_user_card_ids", feedUserCardIds),
                            cb: cb,
                            onError: onError);
    }

    public static Coroutine<Data> Burst(int user_card_id, int item_id, int amount, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("cards/burst",
                            ApiCommon.CreateParam("user_card_id", user_card_id, "item_id", item_id, "amount", amount),
                            cb = cb,
                            onError: onError);
    }

    /// <summary>
    /// Inherit sends the card and one of its skill rows as two plain integer fields.
    /// </summary>
    public static Coroutine<Data> Inherit(int user_card_id, int user_card_skill_id, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("cards/inherit",
                            ApiCommon.CreateParam("user_card_id", user_card_id, "user_card_skill_id", user_card_skill_id),
                            cb = cb,
                            onError: onError);
    }

    /// <summary>
    /// A null list is dropped from the form entirely, and an empty one also posts no ID fields.
    /// </summary>
    public static Coroutine<Data> Sell(List<int> user_card_ids, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.PostApiConnect("cards/sell", ApiCommon.CreateParam("user_card_ids", user_card_ids), cb: cb, onError : onError);
    }
}
