/// <summary>
/// Sent by <see cref="PlayerPrefsManager"/> when a key was written.
/// </summary>
public class PlayerPrefsEvent : GameEvent
{
	/// <summary>
	/// The key that changed.
	/// </summary>
	public string Key { get; set; }

	public override void OnReturnedToPool()
	{
		Key = null;

		base.OnReturnedToPool();
	}
}
