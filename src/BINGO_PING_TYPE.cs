/// <summary>
/// Bingo ping kinds in declared order: Text is 0, Not_Clear_Text_For_Battle is 1 and Reward is 2.
/// </summary>
public enum BINGO_PING_TYPE
{
	Text,
	Not_Clear_Text_For_Battle,
	Reward
}
