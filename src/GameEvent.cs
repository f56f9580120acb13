/// <summary>
/// Base class of the events sent through <see cref="EventSystem"/>. Events are pooled: create them with
/// <see cref="ObjectPoolManager.CreateObject{T}()"/>; after dispatch they go back to the pool.
/// </summary>
public abstract class GameEvent : IPoolObject
{
	/// <summary>
	/// Clears the event's data when it goes back to the pool.
	/// </summary>
	public virtual void OnReturnedToPool()
	{
	}
}
