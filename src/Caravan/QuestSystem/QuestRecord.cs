using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Caravan.Agent;
using elbeRo.Database;
using elbeRo.Serialization;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.QuestSystem
{
	/// <summary>
	/// The player's progress in a quest: its state, its quest giver, the status of its sub quest states and the
	/// values of its parameters (the quest variables). While the quest runs, a <see cref="QuestRuntime"/> drives
	/// it; the variables are read from and written to the running statemachine too.
	/// </summary>
	[DataContract(Namespace = DataContractNamespaces.N_Quests)]
	[Serializable]
	public class QuestRecord : SerializedUnique
	{
		#region Fields

		[DataMember]
		private string questId;

		[DataMember]
		private AgentRef questGiver;

		[DataMember]
		private QuestStateType state = QuestStateType.Initial;

		[DataMember]
		private bool trackOnMap = true;

		[DataMember]
		private int currentStateUniqueHash;

		[DataMember]
		private List<SubQuestStateRecord> subQuestStateRecords = new List<SubQuestStateRecord>();

		[DataMember]
		private List<ParameterRecord> parameterRecords = new List<ParameterRecord>();

		[NonSerialized]
		private QuestAsset quest;

		[NonSerialized]
		private QuestRuntime runtime;

		#endregion

		#region Constructors

		public QuestRecord(QuestAsset quest, AgentRecord questGiver)
		{
			this.quest = quest;
			this.questId = quest.Id;
			this.questGiver = new AgentRef(questGiver);
		}

		#endregion

		#region Properties

		[IgnoreDataMember]
		public QuestStateType State
		{
			get { return state; }
		}

		[IgnoreDataMember]
		public bool IsActive
		{
			get { return state == QuestStateType.Active; }
		}

		[IgnoreDataMember]
		public bool IsFailed
		{
			get { return state == QuestStateType.Failed; }
		}

		[IgnoreDataMember]
		public bool IsSucceeded
		{
			get { return state == QuestStateType.Succeeded; }
		}

		/// <summary>
		/// The agent who gives the quest.
		/// </summary>
		[IgnoreDataMember]
		public AgentRecord QuestGiver
		{
			get { return questGiver != null ? questGiver.Record : null; }
		}

		/// <summary>
		/// Whether the quest is shown in the quest tracker.
		/// </summary>
		[IgnoreDataMember]
		public bool TrackOnMap
		{
			get { return trackOnMap; }
		}

		/// <summary>
		/// The hash of the unique name of the sub quest state the quest is in, or 0 before its first one.
		/// </summary>
		[IgnoreDataMember]
		public int CurrentStateUniqueHash
		{
			get { return currentStateUniqueHash; }
			set { currentStateUniqueHash = value; }
		}

		[IgnoreDataMember]
		public int NumSubQuestStates
		{
			get { return subQuestStateRecords.Count; }
		}

		#endregion

		#region Quest

		/// <summary>
		/// The quest asset: found in the quests of the quest giver, or else in the quest database.
		/// </summary>
		public QuestAsset GetQuest()
		{
			if (!quest)
			{
				AgentRecord giver = QuestGiver;
				if (!giver || !giver.Settings.TryToFindQuest(questId, out quest))
				{
					Data.TryGetAsset(questId, out quest);
				}
			}

			return quest;
		}

		public string GetLocalizedName()
		{
			QuestAsset asset = GetQuest();
			return asset ? Localizer.Get(asset.NameLocaId) : string.Empty;
		}

		public string GetLocalizedDescription()
		{
			QuestAsset asset = GetQuest();
			return asset ? Localizer.Get(asset.DescriptionLocaId) : string.Empty;
		}

		public QuestReward GetQuestReward()
		{
			QuestAsset asset = GetQuest();
			return asset ? asset.Reward : null;
		}

		/// <summary>
		/// The runtime of the quest. A quest that is not over gets one (started where it was left) when it has none;
		/// a quest that is over has none.
		/// </summary>
		public QuestRuntime GetRuntime()
		{
			if (runtime == null && (state == QuestStateType.Initial || state == QuestStateType.Active) && GetQuest())
			{
				runtime = new QuestRuntime(this);
				runtime.Start();
			}

			return runtime;
		}

		/// <summary>
		/// Sets the state of the quest, sends the matching quest event and, when the quest is over, stops its runtime.
		/// </summary>
		public void SetState(QuestStateType newState)
		{
			if (state == newState)
			{
				return;
			}

			state = newState;

			switch (newState)
			{
				case QuestStateType.Active:
					EventSystem.Instance.SendEvent<QuestStarted>(e => e.Quest = this);
					break;
				case QuestStateType.Succeeded:
					EventSystem.Instance.SendEvent<QuestSucceeded>(e => e.Quest = this);
					break;
				case QuestStateType.Failed:
					EventSystem.Instance.SendEvent<QuestFailed>(e => e.Quest = this);
					break;
				case QuestStateType.Denied:
					EventSystem.Instance.SendEvent<QuestDenied>(e => e.Quest = this);
					break;
			}

			if (newState != QuestStateType.Initial && newState != QuestStateType.Active && runtime != null)
			{
				QuestRuntime stoppedRuntime = runtime;
				runtime = null;
				stoppedRuntime.Dispose();
			}
		}

		/// <summary>
		/// Forgets the runtime of the quest (when it was stopped from outside).
		/// </summary>
		public void OnRuntimeDisposed(QuestRuntime disposedRuntime)
		{
			if (runtime == disposedRuntime)
			{
				runtime = null;
			}
		}

		#endregion

		#region Sub Quest States

		public SubQuestStateRecord GetSubQuestStateRecordAt(int index)
		{
			return subQuestStateRecords[index];
		}

		public List<SubQuestStateRecord> FindSubQuestStateRecords(Predicate<SubQuestStateRecord> match)
		{
			return subQuestStateRecords.FindAll(match);
		}

		public SubQuestState GetSubQuestState(SubQuestStateRecord subQuestStateRecord)
		{
			QuestAsset asset = GetQuest();
			return asset && subQuestStateRecord != null ? asset.GetSubQuestState(subQuestStateRecord.subQuestStateUniqueHash) : null;
		}

		/// <summary>
		/// The value of a sub quest state is its status: 0 pending, 1 running, 2 succeeded.
		/// False if the sub quest state has no record yet.
		/// </summary>
		public bool TryGetSubQuestStateValue(int subQuestStateUniqueHash, out int value)
		{
			SubQuestStateRecord record = FindSubQuestStateRecord(subQuestStateUniqueHash);
			value = record != null ? (int)record.status : 0;
			return record != null;
		}

		public void SetSubQuestStateValue(int subQuestStateUniqueHash, int value)
		{
			SetSubQuestStateStatus(subQuestStateUniqueHash, (SubQuestStateStatus)Mathf.Clamp(value, (int)SubQuestStateStatus.Pending, (int)SubQuestStateStatus.Succeeded));
		}

		public void IncreaseSubQuestStateValue(int subQuestStateUniqueHash, int increaseBy)
		{
			int value;
			TryGetSubQuestStateValue(subQuestStateUniqueHash, out value);
			SetSubQuestStateValue(subQuestStateUniqueHash, value + increaseBy);
		}

		/// <summary>
		/// Sets the status of a sub quest state (adding its record if needed) and sends <see cref="SubQuestChanged"/>
		/// when it changed.
		/// </summary>
		public void SetSubQuestStateStatus(int subQuestStateUniqueHash, SubQuestStateStatus status)
		{
			SubQuestStateRecord record = FindSubQuestStateRecord(subQuestStateUniqueHash);
			if (record == null)
			{
				record = new SubQuestStateRecord(subQuestStateUniqueHash);
				subQuestStateRecords.Add(record);
			}
			else if (record.status == status)
			{
				return;
			}

			record.status = status;

			SubQuestState subQuestState = GetSubQuestState(record);
			EventSystem.Instance.SendEvent<SubQuestChanged>(e =>
			{
				e.Quest = this;
				e.SubQuestState = subQuestState;
			});
		}

		private SubQuestStateRecord FindSubQuestStateRecord(int subQuestStateUniqueHash)
		{
			return subQuestStateRecords.Find(r => r.subQuestStateUniqueHash == subQuestStateUniqueHash);
		}

		#endregion

		#region Variables

		public bool GetBool(int hash)
		{
			ParameterRecord record = GetVariable(hash);
			return record != null && record.boolValue;
		}

		public void SetBool(int hash, bool value)
		{
			ParameterRecord record = GetParameterRecord(hash);
			if (record != null) record.boolValue = value;
			SerializedParameter parameter = GetRuntimeParameter(hash);
			if (parameter) parameter.BoolValue = value;
		}

		public int GetInt(int hash)
		{
			ParameterRecord record = GetVariable(hash);
			return record != null ? record.intValue : 0;
		}

		public void SetInt(int hash, int value)
		{
			ParameterRecord record = GetParameterRecord(hash);
			if (record != null) record.intValue = value;
			SerializedParameter parameter = GetRuntimeParameter(hash);
			if (parameter) parameter.IntValue = value;
		}

		public float GetFloat(int hash)
		{
			ParameterRecord record = GetVariable(hash);
			return record != null ? record.floatValue : 0f;
		}

		public void SetFloat(int hash, float value)
		{
			ParameterRecord record = GetParameterRecord(hash);
			if (record != null) record.floatValue = value;
			SerializedParameter parameter = GetRuntimeParameter(hash);
			if (parameter) parameter.FloatValue = value;
		}

		public string GetString(int hash)
		{
			ParameterRecord record = GetVariable(hash);
			return record != null ? record.stringValue : null;
		}

		public void SetString(int hash, string value)
		{
			ParameterRecord record = GetParameterRecord(hash);
			if (record != null) record.stringValue = value;
			SerializedParameter parameter = GetRuntimeParameter(hash);
			if (parameter) parameter.StringValue = value;
		}

		public Vector2 GetVector2(int hash)
		{
			ParameterRecord record = GetVariable(hash);
			return record != null ? (Vector2)record.vector2Value : Vector2.zero;
		}

		public void SetVector2(int hash, Vector2 value)
		{
			ParameterRecord record = GetParameterRecord(hash);
			if (record != null) record.vector2Value = (SerializedVector2)value;
			SerializedParameter parameter = GetRuntimeParameter(hash);
			if (parameter) parameter.Vector2Value = value;
		}

		public Vector3 GetVector3(int hash)
		{
			ParameterRecord record = GetVariable(hash);
			return record != null ? (Vector3)record.vector3Value : Vector3.zero;
		}

		public void SetVector3(int hash, Vector3 value)
		{
			ParameterRecord record = GetParameterRecord(hash);
			if (record != null) record.vector3Value = (SerializedVector3)value;
			SerializedParameter parameter = GetRuntimeParameter(hash);
			if (parameter) parameter.Vector3Value = value;
		}

		public Quaternion GetQuaternion(int hash)
		{
			ParameterRecord record = GetVariable(hash);
			return record != null ? (Quaternion)record.quaternionValue : Quaternion.identity;
		}

		public void SetQuaternion(int hash, Quaternion value)
		{
			ParameterRecord record = GetParameterRecord(hash);
			if (record != null) record.quaternionValue = (SerializedQuaternion)value;
			SerializedParameter parameter = GetRuntimeParameter(hash);
			if (parameter) parameter.QuaternionValue = value;
		}

		public Color GetColor(int hash)
		{
			ParameterRecord record = GetVariable(hash);
			return record != null ? (Color)record.colorValue : Color.black;
		}

		public void SetColor(int hash, Color value)
		{
			ParameterRecord record = GetParameterRecord(hash);
			if (record != null) record.colorValue = (SerializedColor)value;
			SerializedParameter parameter = GetRuntimeParameter(hash);
			if (parameter) parameter.ColorValue = value;
		}

		public UnityEngine.Object GetObject(int hash)
		{
			ParameterRecord record = GetVariable(hash);
			return record != null ? record.objectValue : null;
		}

		public void SetObject(int hash, UnityEngine.Object value)
		{
			ParameterRecord record = GetParameterRecord(hash);
			if (record != null) record.objectValue = value;
			SerializedParameter parameter = GetRuntimeParameter(hash);
			if (parameter) parameter.ObjectValue = value;
		}

		public object GetInstance(int hash)
		{
			ParameterRecord record = GetVariable(hash);
			return record != null ? record.instanceValue : null;
		}

		public void SetInstance(int hash, object value)
		{
			ParameterRecord record = GetParameterRecord(hash);
			if (record != null) record.instanceValue = value;
			SerializedParameter parameter = GetRuntimeParameter(hash);
			if (parameter) parameter.InstanceValue = value;
		}

		/// <summary>
		/// Gives the parameters of a running copy of the quest the saved values of the variables.
		/// </summary>
		public void RestoreParameters(StatemachineController questInstance)
		{
			for (int i = 0, count = parameterRecords.Count; i < count; i++)
			{
				ParameterRecord record = parameterRecords[i];
				SerializedParameter parameter = questInstance.GetSerializedParameter(questInstance.FindParameter(record.hash));
				if (parameter)
				{
					parameter.InitializeFromRecord(record);
				}
			}
		}

		/// <summary>
		/// The record of a variable with the running value, if the quest runs.
		/// </summary>
		private ParameterRecord GetVariable(int hash)
		{
			ParameterRecord record = GetParameterRecord(hash);
			SerializedParameter parameter = GetRuntimeParameter(hash);
			if (record != null && parameter)
			{
				record.InitializeFromParameter(parameter);
			}

			return record;
		}

		/// <summary>
		/// The record of a variable; made from the quest's parameter the first time. Null if the quest has no such parameter.
		/// </summary>
		private ParameterRecord GetParameterRecord(int hash)
		{
			ParameterRecord record = parameterRecords.Find(r => r.hash == hash);
			if (record == null)
			{
				QuestAsset asset = GetQuest();
				SerializedParameter parameter = asset ? asset.GetSerializedParameter(asset.FindParameter(hash)) : null;
				if (parameter)
				{
					record = new ParameterRecord(parameter);
					parameterRecords.Add(record);
				}
			}

			return record;
		}

		private SerializedParameter GetRuntimeParameter(int hash)
		{
			QuestRuntime questRuntime = GetRuntime();
			QuestAsset instance = questRuntime ? questRuntime.QuestAssetInstance : null;
			return instance ? instance.GetSerializedParameter(instance.FindParameter(hash)) : null;
		}

		/// <summary>
		/// Before saving, takes the values of all parameters of the running quest into the variables.
		/// </summary>
		[OnSerializing]
		private void OnSerializing(StreamingContext context)
		{
			QuestAsset instance = runtime ? runtime.QuestAssetInstance : null;
			if (!instance)
			{
				return;
			}

			SerializedParameter parameter;
			for (int i = 0; (parameter = instance.GetSerializedParameter(i)) != null; i++)
			{
				ParameterRecord record = parameterRecords.Find(r => r.hash == parameter.hash);
				if (record == null)
				{
					parameterRecords.Add(new ParameterRecord(parameter));
				}
				else
				{
					record.InitializeFromParameter(parameter);
				}
			}
		}

		#endregion
	}
}
