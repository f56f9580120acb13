using elbeRo.Statemachine;

namespace Caravan.QuestSystem
{
	/// <summary>
	/// The statemachine of a quest: its <see cref="SubQuestState"/>s are the steps of the quest.
	/// </summary>
	[System.Serializable]
	public class QuestStatemachine : SerializedStatemachine
	{
	}
}
