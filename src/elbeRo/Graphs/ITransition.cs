/*
 * Contract for an edge from Source to Destination, with Mute and Solo flags and Validate.
 */
namespace elbeRo.Graphs
{
	public interface ITransition
	{
		INode Source { get; }
		INode Destination { get; }
		string UniqueName { get; }
		int UniqueNameHash { get; }
		IGraph Parent { get; }
		bool Mute { get; }
		bool Solo { get; }

		bool Validate();
	}
}
