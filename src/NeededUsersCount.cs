/*
 * NeededUsersCount rows are kept in a static Models table, empty apart from an id header until
 * Reload replaces it, and read through the static Where, Find, First and Last calls. Creator
 * returns the function that maps hashed header names to the Id and Label properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class NeededUsersCount : IModel
{
    /// <summary>
    /// Created during static initialization. Find on this table returns null because it has no
    /// rows.
    /// </summary>
    private static Models<NeededUsersCount> _models = new Models<NeededUsersCount> (new object[,] {{"id"}}, Creator());
    public static IEnumerable<NeededUsersCount> Where(Func<NeededUsersCount, bool> func)  { return Models.Where (func); }
    public static NeededUsersCount Find(int? id) { return Models.Find (id); }
    public static NeededUsersCount First() { return Models.FirstOrDefault (); }
    public static NeededUsersCount Last() { return Models.LastOrDefault (); }
    public static Models<NeededUsersCount> Models { get { return _models; } }
	public static void Reload(object[,] data) { _models = new Models<NeededUsersCount> (data, Creator ()); }
	public int Id { get; protected set; }
    public string Label { get; protected set; }
    #region the constructor
    public  static Models<NeededUsersCount>.Creator Creator() {
        int ID_COLUMN = "id".GetHashCode();
        int LABEL_COLUMN = "label".GetHashCode();
        // Header order in the data does not matter, since each column is matched by its name's
        // hash. An id cell of null leaves Id at 0.
        return (int[] columns, object[] record) =>
        {
            NeededUsersCount mdl = new NeededUsersCount();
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
            }
            return mdl;
        };
    }
	#endregion
    public override bool Equals (object obj)
    {
        if (base.Equals (obj)) { return true; }
        return obj != null && obj.GetType () == this.GetType () && ((NeededUsersCount)obj).Id == Id;
    }

    public override int GetHashCode ()
    {
        // Because an int hashes to itself, Id 0 yields 0 and equal Ids yield equal hashes.
        return this.GetType ().GetHashCode () * Id.GetHashCode ();
    }
    public override string ToString () {
        return string.Format ("[NeededUsersCount: Id={0}, Label={1}]", Id, Label);
    }
}
