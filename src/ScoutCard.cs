/*
 * Loads ScoutCard rows into a static Models collection that Where, Find, First and Last query.
 * Each row ties a Card to a ScoutEvent and carries a label and a three-part local position.
 * Creator hashes the known column names once, and its delegate fills one ScoutCard per record: ids
 * are converted to int, the label to string and positions to float. ScoutEvent and Card are looked
 * up by their ids unless set directly. TextureCard builds on Card and picks a card by its rarity.
 */
using System;
using UniLinq;
using System.Collections.Generic;
using UnityEngine;

public class ScoutCard : IModel
{
    public int Id { get; protected set; }
    public int ScoutEventId { get; protected set; }
    public int CardId { get; protected set; }
    public string Label { get; protected set; }
    public float LocalPositionX { get; protected set; }
    public float LocalPositionY { get; protected set; }
    public float LocalPositionZ { get; protected set; }

    /// <summary>
    /// A rarity below 3 returns Card itself; for example, rarity 2 gives the same card. Rarity 3 or
    /// more returns the last entry of NextCards(), so Card must resolve and NextCards must hold at
    /// least one element for Last to succeed.
    /// </summary>
    public Card TextureCard {
        get {
            var card = this.Card;
            if(card.Rarity < 3 ) return card;
                
            return card.NextCards().Last();
        }
    }
    


    private ScoutEvent _ScoutEvent;
    public ScoutEvent ScoutEvent {
        // When nothing was assigned, every read looks the event up again by ScoutEventId.
        get { return _ScoutEvent ?? ScoutEvent.Models.Find(ScoutEventId); }
        protected set { _ScoutEvent = value; }
    }
    /// <summary>
    /// Key selectors of the form _Many takes; ScoutEvent.ScoutCards groups by this one.
    /// </summary>
    public static Func<ScoutCard, int?> _ByScoutEventId = a => a.ScoutEventId;

    private Card _Card;
    public Card Card {
        // Same fallback as ScoutEvent: a fresh lookup by CardId on each read when _Card is unset.
        get { return _Card ?? Card.Models.Find(CardId); }
        protected set { _Card = value; }
    }
    public static Func<ScoutCard, int?> _ByCardId = a => a.CardId;




    public static IEnumerable<ScoutCard> Where(Func<ScoutCard, bool> func)
    {
        return Models.Where(func); 
    }
    
    public static ScoutCard Find(int? id)
    {
        return Models.Find(id);
    }
    
    public static ScoutCard First() 
    {
        return Models.FirstOrDefault();
    }
    
    public static ScoutCard Last()
    {
        return Models.LastOrDefault();
    }
    
    /// <summary>
    /// Starts from a table whose only cell is "id". Reload replaces this instance, so code holding
    /// the old Models keeps the old rows.
    /// </summary>
    private static Models<ScoutCard> _models = new Models<ScoutCard>(new object[,]
    {
    {"id"}
    }, Creator());
    
    public static Models<ScoutCard> Models { get { return _models; } }
    
    public static void Reload(object[,] data)
    {
        _models = new Models<ScoutCard>(data, Creator());
    }
    
    public static Models<ScoutCard>.Creator Creator()
    {
        // Each name's hash is computed once here and reused for every record the delegate handles.
        int id = "id".GetHashCode();
        int scout_event_id = "scout_event_id".GetHashCode();
        int card_id = "card_id".GetHashCode();
        int label = "label".GetHashCode();
        int local_position_x = "local_position_x".GetHashCode();
        int local_position_y = "local_position_y".GetHashCode();
        int local_position_z = "local_position_z".GetHashCode();
        return (columns, record) => {
            var row = new ScoutCard();
            // The loop walks columns by index, so each record needs at least as many cells as
            // there are columns. If a column appears twice, the later cell overwrites the earlier
            // one.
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
                else if(column == scout_event_id)
                {
                    if(record[i] != null)
                    {
                        row.ScoutEventId = Convert.ToInt32(record[i]);
                    }
                }
                else if(column == card_id)
                {
                    if(record[i] != null)
                    {
                        row.CardId = Convert.ToInt32(record[i]);
                    }
                }
                else if(column == label)
                {
                    // A null cell leaves Label null, while a null position cell leaves that
                    // coordinate at 0.
                    if(record[i] != null)
                    {
                        row.Label = Convert.ToString(record[i]);
                    }
                }
                else if(column == local_position_x)
                {
                    if(record[i] != null)
                    {
                        row.LocalPositionX = Convert.ToSingle(record[i]);
                    }
                }
                else if(column == local_position_y)
                {
                    if(record[i] != null)
                    {
                        row.LocalPositionY = Convert.ToSingle(record[i]);
                    }
                }
                else if(column == local_position_z)
                {
                    if(record[i] != null)
                    {
                        row.LocalPositionZ = Convert.ToSingle(record[i]);
                    }
                }
                
            }
            return row;
        };
    }
    
    
    /// <summary>
    /// Two objects are equal if they are the same reference, or if they have the same runtime type
    /// and equal Id. This is what lets lookups compare rows rebuilt by Reload.
    /// </summary>
    public override bool Equals (object obj)
    {
        if( base.Equals(obj)) return true;
        if( obj != null && obj.GetType() == base.GetType())
        {
         return ((ScoutCard)obj).Id == Id;
        }else{
         return false;
        }
    }
    public override int GetHashCode ()
    {
        // The hash depends only on the type and Id, so it agrees with Equals; any row with Id 0
        // hashes to 0.
        return base.GetType().GetHashCode() * Id.GetHashCode();
    }
    
    public override string ToString ()
    {
        return string.Format ("[ScoutCard: Id={0}, ScoutEventId={1}, CardId={2}, Label={3}, LocalPositionX={4}, LocalPositionY={5}, LocalPositionZ={6}]", Id, ScoutEventId, CardId, Label, LocalPositionX, LocalPositionY, LocalPositionZ);
    }
}
