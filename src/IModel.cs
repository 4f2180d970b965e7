/// <summary>
/// Smallest model contract: every implementer exposes a read-only integer Id.
/// </summary>
public interface IModel
{
	int Id { get; }
}
