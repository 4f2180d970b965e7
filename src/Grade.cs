/*
 * Keeps grade records (id, name, label) in one static in-memory collection built from a
 * two-dimensional object table, and offers static queries over it. Creator returns a delegate that
 * builds a Grade from one record by matching each column code against the hash codes of the field
 * names. Reload rebuilds the whole collection with that same delegate. Equality and hashing depend
 * only on the runtime type and Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Object = System.Object;
using IEnumerable = System.Collections.IEnumerable;

public class Grade : IModel {
    public Grade() {}
    static private Models<Grade> _models = new Models<Grade>(new Object[,] {{"id"}}, Creator());
    public int Id {
        get;
        protected set;
    }
    public string Name {
        get;
        protected set;
    }
    public string Label {
        get;
        protected set;
    }
    static new public IEnumerable<Grade> Where(Func<Grade, bool> func) {
        return Models.Where(func);
    }
    static new public Grade Find(int? id) {
        return Models.Find(id);
    }
    static new public Grade First() {
        return Models.FirstOrDefault();
    }
    static new public Grade Last() {
        return Models.LastOrDefault();
    }
    new static public Models<Grade> Models {
        get {
            return _models;
        }
    }
    /// <summary>
    /// The field is replaced, not updated, so a collection obtained earlier from Models keeps the
    /// old records.
    /// </summary>
    new static public void Reload(Object[,] data) {
        _models = new Models<Grade>(data, Creator());
    }
    new static public Models<Grade>.Creator Creator() {
        int columnId = "id".GetHashCode();
        int columnName = "name".GetHashCode();
        int columnLabel = "label".GetHashCode();
        return delegate(int[] columns, Object[] record) {
            Grade _Grade = new Grade();
            // A field is set only when its entry in columns equals that name's string hash code;
            // unknown columns are ignored.
            for (int i = 0; i < columns.Length; i ++) {
                int column = columns[i];
                if (column == columnId) {
                    // A null cell leaves the default value, so Id stays 0 and Name or Label stay
                    // null.
                    if (record[i] != null) {
                        _Grade.Id = Convert.ToInt32(record[i]);
                    }
                } else if (column == columnName) {
                    if (record[i] != null) {
                        _Grade.Name = Convert.ToString(record[i]);
                    }
                } else if (column == columnLabel) {
                    if (record[i] != null) {
                        _Grade.Label = Convert.ToString(record[i]);
                    }
                }
            }
            return _Grade;
        };
    }
    public override bool Equals(Object obj) {
        if (base.Equals(obj))
            return true;
        // Grades of the same exact type with the same Id are equal even when Name or Label differ.
        return (obj != null && obj.GetType() == GetType() && ((Grade)obj).Id == Id);
    }
    public override int GetHashCode() {
        // Equal grades share type and Id, so they always get the same hash.
        return GetType().GetHashCode() * Id.GetHashCode();
    }
    public override String ToString() {
        return String.Format("[Grade: Id={0}, Name={1}, Label={2}]", Id, Name, Label);
    }
}
