using Caravan.Agent;
using elbeRo.Database;

namespace Caravan.QuestSystem
{
	/// <summary>
	/// Finds the player's records and runtimes of quests.
	/// </summary>
	public static class QuestUtility
	{
		/// <summary>
		/// The player's record of the quest (or of the quest a running copy was made from); a new one (for the agent
		/// whose quests list it) if the player has none.
		/// </summary>
		public static QuestRecord CreateOrLoadRecord(QuestAsset quest)
		{
			if (!quest || LocalPlayer.Instance == null || LocalPlayer.Instance.Record == null)
			{
				return null;
			}

			PlayerRecord playerRecord = LocalPlayer.Instance.Record;

			// By id: the statemachine actions of a running quest name the running copy of the asset.
			var records = playerRecord.GetQuests((QuestStateType)~0);
			for (int i = 0, count = records.Count; i < count; i++)
			{
				QuestAsset recordQuest = records[i].GetQuest();
				if (recordQuest && recordQuest.Id == quest.Id)
				{
					return records[i];
				}
			}

			QuestRecord record = new QuestRecord(quest, FindQuestGiver(quest));
			playerRecord.AddQuest(record);

			return record;
		}

		/// <summary>
		/// The runtime of the quest; see <see cref="QuestRecord.GetRuntime"/>.
		/// </summary>
		public static QuestRuntime GetQuestRuntime(QuestRecord record)
		{
			return record ? record.GetRuntime() : null;
		}

		private static AgentRecord FindQuestGiver(QuestAsset quest)
		{
			for (int i = 0, count = Data.GetAssetCount<AgentSettings>(); i < count; i++)
			{
				AgentSettings agentSettings = Data.GetAssetAt<AgentSettings>(i);
				QuestAsset found;
				if (agentSettings && agentSettings.TryToFindQuest(quest.Id, out found))
				{
					return AgentUtility.CreateOrLoadAgentRecord(agentSettings);
				}
			}

			return null;
		}
	}
}
