/// <summary>
/// Object with an unsigned id that can be read and reset.
/// </summary>
public interface IGuidObject
{
	uint aGuid { get; }
	void ResetGuid();
}
