/// <summary>
/// ギルドバトルの相手 (GuildBattleMatch または GuildBattleKing).
/// </summary>
public abstract class GuildBattleEnemy
{
}
