/// <summary>
/// Guild subclass adding a LatestHistory that only it or its subclasses can set.
/// </summary>
public class OtherGuild : Guild
{
	public GuildBattleHistory LatestHistory { get; protected set; }
}
