using UnityEngine;
using elbeRo.Graphs;

namespace elbeRo.Statemachine
{
	/// <summary>
	/// ITransition interface of the <see cref="N:elbeRo.Statemachine">elbeRo.Statemachine</see>
	/// namespace.
	/// </summary>
	public interface ITransition : elbeRo.Graphs.ITransition
	{
		/// <summary>
		/// Shares its name with elbeRo.Graphs.ITransition, which it extends; qualify where both
		/// namespaces are imported.
		/// </summary>
		IStatemachine ParentStatemachine { get; }
		int NumConditions { get; }

		void OnStateEntered();

		void OnStateExit();

		void OnStateUpdated();
	}
}
