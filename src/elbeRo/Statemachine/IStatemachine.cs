/*
 * Graph contract that adds a default state and state lookup by name or hash.
 */
using UnityEngine;

namespace elbeRo.Statemachine {
    public interface IStatemachine : elbeRo.Graphs.IGraph {
		IState DefaultState { get; }
		IState FindStateByName( string uniqueName );
        IState FindState( int uniqueNameHash );
    }
}
