/*
 * Plain data row of a guild member list; every property has a protected setter, so only subclasses
 * can assign values.
 */
using System;

using System.Xml.Schema;

public class GuildMemberListItem
{
	#region Properties

	public int GuildUserId { get; protected set; }
	public int Ap { get; protected set; }
	public int MaxAp { get; protected set; }
	public int TotalAtkDfn { get; protected set; }
	public int Buffed { get; protected set; }
	public bool Joined { get; protected set; }
	public bool Cheered { get; protected set; }
	public int Index { get; protected set; }

	#endregion
}
