/*
 * Contract for holders of an array of AbstractTransition objects.
 */
namespace elbeRo.UI.Transition
{
	public interface ITransitionContainer 
	{
		AbstractTransition[] Transitions { get; }
	}
}
