/// <summary>
/// Six beast ping kinds; Combined is declared first, so its value is 0.
/// </summary>
public enum BEAST_PING_TYPE
{
	Combined,
	Stand,
	Cutin,
	Face,
	BattleFace,
	DragonSkill
}
