/// <summary>
/// UserCard と UserBeast 共通.
/// </summary>
public interface IUserUnit : IModel
{
	int AssaultAtk { get; }
	int AssaultDfn { get; }
	int MagicAtk { get; }
	int MagicDfn { get; }
	int BurstPenny { get; }
	int BurstPotential { get; }
	int EvolPenny { get; }
	int Exp { get; }
	int Level { get; }
	int MaxLevel { get; }
	int NeededMaxExp { get; }
	int NextLevelExp { get; }
	int PowerupExp { get; }
	int PowerupPenny { get; }
	int PrevLevelExp { get; }
	int Rarity { get; }
	int SellPenny { get; }
	int TotalStrength { get; }
	int UserId { get; }
	float ExpSliderValue { get; }
	bool HasSkill { get; }
	bool IsBeast { get; }
	IUnit Unit { get; }
}
