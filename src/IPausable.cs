/// <summary>
/// Something that can be paused and continued. Both return whether the state changed.
/// </summary>
public interface IPausable
{
	bool Pause();

	bool Continue();
}
