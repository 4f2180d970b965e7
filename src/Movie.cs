/*
 * Movie rows sit in a static Models table filled by Reload and reached through the static Where,
 * Find, First and Last calls. Creator turns a row into a Movie by matching hashed header names,
 * leaving fields at their defaults for null cells and unknown columns. Each Movie reports whether
 * the current time from Times.Now falls in its publish and download windows, and which platform
 * code Os holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Movie : IModel, IPageLink
{
    public enum OS
    {
        AllOs = 0,
        Ios = 1,
        And = 2,
    }
    /// <summary>
    /// Starts with an id header and no rows, so lookups return nothing until Reload runs.
    /// </summary>
    private static Models<Movie> _models = new Models<Movie> (new object[,] {{"id"}}, Creator());
	/// <summary>
	/// Bounds are inclusive and either may be missing. With only PublishFrom set, any time at or
	/// after it counts; with neither set, the movie is always in publish.
	/// </summary>
	public bool InPublish()
	{
        if (!PublishFrom.HasValue && !PublishTo.HasValue) { return true; }
	    var now = Times.Now;
        // With both bounds set, now must lie between them. For example, From 10:00, To 12:00 and
        // now 12:00 returns true.
        if (PublishFrom.HasValue && PublishFrom.Value <= now && PublishTo.HasValue&& now <= PublishTo.Value) { return true; }
        if (PublishFrom.HasValue && PublishFrom.Value <= now && !PublishTo.HasValue) { return true; }
        if (PublishTo.HasValue && now <= PublishTo.Value && !PublishFrom.HasValue) { return true; }
        return false;
	}
    /// <summary>
    /// Applies the same inclusive, open-ended window rule as InPublish to the download bounds.
    /// </summary>
    public bool IsDownload()
    {
        if (!DownloadFrom.HasValue && !DownloadTo.HasValue) { return true; }
        var now = Times.Now;
        if (DownloadFrom.HasValue && DownloadFrom.Value <= now && DownloadTo.HasValue&& now <= DownloadTo.Value) { return true; }
        if (DownloadFrom.HasValue && DownloadFrom.Value <= now && !DownloadTo.HasValue) { return true; }
        if (DownloadTo.HasValue && now <= DownloadTo.Value && !DownloadFrom.HasValue) { return true; }
        return false;
    }
    /// <summary>
    /// True for the all-platform code and for code 2. False for code 1 and for any code outside the
    /// enum.
    /// </summary>
    public bool IsPlayOs() {
        return IsAllOs || IsAnd;
    }

	public bool IsAllOs { get { return Os == (int)OS.AllOs; } }
	public bool IsIos { get { return Os == (int)OS.Ios; } }
	public bool IsAnd { get { return Os == (int)OS.And; } }
	public string PageName { get; protected set; }
	public int Id { get; protected set; }
	public int VersionNumber { get; protected set; }
	public DateTime? PublishFrom { get; protected set; }
	public DateTime? PublishTo { get; protected set; }
    public DateTime? DownloadFrom { get; protected set; }
	public DateTime? DownloadTo { get; protected set; }
	/// <summary>
	/// Stays null when the cell is null, unlike the int fields, which default to 0.
	/// </summary>
	public int? UnityPageId { get; protected set; }
	public string LinkUrl { get; protected set; }
	/// <summary>
	/// Raw platform code as read from the os column. It is 0 when the cell is null or the column is
	/// absent.
	/// </summary>
	protected int Os { get; set; }

    /// <summary>
    /// Unknown codes fall back to AllOs, so an Os of 7 reads as AllOs here while IsAllOs stays
    /// false.
    /// </summary>
    public OS OsEnum
    {
        get
        {
            switch (Os) {
                case (int)OS.AllOs:
                    return OS.AllOs;
                case (int)OS.Ios:
                    return OS.Ios;
                case (int)OS.And:
                    return OS.And;
                default:
                    return OS.AllOs;
            }
        }
    }

    public static IEnumerable<Movie> Where(Func<Movie, bool> func)  { return Models.Where (func); }
    public static Movie Find(int? id) { return Models.Find (id); }
    public static Movie First() { return Models.FirstOrDefault (); }
    public static Movie Last() { return Models.LastOrDefault (); }
    public static Models<Movie> Models { get { return _models; } }
	public static void Reload(object[,] data) { _models = new Models<Movie> (data, Creator ()); }
    #region the constructor
    public  static Models<Movie>.Creator Creator() {
        int PAGE_NAME_COLUMN = "page_name".GetHashCode();
        int ID_COLUMN = "id".GetHashCode();
        int VERSION_NUMBER_COLUMN = "version_number".GetHashCode();
        int PUBLISH_FROM_COLUMN = "publish_from".GetHashCode();
        int PUBLISH_TO_COLUMN = "publish_to".GetHashCode();
        int DOWNLOAD_FROM_COLUMN = "download_from".GetHashCode();
        int DOWNLOAD_TO_COLUMN = "download_to".GetHashCode();
        int UNITY_PAGE_ID_COLUMN = "unity_page_id".GetHashCode();
        int LINK_URL_COLUMN = "link_url".GetHashCode();
        int OS_COLUMN = "os".GetHashCode();
        // Columns are matched by hashed name, so their order in the data does not matter. If a
        // name repeats, its last non-null cell wins.
        return (int[] columns, object[] record) =>
        {
            Movie mdl = new Movie();
            for (int i = 0; i < columns.Length; i++)
            {
                int column = columns[i];
                if (column == PAGE_NAME_COLUMN)
                {
                    if (record[i] != null) { mdl.PageName = Convert.ToString(record[i]); }
                }
                else if (column == ID_COLUMN)
                {
                    if (record[i] != null) { mdl.Id = Convert.ToInt32(record[i]); }
                }
                else if (column == VERSION_NUMBER_COLUMN)
                {
                    if (record[i] != null) { mdl.VersionNumber = Convert.ToInt32(record[i]); }
                }
                else if (column == PUBLISH_FROM_COLUMN)
                {
                    // Date cells go through Data.ToDateTime. A null cell leaves the bound unset,
                    // which the window checks treat as open.
                    if (record[i] != null) { mdl.PublishFrom = Data.ToDateTime(record[i]); }
                }
                else if (column == PUBLISH_TO_COLUMN)
                {
                    if (record[i] != null) { mdl.PublishTo = Data.ToDateTime(record[i]); }
                }
                else if (column == DOWNLOAD_FROM_COLUMN)
                {
                    if (record[i] != null) { mdl.DownloadFrom = Data.ToDateTime(record[i]); }
                }
                else if (column == DOWNLOAD_TO_COLUMN)
                {
                    if (record[i] != null) { mdl.DownloadTo = Data.ToDateTime(record[i]); }
                }
                else if (column == UNITY_PAGE_ID_COLUMN)
                {
                    if (record[i] != null) { mdl.UnityPageId = Convert.ToInt32(record[i]); }
                }
                else if (column == LINK_URL_COLUMN)
                {
                    if (record[i] != null) { mdl.LinkUrl = Convert.ToString(record[i]); }
                }
                else if (column == OS_COLUMN)
                {
                    if (record[i] != null) { mdl.Os = Convert.ToInt32(record[i]); }
                }
            }
            return mdl;
        };
    }
	#endregion
    public override bool Equals (object obj)
    {
        if (base.Equals (obj)) { return true; }
        // Two Movies are equal when they are the same object or share both exact type and Id.
        return obj != null && obj.GetType () == this.GetType () && ((Movie)obj).Id == Id;
    }

    public override int GetHashCode ()
    {
        return this.GetType ().GetHashCode () * Id.GetHashCode ();
    }
    public override string ToString () {
        return string.Format ("[Movie: PageName={0}, Id={1}, VersionNumber={2}, PublishFrom={3}, PublishTo={4}, DownloadFrom={5}, DownloadTo={6}, UnityPageId={7}, LinkUrl={8}, Os={9}]", PageName, Id, VersionNumber, PublishFrom, PublishTo, DownloadFrom, DownloadTo, UnityPageId, LinkUrl, Os);
    }
}
