namespace Caravan.Agent
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using UnityEngine;
	using Caravan.Buffs;
	using Caravan.Duel;
	using Caravan.Encounter;
	using Caravan.Events.Agent;
	using Caravan.ItemSystem.Extensions;
	using elbeRo.Database;
	using elbeRo.Serialization;

	/// <summary>
	/// The saved state of an agent (hero, auxiliary, animal or citizen): its settings, name, the caravan and sub caravan
	/// it belongs to, where it stays, its health, water, credits, inventory, buffs and behaviour records.
	/// </summary>
	[Serializable]
	[DataContract]
	public class AgentRecord : SerializedUnique, IBuffSource, IBuffTarget
	{
		#region Agent's
		[DataMember]
		[SerializeField]
		private AssetRef<AgentSettings> settingsRef;

		[DataMember]
		[SerializeField]
		private string agentName;

		[DataMember]
		[SerializeField]
		private CaravanRef caravanRecord = new CaravanRef();

		[DataMember]
		[SerializeField]
		private string subCaravanRecordGUID;

		[DataMember]
		[SerializeField]
		private EncounterRef currentEncounterRecord = new EncounterRef();

		[DataMember]
		[SerializeField]
		private string currentIpoiGuid;

		[DataMember]
		[SerializeField]
		protected AgentAttributes agentAttributes;

		[DataMember]
		[SerializeField]
		private float waterAmount;

		[DataMember]
		[SerializeField]
		private AgentInventory inventory;

		[DataMember]
		[SerializeField]
		private List<BuffRecord> buffs = new List<BuffRecord>();

		[DataMember]
		[SerializeField]
		private List<AgentBehaviourRecord> behaviourRecords = new List<AgentBehaviourRecord>();

		[DataMember]
		[SerializeField]
		private string questId;

		[NonSerialized]
		private AbstractAgent agent;

		[NonSerialized]
		private AbstractDuel currentDuel;
		#endregion

		#region Events
		/// <summary>
		/// Sent with the health difference whenever the health of this agent changes.
		/// </summary>
		[field: NonSerialized]
		public event Action<AgentRecord, int> OnHealthChanged;

		/// <summary>
		/// Sent with the old and the new caravan whenever the agent joins or leaves a caravan.
		/// </summary>
		[field: NonSerialized]
		public event Action<AgentRecord, CaravanRecord, CaravanRecord> OnCaravanChanged;
		#endregion

		#region Properties
		[IgnoreDataMember]
		public AgentSettings Settings { get { return settingsRef.Asset; } }

		/// <summary>
		/// The spawned scene entity of this agent, null while it is not spawned.
		/// </summary>
		[IgnoreDataMember]
		public AbstractAgent Agent
		{
			get { return agent; }
			set
			{
				agent = value;
				if (value && value.Record != this)
				{
					value.Record = this;
				}
			}
		}

		/// <summary>
		/// The name of the agent, a localization id unless the player typed it.
		/// </summary>
		[IgnoreDataMember]
		public string AgentName { get { return agentName; } }

		[IgnoreDataMember]
		public CaravanRecord CaravanRecord
		{
			get { return caravanRecord.Record; }
			set
			{
				CaravanRecord oldCaravan = caravanRecord.Record;
				caravanRecord.Record = value;

				if (oldCaravan != value && OnCaravanChanged != null)
				{
					OnCaravanChanged(this, oldCaravan, value);
				}
			}
		}

		[IgnoreDataMember]
		public string SubCaravanRecordGUID
		{
			get { return subCaravanRecordGUID; }
			set { subCaravanRecordGUID = value; }
		}

		[IgnoreDataMember]
		public bool IsInCaravan { get { return CaravanRecord; } }

		[IgnoreDataMember]
		public EncounterRecord CurrentEncounterRecord
		{
			get { return currentEncounterRecord.Record; }
			set { currentEncounterRecord.Record = value; }
		}

		/// <summary>
		/// The interactable point of the current encounter the agent waits at.
		/// </summary>
		[IgnoreDataMember]
		public InteractablePointRecord CurrentIpoiRecord
		{
			get
			{
				EncounterRecord encounterRecord = CurrentEncounterRecord;
				if (encounterRecord && currentIpoiGuid != null)
				{
					InteractablePointRecord[] ipois = encounterRecord.GetInteractablePoints();
					for (int i = 0; i < ipois.Length; i++)
					{
						if (ipois[i] && ipois[i].InteractablePointGuid == currentIpoiGuid)
						{
							return ipois[i];
						}
					}
				}
				return null;
			}
		}

		[IgnoreDataMember]
		public AbstractDuel CurrentDuel
		{
			get { return currentDuel; }
			set { currentDuel = value; }
		}

		/// <summary>
		/// The quest this agent takes part in; <see cref="QuestSystem.QuestAsset.InvalidId"/> if none.
		/// </summary>
		[IgnoreDataMember]
		public string QuestId
		{
			get { return questId; }
			set { questId = value; }
		}

		[IgnoreDataMember]
		public bool IsQuestMember { get { return !string.IsNullOrEmpty(questId); } }

		[IgnoreDataMember]
		public AgentInventory Inventory { get { return inventory; } }

		[IgnoreDataMember]
		public int Credits
		{
			get { return agentAttributes.credits; }
			set { agentAttributes.credits = Mathf.Max(0, value); }
		}

		[IgnoreDataMember]
		public AgentAttributes AgentAttributes { get { return agentAttributes; } }

		[IgnoreDataMember]
		public int Health { get { return Mathf.Min(agentAttributes.health.EffectiveValue, MaxHealth); } }

		[IgnoreDataMember]
		public int MaxHealth { get { return agentAttributes.maxHealth.EffectiveValue; } }

		[IgnoreDataMember]
		public bool IsDead { get { return Health <= 0; } }

		[IgnoreDataMember]
		public bool IsAlive { get { return !IsDead; } }

		[IgnoreDataMember]
		public int Speed { get { return agentAttributes.speed.EffectiveValue; } }

		/// <summary>
		/// The water the agent carries in its body; negative when it is dehydrated.
		/// </summary>
		[IgnoreDataMember]
		public float WaterAmount
		{
			get { return waterAmount; }
			set { waterAmount = value; }
		}

		/// <summary>
		/// The water the agent can still drink until its reservoir is full.
		/// </summary>
		[IgnoreDataMember]
		public float Thirst { get { return Mathf.Max(0f, Settings.WaterReservoirSize - waterAmount); } }

		[IgnoreDataMember]
		public virtual bool IsAvatar { get { return false; } }

		[IgnoreDataMember]
		public virtual bool IsMerchant { get { return false; } }

		[IgnoreDataMember]
		public virtual AgentBehaviourType AgentBehaviourType { get { return 0; } }
		#endregion

		public AgentRecord(AgentSettings agentSettings, string nameOverride, CaravanRecord caravanRecord, string subCaravanRecordGUID)
		{
			this.settingsRef = agentSettings;

			if (!string.IsNullOrEmpty(nameOverride))
			{
				this.agentName = nameOverride;
			}
			else
			{
				this.agentName = agentSettings.UseRandomName ? AgentSettings.GetRandomName(agentSettings.Gender) : agentSettings.AgentName;
			}

			this.caravanRecord.Record = caravanRecord;
			this.subCaravanRecordGUID = subCaravanRecordGUID;

			AgentAttributes template = agentSettings.AgentAttributes;
			this.agentAttributes = new AgentAttributes();
			if (template != null)
			{
				this.agentAttributes.health = template.health.BaseValue;
				this.agentAttributes.maxHealth = template.maxHealth.BaseValue;
				this.agentAttributes.credits = template.credits;
				this.agentAttributes.skinType = template.skinType;
				this.agentAttributes.skinName = template.skinName;
				this.agentAttributes.speed = template.speed.BaseValue;
				this.agentAttributes.inventorySizeIncrease = template.inventorySizeIncrease.BaseValue;
			}

			this.waterAmount = agentSettings.WaterReservoirSize * agentSettings.WaterReservoirStartFill;
			this.inventory = new AgentInventory(this, agentSettings.Inventory);

			if (agentSettings.StartEncounter)
			{
				this.currentEncounterRecord.Record = EncounterUtility.CreateOrLoadRecord(agentSettings.StartEncounter);
				InteractablePointSettings startIpoi = agentSettings.StartIpoi;
				this.currentIpoiGuid = startIpoi ? startIpoi.Guid : null;
			}
		}

		public override void OnPlayerInitialized()
		{
			base.OnPlayerInitialized();

			// the controllers of loaded buffs are new: point them at this agent and let them apply their effects again
			for (int i = 0; i < buffs.Count; i++)
			{
				buffs[i].Initialize(this);
				buffs[i].Resume(this);
			}
		}

		#region Localization
		public string GetLocalizedAgentName()
		{
			return Localizer.Get(agentName);
		}

		public string GetLocalizedAgentDescription()
		{
			return Localizer.Get(Settings.Description);
		}

		/// <summary>
		/// The kind of agent; by default the name of its settings (the individual may carry a random name).
		/// </summary>
		public virtual string GetLocalizedAgentClass()
		{
			return Localizer.Get(Settings.AgentName);
		}
		#endregion

		#region Caravan
		public SubCaravanRecord GetSubCaravan()
		{
			CaravanRecord caravan = CaravanRecord;
			return caravan && subCaravanRecordGUID != null ? caravan.GetSubCaravan(subCaravanRecordGUID) : null;
		}

		/// <summary>
		/// The hero of the sub caravan this agent belongs to.
		/// </summary>
		public HeroRecord GetHero()
		{
			SubCaravanRecord subCaravan = GetSubCaravan();
			return subCaravan != null ? subCaravan.GetHero() : this as HeroRecord;
		}

		/// <summary>
		/// Removes the agent from its caravan; a hero takes its whole sub caravan with it.
		/// </summary>
		/// <param name="destroy">Whether the spawned entity is destroyed too.</param>
		public bool TryRemoveFromCaravan(bool destroy = true)
		{
			CaravanRecord caravan = CaravanRecord;
			SubCaravanRecord subCaravan = GetSubCaravan();
			if (!caravan || subCaravan == null)
			{
				return false;
			}

			if (subCaravan.GetHero() == this)
			{
				if (caravan.RemoveSubCaravan(subCaravan, destroy) != CaravanError.None)
				{
					return false;
				}

				SubCaravanRecordGUID = null;
				CaravanRecord = null;
				return true;
			}

			return subCaravan.RemoveAgent(this, destroy) == CaravanError.None;
		}

		public bool GetRadius(out float radius)
		{
			radius = agent ? agent.Radius : 0f;
			return agent;
		}

		public bool GetWorldPosition(out Vector2 worldPosition)
		{
			worldPosition = agent ? (Vector2)agent.cachedTransform.position : Vector2.zero;
			return agent;
		}
		#endregion

		#region Health
		public void AddHealthPoints(int points, bool showMessage = true)
		{
			if (IsDead || points <= 0)
			{
				return;
			}

			int oldHealth = Health;
			agentAttributes.health.BaseValue = Mathf.Min(oldHealth + points, MaxHealth);
			NotifyHealthChanged(Health - oldHealth, showMessage);
		}

		/// <summary>
		/// Removes health; at zero the agent dies and leaves its caravan.
		/// </summary>
		/// <param name="dieAnimation">Whether the entity stays to show its death (otherwise it is destroyed).</param>
		/// <param name="showMessage">Whether the loss is shown above the agent.</param>
		/// <param name="logEvent">Whether the loss is written to the travel log.</param>
		public void RemoveHealthPoints(int points, bool dieAnimation = true, bool showMessage = true, CauseOfDeath causeOfDeath = CauseOfDeath.Unknown, bool logEvent = true)
		{
			if (IsDead || points <= 0)
			{
				return;
			}

			int oldHealth = Health;
			agentAttributes.health.BaseValue = Mathf.Max(oldHealth - points, 0);
			int delta = Health - oldHealth;

			if (logEvent)
			{
				TravelLog.LogEvent("Agent - Health Removed: " + Settings.name + " " + delta);
			}

			NotifyHealthChanged(delta, showMessage);

			if (IsDead)
			{
				Die(dieAnimation, causeOfDeath);
			}
		}

		private void NotifyHealthChanged(int delta, bool showMessage)
		{
			if (delta == 0)
			{
				return;
			}

			if (OnHealthChanged != null)
			{
				OnHealthChanged(this, delta);
			}

			if (showMessage)
			{
				EventSystem.Instance.SendEvent<HealthChangedEvent>((e) =>
				{
					e.AgentRecord = this;
					e.Points = delta;
				});
			}
		}

		private void Die(bool dieAnimation, CauseOfDeath causeOfDeath)
		{
			CaravanRecord caravanBeforeDeath = CaravanRecord;
			SubCaravanRecord subCaravanBeforeDeath = GetSubCaravan();

			TravelLog.LogEvent("Agent Died: " + Settings.name + " (" + causeOfDeath + ")");

			if (dieAnimation && agent)
			{
				AbstractAgentComponent[] components = agent.GetComponentsInChildren<AbstractAgentComponent>(true);
				for (int i = 0; i < components.Length; i++)
				{
					components[i].OnDie();
				}
			}

			TryRemoveFromCaravan(!dieAnimation);

			EventSystem.Instance.SendEvent<AgentDiedEvent>((e) =>
			{
				e.AgentRecord = this;
				e.Cause = causeOfDeath;
				e.CaravanBeforeDeath = caravanBeforeDeath;
				e.SubCaravanBeforeDeath = subCaravanBeforeDeath;
			});
		}
		#endregion

		#region Water
		public void RefillWaterSupply()
		{
			waterAmount = Settings.WaterReservoirSize;
		}
		#endregion

		#region Credits
		public void AddCredits(int credits)
		{
			Credits += credits;
		}

		public bool TryRemoveCredits(int credits)
		{
			if (Credits >= credits)
			{
				Credits -= credits;
				return true;
			}
			return false;
		}
		#endregion

		#region Inventory
		/// <summary>
		/// The inventory slots the agent adds to its caravan.
		/// </summary>
		public virtual int GetMaxInventorySlots()
		{
			return inventory.Size + agentAttributes.inventorySizeIncrease.EffectiveValue;
		}

		/// <summary>
		/// Called when the hero of the agent's sub caravan equips an artifact.
		/// </summary>
		public virtual void OnEquippedArtifact(Artifact artifact)
		{
			// template method
		}

		/// <summary>
		/// Called when the hero of the agent's sub caravan removes an artifact.
		/// </summary>
		public virtual void OnRemovedArtifact(Artifact artifact)
		{
			// template method
		}
		#endregion

		#region Buffs
		/// <summary>
		/// Places the buff on this agent and starts it.
		/// </summary>
		public void AddBuff(BuffRecord buffRecord)
		{
			if (buffRecord == null || buffs.Contains(buffRecord))
			{
				return;
			}

			buffs.Add(buffRecord);
			buffRecord.Initialize(this);
			buffRecord.Start(this);

			EventSystem.Instance.SendEvent<BuffAddedEvent>((e) =>
			{
				e.AgentRecord = this;
				e.Buff = buffRecord;
			});
		}

		/// <summary>
		/// Stops and removes a buff of this agent; a buff of another agent only stops affecting this one.
		/// </summary>
		public void RemoveBuff(BuffRecord buffRecord)
		{
			if (buffRecord == null)
			{
				return;
			}

			if (buffs.Remove(buffRecord))
			{
				buffRecord.Stop(this);

				EventSystem.Instance.SendEvent<BuffRemovedEvent>((e) =>
				{
					e.AgentRecord = this;
					e.Buff = buffRecord;
				});
			}
			else if (buffRecord.DoesAffect(this))
			{
				buffRecord.RemoveAffectedTarget(this);
			}
		}

		public bool HasBuff(BuffSettings buffSettings)
		{
			for (int i = 0; i < buffs.Count; i++)
			{
				if (buffs[i].Settings == buffSettings)
				{
					return true;
				}
			}
			return false;
		}

		public BuffRecord GetBuffByGuid(string guid)
		{
			for (int i = 0; i < buffs.Count; i++)
			{
				if (buffs[i].Guid == guid)
				{
					return buffs[i];
				}
			}
			return null;
		}

		/// <summary>
		/// The buffs placed on this agent, filtered by the predicate if given.
		/// </summary>
		public List<BuffRecord> GetActiveBuffs(Predicate<BuffRecord> pred = null)
		{
			List<BuffRecord> list = new List<BuffRecord>();
			for (int i = 0; i < buffs.Count; i++)
			{
				if (pred == null || pred(buffs[i]))
				{
					list.Add(buffs[i]);
				}
			}
			return list;
		}

		/// <summary>
		/// The buffs of this agent and the buffs of its caravan that affect it.
		/// </summary>
		public List<BuffRecord> GetAffectingBuffs()
		{
			List<BuffRecord> list = GetActiveBuffs();
			CaravanRecord caravan = CaravanRecord;
			if (caravan)
			{
				List<BuffRecord> caravanBuffs = caravan.GetBuffsAffectingAgent(this);
				for (int i = 0; i < caravanBuffs.Count; i++)
				{
					if (!list.Contains(caravanBuffs[i]))
					{
						list.Add(caravanBuffs[i]);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Updates the buffs of this agent and removes those that expired.
		/// </summary>
		public void UpdateBuffs()
		{
			List<BuffRecord> current = new List<BuffRecord>(buffs);
			for (int i = 0; i < current.Count; i++)
			{
				BuffRecord buffRecord = current[i];
				if (buffs.Contains(buffRecord) && !buffRecord.Update(this))
				{
					RemoveBuff(buffRecord);
				}
			}
		}
		#endregion

		#region Behaviour records
		public void AddBehaviourRecord(AgentBehaviourRecord behaviourRecord)
		{
			behaviourRecords.Add(behaviourRecord);
		}

		public T GetBehaviourRecord<T>() where T : AgentBehaviourRecord
		{
			for (int i = 0; i < behaviourRecords.Count; i++)
			{
				T behaviourRecord = behaviourRecords[i] as T;
				if (behaviourRecord)
				{
					return behaviourRecord;
				}
			}
			return null;
		}

		/// <summary>
		/// Called every game time cycle (the economy refresh): lets the behaviour records refresh.
		/// </summary>
		public virtual void OnGameTimeCycle()
		{
			for (int i = 0; i < behaviourRecords.Count; i++)
			{
				behaviourRecords[i].OnGameTimeCycle();
			}
		}
		#endregion

		/// <summary>
		/// Takes over the state of another agent of the same settings.
		/// </summary>
		public virtual void CopyFrom(AgentRecord from)
		{
			agentName = from.agentName;
			agentAttributes.health = from.agentAttributes.health.BaseValue;
			agentAttributes.maxHealth = from.agentAttributes.maxHealth.BaseValue;
			agentAttributes.credits = from.agentAttributes.credits;
			agentAttributes.speed = from.agentAttributes.speed.BaseValue;
			agentAttributes.inventorySizeIncrease = from.agentAttributes.inventorySizeIncrease.BaseValue;
			waterAmount = from.waterAmount;
		}
	}
}
