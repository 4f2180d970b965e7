/*
 * A guild chat message that resolves its stamp, author and guild by id through those types'
 * stores, and formats its posting time for display. Equality and hashing rest on runtime type and
 * Id.
 */
using System;
using System.Linq;
using UnityEngine;

using System.Xml.Schema;

[System.Serializable, ES2ReferenceProperties(new[] { "Stamp", "User", "Guild" }, new[] { true, true, true })]
public class GuildMessage : IModel
{
	#region Logic
	public string TimeString {
		get {
			// Compares calendar dates against local DateTime.Now: a message from today shows
			// "9:05", and one from an earlier day shows "3/14 9:05".
			return CreatedAt.Date == DateTime.Now.Date ? CreatedAt.ToString ("H:mm") : CreatedAt.ToString ("M/d H:mm");
		}
	}
	public GuildUser GuildUser{
		get{
			// Scans every GuildUser on each read and returns the first one with this UserId, or
			// null if there is none; nothing is cached.
			return GuildUser.Models.Where(a => a.UserId == UserId).FirstOrDefault();
		}
	}
	#endregion
	#region Properties

	public DateTime CreatedAt { get; protected set; }
	public int Id { get; protected set; }
	public string Text { get; protected set; }
	public int GuildId { get; protected set; }
	public int UserId { get; protected set; }
	public int? StampId { get; protected set; }
	public DateTime? DeletedAt { get; protected set; }

	#endregion

	#region External Models

	private Stamp _Stamp;
	public Stamp Stamp {
		// StampId is nullable, so a message without a stamp passes null to the lookup.
		get { return _Stamp ?? Stamp.Models.Find(StampId); }
		protected set { _Stamp = value; }
	}
		
	public static Func<GuildMessage, int?> _ByStampId = (a) => a.StampId;
		
		
	private User _User;
	public User User {
		get { return _User ?? User.Models.Find(UserId); }
		protected set { _User = value; }
	}
		
	public static Func<GuildMessage, int?> _ByUserId = (a) => a.UserId;
		
		
	private Guild _Guild;
	public Guild Guild {
		get { return _Guild ?? Guild.Models.Find(GuildId); }
		protected set { _Guild = value; }
	}
		
	public static Func<GuildMessage, int?> _ByGuildId = (a) => a.GuildId;
		

	#endregion

	public override bool Equals(object obj)
	{
		if(base.Equals(obj)) return true;
		return obj == null || obj.GetType() != base.GetType() ? false : ((GuildMessage)obj).Id == Id;
	}

	public override int GetHashCode()
	{
		return base.GetType().GetHashCode() * Id.GetHashCode();
	}
			
	public override string ToString()
	{
		return string.Format("[GuildMessage: Id={0}, Text={1}, GuildId={2}, UserId={3}, StampId={4}, DeletedAt={5}]", Id, Text, GuildId, UserId, StampId, DeletedAt);
	}
}
