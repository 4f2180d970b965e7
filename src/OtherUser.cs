/// <summary>
/// Extends User with three flags, a rank value and two pagers of UserMessage, all settable only by
/// this class or its subclasses.
/// </summary>
public class OtherUser : User
{
	public OtherUser ()
	{
	}

	public bool Cheered { get; protected set; }
	public bool Faved { get; protected set; }
	public bool Blocked { get; protected set; }
	public int AtkDfnRank { get; protected set; }
	public Pager<UserMessage> LastMessages { get; protected set; }
	public Pager<UserMessage> UserMessages { get; protected set; }
}
