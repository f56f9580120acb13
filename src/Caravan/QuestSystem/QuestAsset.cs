using elbeRo.Database;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.QuestSystem
{
	/// <summary>
	/// A quest: its statemachine of <see cref="SubQuestState"/>s with its parameters, its texts, image and reward.
	/// The player's progress in it is kept in a <see cref="QuestRecord"/> and run by a <see cref="QuestRuntime"/>
	/// on a copy of this asset.
	/// </summary>
	public class QuestAsset : StatemachineController, IIdAsset
	{
		public static readonly string InvalidId = IdAsset.InvalidId;

		[elbeRo.Attributes.Guid]
		[SerializeField]
		private string id = InvalidId;

		[SerializeField]
		private string nameLocaId = string.Empty;

		[SerializeField]
		private string descriptionLocaId = string.Empty;

		[SerializeField]
		private SerializedSprite image = null;

		[SerializeField]
		private bool showInQuestLog = true;

		[SerializeField]
		private bool notifyProgress = true;

		[SerializeField]
		private bool hasReward = false;

		[SerializeField]
		private QuestReward reward = null;

		public string Id
		{
			get { return id; }
		}

		public string NameLocaId
		{
			get { return nameLocaId; }
		}

		public string DescriptionLocaId
		{
			get { return descriptionLocaId; }
		}

		/// <summary>
		/// The image shown in the quest log when the quest giver has no portrait.
		/// </summary>
		public SerializedSprite Image
		{
			get { return image; }
		}

		public bool ShowInQuestLog
		{
			get { return showInQuestLog; }
		}

		/// <summary>
		/// Whether game messages announce that the quest started, failed or succeeded.
		/// </summary>
		public bool NotifyProgress
		{
			get { return notifyProgress; }
		}

		public bool HasReward
		{
			get { return hasReward; }
		}

		public QuestReward Reward
		{
			get { return reward; }
		}

		public QuestStatemachine QuestStateMachine
		{
			get { return RootStatemachine as QuestStatemachine; }
		}

		/// <summary>
		/// The runtime of the player's record of this quest, or null when the quest is over.
		/// </summary>
		public QuestRuntime Runtime
		{
			get
			{
				QuestRecord record = QuestUtility.CreateOrLoadRecord(this);
				return record ? QuestUtility.GetQuestRuntime(record) : null;
			}
		}

		/// <summary>
		/// The sub quest state with the given hash (of its guid or of its unique name), or null.
		/// </summary>
		public SubQuestState GetSubQuestState(int hash)
		{
			QuestStatemachine statemachine = QuestStateMachine;
			return statemachine != null ? statemachine.FindState(hash) as SubQuestState : null;
		}
	}
}
