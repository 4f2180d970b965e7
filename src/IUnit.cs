/// <summary>
/// Card と Beast 共通のマスタ.
/// </summary>
public interface IUnit : IModel
{
	int BaseEvolAssaultAtk { get; }
	int BaseEvolAssaultDfn { get; }
	int BaseEvolMagicAtk { get; }
	int BaseEvolMagicDfn { get; }
	int Cost { get; }
	int EvolOrigin { get; }
	int EvolStep { get; }
	int ImageNumber { get; }
	int MaxEvolStep { get; }
	int PreMaxLevel { get; }
	int Rarity { get; }
	int VersionNumber { get; }
	bool CanEvolution { get; }
	bool IsBeast { get; }
	bool IsGERare { get; }
	bool IsGetableMedal { get; }
	bool IsLegend { get; }
	bool IsNormal { get; }
	bool IsRare { get; }
	bool IsSuperRare { get; }
	bool IsUltraRare { get; }
	string FlavorText { get; }
	string Label { get; }
	IUnit EvolOriginUnit { get; }
	Unit.UnitStandViewScale StandViewScale { get; }
}
