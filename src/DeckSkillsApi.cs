
/// <summary>
/// Posts deck-skill edits to deck_skills/ endpoints through the WhNetworkApiManager singleton and
/// returns the manager's Coroutine&lt;Data&gt;. Every method sends the deck number no and a line
/// value as plain integer fields. AutoEdit and RemoveAll act on that line as a whole, while Remove
/// and Add also send a skill_id. Arguments reach the form through CreateParam, whose factory adds
/// the _token, _os and _sign fields, and the callbacks pass through with the same values.
/// </summary>
public class DeckSkillsApi 
{
    public static Coroutine<Data> AutoEdit(int no, int line, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("deck_skills/auto", ApiCommon.CreateParam("no", no, "line", line),
                            cb = cb,
                            onError: onError);
    }

    public static Coroutine<Data> RemoveAll(int no, int line, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("deck_skills/remove_all", ApiCommon.CreateParam("no", no, "line", line),
                            cb = cb,
                            onError: onError);
    }

    public static Coroutine<Data> Remove(int no, int skill_id, int line, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("deck_skills/remove", ApiCommon.CreateParam("no", no, "skill_id", skill_id, "line", line),
                            cb: cb,
                            onError: onError);
    }

    public static Coroutine<Data> Add(int no, int skill_id, int line, WhCallBack.WhNetworkAPICallback cb = null, WhCallBack.WhNetworkAPIErrorCallback onError = null)
    {
        return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance
            .PostApiConnect("deck_skills/add", ApiCommon.CreateParam("no", no, "skill_id", skill_id, "line", line),
                            cb = cb, 
                            onError: onError);
    }
}
