/*
 * Describes scout word entries by sex, kind and texture name, and keeps the process-wide table of
 * them. Reload builds a new Models table through the Creator delegate, which copies each record's
 * matching columns onto a new instance, and the static Where, Find, First and Last query whichever
 * table is current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ScoutWord : IModel
{
    /// <summary>
    /// IsMale and IsFemale test the raw Sex value, so a Sex outside SEX, such as 0, makes both
    /// false.
    /// </summary>
    public bool IsMale {
        get {
            return Sex == (int)SEX.Male;
        }
    }
    public bool IsFemale {
        get {
            return Sex == (int)SEX.Female;
        }
    }
    /// <summary>
    /// Kind works the same way: a stored Kind of 3 makes both IsNormal and IsBest false.
    /// </summary>
    public bool IsNormal {
        get {
            return Kind == (int)KIND.Normal;
        }
    }
    public bool IsBest {
        get {
            return Kind == (int)KIND.Best;
        }
    }

    public int Id { get; protected set; }

    protected int Sex { get; set; }
    /// <summary>
    /// Unknown Sex values map to default(SEX), which is 0 and matches neither Male nor Female;
    /// KindEnum below does the same for KIND.
    /// </summary>
    public SEX SexEnum {
        get {
            switch (Sex) {
            case (int)SEX.Male:
                return SEX.Male;
            case (int)SEX.Female:
                return SEX.Female;
            default:
                return default(SEX);
            }
        }
    }
    protected int Kind { get; set; }
    public KIND KindEnum {
        get {
            switch (Kind) {
            case (int)KIND.Normal:
                return KIND.Normal;
            case (int)KIND.Best:
                return KIND.Best;
            default:
                return default(KIND);
            }
        }
    }
    public string TextureName { get; protected set; }

    /**
     * [static] where
     */
    public static IEnumerable<ScoutWord> Where(Func<ScoutWord, bool> func)
    {
        return Models.Where(func);
    }

    /**
     * [static] find
     */
    public static ScoutWord Find(int? id)
    {
        return Models.Find(id);
    }

    /**
     * [static] first
     */
    public static ScoutWord First()
    {
        return Models.FirstOrDefault();
    }

    /**
     * [static] last
     */
    public static ScoutWord Last()
    {
        return Models.LastOrDefault();
    }

    /// <summary>
    /// The initial table holds only the header cell "id" until Reload is called.
    /// </summary>
    private static Models<ScoutWord> _models = new Models<ScoutWord>(new object[,] {
{"id"}}, Creator());

    public static Models<ScoutWord> Models {
        get {
            return _models;
        }
    }

    public static void Reload(object[,] data)
    {
        _models = new Models<ScoutWord>(data, Creator());
    }

    /// <summary>
    /// Cells are matched to fields by comparing column keys with the hash codes of these names;
    /// unmatched columns are ignored and null cells keep their defaults, so a missing texture_name
    /// leaves TextureName null and a missing sex leaves Sex at 0.
    /// </summary>
    public static Models<ScoutWord>.Creator Creator()
    {
        int id = "id".GetHashCode();
        int sex = "sex".GetHashCode();
        int kind = "kind".GetHashCode();
        int texture_name = "texture_name".GetHashCode();

        return new Models<ScoutWord>.Creator((int[] columns, object[] record) => {
            var instance = new ScoutWord();
            for (int i = 0; i < columns.Length; ++i) {
                if (columns[i] == id) {
                    if (record[i] != null) {
                        instance.Id = Convert.ToInt32(record[i]);
                    }
                    continue;
                }
                if (columns[i] == sex) {
                    if (record[i] != null) {
                        instance.Sex = Convert.ToInt32(record[i]);
                    }
                    continue;
                }
                if (columns[i] == kind) {
                    if (record[i] != null) {
                        instance.Kind = Convert.ToInt32(record[i]);
                    }
                    continue;
                }
                if (columns[i] == texture_name) {
                    if (record[i] != null) {
                        instance.TextureName = Convert.ToString(record[i]);
                    }
                    continue;
                }
            }
            return instance;
        });
    }

    /// <summary>
    /// Equality and the hash below use only the runtime type and Id, so two rows with equal Id
    /// compare equal even if their texture names differ.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (base.Equals(obj)) {
            return true;
        }
        return (obj != null) && (obj.GetType() == GetType()) && ((ScoutWord)obj).Id == Id;
    }

    public override int GetHashCode()
    {
        return GetType().GetHashCode() * Id.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("[ScoutWord: Id={0}, Sex={1}, Kind={2}, TextureName={3}]",
                Id, Sex, Kind, TextureName);
    }

    public enum SEX
    {
        Male = 1,
        Female = 2,
    }

    public enum KIND
    {
        Normal = 1,
        Best = 2,
    }

}
