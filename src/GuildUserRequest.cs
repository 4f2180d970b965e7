/*
 * Records one user's request to join a guild by pairing UserId with GuildId. Guild and User are
 * resolved through those models' Find unless a value was assigned directly.
 */
using System;
using UnityEngine;
public class GuildUserRequest : IModel
{
	public int Id { get; protected set; }// id (primary key)
	public int GuildId { get; protected set; }// guild_id (foreign key)
	public int UserId { get; protected set; }// user_id (foreign key)

	private Guild _Guild;
/// <summary>
/// There is no caching: without an assigned value, every read repeats the Find by GuildId.
/// </summary>
public Guild Guild { get { return _Guild ?? Guild.Models.Find(GuildId); } protected set { _Guild = value; } }
	public static Func<GuildUserRequest, int?> _ByGuildId = a => a.GuildId;
	
	private User _User;
public User User { get { return _User ?? User.Models.Find(UserId); } protected set { _User = value; } }
	public static Func<GuildUserRequest, int?> _ByUserId = a => a.UserId;
	

    public override bool Equals(object obj)
    {
        if (base.Equals(obj))
        {
            return true;
        }

        // Two separately loaded objects with the same Id and type compare equal.
        return obj != null 
            && obj.GetType() == GetType() 
            && ((GuildUserRequest)obj).Id == this.Id;
    }

    public override int GetHashCode()
    {
        return this.GetType().GetHashCode() * Id.GetHashCode();
    }

    public override string ToString()
    {
		return string.Format("[GuildUserRequest: Id={0}, GuildId={1}, UserId={2}]", Id, GuildId, UserId);
    }
}
