/*
 * Holds the saved state of one caravan: an ordered set of sub-caravans, the caravan-wide
 * inventory, exhaustion, speed, encounter and duel links, and caravan-level attributes.
 * Sub-caravans live in a GUID-keyed dictionary, and a linked list of the same GUIDs gives their
 * order; every traversal walks the list and looks each entry up in the dictionary. Adding a
 * sub-caravan merges its members' inventories into the shared inventory and subscribes to its
 * agent events, which are re-raised as caravan events. Removal reverses the membership and
 * detaches those handlers. Most other methods fan out across the sub-caravans in list order and
 * add up or collect what each returns.
 */
using elbeRo;
using elbeRo.Database;
using elbeRo.Serialization;
using Caravan.Agent;
using Caravan.Buffs;
using Caravan.Duel;
using Caravan.Encounter;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace Caravan
{
	/// <summary>
	/// Saved through both data-contract serialization and Unity serialization; fields marked
	/// OptionalField may be missing from older saves and are repaired in OnDeserialized.
	/// </summary>
	[Serializable]
	[DataContract]
	public class CaravanRecord : SerializedUnique, IBuffTarget
	{
		#region Public Delegates

		/// <summary>
		/// Signature for OnAgentRemoved; destroyAgent carries the flag the sub-caravan passed when
		/// it removed the agent.
		/// </summary>
		public delegate void AgentRemovedDelegate(CaravanRecord caravanRecord, SubCaravanRecord subCaravanRecord, AgentRecord agentRecord, bool destroyAgent, SubCaravanRecord.SubCaravanDiff diff);

		public delegate void SubCaravanDelegate(SubCaravanRecord subCaravan);

		#endregion

		#region Serialized Fields

		[DataMember]
		[SerializeField]
		private string caravanAssetId = IdAsset.InvalidId;

		/// <summary>
		/// Keyed by SubCaravanRecord.Guid. Keys always match the entries of subCaravanLinks
		/// one-to-one, because AddSubCaravanInternal and RemoveSubCaravanInternal update both
		/// together; MoveSubCaravan only reorders the list.
		/// </summary>
		[SerializeField]
		[DataMember]
		private Dictionary<string, SubCaravanRecord> subCaravans = new Dictionary<string, SubCaravanRecord>();

		[DataMember]
		[SerializeField]
		private SerializedVector3 worldPosition;

		/// <summary>
		/// Order of sub-caravans; index 0 is treated as the leader by GetLeader and
		/// GetWorldPosition.
		/// </summary>
		[DataMember]
		[SerializeField]
		private LinkedList<string> subCaravanLinks = new LinkedList<string>();

		[DataMember]
		[SerializeField]
		private CaravanMovementState movementState;

		/// <summary>
		/// Kept in [0,1] by the Exhaustion setter; the field is written directly only by
		/// deserialization.
		/// </summary>
		[DataMember]
		[SerializeField]
		private float exhaustion;

		[DataMember]
		[SerializeField]
		private EncounterRef currentEncounterRecord = new EncounterRef();

		/// <summary>
		/// Shared inventory for the whole caravan; hero and agent inventories are emptied into it
		/// when they join.
		/// </summary>
		[OptionalField(VersionAdded = 2)]
		[DataMember]
		[SerializeField]
		private CaravanInventory inventory;

		[DataMember]
		[SerializeField]
		private CaravanSpeed caravanSpeed;

		[OptionalField(VersionAdded = 2)]
		[DataMember]
		[SerializeField]
		public CaravanAttributes attributes;

		/// <summary>
		/// A save without this field loads it as 0, which OnDeserialized resets to 1.
		/// </summary>
		[OptionalField(VersionAdded = 3)]
		[DataMember]
		[SerializeField]
		public float randomEncounterIntervalModifier = 1.0f;
		
		[NonSerialized]
		[IgnoreDataMember]
		private AbstractDuel currentDuel;

		[NonSerialized]
		[IgnoreDataMember]
		private CaravanController controller;

		/// <summary>
		/// Starts true on a new record, but OnDeserialized sets it to false, so a loaded caravan
		/// begins outside the dead zone.
		/// </summary>
		[NonSerialized]
		[IgnoreDataMember]
		private bool isInDeadZone = true;

		#endregion

		#region Events

		/// <summary>
		/// Subscriber lists are excluded from serialization, so a loaded record starts with no
		/// listeners.
		/// </summary>
		[field: NonSerialized]
		public event Action<CaravanRecord, SubCaravanRecord> OnSubCaravanAdded;
 
		[field: NonSerialized]
		public event Action<CaravanRecord, SubCaravanRecord, bool> OnSubCaravanRemoved;
 
		[field: NonSerialized]
		public event Action<CaravanRecord, SubCaravanRecord, AgentRecord, SubCaravanRecord.SubCaravanDiff> OnAgentAdded;

		[field: NonSerialized]
		public event AgentRemovedDelegate OnAgentRemoved;
 
		[field: NonSerialized]
		public event Action<CaravanRecord, SubCaravanRecord, SubCaravanRecord> OnSubCaravanMoved;

		#endregion

		#region Properties

		[IgnoreDataMember]
		public bool IsLocalPlayerCaravan
		{
			// Compares by reference with the local player's caravan; false until the local player
			// is initialized.
			get { return LocalPlayer.Instance.IsInitialized && LocalPlayer.Instance.Record.CaravanRecord == this; }
		}

		[IgnoreDataMember]
		public CaravanMovementState MovementState
		{
			get { return movementState; }
			set
			{
				movementState = value;
			}
		}

		[IgnoreDataMember]
		public bool IsInDeadZone
		{
			get { return isInDeadZone; }
			set { isInDeadZone = value; }
		}

		[IgnoreDataMember]
		public bool IsResting
		{
			get { return movementState == CaravanMovementState.Resting; }
		}

		[IgnoreDataMember]
		public bool IsWandering
		{
			get { return movementState == CaravanMovementState.Wandering; }
		}

		/// Normalized [0,1] exhaustion
		[IgnoreDataMember]
		public float Exhaustion
		{
			get { return exhaustion; }
			// Clamp example: 0.9 plus 0.3 stores 1.0; a result below zero stores 0.
			private set { exhaustion = Mathf.Clamp01(value); }
		}

		[IgnoreDataMember]
		public CaravanState State
		{
			// Exhausted once Exhaustion reaches the display bound; below it the caravan reports
			// Rested.
			get { return Exhaustion >= GameSettings.ExhaustedDisplayBound ? CaravanState.Exhausted : CaravanState.Rested; }
		}

		[IgnoreDataMember]
		public EncounterRecord CurrentEncounterRecord
		{
			get { return currentEncounterRecord; }
			set
			{
				// Replaces the record inside the existing EncounterRef wrapper, then hands that
				// same wrapper to every sub-caravan in link order.
				currentEncounterRecord.Record = value;

				// Update the hero associated to this caravan record
				for (LinkedListNode<string> link = subCaravanLinks.First; link != null; link = link.Next)
				{
					SubCaravanRecord subCaravan = subCaravans[link.Value];
					subCaravan.SetCurrentEncounter(currentEncounterRecord);
				}
			}
		}

		[IgnoreDataMember]
		public bool IsAlive
		{
			get { return NumSubCaravans > 0; }
		}

		[IgnoreDataMember]
		public IEnumerator<SubCaravanRecord> SubCaravans
		{
			get
			{
				// Iterator block: each read of the property returns a new enumerator that walks
				// the links lazily, resolving each GUID through the dictionary as it goes.
				LinkedListNode<string> subCaravanLink = subCaravanLinks.First;
				while (subCaravanLink != null)
				{
					yield return subCaravans[subCaravanLink.Value];
					subCaravanLink = subCaravanLink.Next;
				}
			}
		}

		[IgnoreDataMember]
		public AbstractDuel CurrentDuel
		{
			get { return currentDuel; }
			set
			{
				// Also pushed to every sub-caravan hero, so heroes and caravan report the same
				// duel.
				currentDuel = value;
				this.ForEachSubCaravan(
					(s) =>
					{
						HeroRecord hero = s.GetHero();
						if (hero)
						{
							hero.CurrentDuel = value;
						}
					});
			}
		}

		[IgnoreDataMember]
		public bool IsFighting
		{
			// The `is` test on its own already yields false for null.
			get { return currentDuel != null && currentDuel is Caravan.Duel.Combat; }
		}

		[IgnoreDataMember]
		public bool IsBartering
		{
			get { return currentDuel != null && currentDuel is Caravan.Duel.Barter; }
		}

		[IgnoreDataMember]
		public CaravanController Controller
		{
			get { return controller; }
			set { controller = value; }
		}

		[IgnoreDataMember]
		public string CaravanAssetId
		{
			get { return caravanAssetId; }
			set { caravanAssetId = value; }
		}

		[IgnoreDataMember]
		public int NumSubCaravans
		{
			get { return subCaravanLinks.Count; }
		}

		[IgnoreDataMember]
		public Vector3 WorldPosition
		{
			get { return worldPosition.ToVector3(); }
			set { worldPosition.FromVector3(value); }
		}

		[IgnoreDataMember]
		public Caravan.ItemSystem.AbstractInventory Inventory
		{
			get { return inventory; }
		}

		[IgnoreDataMember]
		public CaravanSpeed CaravanSpeed
		{
			get { return caravanSpeed; }
			set
			{
				caravanSpeed = value;
				// The change event is sent on every assignment, even when the value is the same;
				// the event object comes from the object pool.
				Singleton<EventSystem>.Instance.SendEvent(
					ObjectPoolManager.CreateObject<Caravan.Events.Caravan.SpeedChangedEvent>(
						e => { e.CaravanRecord = this; }));
			}
		}

		[IgnoreDataMember]
		public bool IsInVisbleEncounter
		{
			get
			{
				// Null-safe: with no current encounter, or no settings on it, the caravan is not
				// in a visible encounter.
				EncounterSettings encounterSettings = CurrentEncounterRecord ? CurrentEncounterRecord.EncounterSettings : null;
				return encounterSettings && encounterSettings.IsVisible;
			}
		}

		public float RandomEncounterIntervalModifier
		{
			get
			{
				// Never returns zero or a negative value, since it is used as a scale factor in
				// GetRandomEncounterInterval.
				return Mathf.Max(Single.Epsilon, randomEncounterIntervalModifier);
			}
			set
			{
				randomEncounterIntervalModifier = Mathf.Max(Single.Epsilon, value);
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Deserialization does not run this constructor, which is why OnDeserialized recreates
		/// inventory and attributes when they are absent.
		/// </summary>
		public CaravanRecord()
		{
			inventory = new CaravanInventory(this, null);
			attributes = new CaravanAttributes();
		}

		#endregion

		#region SubCaravans
		/// <summary>
		/// Links the hero to the new sub-caravan before adding it, because the add checks use
		/// subCaravanRecord.HeroRecord. On failure the links are undone and the out value is set to
		/// null.
		/// </summary>
		public CaravanError AddHero(HeroRecord hero, out SubCaravanRecord subCaravanRecord)
		{
			subCaravanRecord = new SubCaravanRecord();
			subCaravanRecord.HeroRecord = hero;
			hero.SubCaravanRecordGUID = subCaravanRecord.Guid;
			hero.CaravanRecord = this;

			CaravanError addError = AddSubCaravan(subCaravanRecord);

			if (addError == CaravanError.None)
			{
				// The hero receives the caravan's current encounter only after a successful add.
				hero.CurrentEncounterRecord = CurrentEncounterRecord;
			}
			else
			{
				hero.SubCaravanRecordGUID = null;
				hero.CaravanRecord = null;
				subCaravanRecord = null;
			}

			return addError;
		}

		public SubCaravanRecord GetSubCaravan(string guid)
		{
			SubCaravanRecord subCaravan;
			return subCaravans.TryGetValue(guid, out subCaravan) ? subCaravan : null;
		}

		/// <summary>
		/// Public path for adding: on success it logs, runs the caravan achievement check, raises
		/// OnSubCaravanAdded, and sends a HerosChangedEvent with no previous hero.
		/// CreateSubCaravanRecord goes through the internal add and skips all of these.
		/// </summary>
		public CaravanError AddSubCaravan(SubCaravanRecord record)
		{
			CaravanError error = AddSubCaravanInternal(record);

			if (error == CaravanError.None)
			{
				TravelLog.LogEvent("Caravan SubCaravan Added");

				Caravan.Steamworks.SteamStatsAndAchievements.Instance.CheckCaravanAchievements();

				if (OnSubCaravanAdded != null)
				{
					OnSubCaravanAdded(this, record);
				}

				// Dispatch Hero changed
				Singleton<EventSystem>.Instance.SendEvent(
					ObjectPoolManager.CreateObject<Caravan.Events.Caravan.HerosChangedEvent>(
						e =>
						{
							e.CaravanRecord = this;
							e.SubCaravanRecord = record;
							e.PreviousHero = null;
							e.CurrentHero = record.GetHero();
						}));
			}

			return error;
		}

		/// <summary>
		/// Returns combined flags, so several reasons can be reported at once. Example: a caravan
		/// with seven sub-caravans that already holds this hero returns
		/// MaxNumberOfSubCaravansReached | HeroIsAlreadyPartInsideYourCaravan.
		/// </summary>
		public CaravanError CanAddHero(HeroRecord heroRecord)
		{
			CaravanError canAddResult = CaravanError.None;

			// Seven or more sub-caravans blocks any further addition.
			if (NumSubCaravans >= 7)
			{
				canAddResult |= CaravanError.MaxNumberOfSubCaravansReached;
			}

			this.ForEachSubCaravan(
				(subCaravan) =>
				{
					// The membership check compares hero references, not GUIDs.
					if (subCaravan.HeroRecord == heroRecord)
					{
						canAddResult |= CaravanError.HeroIsAlreadyPartInsideYourCaravan;
					}
				});

			return canAddResult;
		}

		private CaravanError AddSubCaravanInternal(SubCaravanRecord subCaravanRecord)
		{
			CaravanError error = CanAddHero(subCaravanRecord.HeroRecord);

			// A duplicate GUID is rejected even when the hero checks pass, which keeps the
			// dictionary and the link list unique.
			if (subCaravans.ContainsKey(subCaravanRecord.Guid))
			{
				error |= CaravanError.SubCaravanAlreadyInCaravan;
			}

			if (error == CaravanError.None)
			{
				// The dictionary and the list are updated together; GetSubCaravanAt and the other
				// traversals rely on the two matching.
				subCaravans[subCaravanRecord.Guid] = subCaravanRecord;
				subCaravanLinks.AddLast(subCaravanRecord.Guid);
				subCaravanRecord.CaravanRecord = this;

				HeroRecord heroRecord = subCaravanRecord.GetHero();
				if (heroRecord)
				{
					heroRecord.CaravanRecord = this;
					// Items move into the shared caravan inventory, and the member's own inventory
					// is then cleared so nothing is counted twice.
					inventory.Join(heroRecord.Inventory);
					heroRecord.Inventory.Clear();
				}

				for (int i = 0; i < subCaravanRecord.NumberOfAgents; i++)
				{
					AgentRecord agent = subCaravanRecord.GetAgentAt(i);
					agent.CaravanRecord = this;
					inventory.Join(agent.Inventory);
					agent.Inventory.Clear();
				}

				// RemoveSubCaravan detaches these handlers; OnPlayerInitialized attaches them to
				// sub-caravans that were loaded rather than added.
				subCaravanRecord.OnAgentAdded += HandleAgentAddedEvent;
				subCaravanRecord.OnAgentRemoved += HandleAgentRemovedEvent;
			}

			return error;
		}

		/// <summary>
		/// Sums base inventory size plus the inventory-size bonus for every matching agent, avatar
		/// and quest agents included. Example: sizes 4 and 6 with bonuses 1 and 0 give 11.
		/// </summary>
		public int GetInventoryCapacity(AgentBehaviourType agentType)
		{
			List<AgentRecord> agents = new List<AgentRecord>();
			// GetAgents appends to the list; it starts empty here, so only this caravan's agents
			// are counted.
			GetAgents(ref agents, agentType, true, true);

			int capacity = 0;
			for (int i = 0, length = agents.Count; i < length; i++)
			{
				AgentRecord agent = agents[i];
				capacity += agent.Inventory.Size + agent.AgentAttributes.inventorySizeIncrease.EffectiveValue;
			}

			return capacity;
		}

		/// <summary>
		/// Builds a sub-caravan from settings, creating or loading the hero and each agent record
		/// with this caravan and the new GUID. Every created record is appended to the caller's
		/// caravanAgents, even when the final add returns an error.
		/// </summary>
		public CaravanError CreateSubCaravanRecord(CaravanSettings caravanSettings,
																							 ref List<AgentRecord> caravanAgents,
																							 string heroName = null,
																							 AgentSettings hero = null)
		{
			// Missing hero settings throw before any record is created.
			if (!caravanSettings.Hero)
			{
				throw new NullReferenceException("The hero settings of the sub-caravan is null!");
			}

			SubCaravanRecord subCaravanRecord = new SubCaravanRecord(caravanSettings);
			HeroRecord heroRecord = (HeroRecord)AgentUtility.CreateOrLoadAgentRecord(hero ?? caravanSettings.Hero,
																																							 heroName,
																																							 this,
																																							 subCaravanRecord.Guid);

			// A null hero is logged and the sub-caravan is still built, without a hero.
			if (heroRecord == null)
			{
				Debug.LogError("The hero record is null!");
			}
			else
			{
				caravanAgents.Add(heroRecord);
				subCaravanRecord.HeroRecord = heroRecord;
			}

			for (int i = 0, length = caravanSettings.NumberOfAgents; i < length; i++)
			{
				AgentSettings agentSettings = caravanSettings.GetAgentAt(i);
				// Empty agent slots in the settings are skipped.
				if (!agentSettings)
					continue;

				AgentRecord agentRecord = AgentUtility.CreateOrLoadAgentRecord(agentSettings, null, this, subCaravanRecord.Guid);
				if (agentRecord != null)
				{
					caravanAgents.Add(agentRecord);
					subCaravanRecord.AddAgent(agentRecord);
				}
				else
				{
					Debug.LogError("The agent record is null!");
				}
			}

			// Goes through the internal add, so OnSubCaravanAdded and HerosChangedEvent are not
			// raised for sub-caravans created here.
			return AddSubCaravanInternal(subCaravanRecord);
		}

		/// <summary>
		/// Relays a sub-caravan's agent-added event as this caravan's OnAgentAdded, after logging
		/// and running the caravan achievement check.
		/// </summary>
		private void HandleAgentAddedEvent(SubCaravanRecord subCaravanRecord, AgentRecord agentRecord,
																			 SubCaravanRecord.SubCaravanDiff diff)
		{
			TravelLog.LogEvent("Caravan - Agent Added: " + agentRecord.Settings.name);

			Caravan.Steamworks.SteamStatsAndAchievements.Instance.CheckCaravanAchievements();

			if (OnAgentAdded != null)
			{
				OnAgentAdded(this, subCaravanRecord, agentRecord, diff);
			}
		}

		/// <summary>
		/// Relays a sub-caravan's agent-removed event as OnAgentRemoved and passes the destroy flag
		/// through.
		/// </summary>
		private void HandleAgentRemovedEvent(SubCaravanRecord subCaravanRecord, AgentRecord agentRecord, bool destroy,
																				 SubCaravanRecord.SubCaravanDiff diff)
		{
			TravelLog.LogEvent("Caravan Agent Removed: " + agentRecord.Settings.name);

			if (OnAgentRemoved != null)
			{
				OnAgentRemoved(this, subCaravanRecord, agentRecord, destroy, diff);
			}
		}

		/// <summary>
		/// Detaches first; if the GUID is not a member, nothing else happens and the error is
		/// returned.
		/// </summary>
		public CaravanError RemoveSubCaravan(SubCaravanRecord subCaravanRecord, bool destroy = true)
		{
			CaravanError error = RemoveSubCaravanInternal(subCaravanRecord.Guid);

			if (error == CaravanError.None)
			{
				TravelLog.LogEvent("Caravan SubCaravan Removed");

				// Read before the agents are removed so the HerosChangedEvent can report it as
				// PreviousHero.
				HeroRecord heroRecord = subCaravanRecord.GetHero();

				// The handlers are still attached here, so agent-removed events raised during this
				// call still reach OnAgentRemoved.
				subCaravanRecord.RemoveAllAgents(destroy);

				subCaravanRecord.OnAgentAdded -= HandleAgentAddedEvent;
				subCaravanRecord.OnAgentRemoved -= HandleAgentRemovedEvent;

				if (OnSubCaravanRemoved != null)
				{
					OnSubCaravanRemoved(this, subCaravanRecord, destroy);
				}

				// Dispatch Heros changed
				Singleton<EventSystem>.Instance.SendEvent(
					ObjectPoolManager.CreateObject<Caravan.Events.Caravan.HerosChangedEvent>(
						e =>
						{
							e.CaravanRecord = this;
							e.SubCaravanRecord = subCaravanRecord;
							e.PreviousHero = heroRecord;
							e.CurrentHero = null;
						}));
			}

			return error;
		}

		/// <summary>
		/// Clears the sub-caravan's back reference to this caravan as well as removing its GUID
		/// from both collections.
		/// </summary>
		private CaravanError RemoveSubCaravanInternal(string guid)
		{
			CaravanError error = CaravanError.None;

			if (subCaravans.ContainsKey(guid))
			{
				SubCaravanRecord record = subCaravans[guid];
				subCaravans.Remove(guid);
				subCaravanLinks.Remove(guid);
				record.CaravanRecord = null;
			}
			else
			{
				error |= CaravanError.SubCaravanIsNotPartOfTheCaravan;
			}

			return error;
		}

		/// <summary>
		/// Walks the list from the front, so cost grows with the index. Out-of-range indices,
		/// including any index on an empty caravan, return null.
		/// </summary>
		public SubCaravanRecord GetSubCaravanAt(int index)
		{
			if (index < 0 || index >= subCaravanLinks.Count)
			{
				return null;
			}

			// Example for index 2: the walk skips two nodes and stops at the third, because num is
			// compared before it is incremented.
			LinkedListNode<string> link = subCaravanLinks.First;
			int num = 0;
			while (link != null)
			{
				if (num++ == index)
				{
					break;
				}
				link = link.Next;
			}

			return GetSubCaravan(link.Value);
		}

		/// <summary>
		/// Gets the list of SubCaravans with free agent slots.
		/// </summary>
		/// <param name="list">The list of sub caravans with a non-zero number of free agent slots</param>
		/// <param name="includeQuestSubcaravans">Whether to include quest subcaravans when counting free agent slots</param>
		public void FindSubCaravansWithFreeSlots(ref List<SubCaravanRecord> list, bool includeQuestSubcaravans = false)
		{
			// Appends to the caller's list without clearing it first.
			for (LinkedListNode<string> link = subCaravanLinks.First; link != null; link = link.Next)
			{
				SubCaravanRecord subCaravan = subCaravans[link.Value];
				if (subCaravan != null && subCaravan.GetNumberOfFreeSlots(includeQuestSubcaravans) > 0)
				{
					list.Add(subCaravan);
				}
			}
		}

		/// <summary>
		/// Gets the first SubCaravan with a free agent slot.
		/// </summary>
		/// <param name="includeQuestSubcaravans">Whether to include quest subcaravans when counting free agent slots</param>
		public SubCaravanRecord FindFirstSubCaravanWithFreeSlots(bool includeQuestSubcaravans = false)
		{
			for (LinkedListNode<string> link = subCaravanLinks.First; link != null; link = link.Next)
			{
				SubCaravanRecord subCaravan = subCaravans[link.Value];
				if (subCaravan != null && subCaravan.GetNumberOfFreeSlots(includeQuestSubcaravans) > 0)
				{
					return subCaravan;
				}
			}

			return null;
		}

		/// <summary>
		/// Matches by reference and returns the 0-based position; a null argument or a non-member
		/// returns -1.
		/// </summary>
		public int GetIndexOfSubCaravan(SubCaravanRecord subCaravan)
		{
			LinkedListNode<string> link = subCaravanLinks.First;
			int nodeCount = 0;
			while (subCaravan != null && link != null)
			{
				if(subCaravans[link.Value] == subCaravan)
				{
					return nodeCount;
				}

				nodeCount++;
				link = link.Next;
			}

			return -1;
		}

		public SubCaravanRecord GetPreviousSubCaravan(SubCaravanRecord subCaravan)
		{
			return GetPreviousSubCaravan(subCaravan.Guid);
		}

		/// <summary>
		/// Null when the GUID is not in the list or is already first.
		/// </summary>
		public SubCaravanRecord GetPreviousSubCaravan(string guid)
		{
			LinkedListNode<string> link = subCaravanLinks.Find(guid);
			if (link != null && link.Previous != null)
				return GetSubCaravan(link.Previous.Value);

			return null;
		}

		public SubCaravanRecord GetNextSubCaravan(SubCaravanRecord subCaravan)
		{
			return GetNextSubCaravan(subCaravan.Guid);
		}

		public SubCaravanRecord GetNextSubCaravan(string guid)
		{
			LinkedListNode<string> link = subCaravanLinks.Find(guid);
			if (link != null && link.Next != null)
				return GetSubCaravan(link.Next.Value);

			return null;
		}

		/// <summary>
		/// Reinserts the sub-caravan right after previous. If previous is null or not in the list,
		/// including the case where it is the moved sub-caravan itself, it becomes first. Returns
		/// false without raising OnSubCaravanMoved when the sub-caravan is not a member.
		/// </summary>
		public bool MoveSubCaravan(SubCaravanRecord subCaravan, SubCaravanRecord previous)
		{
			string guid = subCaravan.Guid;
			if (subCaravanLinks.Remove(guid))
			{
				LinkedListNode<string> newPreviousLink = null;
				if (previous != null)
				{
					newPreviousLink = subCaravanLinks.Find(previous.Guid);
				}

				if (newPreviousLink != null)
				{
					subCaravanLinks.AddAfter(newPreviousLink, guid);
				}
				else
				{
					subCaravanLinks.AddFirst(guid);
				}

				if (OnSubCaravanMoved != null)
				{
					OnSubCaravanMoved(this, subCaravan, previous);
				}

				return true;
			}

			return false;
		}

		#endregion

		#region Agents

		/// <summary>
		/// Keeps a hero when every bit of its profession lies inside the mask. Example: a Merchant
		/// passes for Merchant | Scout.
		/// </summary>
		public List<HeroRecord> GetHeroes(HeroProfessionType profession)
		{
			List<HeroRecord> heroMembers = new List<HeroRecord>();
			this.ForEachSubCaravan(
				(s) =>
				{
					HeroRecord hero = s.GetHero();
					if (hero && (hero.ProfessionType & profession) == hero.ProfessionType)
					{
						heroMembers.Add(hero);
					}
				});

			return heroMembers;
		}

		/// <summary>
		/// The hero of the first sub-caravan in link order.
		/// </summary>
		public AgentRecord GetLeader()
		{
			return GetSubCaravanAt(0).GetHero();
		}

		/// <summary>
		/// Appends matches from every sub-caravan in link order, without clearing the list.
		/// </summary>
		public void GetAgents(ref List<AgentRecord> agents, AgentBehaviourType agentType, bool includeAvatar,
													bool includeQuestAgents)
		{
			for (LinkedListNode<string> link = subCaravanLinks.First; link != null; link = link.Next)
			{
				subCaravans[link.Value].GetAgents(ref agents, agentType, includeAvatar, includeQuestAgents);
			}
		}

		/// <summary>
		/// Finds all Agents in the caravan using the given predicate
		/// </summary>
		public List<AgentRecord> GetAgents(Predicate<AgentRecord> predicate)
		{
			// Creates a new list on each call, unlike FindAgents, which appends to one supplied by
			// the caller.
			List<AgentRecord> agents = new List<AgentRecord>();
			ForEachSubCaravan(
					(subCaravan) =>
					{
						agents.AddRange(subCaravan.GetAgents(predicate));
					});

			return agents;
		}

		/// <summary>
		/// Finds all Agents using the given predicate
		/// </summary>
		public void FindAgents(ref List<AgentRecord> agents, Predicate<AgentRecord> predicate)
		{
			for (LinkedListNode<string> link = subCaravanLinks.First; link != null; link = link.Next)
			{
				this.subCaravans[link.Value].FindAgents(ref agents, predicate);
			}
		}

		/// <summary>
		/// Finds the first Agent using the given predicate. Search is depth-first through the caravan, i.e. the Sub-Caravans are searched in linear fashion, followed by a Sub-Caravan's Agent List
		/// </summary>
		public AgentRecord FindFirstAgent(Predicate<AgentRecord> predicate)
		{
			for (LinkedListNode<string> link = subCaravanLinks.First; link != null; link = link.Next)
			{
				AgentRecord agentRecord = subCaravans[link.Value].FindFirstAgent(predicate);
				if (agentRecord)
				{
					return agentRecord;
				}
			}

			return null;
		}

		/// <summary>
		/// Succeeds only when the agent points to this caravan, its sub-caravan GUID resolves here,
		/// and that sub-caravan reports no error.
		/// </summary>
		public bool TryRemoveAgent(AgentRecord agentRecord)
		{
			if (agentRecord.CaravanRecord == this)
			{
				SubCaravanRecord subCaravan = GetSubCaravan(agentRecord.SubCaravanRecordGUID);
				if (subCaravan != null)
				{
					return subCaravan.RemoveAgent(agentRecord) == CaravanError.None;
				}
			}

			return false;
		}

		/// <summary>
		/// The first hero in link order whose IsAvatar is set; null if there is none.
		/// </summary>
		public HeroRecord GetAvatar()
		{
			for (LinkedListNode<string> link = subCaravanLinks.First; link != null; link = link.Next)
			{
				HeroRecord hero = subCaravans[link.Value].GetHero();
				if (hero != null && hero.IsAvatar)
				{
					return hero;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the number of free agent slots. Agents on non-mandatory slots can sometimes be considered as free agent slots
		/// </summary>
		/// <param name="includeQuestSubcaravans">Whether to include quest subcaravans when counting free agent slots</param>
		public int GetNumberOfFreeSlots(bool includeQuestSubcaravans = false)
		{
			// The sum of each sub-caravan's count, with the quest flag passed through to each one.
			int numFreeSlots = 0;
			this.ForEachSubCaravan(
					(s) =>
					{
						numFreeSlots += s.GetNumberOfFreeSlots(includeQuestSubcaravans);
					});

			return numFreeSlots;
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Runs after loading to fill in runtime state and repair fields that older saves lack.
		/// </summary>
		[OnDeserialized]
		private void OnDeserialized(StreamingContext sc)
		{
			this.controller = null;
			this.isInDeadZone = false;

			// Backwards compatibility
			if (inventory == null)
			{
				// Create a temporary inventory from the subcaravan inventories
				HeroRecord leader = GetAvatar();

				// Migration for saves without a caravan inventory: every hero and agent inventory
				// is merged into a new shared one and then cleared, the same as when members join.
				inventory = new CaravanInventory(this, null);
				this.ForEachSubCaravan(
					(subCaravan) =>
					{
						HeroRecord subCaravanHero = subCaravan.GetHero();
						if (subCaravanHero)
						{
							inventory.Join(subCaravanHero.Inventory);
							subCaravanHero.Inventory.Clear();
						}

						subCaravan.ForEachAgent(
							(agent) =>
							{
								inventory.Join(agent.Inventory);
								agent.Inventory.Clear();
							});
					});
			}

			//To prevent old caravans to be messed up
			if (attributes == null)
			{
				// Older saves without attributes get fresh defaults.
				attributes = new CaravanAttributes();
			}

			// Catches both a missing field (loaded as 0) and any stored value below
			// Single.Epsilon.
			if (randomEncounterIntervalModifier < Single.Epsilon)
			{
				randomEncounterIntervalModifier = 1.0f;
			}
		}

		/// <summary>
		/// Re-attaches the agent handlers to every sub-caravan in the dictionary after each one has
		/// been initialized.
		/// </summary>
		public override void OnPlayerInitialized()
		{
			base.OnPlayerInitialized();

			foreach (SubCaravanRecord subCaravanRecord in subCaravans.Values)
			{
				subCaravanRecord.OnPlayerInitialized();

				subCaravanRecord.OnAgentAdded += HandleAgentAddedEvent;
				subCaravanRecord.OnAgentRemoved += HandleAgentRemovedEvent;
			}
		}

		#endregion

		#region Buffs
		public void UpdateBuffs()
		{
			this.ForEachSubCaravan(
				(s) =>
				{
					s.UpdateBuffs();
				});
		}

		/// <summary>
		/// Collects buffs from sub-caravan heroes only. The predicate is passed to each hero and
		/// then applied again to the combined list, so the result matches it whatever each hero
		/// does with it.
		/// </summary>
		public List<BuffRecord> GetActiveBuffs(Predicate<BuffRecord> pred = null)
		{
			List<BuffRecord> buffs = new List<BuffRecord>();
			this.ForEachSubCaravan(
				(s) =>
				{
					HeroRecord hero = s.GetHero();
					if (hero)
					{
						List<BuffRecord> heroBuffs = hero.GetActiveBuffs(pred);
						buffs.AddRange(heroBuffs);
					}
				});

			if (pred != null)
			{
				for (int i = buffs.Count - 1; i >= 0; i--)
				{
					if (!pred(buffs[i]))
					{
						buffs.RemoveAt(i);
					}
				}
			}

			return buffs;
		}

		/// <summary>
		/// Filters the active buffs down to those that affect the agent, and drops any null
		/// entries.
		/// </summary>
		public List<BuffRecord> GetBuffsAffectingAgent(AgentRecord agent, Predicate<BuffRecord> pred = null)
		{
			List<BuffRecord> buffs = GetActiveBuffs(pred);
			for (int i = buffs.Count - 1; i >= 0; i--)
			{
				if (buffs[i] == null || !buffs[i].DoesAffect(agent))
				{
					buffs.RemoveAt(i);
				}
			}

			return buffs;
		}

		/// <summary>
		/// Checks only sub-caravan heroes, not other agents.
		/// </summary>
		public List<AgentRecord> GetAgentsAffectedByBuff(BuffRecord buffRecord)
		{
			List<AgentRecord> agents = new List<AgentRecord>();
			this.ForEachSubCaravan(
				(s) =>
				{
					HeroRecord hero = s.GetHero();
					if (hero && buffRecord.DoesAffect(hero))
					{
						agents.Add(hero);
					}
				});

			return agents;
		}
		#endregion

		#region Bounds

		public Bounds GetWorldBounds()
		{
			// Starts as a zero-size box at the origin, so the box that Encapsulate grows also
			// contains the origin.
			Bounds bounds = new Bounds();
			this.ForEachSubCaravan(
					(s) =>
					{
						bounds.Encapsulate(s.GetWorldBounds());
					});

			return bounds;
		}

		/// <summary>
		/// Uses the first sub-caravan only; returns false with a zero vector when the caravan is
		/// empty.
		/// </summary>
		public bool GetWorldPosition(out Vector2 worldPosition)
		{
			worldPosition = Vector2.zero;
			if (subCaravans.Count > 0)
			{
				SubCaravanRecord subCaravan = GetSubCaravanAt(0);
				if (subCaravan != null)
				{
					return subCaravan.GetWorldPosition(out worldPosition);
				}
			}

			return false;
		}

		#endregion

		#region Supplies

		/// <summary>
		/// Example: sub-caravan slots 10 and 8 with an inventory-size factor of 1.25 give
		/// floor(22.5) = 22.
		/// </summary>
		public int GetMaxInventorySlots()
		{
			int maxInventorySlots = 0;
			this.ForEachSubCaravan(
					(s) =>
					{
						maxInventorySlots += s.GetMaxInventorySlots();
					});

			return Mathf.FloorToInt(maxInventorySlots * attributes.inventorySize.EffectiveValue);
		}

		/// <summary>
		/// Ignored while exhaustion is disabled in the game settings; the setter clamps the result
		/// to [0,1].
		/// </summary>
		public void IncreaseExhaustion(float exhaustion)
		{
			if (!GameSettings.DisableExhaustion)
			{
				Exhaustion += exhaustion;
			}
		}
		public void DecreaseExhaustion(float exhaustion)
		{
			if (!GameSettings.DisableExhaustion)
			{
				Exhaustion -= exhaustion;
			}
		}
		/// <summary>
		/// Unlike the increase and decrease methods, this ignores the exhaustion-disabled setting
		/// and always applies the value, still clamped.
		/// </summary>
		public void SetExhaustion(float exhaustion)
		{
			Exhaustion = exhaustion;
		}

		/// <summary>
		/// Runs only outside any encounter and duel, or while resting; ApplyThirstHealthDrain and
		/// UpdateWaterConsumption use the same gate.
		/// </summary>
		internal void UpdateWaterDistribution()
		{
			//Temporary fix to problem with NRE when caravan is created after battle ends.
			if ((!CurrentEncounterRecord && CurrentDuel == null) || IsResting)
			{
				this.ForEachSubCaravan(
					(s) =>
					{
						s.UpdateWaterDistribution();
					});
			}
		}

		/// <summary>
		/// Uses the caravan's current speed setting for every sub-caravan, whatever the exhaustion
		/// argument is.
		/// </summary>
		public float GetWaterConsumption(float totalDays = 1.0f, float exhaustion = 0.0f)
		{
			float waterConsumption = 0.0f;
			this.ForEachSubCaravan(
				(s) =>
				{
					waterConsumption += s.GetWaterConsumption(totalDays, exhaustion, caravanSpeed);
				});

			return waterConsumption;
		}

		public void UpdateWaterConsumption(float deltaTimeInDays)
		{
			//Temporary fix to problem with NRE when caravan is created after battle ends.
			if ((!CurrentEncounterRecord && CurrentDuel == null) || IsResting)
			{
				this.ForEachSubCaravan(
					(s) =>
					{
						// While resting, each sub-caravan gets zero exhaustion and the
						// CaravanSpeed enum value 0 in place of the caravan's settings.
						s.UpdateWaterConsumption(deltaTimeInDays, IsResting ? 0.0f : Exhaustion, (CaravanSpeed)(IsResting ? 0 : (int)caravanSpeed));
					});
			}
		}

		public void ApplyThirstHealthDrain()
		{
			if ((!CurrentEncounterRecord && CurrentDuel == null) || IsResting)
			{
				this.ForEachSubCaravan(
					(s) =>
					{
						s.ApplyThirstHealthDrain();
					});
			}
		}

		public void RefillWaterSupply()
		{
			this.ForEachSubCaravan(
					(s) =>
					{
						s.RefillWaterSupply();
					});
		}

		public void RefillHealth()
		{
			this.ForEachSubCaravan(
					(s) =>
					{
						s.RefillHealth();
					});
		}

		/// <summary>
		/// Draws water from the emptiest non-empty waterskin first and returns the amount that
		/// could not be removed. Example: asking for 5 from skins holding 2 and 4 takes 2 from the
		/// first, then 3 from the second, and returns 0.
		/// </summary>
		public int TryRemoveWater(int waterAmount)
		{
			List<Caravan.ItemSystem.Extensions.WaterskinItemRecord> waterskins = new List<Caravan.ItemSystem.Extensions.WaterskinItemRecord>();
			GetWaterskins(ref waterskins, Caravan.ItemSystem.WaterskinState.Filled | Caravan.ItemSystem.WaterskinState.Full);

			int leftOverWater = waterAmount;
			// Stops when the request is met or no waterskin in the Filled or Full state remains.
			while (leftOverWater > 0 && waterskins.Count > 0)
			{
				Caravan.ItemSystem.Extensions.WaterskinItemRecord emptiestWaterskin = GetEmptiestWaterskin(waterskins);
				if(emptiestWaterskin != null)
				{
					leftOverWater = emptiestWaterskin.TryRemoveCount(leftOverWater);
				}
				// Drops skins whose state has left Filled | Full, so a skin drained to empty is
				// not chosen again.
				FilterWaterskins(ref waterskins, Caravan.ItemSystem.WaterskinState.Filled | Caravan.ItemSystem.WaterskinState.Full);
			}

			// The water-changed event is sent only when some water actually moved.
			if (leftOverWater != waterAmount)
			{				
				Singleton<EventSystem>.Instance.SendEvent(
					ObjectPoolManager.CreateObject<Caravan.Events.Caravan.WaterChangedEvent>(
						e => {
							e.CaravanRecord = this;
						}));
			}

			return leftOverWater;
		}

		public void EmptyWaterReservoirs()
		{
			this.ForEachSubCaravan(
					(s) =>
					{
						s.EmptyWaterReservoirs();
					});
		}

		/// <summary>
		/// Reads the totals from the shared caravan inventory, not from the sub-caravans.
		/// </summary>
		public void GetWaterskinData(out int waterAmount, out int maxWaterAmount)
		{
			Inventory.GetWaterAmount(out waterAmount, out maxWaterAmount);
		}

		public int GetWaterInWaterskins()
		{
			int waterAmount = 0;
			int maxWaterAmount = 0;

			GetWaterskinData(out waterAmount, out maxWaterAmount);

			return waterAmount;
		}

		/// <summary>
		/// Delegates the refill to the inventory and sends a water-changed event only when
		/// something was refilled; the log entry is written even when the total is zero.
		/// </summary>
		public int RefillWaterskins()
		{
			int totalRefilled = 0;

			totalRefilled = Inventory.RefillWaterskins();


			if (totalRefilled > 0)
			{
				Singleton<EventSystem>.Instance.SendEvent<Caravan.Events.Caravan.WaterChangedEvent>(
					e => { e.CaravanRecord = this; });
			}

			TravelLog.LogEvent("Caravan - Waterskins Refilled: " + totalRefilled);

			return totalRefilled;
		}

		public void GetWaterskins(ref List<Caravan.ItemSystem.Extensions.WaterskinItemRecord> waterskins, Caravan.ItemSystem.WaterskinState state = Caravan.ItemSystem.WaterskinState.All)
		{
			Inventory.GetWaterskins(ref waterskins, state);
		}

		/// <summary>
		/// Fills the emptiest skin first, empty skins included, and returns the amount that did not
		/// fit. Example: adding 5 to skins of capacity 3 holding 0 and 2 puts 3 into the empty one,
		/// 1 into the other, and returns 1.
		/// </summary>
		public int AddWater(int waterAmount)
		{
			List<Caravan.ItemSystem.Extensions.WaterskinItemRecord> waterskins = new List<Caravan.ItemSystem.Extensions.WaterskinItemRecord>();
			GetWaterskins(ref waterskins, Caravan.ItemSystem.WaterskinState.Empty | Caravan.ItemSystem.WaterskinState.Filled);

			int leftOverWater = waterAmount;

			while (leftOverWater > 0 && waterskins.Count > 0)
			{
				Caravan.ItemSystem.Extensions.WaterskinItemRecord emptiestWaterskin = GetEmptiestWaterskin(waterskins, false);
				if(emptiestWaterskin != null)
				{
					leftOverWater = emptiestWaterskin.TryAddCount(leftOverWater, emptiestWaterskin.Waterskin.MaxWaterAmount);
				}
				
				// Skins that become Full leave the Empty | Filled set and stop receiving water.
				FilterWaterskins(ref waterskins, Caravan.ItemSystem.WaterskinState.Empty | Caravan.ItemSystem.WaterskinState.Filled);
			}

			if (leftOverWater != waterAmount)
			{
				Singleton<EventSystem>.Instance.SendEvent(
					ObjectPoolManager.CreateObject<Caravan.Events.Caravan.WaterChangedEvent>(
						e => { e.CaravanRecord = this; }));
			}

			TravelLog.LogEvent("Caravan - Water Added: " + (waterAmount - leftOverWater));

			return leftOverWater;
		}

		/// <summary>
		/// Keeps a skin only if every bit of its state lies inside the mask; a Full skin is removed
		/// when the mask is Empty | Filled.
		/// </summary>
		private void FilterWaterskins(ref List<Caravan.ItemSystem.Extensions.WaterskinItemRecord> waterskins, Caravan.ItemSystem.WaterskinState state)
		{
			for (int i = waterskins.Count - 1; i >= 0; i--)
			{
				Caravan.ItemSystem.WaterskinState waterskinState = waterskins[i].State;
				if ((short)(waterskinState & state) != (short)waterskinState)
				{
					waterskins.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Returns a skin holding the least water. With ignoreEmpty, empty skins are never chosen
		/// as replacements during the scan.
		/// </summary>
		private Caravan.ItemSystem.Extensions.WaterskinItemRecord GetEmptiestWaterskin(List<Caravan.ItemSystem.Extensions.WaterskinItemRecord> waterskins, bool ignoreEmpty = true)
		{
			int waterskinCount = waterskins.Count;
			if (waterskinCount > 0)
			{
				// The starting candidate is random, and the scan replaces it only with strictly
				// lower amounts, so ties among the lowest skins are broken at random.
				Caravan.ItemSystem.Extensions.WaterskinItemRecord emptiestWaterskin = waterskins[UnityEngine.Random.Range(0, waterskins.Count)];
				
				// Find the most empty and usable waterskin
				for (int i = 0; i < waterskinCount; i++)
				{
					Caravan.ItemSystem.Extensions.WaterskinItemRecord waterskin = waterskins[i];
					if (!ignoreEmpty || !waterskin.IsEmpty)
					{
						if(waterskin.WaterAmount < emptiestWaterskin.WaterAmount)
						{
							emptiestWaterskin = waterskin;
						}
					}
				}

				return emptiestWaterskin;
			}

			return null;
		}

		#endregion

		#region Status

		public bool IsOverloaded()
		{
			HeroRecord avatar = GetAvatar();
			// Overloaded only outside godmode, when the item count exceeds the slot limit and a
			// living avatar exists.
			return !RuntimeGameSettings.Godmode && GetMaxInventorySlots() < inventory.GetItemCount(false) && avatar && avatar.IsAlive;
		}

		#endregion

		#region Hero

		/// <summary>
		/// The default mask covers the six listed professions; a hero gains XP when its profession
		/// bits all lie inside the mask.
		/// </summary>
		public void AddExperience(int xp, HeroProfessionType heroProfessions = HeroProfessionType.CaravanMaster | HeroProfessionType.Merchant | HeroProfessionType.Scout | HeroProfessionType.Sage | HeroProfessionType.Mercenary | HeroProfessionType.Thief)
		{
			this.ForEachSubCaravan(
					(s) =>
					{
						HeroRecord hero = s.GetHero();
						if ((hero.ProfessionType & heroProfessions) == hero.ProfessionType)
						{
							hero.AddExperience(xp);
						}
					});
		}

		public void UpdateSkills()
		{
			this.ForEachSubCaravan(
					(s) =>
					{
						s.UpdateSkills();
					});
		}

		#endregion

		#region Iteration
		/// <summary>
		/// Visits sub-caravans in link order; nearly every caravan-wide operation above goes
		/// through this method.
		/// </summary>
		public void ForEachSubCaravan(SubCaravanDelegate callback)
		{
			for (LinkedListNode<string> link = subCaravanLinks.First; link != null; link = link.Next)
			{
				callback(subCaravans[link.Value]);
			}
		}
		#endregion

		/// <summary>
		/// Averages hero and agent speeds over all members, adds the flat attribute bonus, then
		/// scales by the multiplier for the chosen speed setting. Example: speeds 4, 2 and 3 with
		/// no bonus and a multiplier of 1.5 give 3 × 1.5 = 4.5.
		/// </summary>
		public float GetAverageSpeed(CaravanSpeed caravanSpeed = CaravanSpeed.Regular)
		{
			float caravanSpeedMultiplier = GameSettings.CaravanSpeedMultiplier[(int)caravanSpeed];

			int speed = 0;
			int numAgents = 0;
			this.ForEachSubCaravan(
					(s) =>
					{
						HeroRecord hero = s.GetHero();
						if (hero)
						{
							speed += hero.Speed;
						}

						s.ForEachAgent(
							(a) =>
							{
								speed += a.Speed;
							});

						numAgents += 1 + s.NumberOfAgents; // Need to add 1 because hero is not part of SubCaravan.Agents
					});

			// An empty caravan averages 0 before the bonus, which avoids dividing by zero.
			float average = (numAgents > 0 ? (speed / (float)numAgents) : 0.0f) + attributes.additionalSpeed.EffectiveValue;
			return average * caravanSpeedMultiplier;
		}

		/// <summary>
		/// The base encounter radius from the game settings, scaled by the caravan's sight
		/// attribute.
		/// </summary>
		public float GetSightRadius()
		{
			return GameSettings.RandomEncounterRadius * attributes.sightRadius.EffectiveValue;
		}

		/// <summary>
		/// The base interval range, scaled by the caravan attribute times the modifier; the
		/// modifier is never below Single.Epsilon.
		/// </summary>
		public MinMaxInt GetRandomEncounterInterval()
		{
			return GameSettings.RandomEncounterInterval.Scale(attributes.randomIndicatorInterval.EffectiveValue * RandomEncounterIntervalModifier);
		}
	}
}
