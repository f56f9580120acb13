/*
 * State contracts: a state has enter, exit and update hooks and actions reached by index, and each
 * action has matching hooks of its own.
 */
using UnityEngine;
using elbeRo.Graphs;

namespace elbeRo.Statemachine
{
	public interface IAction
	{
		void OnStateEnter ();

		void OnStateExit ();

		void OnStateUpdated ();
	}

	public interface IState : elbeRo.Graphs.INode { 
		IStatemachine ParentStatemachine { get; }
		int NumActions { get; }
		void OnEnter ();
		void OnExit ();
		void OnUpdate ();
		IAction GetAction( int i );
	}
}
