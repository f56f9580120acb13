/*
 * Contract for a graph node with a parent graph, a unique name, a Guid string and an integer hash.
 */
namespace elbeRo.Graphs
{
	public interface INode
	{
		IGraph Parent { get; }
		string UniqueName { get; }
		string Guid { get; }
		int GuidHash { get; }
	}
}
