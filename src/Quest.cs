/*
 * Turns rows of a column-keyed table into Quest objects and keeps them in a static Models
 * collection that Where, Find, First and Last read from. Creator hashes the known column names
 * once, and the delegate it returns fills one Quest per record. Reload replaces the whole
 * collection with one built from a new table. Area and UserAreaProgresses read related rows from
 * the other model tables unless a value was assigned. QuestStep only holds step values behind
 * protected setters.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class Quest : IModel
{
    public int Id { get; protected set; }
    public int Number { get; protected set; }
    public int Goal { get; protected set; }
    public int AreaId { get; protected set; }

    private Area _Area;
    public Area Area {
        // When no _Area was assigned, every read repeats the lookup by AreaId; the result is not
        // cached.
        get { return _Area ?? Area.Models.Find(AreaId); }
        protected set { _Area = value; }
    }
    /// <summary>
    /// Key selector that exposes AreaId as int?, the shape of selector that _Many takes, as
    /// UserAreaProgresses does with _ByQuestId.
    /// </summary>
    public static Func<Quest, int?> _ByAreaId = a => a.AreaId;

    private List<UserAreaProgress> _UserAreaProgresses;
    public List<UserAreaProgress> UserAreaProgresses {
        get { return _UserAreaProgresses ?? UserAreaProgress.Models._Many(UserAreaProgress._ByQuestId, Id); }
        protected set { _UserAreaProgresses = value; }
    }



    public static IEnumerable<Quest> Where(Func<Quest, bool> func)
    {
        return Models.Where(func); 
    }
    
    public static Quest Find(int? id)
    {
        return Models.Find(id);
    }
    
    public static Quest First() 
    {
        return Models.FirstOrDefault();
    }
    
    public static Quest Last()
    {
        return Models.LastOrDefault();
    }
    
    /// <summary>
    /// Starts from a table whose only cell is "id". Reload swaps in a new Models object, so code
    /// holding the old one keeps seeing the old rows.
    /// </summary>
    private static Models<Quest> _models = new Models<Quest>(new object[,]
    {
    {"id"}
    }, Creator());
    
    public static Models<Quest> Models { get { return _models; } }
    
    public static void Reload(object[,] data)
    {
        _models = new Models<Quest>(data, Creator());
    }
    
    public static Models<Quest>.Creator Creator()
    {
        // Names are hashed once for each Creator call, so the columns passed to the delegate must
        // hold hash codes made the same way. A column that matches no name is skipped, and a null
        // cell leaves its property at 0.
        int id = "id".GetHashCode();
        int number = "number".GetHashCode();
        int goal = "goal".GetHashCode();
        int area_id = "area_id".GetHashCode();
        return (columns, record) => {
            var row = new Quest();
            for(int i = 0; i < columns.Length; i++)
            {
                var column = columns[i];
                if(column == id)
                {
                    if(record[i] != null)
                    {
                        row.Id = Convert.ToInt32(record[i]);
                    }
                }
                else if(column == number)
                {
                    if(record[i] != null)
                    {
                        row.Number = Convert.ToInt32(record[i]);
                    }
                }
                else if(column == goal)
                {
                    if(record[i] != null)
                    {
                        row.Goal = Convert.ToInt32(record[i]);
                    }
                }
                else if(column == area_id)
                {
                    if(record[i] != null)
                    {
                        row.AreaId = Convert.ToInt32(record[i]);
                    }
                }
                
            }
            return row;
        };
    }
    
    
    /// <summary>
    /// Two objects are equal if they are the same reference, or if they have the same runtime type
    /// and equal Id. The hash multiplies the type hash by the Id hash, so every object with Id 0
    /// hashes to 0.
    /// </summary>
    public override bool Equals (object obj)
    {
        if( base.Equals(obj)) return true;
        if( obj != null && obj.GetType() == base.GetType())
        {
         return ((Quest)obj).Id == Id;
        }else{
         return false;
        }
    }
    public override int GetHashCode ()
    {
        return base.GetType().GetHashCode() * Id.GetHashCode();
    }
    
    public override string ToString ()
    {
        return string.Format ("[Quest: Id={0}, Number={1}, Goal={2}, AreaId={3}]", Id, Number, Goal, AreaId);
    }
}

public class QuestStep
{
    /// <summary>
    /// Ap, Stamina, Gachap and CardId are nullable, so they can be left unset; Progress and Penny
    /// default to 0.
    /// </summary>
    public int Progress { get; protected set; }
    public int Penny { get; protected set; }
    public int? Ap { get; protected set; }
    public int? Stamina { get; protected set; }
    public int? Gachap { get; protected set; }
    public int? CardId { get; protected set; }
}
