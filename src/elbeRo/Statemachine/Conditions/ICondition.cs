namespace elbeRo.Statemachine.Conditions
{
	/// <summary>
	/// Public interface that provides up to three callbacks:
	/// OnStateEntered is always called when the state containing this condition
	/// is entered.
	/// OnStateUpdated is always called when the state containing this condition
	/// is updated.
	/// OnStateExit is always called when the state containing this condition
	/// is exited.
	/// </summary>
	public interface ICondition
	{
		void OnStateEntered();

		void OnStateUpdated();

		void OnStateExit(); 
	
		/// <summary>
		/// Unlike the three state callbacks, Validate returns a bool to the caller.
		/// </summary>
		bool Validate();
	}
}
