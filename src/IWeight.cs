/// <summary>
/// 重み付き抽選 (Extentions.WeightedSample) の対象.
/// </summary>
public interface IWeight
{
	int? Weight { get; }
}
