/*
 * PositionSearchOrder rows come from a static Models table that Reload rebuilds from a data array
 * whose first row names the columns. The static Where, Find, First and Last calls read whatever
 * table is current. A Models reference taken before a reload keeps pointing at the earlier table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PositionSearchOrder : IModel
{
    /// <summary>
    /// Before any Reload, this table has an id column and no rows.
    /// </summary>
    private static Models<PositionSearchOrder> _models = new Models<PositionSearchOrder> (new object[,] {{"id"}}, Creator());
    public static IEnumerable<PositionSearchOrder> Where(Func<PositionSearchOrder, bool> func)  { return Models.Where (func); }
    public static PositionSearchOrder Find(int? id) { return Models.Find (id); }
    public static PositionSearchOrder First() { return Models.FirstOrDefault (); }
    public static PositionSearchOrder Last() { return Models.LastOrDefault (); }
    public static Models<PositionSearchOrder> Models { get { return _models; } }
	public static void Reload(object[,] data) { _models = new Models<PositionSearchOrder> (data, Creator ()); }
	public int Id { get; protected set; }
    public string Name { get; protected set; }
    public string Label { get; protected set; }
    #region the constructor
    public  static Models<PositionSearchOrder>.Creator Creator() {
        int ID_COLUMN = "id".GetHashCode();
        int NAME_COLUMN = "name".GetHashCode();
        int LABEL_COLUMN = "label".GetHashCode();
        // Fills Id, Name and Label from the columns whose hashed names match. A null cell or an
        // unlisted column changes nothing.
        return (int[] columns, object[] record) =>
        {
            PositionSearchOrder mdl = new PositionSearchOrder();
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
            }
            return mdl;
        };
    }
	#endregion
    public override bool Equals (object obj)
    {
        if (base.Equals (obj)) { return true; }
        // Equal only to the same object, or to another object of exactly this type with the same
        // Id.
        return obj != null && obj.GetType () == this.GetType () && ((PositionSearchOrder)obj).Id == Id;
    }

    public override int GetHashCode ()
    {
        // Equal objects get equal hashes because both factors depend only on the type and the Id.
        return this.GetType ().GetHashCode () * Id.GetHashCode ();
    }
    public override string ToString () {
        return string.Format ("[PositionSearchOrder: Id={0}, Name={1}, Label={2}]", Id, Name, Label);
    }
}
