/// <summary>
/// Something that can be put back into its initial state.
/// </summary>
public interface IReset
{
	void DoReset();
}
