/*
 * Contract for assets that expose a read-only string Id.
 */
namespace elbeRo.Database{
	public interface IIdAsset{
		string Id { get; }
	}
}
