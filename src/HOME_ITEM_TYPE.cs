/// <summary>
/// Home item kinds; Unknown is 0 and is kept separate from NO_ITEM, which is 1.
/// </summary>
public enum HOME_ITEM_TYPE
{
	Unknown,
	NO_ITEM,
	AP,
	PENNY,
	GACHA_P,
	PREMIUM_TICKET,
	CAPTURE_P,
	SCOUT_P
}
