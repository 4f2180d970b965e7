/*
 * Position rows are loaded into a static Models table by Reload and read through the static Where,
 * Find, First and Last calls. Creator turns a row into a Position by matching hashed header names
 * to its properties. It converts ids, levels and sort order to int, initial to bool, and the slime
 * rates to float. A Position resolves its Icon by IconId, and _ByIconId is a shared key for Models
 * relation lookups by icon.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Position : IModel {
    /// <summary>
    /// Starts with an id header and no rows, so Find returns null until Reload supplies data.
    /// </summary>
    private static Models<Position> _models = new Models<Position>(new object[,] { { "id" } }, Creator());
    public static IEnumerable<Position> Where(Func<Position, bool> func) { return Models.Where(func); }
    public static Position Find(int? id) { return Models.Find(id); }
    public static Position First() { return Models.FirstOrDefault(); }
    public static Position Last() { return Models.LastOrDefault(); }
    public static Models<Position> Models { get { return _models; } }
	public static void Reload(object[,] data) { _models = new Models<Position> (data, Creator ()); }
	/// <summary>
	/// A single stored delegate, so repeated _Many or _One calls with it hit the same cached id
	/// table. The int IconId is lifted to int?.
	/// </summary>
	public static Func<Position, int?> _ByIconId = a => a.IconId;

    public bool IsLeader
    {
        get
        {
            // Requires Name to be set; a row without a name would throw here. A name such as
            // sub_leader_1 does not match, since it starts with sub_.
            return Name.StartsWith("leader");
        }
    }

    public bool IsSubLeader
    {
        get
        {
            // Checked separately from IsLeader. The two prefixes can never both match one name.
            return Name.StartsWith("sub_leader");
        }
    }

    public int Id { get; protected set; }
    public string Name { get; protected set; }
    public string Label { get; protected set; }
    public string Text { get; protected set; }
    /// <summary>
    /// These default to 0 when the cell is null, since they are plain ints rather than nullable.
    /// </summary>
    public int LevelFrom { get; protected set; }
    public int LevelTo { get; protected set; }
    public int SortOrder { get; protected set; }
    /// <summary>
    /// Read with Convert.ToBoolean. A null cell leaves it false.
    /// </summary>
    public bool Initial { get; protected set; }
    public int IconId { get; protected set; }
    /// <summary>
    /// Rate multipliers are read as float. They stay 0 when their cell is null.
    /// </summary>
    public float SlimeExpRate { get; protected set; }
    public float SlimePennyRate { get; protected set; }
    public float SlimeGachapRate { get; protected set; }
    public float SlimeHomePointRate { get; protected set; }
    public float SlimeExpCoopRate { get; protected set; }
    public float SlimePennyCoopRate { get; protected set; }
    public float SlimeGachapCoopRate { get; protected set; }
    public float SlimeHomePointCoopRate { get; protected set; }

    /// <summary>
    /// Creator never sets this, so Icon falls back to the lookup unless the protected setter
    /// assigns it.
    /// </summary>
    private Icon _Icon;
    public Icon Icon
    {
        // Each read without a set _Icon looks the icon up again by IconId rather than storing it
        // in _Icon.
        get { return _Icon ?? Icon.Models.Find(IconId); }
        protected set { _Icon = value; }
    }

    #region the constructor
    public static Models<Position>.Creator Creator()
    {
            int ID_COLUMN = "id".GetHashCode();
            int NAME_COLUMN = "name".GetHashCode();
            int LABEL_COLUMN = "label".GetHashCode();
            int TEXT_COLUMN = "text".GetHashCode();
            int LEVEL_FROM_COLUMN = "level_from".GetHashCode();
            int LEVEL_TO_COLUMN = "level_to".GetHashCode();
            int SORT_ORDER_COLUMN = "sort_order".GetHashCode();
            int INITIAL_COLUMN = "initial".GetHashCode();
            int ICON_ID_COLUMN = "icon_id".GetHashCode();
            int SLIME_EXP_RATE_COLUMN = "slime_exp_rate".GetHashCode();
            int SLIME_PENNY_RATE_COLUMN = "slime_penny_rate".GetHashCode();
            int SLIME_GACHAP_RATE_COLUMN = "slime_gachap_rate".GetHashCode();
            int SLIME_HOME_POINT_RATE_COLUMN = "slime_home_point_rate".GetHashCode();
            int SLIME_EXP_COOP_RATE_COLUMN = "slime_exp_coop_rate".GetHashCode();
            int SLIME_PENNY_COOP_RATE_COLUMN = "slime_penny_coop_rate".GetHashCode();
            int SLIME_GACHAP_COOP_RATE_COLUMN = "slime_gachap_coop_rate".GetHashCode();
            int SLIME_HOME_POINT_COOP_RATE_COLUMN = "slime_home_point_coop_rate".GetHashCode();
            // The returned function walks the header hashes once per row. Unknown columns are
            // ignored, and a repeated column name lets its later non-null cell win.
            return (int[] columns, object[] record) =>
            {
                Position mdl = new Position();
                for (int i = 0; i < columns.Length; i++)
                {
                    int column = columns[i];
                    if (column == ID_COLUMN)
                    {
                        if (record[i] != null) { mdl.Id = Convert.ToInt32(record[i]); }
                    }
                    else if (column == NAME_COLUMN)
                    {
                        if (record[i] != null) { mdl.Name = Convert.ToString(record[i]); }
                    }
                    else if (column == LABEL_COLUMN)
                    {
                        if (record[i] != null) { mdl.Label = Convert.ToString(record[i]); }
                    }
                    else if (column == TEXT_COLUMN)
                    {
                        if (record[i] != null) { mdl.Text = Convert.ToString(record[i]); }
                    }
                    else if (column == LEVEL_FROM_COLUMN)
                    {
                        if (record[i] != null) { mdl.LevelFrom = Convert.ToInt32(record[i]); }
                    }
                    else if (column == LEVEL_TO_COLUMN)
                    {
                        if (record[i] != null) { mdl.LevelTo = Convert.ToInt32(record[i]); }
                    }
                    else if (column == SORT_ORDER_COLUMN)
                    {
                        if (record[i] != null) { mdl.SortOrder = Convert.ToInt32(record[i]); }
                    }
                    else if (column == INITIAL_COLUMN)
                    {
                        // For example, a cell of 1 sets Initial to true and a cell of 0 sets it to
                        // false.
                        if (record[i] != null) { mdl.Initial = Convert.ToBoolean(record[i]); }
                    }
                    else if (column == ICON_ID_COLUMN)
                    {
                        if (record[i] != null) { mdl.IconId = Convert.ToInt32(record[i]); }
                    }
                    else if (column == SLIME_EXP_RATE_COLUMN)
                    {
                        // Convert.ToSingle accepts numbers or numeric text. For example, a double
                        // 1.5 becomes 1.5f.
                        if (record[i] != null) { mdl.SlimeExpRate = Convert.ToSingle(record[i]); }
                    }
                    else if (column == SLIME_PENNY_RATE_COLUMN)
                    {
                        if (record[i] != null) { mdl.SlimePennyRate = Convert.ToSingle(record[i]); }
                    }
                    else if (column == SLIME_GACHAP_RATE_COLUMN)
                    {
                        if (record[i] != null) { mdl.SlimeGachapRate = Convert.ToSingle(record[i]); }
                    }
                    else if (column == SLIME_HOME_POINT_RATE_COLUMN)
                    {
                        if (record[i] != null) { mdl.SlimeHomePointRate = Convert.ToSingle(record[i]); }
                    }
                    else if (column == SLIME_EXP_COOP_RATE_COLUMN)
                    {
                        if (record[i] != null) { mdl.SlimeExpCoopRate = Convert.ToSingle(record[i]); }
                    }
                    else if (column == SLIME_PENNY_COOP_RATE_COLUMN)
                    {
                        if (record[i] != null) { mdl.SlimePennyCoopRate = Convert.ToSingle(record[i]); }
                    }
                    else if (column == SLIME_GACHAP_COOP_RATE_COLUMN)
                    {
                        if (record[i] != null) { mdl.SlimeGachapCoopRate = Convert.ToSingle(record[i]); }
                    }
                    else if (column == SLIME_HOME_POINT_COOP_RATE_COLUMN)
                    {
                        if (record[i] != null) { mdl.SlimeHomePointCoopRate = Convert.ToSingle(record[i]); }
                    }
                }
                return mdl;
            };
    }

    #endregion the constructor
    public override bool Equals(object obj)
    {
        if (base.Equals(obj)) { return true; }
        // Same rule as the other models: the same object, or the same exact type with an equal Id.
        bool result = false;
        if (obj != null && obj.GetType() == this.GetType())
        {
            result = ((Position)obj).Id == Id;
        }
        return result;
    }

    public override int GetHashCode()
    {
        // Type hash times Id, so an Id of 0 always gives 0 and Positions with equal Ids hash
        // alike.
        return this.GetType().GetHashCode() * Id.GetHashCode();
    }
    public override string ToString()
    {
        return string.Format("[Position: Id={0}, Name={1}, Label={2}, Text={3}, LevelFrom={4}, LevelTo={5}, SortOrder={6}, Initial={7}, IconId={8}, SlimeExpRate={9}, SlimePennyRate={10}, SlimeGachapRate={11}, SlimeHomePointRate={12}, SlimeExpCoopRate={13}, SlimePennyCoopRate={14}, SlimeGachapCoopRate={15}, SlimeHomePointCoopRate={16}]", Id, Name, Label, Text, LevelFrom, LevelTo, SortOrder, Initial, IconId, SlimeExpRate, SlimePennyRate, SlimeGachapRate, SlimeHomePointRate, SlimeExpCoopRate, SlimePennyCoopRate, SlimeGachapCoopRate, SlimeHomePointCoopRate);
    }
}
