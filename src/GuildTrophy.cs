/*
 * Holds one row linking a guild to a trophy, with a Represent flag, and keeps all loaded rows in a
 * static Models collection. Reload swaps in a new collection built from a raw object table, and
 * Creator turns each record into an instance by matching column hash codes. Guild and Trophy are
 * resolved through the other models' Find unless a value was assigned. Equality and hashing use
 * only the runtime type and Id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class GuildTrophy : IModel
{
	public int Id { get; protected set; }// id (primary key)
	public int GuildId { get; protected set; }// guild_id (foreign key)
	public int TrophyId { get; protected set; }// trophy_id (foreign key)
	public bool Represent { get; protected set; }// represent

	private Guild _Guild;
/// <summary>
/// Returns the assigned guild if one was set. Otherwise it looks the guild up by GuildId on every
/// read, because the found value is not stored back.
/// </summary>
public Guild Guild { get { return _Guild ?? Guild.Models.Find(GuildId); } protected set { _Guild = value; } }
	/// <summary>
	/// Key selector that exposes GuildId as int?. It has the same shape as the selectors that
	/// GuildUser passes to _One and _Many.
	/// </summary>
	public static Func<GuildTrophy, int?> _ByGuildId = a => a.GuildId;
	
	private Trophy _Trophy;
public Trophy Trophy { get { return _Trophy ?? Trophy.Models.Find(TrophyId); } protected set { _Trophy = value; } }
	public static Func<GuildTrophy, int?> _ByTrophyId = a => a.TrophyId;
	

    public static IEnumerable<GuildTrophy> Where(Func<GuildTrophy, bool> func)
    {
        return Models.Where(func);
    }

    public static GuildTrophy Find(int? id)
    {
        return Models.Find(id);
    }

    public static GuildTrophy First()
    {
        return Models.FirstOrDefault();
    }

    public static GuildTrophy Last()
    {
        return Models.LastOrDefault();
    }

	private static Models<GuildTrophy> _models = new Models<GuildTrophy>(new object[,]{{"id"}}, Creator());
	public static Models <GuildTrophy> Models { get { return _models; } }

    public static void Reload(object[,] data)
    {
        // Replaces the whole collection. Code still holding the previous Models instance keeps
        // seeing the old rows.
        _models = new Models<GuildTrophy>(data, Creator());
    }

	public static Models<GuildTrophy>.Creator Creator()
    {
		// Column names are turned into string hash codes once per Creator call. The columns array
		// passed to the delegate must carry hashes of the same names, computed by the same
		// runtime.
		int id = "id".GetHashCode();
		int guild_id = "guild_id".GetHashCode();
		int trophy_id = "trophy_id".GetHashCode();
		int represent = "represent".GetHashCode();
        return delegate(int[] columns, object[] record)
        {
			var item = new GuildTrophy();
			for (int i=0;i<columns.Length;i++){ var col=columns[i];
				// A null cell leaves the property at its default (0 or false). Columns with no
				// matching hash are skipped.
				if(col==id){if(record[i]!=null)item.Id=Convert.ToInt32(record[i]);
				}else if(col==guild_id){if(record[i]!=null)item.GuildId=Convert.ToInt32(record[i]);
				}else if(col==trophy_id){if(record[i]!=null)item.TrophyId=Convert.ToInt32(record[i]);
				}else if(col==represent){if(record[i]!=null)item.Represent=Convert.ToBoolean(record[i]);
				}
				
			}
			return item;
        };
    }

    public override bool Equals(object obj)
    {
        if (base.Equals(obj))
        {
            return true;
        }

        return obj != null 
            && obj.GetType() == GetType() 
            && ((GuildTrophy)obj).Id == this.Id;
    }

    public override int GetHashCode()
    {
        // Id 0 hashes to 0 for every model type, because an int's hash is its own value.
        return this.GetType().GetHashCode() * Id.GetHashCode();
    }

    public override string ToString()
    {
		return string.Format("[GuildTrophy: Id={0}, GuildId={1}, TrophyId={2}, Represent={3}]", Id, GuildId, TrophyId, Represent);
    }
}
