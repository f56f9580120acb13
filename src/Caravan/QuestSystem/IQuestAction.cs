namespace Caravan.QuestSystem
{
	/// <summary>
	/// Marks a statemachine action that can be added to the states of a quest.
	/// </summary>
	public interface IQuestAction
	{
	}
}
