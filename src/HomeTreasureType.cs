/// <summary>
/// Home treasure kinds in declared order: Box is 0, EggR is 1 and EggSR is 2.
/// </summary>
public enum HomeTreasureType
{
	Box,
	EggR,
	EggSR,
}
