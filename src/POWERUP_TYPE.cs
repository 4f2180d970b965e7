/// <summary>
/// Powerup effect kinds played by PowerupEffectPage.
/// </summary>
public enum POWERUP_TYPE
{
	PowerupByCard,
	PowerupByItem,
	SkillupItem,
	Inherit,
	Evol,
	BurstCard,
	BurstDragon,
	DragonByDragon,
	DragonByItem,
	DragonHeartUp
}
