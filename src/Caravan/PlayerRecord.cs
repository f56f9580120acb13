using Caravan.Agent;
using Caravan.Buffs;
using Caravan.Encounter;
using Caravan.GameTime;
using Caravan.QuestSystem;
using elbeRo.Database;
using elbeRo.Serialization;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace Caravan
{
	/// <summary>
	/// The saved state of a player: name and avatar, credits, game time, the player's caravan, quests and the world
	/// record that holds every agent, caravan, encounter and route record of the game.
	/// </summary>
	[Serializable]
	[DataContract]
	public class PlayerRecord : SerializedUnique, IBuffTarget
	{
		#region Serialized Fields

		[DataMember]
		[SerializeField]
		private string name;

		[DataMember]
		[SerializeField]
		private AssetRef<AgentSettings> avatarAgent;

		[DataMember]
		[SerializeField]
		private int credits;

		[DataMember]
		[SerializeField]
		private int luck;

		[DataMember]
		[SerializeField]
		private float gameTime;

		[DataMember]
		[SerializeField]
		private AssetRef<EncounterSettings> startMarker;

		[DataMember]
		[SerializeField]
		private CaravanRef caravanRecord = new CaravanRef();

		[DataMember]
		[SerializeField]
		private List<QuestRecord> quests = new List<QuestRecord>();

		[DataMember]
		[SerializeField]
		private WorldRecord worldRecord = new WorldRecord();

		#endregion

		#region Constructors

		/// <summary>
		/// Creates the record of a new player. The player's caravan is created when the player is initialized (see <see cref="LocalPlayer.Initialize"/>).
		/// </summary>
		/// <param name="name">The player's name, also the name of the avatar.</param>
		/// <param name="avatar">The agent settings of the player's avatar.</param>
		/// <param name="credits">The credits the player starts with.</param>
		/// <param name="gameTime">The game time the player starts at.</param>
		/// <param name="startMarker">The marker the player's caravan starts at.</param>
		public PlayerRecord(string name, AgentSettings avatar, int credits, CaravanTime gameTime, MarkerSettings startMarker)
		{
			this.name = name;
			this.avatarAgent = new AssetRef<AgentSettings>(avatar);
			this.credits = credits;
			this.gameTime = gameTime;
			this.startMarker = new AssetRef<EncounterSettings>(startMarker);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The player's name.
		/// </summary>
		[IgnoreDataMember]
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// The agent settings of the player's avatar.
		/// </summary>
		[IgnoreDataMember]
		public AgentSettings AvatarAgent
		{
			get { return avatarAgent.Asset; }
		}

		/// <summary>
		/// The marker the player's caravan starts at.
		/// </summary>
		[IgnoreDataMember]
		public MarkerSettings StartMarker
		{
			get { return startMarker.Asset as MarkerSettings; }
		}

		[IgnoreDataMember]
		public int Credits
		{
			get { return credits; }
		}

		[IgnoreDataMember]
		public int Luck
		{
			get { return luck; }
		}

		/// <summary>
		/// The game time of the player, kept up to date by the <see cref="GameTimeManager"/>.
		/// </summary>
		[IgnoreDataMember]
		public CaravanTime GameTime
		{
			get { return gameTime; }
			set { gameTime = value; }
		}

		/// <summary>
		/// The player's own caravan.
		/// </summary>
		[IgnoreDataMember]
		public CaravanRecord CaravanRecord
		{
			get { return caravanRecord.Record; }
			set { caravanRecord.Record = value; }
		}

		/// <summary>
		/// Every agent, caravan, encounter and route record of the player's world.
		/// </summary>
		[IgnoreDataMember]
		public WorldRecord WorldRecord
		{
			get { return worldRecord; }
		}

		#endregion

		#region Caravans and Agents

		/// <summary>
		/// Returns the player's own caravan.
		/// </summary>
		public CaravanRecord GetCaravan()
		{
			return CaravanRecord;
		}

		/// <summary>
		/// Adds the caravan to the world. Returns false if a caravan with the same GUID is already there.
		/// </summary>
		public bool AddCaravan(CaravanRecord caravan)
		{
			if (worldRecord.Caravans.GetByGUID(caravan.Guid) != null)
			{
				return false;
			}

			worldRecord.Caravans.Add(caravan);
			return true;
		}

		/// <summary>
		/// Removes the caravan from the world.
		/// </summary>
		public void RemoveCaravan(CaravanRecord caravan)
		{
			worldRecord.Caravans.Remove(caravan);
		}

		/// <summary>
		/// Adds the agent to the world, unless it is already there.
		/// </summary>
		public void AddAgent(AgentRecord agent)
		{
			if (worldRecord.Agents.GetByGUID(agent.Guid) == null)
			{
				worldRecord.Agents.Add(agent);
			}
		}

		/// <summary>
		/// Removes the agent from the world.
		/// </summary>
		public void RemoveAgent(AgentRecord agent)
		{
			worldRecord.Agents.Remove(agent);
		}

		#endregion

		#region Credits

		public void AddCredits(int amount)
		{
			credits += amount;

			SendRecordEvent(PlayerRecordEvent.RecordChangeType.Credits);
		}

		/// <summary>
		/// Removes the credits if the player has enough of them.
		/// </summary>
		/// <returns>False if the player has less credits than the amount.</returns>
		public bool TryRemoveCredits(int amount)
		{
			if (credits < amount)
			{
				return false;
			}

			credits -= amount;

			SendRecordEvent(PlayerRecordEvent.RecordChangeType.Credits);

			return true;
		}

		#endregion

		#region Quests

		/// <summary>
		/// Returns the player's quest records whose state is one of the given states.
		/// </summary>
		public List<QuestRecord> GetQuests(QuestStateType states)
		{
			return quests.FindAll(quest => (quest.State & states) != 0);
		}

		public void AddQuest(QuestRecord quest)
		{
			quests.Add(quest);

			SendRecordEvent(PlayerRecordEvent.RecordChangeType.Quest);
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Returns a deep copy of the record (used to store it in a profile).
		/// </summary>
		public PlayerRecord Clone()
		{
			return CustomSerializer.DeserializeFromString<PlayerRecord>(CustomSerializer.SerializeToString(this));
		}

		#endregion

		#region Private Methods

		private void SendRecordEvent(PlayerRecordEvent.RecordChangeType changeType)
		{
			// Only the record of the local player is shown.
			if (LocalPlayer.Instance.Record == this)
			{
				Singleton<EventSystem>.Instance.SendEvent<PlayerRecordEvent>(e =>
					{
						e.Player = LocalPlayer.Instance;
						e.changeType = changeType;
					});
			}
		}

		#endregion
	}
}
