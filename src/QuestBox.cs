/// <summary>
/// Gold tiers use 31 and 41 rather than the next number in sequence.
/// </summary>
public enum QuestBox 
{
	NPouch		= 10,	//!< 茶碗(銅)
	RPouch		= 11,	//!< 茶碗(銀)
	SRPouch		= 31,	//!< 茶碗(金)

	NTreasure	= 20,	//!< 杯(銅)
	RTreasure	= 21,	//!< 杯(銀)
	SRTreasure	= 41,	//!< 杯(金)
}
