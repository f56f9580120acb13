using System.Collections;
using elbeRo.Graphs;
using elbeRo.Statemachine;

namespace Caravan.QuestSystem
{
	/// <summary>
	/// Runs a quest of the player on a copy of its <see cref="QuestAsset"/>: every frame while the quest is not
	/// over, from where the quest was left (its current sub quest state, with its saved variables). Entering a
	/// <see cref="SubQuestState"/> advances the <see cref="QuestRecord"/>. Stops when the quest is over or the
	/// player shuts down.
	/// </summary>
	public class QuestRuntime : StatemachineRuntime
	{
		#region Fields

		private QuestRecord record;

		private Coroutine updateJob;

		#endregion

		#region Constructors

		public QuestRuntime(QuestRecord record)
			: base(record.GetQuest())
		{
			this.record = record;

			OnStateEnter += HandleStateEnter;
			EventSystem.Instance.AddListener<PlayerShutdownEvent>(HandlePlayerShutdown);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The running copy of the quest asset.
		/// </summary>
		public QuestAsset QuestAssetInstance
		{
			get { return Controller as QuestAsset; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Restores the quest variables and enters the current sub quest state of the record, or the default state
		/// of a quest that has none yet; then updates the quest every frame.
		/// </summary>
		public override void Start()
		{
			record.RestoreParameters(Controller);

			IState current = record.CurrentStateUniqueHash != 0 ? Statemachine.FindState(record.CurrentStateUniqueHash) : null;
			if (current != null)
			{
				SetState(current);
			}
			else
			{
				base.Start();
			}

			if (State != null && updateJob == null)
			{
				updateJob = Coroutine.Create(UpdateEveryFrame(), true);
			}
		}

		/// <summary>
		/// Succeeds the quest: its running sub quest states succeed, the quest succeeds and the player gets its reward.
		/// </summary>
		public void SucceedQuest()
		{
			if (record.IsSucceeded)
			{
				return;
			}

			SucceedRunningSubQuestStates();
			record.SetState(QuestStateType.Succeeded);
			AddReward();
		}

		public override void Dispose()
		{
			if (updateJob != null)
			{
				updateJob.KillCoroutine();
				updateJob = null;
			}

			EventSystem.Instance.RemoveListener<PlayerShutdownEvent>(HandlePlayerShutdown);
			record.OnRuntimeDisposed(this);

			base.Dispose();
		}

		private IEnumerator UpdateEveryFrame()
		{
			while (true)
			{
				Update();
				yield return null;
			}
		}

		/// <summary>
		/// Gives the player the credits, the experience (to the heroes of the caravan) and the items of the quest's reward.
		/// </summary>
		private void AddReward()
		{
			QuestAsset quest = record.GetQuest();
			QuestReward reward = record.GetQuestReward();
			if (!quest.HasReward || reward == null || LocalPlayer.Instance == null || LocalPlayer.Instance.Record == null)
			{
				return;
			}

			PlayerRecord playerRecord = LocalPlayer.Instance.Record;

			if (reward.Credits > 0)
			{
				playerRecord.AddCredits(reward.Credits);
			}

			if (reward.Experience > 0)
			{
				playerRecord.CaravanRecord.AddExperience(reward.Experience);
			}

			if (reward.Items != null && reward.Items.Items.Count > 0)
			{
				playerRecord.CaravanRecord.Inventory.AddItems(reward.Items, true);
			}
		}

		private void SucceedRunningSubQuestStates()
		{
			var running = record.FindSubQuestStateRecords(r => r.status == SubQuestStateStatus.Running);
			for (int i = 0, count = running.Count; i < count; i++)
			{
				record.SetSubQuestStateStatus(running[i].subQuestStateUniqueHash, SubQuestStateStatus.Succeeded);
			}
		}

		private void HandleStateEnter(StatemachineRuntime runtime, IState state, IState lastState)
		{
			SubQuestState subQuestState = state as SubQuestState;
			if (subQuestState == null)
			{
				return;
			}

			int hash = GraphUtilities.StringToHash(subQuestState.UniqueName);

			switch (subQuestState.QuestState)
			{
				case QuestStateType.Active:
					if (record.State == QuestStateType.Initial)
					{
						record.SetState(QuestStateType.Active);
					}

					if (record.CurrentStateUniqueHash != hash)
					{
						SucceedRunningSubQuestStates();
					}

					record.CurrentStateUniqueHash = hash;
					record.SetSubQuestStateStatus(hash, SubQuestStateStatus.Running);
					break;

				case QuestStateType.Succeeded:
					record.CurrentStateUniqueHash = hash;
					record.SetSubQuestStateStatus(hash, SubQuestStateStatus.Running);
					SucceedQuest();
					break;

				case QuestStateType.Failed:
				case QuestStateType.Denied:
					record.CurrentStateUniqueHash = hash;
					record.SetState(subQuestState.QuestState);
					break;
			}
		}

		private void HandlePlayerShutdown(PlayerShutdownEvent e)
		{
			Dispose();
		}

		#endregion

		#region Operators

		public static implicit operator bool(QuestRuntime runtime)
		{
			return runtime != null && runtime.Controller != null;
		}

		#endregion
	}
}
