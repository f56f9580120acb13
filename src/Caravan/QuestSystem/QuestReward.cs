using System;

namespace Caravan.QuestSystem
{
	/// <summary>
	/// The items, credits and experience the player gets for succeeding a quest.
	/// </summary>
	[Serializable]
	public class QuestReward : AbstractReward
	{
	}
}
