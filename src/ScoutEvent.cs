/*
 * Describes a scout event with a time window, display texts and popup image paths, loaded into a
 * static Models collection through the usual Creator and Reload pair. The static InTerm and
 * CurrentEvent test Times.Now, or a given time, against each event's window. Instance members
 * gather the event's stories from EventStory and its cards and rewards from the ScoutCard and
 * ScoutReward tables, then derive user reward views from ScoutRewards. One static flag, shared by
 * every event, records that GetUnityAsset has been called.
 */
using System;
using UniLinq;
using System.Collections.Generic;
using UnityEngine;

public class ScoutEvent : IModel
{
    /// <summary>
    /// There is one flag for the whole type, not one per event. Only GetUnityAsset and the public
    /// setter change it.
    /// </summary>
    private static bool _assetBundleDownloaded = false;
    public static bool AssetBundleDownloaded
    {
        get { return _assetBundleDownloaded; }
        set { _assetBundleDownloaded = value; }
    }

    public UnityAsset GetUnityAsset()
    {
        // The flag is set before the lookup, so it becomes true even if no asset is found.
        _assetBundleDownloaded = true;
        return UnityAsset.FindUnityAssetByAssetBundleType("event/event_scout");
    }

    public static bool InTerm()
    {
        // Delegates to the overload so that both use the same window test.
        var now = Times.Now;
        return InTerm(now);
    }

    /// <summary>
    /// The bounds are strict, so a t equal to TermFrom or TermTo counts as outside. For example, if
    /// TermFrom is noon, t at noon returns false, while one tick later returns true if that is
    /// still before TermTo. The method returns at the first event whose window contains t, and
    /// returns false when Models is empty.
    /// </summary>
    public static bool InTerm(DateTime t)
    {
        foreach (var e in Models)
        {
            if (t > e.TermFrom && t < e.TermTo)
            {
                return true;
            }
        }
        return false;
    }

    public static ScoutEvent CurrentEvent()
    {
        var now = Times.Now;
        // Uses the same strict bounds as InTerm. When windows overlap, the first match in Models
        // order wins.
        return ScoutEvent.Where(se => se.TermFrom < now && now < se.TermTo).FirstOrDefaultSafe();
    }

    public List<EventStory> HomeStories
    {
        get
        {
            // The enum name is lowercased before the comparison, so Scout_Home matches only a
            // StoryName of exactly "scout_home". Stories of other events are filtered out by
            // EventId.
            var list = EventStory.Where(s => s.EventId == this.Id && s.StoryName == EventStory.StoryNameEnum.Scout_Home.ToString().ToLower());
            return list.SortBy(s => s.Id).ToList();
        }
    }

    public List<EventStory> GateStories
    {
        get
        {
            // Same filter as HomeStories, but for the Scout_Gate name, which compares as
            // "scout_gate"; the list is ordered with SortBy on Id.
            var list = EventStory.Where(s => s.EventId == this.Id && s.StoryName == EventStory.StoryNameEnum.Scout_Gate.ToString().ToLower());
            return list.SortBy(s => s.Id).ToList();
        }
    }

    public List<ScoutReward> UserRewards()
    {
        // Filters ScoutRewards again on every call and returns a new list.
        return ScoutRewards.Where(x => x.IsUser).ToList();
    }

    public ScoutReward UserLoopReward()
    {
        // Returns the first reward flagged IsUserLoop, or null if there is none.
        return ScoutRewards.FirstOrDefault(x => x.IsUserLoop);
    }

    public ScoutReward LastReward()
    {
        var rewards = UserRewards();
        // Takes the first user reward after SortByDesc on Point; when there are no user rewards,
        // FirstOrDefault returns null.
        return rewards.SortByDesc(a => a.Point).FirstOrDefault();
    }

    public int Id { get; protected set; }
    public DateTime TermFrom { get; protected set; }
    public DateTime TermTo { get; protected set; }
    /// <summary>
    /// Not nullable, so a missing or null extra_open_at cell leaves default(DateTime).
    /// </summary>
    public DateTime ExtraOpenAt { get; protected set; }
    public string Label { get; protected set; }
    public int SlimeWeight { get; protected set; }
    public string SpItemText { get; protected set; }
    public string FailPopupImage1Path { get; protected set; }
    /// <summary>
    /// Nullable, so it stays null when the column is absent or its cell is null.
    /// </summary>
    public DateTime? FailPopupImage2OpenAt { get; protected set; }
    public string FailPopupImage2Path { get; protected set; }

    private List<ScoutCard> _ScoutCards;
    public List<ScoutCard> ScoutCards
    {
        // When nothing was assigned, each read runs _Many again over ScoutCard rows keyed by this
        // event's Id.
        get { return _ScoutCards ?? ScoutCard.Models._Many(ScoutCard._ByScoutEventId, Id); }
        protected set { _ScoutCards = value; }
    }

    private List<ScoutReward> _ScoutRewards;
    public List<ScoutReward> ScoutRewards
    {
        // Same approach as ScoutCards; UserRewards and UserLoopReward all start from this list.
        get { return _ScoutRewards ?? ScoutReward.Models._Many(ScoutReward._ByScoutEventId, Id); }
        protected set { _ScoutRewards = value; }
    }

    public static IEnumerable<ScoutEvent> Where(Func<ScoutEvent, bool> func)
    {
        return Models.Where(func);
    }

    public static ScoutEvent Find(int? id)
    {
        return Models.Find(id);
    }

    public static ScoutEvent First()
    {
        return Models.FirstOrDefault();
    }

    public static ScoutEvent Last()
    {
        return Models.LastOrDefault();
    }

    /// <summary>
    /// Starts from a table whose only cell is "id". Reload replaces the instance, and the static
    /// queries above then read the new rows.
    /// </summary>
    private static Models<ScoutEvent> _models = new Models<ScoutEvent>(new object[,]
    {
    {"id"}
    }, Creator());

    public static Models<ScoutEvent> Models { get { return _models; } }

    public static void Reload(object[,] data)
    {
        _models = new Models<ScoutEvent>(data, Creator());
    }

    public static Models<ScoutEvent>.Creator Creator()
    {
        int id = "id".GetHashCode();
        int term_from = "term_from".GetHashCode();
        int term_to = "term_to".GetHashCode();
        int extra_open_at = "extra_open_at".GetHashCode();
        int label = "label".GetHashCode();
        int slime_weight = "slime_weight".GetHashCode();
        int sp_item_text = "sp_item_text".GetHashCode();
        int fail_popup_image_1_path = "fail_popup_image_1_path".GetHashCode();
        int fail_popup_image_2_open_at = "fail_popup_image_2_open_at".GetHashCode();
        int fail_popup_image_2_path = "fail_popup_image_2_path".GetHashCode();
        // A column whose hash matches none of the names above is skipped, and later duplicate
        // columns overwrite earlier ones.
        return (columns, record) =>
        {
            var row = new ScoutEvent();
            for (int i = 0; i < columns.Length; i++)
            {
                var column = columns[i];
                if (column == id)
                {
                    if (record[i] != null)
                    {
                        row.Id = Convert.ToInt32(record[i]);
                    }
                }
                else if (column == term_from)
                {
                    if (record[i] != null)
                    {
                        // All four date columns go through Data.ToDateTime rather than Convert.
                        row.TermFrom = Data.ToDateTime(record[i]);
                    }
                }
                else if (column == term_to)
                {
                    if (record[i] != null)
                    {
                        row.TermTo = Data.ToDateTime(record[i]);
                    }
                }
                else if (column == extra_open_at)
                {
                    if (record[i] != null)
                    {
                        row.ExtraOpenAt = Data.ToDateTime(record[i]);
                    }
                }
                else if (column == label)
                {
                    if (record[i] != null)
                    {
                        row.Label = Convert.ToString(record[i]);
                    }
                }
                else if (column == slime_weight)
                {
                    if (record[i] != null)
                    {
                        row.SlimeWeight = Convert.ToInt32(record[i]);
                    }
                }
                else if (column == sp_item_text)
                {
                    if (record[i] != null)
                    {
                        row.SpItemText = Convert.ToString(record[i]);
                    }
                }
                else if (column == fail_popup_image_1_path)
                {
                    if (record[i] != null)
                    {
                        row.FailPopupImage1Path = Convert.ToString(record[i]);
                    }
                }
                else if (column == fail_popup_image_2_open_at)
                {
                    if (record[i] != null)
                    {
                        row.FailPopupImage2OpenAt = Data.ToDateTime(record[i]);
                    }
                }
                else if (column == fail_popup_image_2_path)
                {
                    if (record[i] != null)
                    {
                        row.FailPopupImage2Path = Convert.ToString(record[i]);
                    }
                }
            }
            return row;
        };
    }


    /// <summary>
    /// Two objects are equal if they are the same reference, or if they have the same runtime type
    /// and equal Id. GetHashCode combines the same type and Id, so the two agree.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (base.Equals(obj)) return true;
        if (obj != null && obj.GetType() == base.GetType())
        {
            return ((ScoutEvent)obj).Id == Id;
        }
        else
        {
            return false;
        }
    }

    public override int GetHashCode()
    {
        return base.GetType().GetHashCode() * Id.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("[ScoutEvent: Id={0}, TermFrom={1}, TermTo={2}, ExtraOpenAt={3}, Label={4}, SlimeWeight={5}, SpItemText={6}, FailPopupImage1Path={7}, FailPopupImage2OpenAt={8}, FailPopupImage2Path={9}]", Id, TermFrom, TermTo, ExtraOpenAt, Label, SlimeWeight, SpItemText, FailPopupImage1Path, FailPopupImage2OpenAt, FailPopupImage2Path);
    }
}
