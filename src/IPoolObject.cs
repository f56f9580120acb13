/// <summary>
/// An object that <see cref="ObjectPoolManager"/> keeps for reuse.
/// </summary>
public interface IPoolObject
{
	/// <summary>
	/// Called when the object goes back to the pool; clear its state here.
	/// </summary>
	void OnReturnedToPool();
}
