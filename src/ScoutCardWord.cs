/*
 * Holds texts attached to a ScoutCard, each tagged with a kind code stored as a raw int. The rows
 * go into a static Models collection in the same way as the other models: Creator's delegate maps
 * hashed column names to properties for each record, and Reload replaces the collection. Kind is
 * protected, so callers read it through the IsEncounter, IsSuccess, IsFailure and IsContinuous
 * flags or through KindEnum. All of these read the same codes, 1 to 4.
 */
using System;
using UniLinq;
using System.Collections.Generic;
using UnityEngine;

public class ScoutCardWord : IModel
{
    /// <summary>
    /// The member values match the raw codes that Kind stores and that the Is flags compare
    /// against.
    /// </summary>
    public enum KIND : int
    {
        Encounter = 1,
        Success = 2,
        Failure = 3,
        Continuous = 4
    }
    
    /// <summary>
    /// Each flag compares the raw int directly, so at most one flag is true, and none is true for a
    /// code outside 1 to 4.
    /// </summary>
    public bool IsEncounter {
        get {
            return Kind == 1;
        }
    }
    
    public bool IsSuccess {
        get {
            return Kind == 2;
        }
    }
    
    public bool IsFailure {
        get {
            return Kind == 3;
        }
    }
    
    public bool IsContinuous {
        get {
            return Kind == 4;
        }
    }
    
    public int Id { get; protected set; }
    public int ScoutCardId { get; protected set; }
    /// <summary>
    /// Because it is protected, outside code reaches it only through the flags and KindEnum.
    /// Creator can still write it because its delegate runs inside the class.
    /// </summary>
    protected int Kind { get; set; }

    public KIND KindEnum {
        get {
            // A code outside 1 to 4 falls to default(KIND), which is 0 and matches no named
            // member. For example, Kind 7 gives (KIND)0, and all four Is flags are false.
            switch (Kind) {
                case 1: return KIND.Encounter;
                case 2: return KIND.Success;
                case 3: return KIND.Failure;
                case 4: return KIND.Continuous;
                default: return default(KIND);
            }
        }
    }
    public string Text { get; protected set; }

    private ScoutCard _ScoutCard;
    public ScoutCard ScoutCard {
        // When _ScoutCard is unset, every read repeats the lookup by ScoutCardId.
        get { return _ScoutCard ?? ScoutCard.Models.Find(ScoutCardId); }
        protected set { _ScoutCard = value; }
    }
    /// <summary>
    /// Key selector of the form _Many takes, for grouping words by their card.
    /// </summary>
    public static Func<ScoutCardWord, int?> _ByScoutCardId = a => a.ScoutCardId;




    public static IEnumerable<ScoutCardWord> Where(Func<ScoutCardWord, bool> func)
    {
        return Models.Where(func); 
    }
    
    public static ScoutCardWord Find(int? id)
    {
        return Models.Find(id);
    }
    
    public static ScoutCardWord First() 
    {
        return Models.FirstOrDefault();
    }
    
    public static ScoutCardWord Last()
    {
        return Models.LastOrDefault();
    }
    
    /// <summary>
    /// Starts from a table whose only cell is "id". Reload swaps the instance, and callers holding
    /// the old one keep the old rows.
    /// </summary>
    private static Models<ScoutCardWord> _models = new Models<ScoutCardWord>(new object[,]
    {
    {"id"}
    }, Creator());
    
    public static Models<ScoutCardWord> Models { get { return _models; } }
    
    public static void Reload(object[,] data)
    {
        _models = new Models<ScoutCardWord>(data, Creator());
    }
    
    public static Models<ScoutCardWord>.Creator Creator()
    {
        int id = "id".GetHashCode();
        int scout_card_id = "scout_card_id".GetHashCode();
        int kind = "kind".GetHashCode();
        int text = "text".GetHashCode();
        return (columns, record) => {
            var row = new ScoutCardWord();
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
                else if(column == scout_card_id)
                {
                    if(record[i] != null)
                    {
                        row.ScoutCardId = Convert.ToInt32(record[i]);
                    }
                }
                else if(column == kind)
                {
                    // Any int is stored here without a range check; only KindEnum and the Is flags
                    // interpret the value.
                    if(record[i] != null)
                    {
                        row.Kind = Convert.ToInt32(record[i]);
                    }
                }
                else if(column == text)
                {
                    if(record[i] != null)
                    {
                        row.Text = Convert.ToString(record[i]);
                    }
                }
                
            }
            return row;
        };
    }
    
    
    /// <summary>
    /// Two objects are equal if they are the same reference, or if they have the same runtime type
    /// and equal Id; the hash below combines the same two values.
    /// </summary>
    public override bool Equals (object obj)
    {
        if( base.Equals(obj)) return true;
        if( obj != null && obj.GetType() == base.GetType())
        {
         return ((ScoutCardWord)obj).Id == Id;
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
        // Prints the raw Kind number, not the KindEnum name.
        return string.Format ("[ScoutCardWord: Id={0}, ScoutCardId={1}, Kind={2}, Text={3}]", Id, ScoutCardId, Kind, Text);
    }
}
