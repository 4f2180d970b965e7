/// <summary>
/// Lets a home reward answer IsBeast and expose a BeastId typed as int?, so the id can be null.
/// </summary>
public interface IHomeRewardModel
{
	bool IsBeast();
	int? BeastId { get; }
}
