/// <summary>
/// Pairs a public Card field and a public Beast field in one struct.
/// </summary>
public struct GachaUnit
{
	public Card Card;
	public Beast Beast;
}
