/*
 * Contract for objects that expose a read-only float RandomWeight value.
 */
namespace elbeRo
{
	public interface IHasRandomWeight
	{
		float RandomWeight { get; }
	}

}
