/// <summary>
/// ギルドバトルのメイン効果
/// </summary>
public class MainEffect
{
	/// <summary>
	/// Plain data holder; both values are set only inside this type or subclasses.
	/// </summary>
	public int Betrayer { get; protected set; }
	public int Level { get; protected set; }
}
