/*
 * Mood rows are held in a static Models table that starts empty, with only an id header, until
 * Reload swaps in a new table built from data. The static Where, Find, First and Last calls all
 * read that table. Creator supplies the function that turns a hashed header and a row into a Mood.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class Mood : IModel
{
    private static Models<Mood> _models = new Models<Mood> (new object[,] {{"id"}}, Creator());
    public static IEnumerable<Mood> Where(Func<Mood, bool> func)  { return Models.Where (func); }
    public static Mood Find(int? id) { return Models.Find (id); }
    public static Mood First() { return Models.FirstOrDefault (); }
    public static Mood Last() { return Models.LastOrDefault (); }
    public static Models<Mood> Models { get { return _models; } }
	public static void Reload(object[,] data) { _models = new Models<Mood> (data, Creator ()); }
	public int Id { get; protected set; }
    public string Label { get; protected set; }
    #region the constructor
    public  static Models<Mood>.Creator Creator() {
        // Column names are hashed once here. The returned function compares each header hash to
        // them and ignores any other column.
        int ID_COLUMN = "id".GetHashCode();
        int LABEL_COLUMN = "label".GetHashCode();
        return (int[] columns, object[] record) =>
        {
            Mood mdl = new Mood();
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
        return obj != null && obj.GetType () == this.GetType () && ((Mood)obj).Id == Id;
    }

    public override int GetHashCode ()
    {
        // Equal Moods share an Id, so they share this hash. An Id of 0 gives 0.
        return this.GetType ().GetHashCode () * Id.GetHashCode ();
    }
    public override string ToString () {
        return string.Format ("[Mood: Id={0}, Label={1}]", Id, Label);
    }
}
