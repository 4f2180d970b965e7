/*
 * NeededLevel rows live in a static Models table that holds no rows until Reload builds one from a
 * data array with a header row. The static Where, Find, First and Last calls read the current
 * table. Creator supplies the function that turns each row into a model.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class NeededLevel : IModel
{
    private static Models<NeededLevel> _models = new Models<NeededLevel> (new object[,] {{"id"}}, Creator());
    public static IEnumerable<NeededLevel> Where(Func<NeededLevel, bool> func)  { return Models.Where (func); }
    public static NeededLevel Find(int? id) { return Models.Find (id); }
    public static NeededLevel First() { return Models.FirstOrDefault (); }
    public static NeededLevel Last() { return Models.LastOrDefault (); }
    public static Models<NeededLevel> Models { get { return _models; } }
	public static void Reload(object[,] data) { _models = new Models<NeededLevel> (data, Creator ()); }
	public int Id { get; protected set; }
    public string Label { get; protected set; }
    /// <summary>
    /// Nullable, so a row with an empty level_from cell can be told apart from a level of 0.
    /// </summary>
    public int? LevelFrom { get; protected set; }
    #region the constructor
    public  static Models<NeededLevel>.Creator Creator() {
        int ID_COLUMN = "id".GetHashCode();
        int LABEL_COLUMN = "label".GetHashCode();
        int LEVEL_FROM_COLUMN = "level_from".GetHashCode();
        // Each header hash is compared to the precomputed ones. Unmatched columns are skipped, and
        // null cells leave the property at its default.
        return (int[] columns, object[] record) =>
        {
            NeededLevel mdl = new NeededLevel();
            for (int i = 0; i < columns.Length; i++)
            {
                int column = columns[i];
                if (column == ID_COLUMN)
                {
                    if (record[i] != null) { mdl.Id = Convert.ToInt32(record[i]); }
                }
                else if (column == LABEL_COLUMN)
                {
                    if (record[i] != null) { mdl.Label = Convert.ToString(record[i]); }
                }
                else if (column == LEVEL_FROM_COLUMN)
                {
                    if (record[i] != null) { mdl.LevelFrom = Convert.ToInt32(record[i]); }
                }
            }
            return mdl;
        };
    }
	#endregion
    public override bool Equals (object obj)
    {
        if (base.Equals (obj)) { return true; }
        // Equality needs the exact same type and the same Id, so a subclass instance never equals
        // a distinct NeededLevel with that Id.
        return obj != null && obj.GetType () == this.GetType () && ((NeededLevel)obj).Id == Id;
    }

    public override int GetHashCode ()
    {
        return this.GetType ().GetHashCode () * Id.GetHashCode ();
    }
    public override string ToString () {
        return string.Format ("[NeededLevel: Id={0}, Label={1}, LevelFrom={2}]", Id, Label, LevelFrom);
    }
}
