/*
 * Contract for a nested graph of nodes and transitions: a graph holds subgraphs, knows its parent
 * and root, and lists nodes, transitions and subgraphs either directly or recursively. Lookups
 * work by name, hash or index; transitions can be queried by endpoint node, or validated together
 * to yield a node.
 */
using System.Collections.Generic;

namespace elbeRo.Graphs
{
	public interface IGraph
	{
		INode DefaultNode { get; }
		string Name { get; set; }
		int NodeCount { get; }
		IEnumerable<INode> Nodes { get; }
		List<INode> NodesRecursive { get; }
		List<ITransition> TransitionsRecursive { get; }
		IGraph Parent { get; }
		IGraph Root { get; }
		IEnumerable<IGraph> Graphs { get; }
		List<IGraph> GraphsRecursive { get; }
		int TransitionCount { get; }

		INode FindNodeByName( string uniqueName );
		INode FindNode( int guidHash );
		IGraph GetGraph( int index );
		INode GetNode( int index );
		ITransition[] GetTransitionsFromNode( INode state );
		ITransition[] GetTransitionsToNode( INode state );
		ITransition FindTransition( string transitionUniqueName );
		ITransition FindTransition( int transitionUniqueName );
		INode ValidateTransitions( params ITransition[] transitions );
	}
}
