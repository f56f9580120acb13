using Caravan.Encounter;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.QuestSystem
{
	/// <summary>
	/// A step of a quest. Entering it makes it the running step of the quest (the running steps before it
	/// succeed) and gives the quest the state <see cref="QuestState"/>: a quest that was not started yet
	/// starts at its first step, and a step can also succeed, fail or deny the quest.
	/// Its texts are shown in the quest log and the quest tracker.
	/// </summary>
	[System.Serializable]
	public class SubQuestState : SerializedState
	{
		[SerializeField]
		private QuestStateType questState = QuestStateType.Active;

		[SerializeField]
		private string shortDescription = string.Empty;

		[SerializeField]
		private string questLog = string.Empty;

		[SerializeField]
		private int priority = 0;

		[SerializeField]
		private MarkerSettings marker = null;

		/// <summary>
		/// The state the quest takes when this step is entered.
		/// </summary>
		public QuestStateType QuestState
		{
			get { return questState; }
		}

		/// <summary>
		/// The localization key of the short text shown in the quest tracker and the game messages.
		/// </summary>
		public string ShortDescription
		{
			get { return shortDescription; }
		}

		public bool HasShortDescription
		{
			get { return !string.IsNullOrEmpty(shortDescription); }
		}

		/// <summary>
		/// The localization key of the text shown in the quest log.
		/// </summary>
		public string QuestLog
		{
			get { return questLog; }
		}

		public bool HasQuestLog
		{
			get { return !string.IsNullOrEmpty(questLog); }
		}

		/// <summary>
		/// The order of the step in the quest log and the tracker (lower first).
		/// </summary>
		public int Priority
		{
			get { return priority; }
		}

		/// <summary>
		/// The marker where the step takes place, shown on the map from the quest log.
		/// </summary>
		public MarkerSettings Marker
		{
			get { return marker; }
		}
	}
}
