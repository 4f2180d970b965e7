/// <summary>
/// Icon ping kinds in declared order: Small is 0, Large is 1 and LargeNoFrame is 2.
/// </summary>
public enum ICON_PING_TYPE
{
	Small,
	Large,
	LargeNoFrame
}
