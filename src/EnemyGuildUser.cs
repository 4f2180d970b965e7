/// <summary>
/// Second GuildUser store, null until Reload parses rows with GuildUser's Creator.
/// </summary>
public class EnemyGuildUser
{
	public static Models<GuildUser> Models { get; private set; }
	
	public static void Reload(object[,] data) {
		Models = new Models<GuildUser>(data, GuildUser.Creator());
	}
}
