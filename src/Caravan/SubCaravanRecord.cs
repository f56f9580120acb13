/*
 * Holds one serialized group of a caravan: a hero kept in its own reference, a list of further
 * agents, and the caravan it belongs to. Membership changes go through AddAgent and RemoveAgent,
 * which check the rules, rewire each agent's caravan links and health subscriptions, and report
 * before-and-after differences to listeners. Most totals and updates for health, water, speed,
 * buffs and encounters take the hero separately and then pass over the agent list through
 * ForEachAgent, which walks a snapshot and never visits the hero. Water is drained per agent,
 * topped up from the caravan's waterskins in proportion to thirst, and turned into health damage
 * when the group's total goes negative. The health subscriptions are not serialized, so
 * OnPlayerInitialized has to run after loading to restore them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using elbeRo.Serialization;

namespace Caravan {
  using Agent;
  using Buffs;
  using Encounter;
  using ItemSystem.Extensions;

  [DataContract, Serializable]

  public class SubCaravanRecord : SerializedUnique {
    #region Public Properties
    /// Returns the count of all agents (auxiliaries and animals, excluding the hero) within this sub caravan.
    [IgnoreDataMember]

    public int NumberOfAgents {
      // Counts only the list entries, so the hero is never included; a group with a hero and two
      // auxiliaries gives 2.
      get {
        return agentRecords.Count;
      }
    }

    [IgnoreDataMember]

    public HeroRecord HeroRecord {
      get {
        return heroRecord.Record as HeroRecord;
      }

      // Moves the health subscription from the old hero to the new one so HandleAgentHealthChanged
      // follows exactly one hero; assigning the same hero again skips the subscription changes.
      set {
        if (heroRecord.Record != value) {
          if (heroRecord.Record) {
            heroRecord.Record.OnHealthChanged -= HandleAgentHealthChanged;
          }

          if (value) {
            value.OnHealthChanged += HandleAgentHealthChanged;
          }
        }

        heroRecord.Record = value;
      }
    }


    [IgnoreDataMember]

    public CaravanRecord CaravanRecord { get { return caravanRecord.Record; } set { caravanRecord.Record = value; } }

    [IgnoreDataMember]

    public FloatStat WaterConsumptionStat {
      // The field is not a data member, so after loading it can be null; it is then recreated at
      // 1.
      get {
        return waterConsumptionStat ?? (waterConsumptionStat = 1f);
      }
    }

    [IgnoreDataMember]

    public bool IsResting {
      get { return GetCaravan().IsResting; }
    }

    #endregion Public Properties; 


    #region Public Methods

    public SubCaravanRecord() {
    }

    /// <summary>
    /// The settings' attributes are written to a string and read back, so each sub caravan gets its
    /// own attributes object instead of sharing the one in the settings.
    /// </summary>
    public SubCaravanRecord(CaravanSettings caravanSettings) : base() {
      this.attributes = CustomSerializer.DeserializeFromString<CaravanAttributes>(CustomSerializer.SerializeToString(caravanSettings.Attributes));
    }


    /// <summary>
    /// Returns null when this group has no caravan; otherwise the caravan finds the neighbour by
    /// this group's Guid.
    /// </summary>
    public SubCaravanRecord GetPreviousSubCaravan() {
      CaravanRecord caravan = GetCaravan();

      return caravan != null ? caravan.GetPreviousSubCaravan(Guid) : null;
    }

    public SubCaravanRecord GetNextSubCaravan() {
      CaravanRecord caravan = GetCaravan();

      return caravan != null ? caravan.GetNextSubCaravan(Guid) : null;
    }


    /// <summary>
    /// Reports 0 when there is no hero, and also when the hero is a quest member unless quest
    /// groups are explicitly included.
    /// </summary>
    public int GetNumberOfFreeSlots(bool includeQuestSubcaravans = false) {
      HeroRecord hero = GetHero();

      return hero && (!hero.IsQuestMember || includeQuestSubcaravans) ? hero.NumberOfFreeAuxSlots : 0;
    }


    /// <summary>
    /// Each field holds the value after the change minus the value before it; health values cover
    /// only the hero and auxiliaries, so adding an animal gives healthDiff 0.
    /// </summary>
    public struct SubCaravanDiff {
      public int healthDiff;
      public int maxHealthDiff;
      public float speedDiff;
      public int auxiliariesDiff;
      public int animalDiff;
      public bool agentDied;
    }

    /// <summary>
    /// The events are not serialized, so listeners have to subscribe again after loading.
    /// </summary>
    [field: NonSerialized]
    public event Action<SubCaravanRecord, AgentRecord, SubCaravanDiff> OnAgentAdded;
    [field: NonSerialized]
    public event Action<SubCaravanRecord, AgentRecord, bool, SubCaravanDiff> OnAgentRemoved;
    [field: NonSerialized]
    public event Action<SubCaravanRecord, int, int> OnHealthChanged;


    public CaravanError AddAgent(AgentRecord record, bool forceAddToQuestMember = false /* Can be used in special cases when a encounter should still permit recruiting people */) {
      // Totals are captured before any change so the diff sent with OnAgentAdded can be computed
      // afterwards.
      int oldHealth = GetHealth();
      int oldMaxHealth = GetMaxHealth();
      float oldAverageSpeed = GetAvarageSpeed();
      int oldNumberOfAux = GetNumberOfAgents(AgentBehaviourType.Auxiliary);
      int oldNumberOfAnimals = GetNumberOfAgents(AgentBehaviourType.Animal);

      CaravanError status = CanAddAgent(record);

      // Without the force flag both comparisons test for None; with it, only the status that is
      // exactly HeroIsQuestMember is let through, so a quest-member hero with no free slot still
      // fails because two flags are set.
      if (status == CaravanError.None || status == (forceAddToQuestMember ? CaravanError.HeroIsQuestMember : CaravanError.None)) {
        HeroRecord heroRecord = GetHero();

        // The new agent takes this group's caravan, Guid and the hero's current encounter, so it
        // joins whatever encounter the group is already in.
        record.CaravanRecord = this.caravanRecord;
        record.SubCaravanRecordGUID = Guid;
        record.CurrentEncounterRecord = heroRecord.CurrentEncounterRecord;

        agentRecords.Add(record);

        // Only auxiliaries feed the group health total, so only they are subscribed;
        // RemoveAgentRecordInternal and OnPlayerInitialized apply the same rule.
        if (record is AuxiliaryRecord) {
          record.OnHealthChanged += HandleAgentHealthChanged;
        }

        CaravanRecord caravanRecord = GetCaravan();

        // The agent's items move into the shared caravan inventory and the agent's own inventory
        // is emptied; without a caravan the items stay with the agent.
        if (caravanRecord) {
          caravanRecord.Inventory.Join(record.Inventory);
          record.Inventory.Clear();
        }

        // The diff is only computed when someone listens, which avoids recomputing the totals.
        if (OnAgentAdded != null) {
          SubCaravanDiff diff = new SubCaravanDiff {
            healthDiff = GetHealth() - oldHealth,
            maxHealthDiff = GetMaxHealth() - oldMaxHealth,
            animalDiff = GetNumberOfAgents(AgentBehaviourType.Animal) - oldNumberOfAnimals,
            auxiliariesDiff = GetNumberOfAgents(AgentBehaviourType.Auxiliary) - oldNumberOfAux,
            speedDiff = GetAvarageSpeed() - oldAverageSpeed
          };

          OnAgentAdded(
            this,
            record,
            diff
          );
        }
      }

      return status;
    }

    /// <summary>
    /// Always removes the first entry until the list is empty and returns the removed records in
    /// their former order; the destroy flag is passed through to OnAgentRemoved.
    /// </summary>
    public List<AgentRecord> RemoveAllAgents(bool destroy = true) {
      List<AgentRecord> removedAgents = new List<AgentRecord>();

      while (agentRecords.Count > 0) {
        var currentRecord = agentRecords[0].Record;
        this.RemoveAgent(currentRecord, destroy);

        removedAgents.Add(currentRecord);
      }

      return removedAgents;
    }


    public CaravanError RemoveAgent(AgentRecord record, bool destroy = true) {
      int oldHealth = GetHealth();
      int oldMaxHealth = GetMaxHealth();
      int oldNumberOfAux = GetNumberOfAgents(AgentBehaviourType.Auxiliary);
      int oldNumberOfAnimals = GetNumberOfAgents(AgentBehaviourType.Animal);
      float oldAverageSpeed = GetAvarageSpeed();

      // On failure the agent keeps its links and no event is raised; on success its group Guid and
      // caravan are cleared before listeners run.
      CaravanError status = RemoveAgentRecordInternal(record);

      if (status == CaravanError.None) {
        record.SubCaravanRecordGUID = null;
        record.CaravanRecord = null;

        if (OnAgentRemoved != null) {
          SubCaravanDiff diff = new SubCaravanDiff {
            healthDiff = GetHealth() - oldHealth,
            maxHealthDiff = GetMaxHealth() - oldMaxHealth,
            animalDiff = GetNumberOfAgents(AgentBehaviourType.Animal) - oldNumberOfAnimals,
            auxiliariesDiff = GetNumberOfAgents(AgentBehaviourType.Auxiliary) - oldNumberOfAux,
            speedDiff = GetAvarageSpeed() - oldAverageSpeed,
            agentDied = record.IsDead
          };

          OnAgentRemoved(
            this,
            record,
            destroy,
            diff
          );
        }
      }

      return status;
    }
    

    public int IndexOf(AgentRecord agentRecord) {
      // Searches only the agent list, so the hero gives -1.
      return agentRecords.FindIndex(r => r.Record == agentRecord);
    }

    /// <summary>
    /// Errors are combined as flags: the hero gives HeroCannotBeRemoved, and an agent outside the
    /// group gives AgentIsNotInSubCaravan. Only a clean status removes the first matching entry and
    /// drops its health subscription.
    /// </summary>
    private CaravanError RemoveAgentRecordInternal(AgentRecord agent) {
      CaravanError status = (agent == GetHero() ? CaravanError.HeroCannotBeRemoved : CaravanError.None);

      if (!Contains(agent)) {
        status |= CaravanError.AgentIsNotInSubCaravan;
      }

      if (status == CaravanError.None) {
        for (int i = 0, count = agentRecords.Count; i < count; ++i) {
          if (agentRecords[i].Record == agent) {
            if (agent is AuxiliaryRecord) {
              agentRecords[i].Record.OnHealthChanged -= HandleAgentHealthChanged;
            }

            agentRecords.RemoveAt(i);
            break;
          }
        }
      }

      return status;
    }

    /// <summary>
    /// The index covers the agent list only, from 0 to NumberOfAgents - 1; anything outside that
    /// range throws.
    /// </summary>
    public string GetAgentGUIDAt(int index) {
      if (index < 0 || index >= NumberOfAgents) {
        throw new IndexOutOfRangeException();
      }

      return agentRecords[index].Guid;
    }

    public AgentRecord GetAgentAt(int index) {
      if (index < 0 || index >= NumberOfAgents) {
        throw new IndexOutOfRangeException();
      }

      return agentRecords[index].Record;
    }

    /// <summary>
    /// Appends to the caller's list without clearing it and, despite the local name, covers only
    /// the agent list and not the hero.
    /// </summary>
    public void GetAllAgents(ref List<SteeringAgent> agentList) {
      int agentCountIncludingHero = this.NumberOfAgents;

      for (int i = 0; i < agentCountIncludingHero; ++i) {
        AgentRecord record = GetAgentAt(i);

        // should not happen but checked for safety
        if (record != null && record.Agent) {
          agentList.Add(record.Agent as SteeringAgent);
        }
      }
    }

    public bool Contains(string guid) {
      // A Guid matches either the hero's reference or any list entry.
      return agentRecords.FindIndex(r => r.Guid == guid) != -1 || heroRecord.Guid == guid;
    }

    public bool Contains(AgentRecord agentRecord) {
      // Null gives false; the hero is matched by reference first, and other records by Guid.
      return agentRecord != null && (heroRecord.Record == agentRecord || Contains(agentRecord.Guid));
    }


    /// <summary>
    /// Avatar and quest agents are included; returns null when no agent matches the mask.
    /// </summary>
    public AgentRecord GetRandomAgent(AgentBehaviourType targetType = AgentBehaviourType.Auxiliary | AgentBehaviourType.Animal | AgentBehaviourType.Hero) {
      List<AgentRecord> recordList = new List<AgentRecord>();
      GetAgents(ref recordList, targetType, true, true);

      if (recordList.Count > 0) {
        return recordList.RandomElement<AgentRecord>();
      }

      return null;
    }

    /// <summary> Returns the weakest agent, regardness of the state of its health (even dead ones). </summary>
    public AgentRecord GetWeakestAgent(AgentBehaviourType targetType = AgentBehaviourType.Auxiliary | AgentBehaviourType.Animal | AgentBehaviourType.Hero) {
      // When the mask includes the hero and no other matching agent exists, the hero is returned
      // straight away, because the loop below visits only the agent list.
      if ((targetType & AgentBehaviourType.Hero) == AgentBehaviourType.Hero && this.GetNumberOfAgents(targetType & ~AgentBehaviourType.Hero) == 0) {
        return GetHero();
      }

      AgentRecord weakestAgent = null;
      float weakestHealthPercent = float.MaxValue;

      ForEachAgent(agent => {
        // An agent matches when its behaviour type lies wholly inside the mask.
        if ((agent.AgentBehaviourType & targetType) == agent.AgentBehaviourType) {
          // Dead agents score 0 and are therefore picked first; for example an auxiliary at 30 of
          // 60 (0.5) beats an animal at 40 of 40 (1.0).
          float percent = (float)agent.Health / (float)agent.MaxHealth;

          if (percent < weakestHealthPercent) {
            weakestAgent = agent;
            weakestHealthPercent = percent;
          }
        }
      });

      // If every matching agent is at full health, a random non-hero match is returned instead, so
      // damage is spread when nobody is hurt.
      return weakestHealthPercent < 1.0f ? weakestAgent : GetRandomAgent(targetType & ~AgentBehaviourType.Hero);
    }

    /// <summary>
    /// Picks the injured agent, hero included, with the highest health fraction. For example, a
    /// hero at 80 of 100 (0.8) wins over an auxiliary at 10 of 50 (0.2).
    /// </summary>
    public AgentRecord GetStrongestAgentExcludingFullHealth() {
      int agentCountIncludingHero = this.NumberOfAgents;

      AgentRecord strongestAgent = null;
      float strongestHealthPercent = 0f;

      HeroRecord heroRecord = GetHero();

      strongestAgent = heroRecord.Health < heroRecord.MaxHealth ? heroRecord : null;
      strongestHealthPercent = strongestAgent != null ? ((float)heroRecord.Health / (float)heroRecord.MaxHealth) : 0f;

      ForEachAgent(agent => {
        if (agent.Health < agent.MaxHealth) {
          float percent = (float)agent.Health / (float)agent.MaxHealth;

          if (percent > strongestHealthPercent) {
            strongestAgent = agent;
            strongestHealthPercent = percent;
          }
        }
      });

      // Only a fraction above 0 counts, so agents at 0 health are never chosen and null is
      // returned when no one else is injured.
      return strongestHealthPercent > 0f ? strongestAgent : null;
    }


    /// <summary>
    /// Collects every failing rule as a combined flag rather than stopping at the first; the hero
    /// always counts as contained, so it can never be added to the agent list.
    /// </summary>
    public CaravanError CanAddAgent(AgentRecord agentRecord) {
      CaravanError status = CaravanError.None;

      HeroRecord hero = GetHero();

      if (hero.NumberOfFreeAuxSlots <= 0) {
        status |= CaravanError.MaxNumberOfAgentsReached;
      }

      if (Contains(agentRecord)) {
        status |= CaravanError.AgentIsAlreadyInSubCaravan;
      }

      if (hero.IsQuestMember) {
        status |= CaravanError.HeroIsQuestMember;
      }

      return status;
    }


    /// <summary> Returns the max inventory slots of the hero who belongs to this subcaravan </summary>
    public int GetMaxInventorySlots() {
      return GetHero().GetMaxInventorySlots();
    }

    /// <summary> Gets the sum of health of the hero and all auxiliaries. </summary>
    public int GetHealth() {
      HeroRecord hero = GetHero();

      int health = (hero != null ? hero.Health : 0);

      // Animals are skipped, so the total is hero plus auxiliaries only; GetMaxHealth uses the
      // same rule.
      ForEachAgent(a => health += (a is AuxiliaryRecord ? a.Health : 0));

      return health;
    }

    /// <summary> Gets the sum of max health of the hero and all auxiliaries. </summary>
    public int GetMaxHealth() {
      HeroRecord hero = GetHero();

      int maxHealth = (hero != null ? hero.MaxHealth : 0);

      ForEachAgent(a => maxHealth += (a is AuxiliaryRecord ? a.MaxHealth : 0));

      return maxHealth;
    }


    /// <summary> Forces the buff collection to reevaluate its buffs. </summary>
    public void UpdateBuffs() {
      HeroRecord heroRecord = GetHero();

      if (heroRecord) {
        heroRecord.UpdateBuffs();
      }

      ForEachAgent(agent => agent.UpdateBuffs());
    }


    /// <summary>
    /// Each member loses days × affected rate, where the rate is its own per-day need × speed
    /// multiplier × exhaustion curve. The loss is clamped at 0 so the affectors can never add
    /// water; with a need of 4, a multiplier of 1.5 and an exhaustion factor of 1, half a day
    /// removes 3 if the affectors are neutral.
    /// </summary>
    public void UpdateWaterConsumption(float deltaTimeInDays, float exhaustion, CaravanSpeed caravanSpeed) {
      if (!GameSettings.DisableWaterConsumption) {
        float speedMultiplier = GameSettings.CaravanSpeedWaterConsumptionMultiplier[(int)caravanSpeed];
        float exhaustionMultiplier = GameSettings.WaterConsumptionExhaustionMultiplier.Evaluate(exhaustion);

        HeroRecord heroRecord = GetHero();
        heroRecord.WaterAmount -= Mathf.Max(
          deltaTimeInDays * WaterConsumptionStat.ApplyAffectors(
                heroRecord.Settings.WaterConsumptionPerDay * speedMultiplier * exhaustionMultiplier
              ),
          0f
        );

        ForEachAgent(agent => agent.WaterAmount -= Mathf.Max(
                deltaTimeInDays * WaterConsumptionStat.ApplyAffectors(
                  agent.Settings.WaterConsumptionPerDay * speedMultiplier * exhaustionMultiplier
                ),
                0f
              )
        );
      }
    }

    /// <summary>
    /// Adds up the per-day needs of the hero and all agents, then applies the multipliers and
    /// affectors once to that sum; by default this covers one day at regular speed with no
    /// exhaustion.
    /// </summary>
    public float GetWaterConsumption(float totalDays = 1f, float exhaustion = 0f, CaravanSpeed caravanSpeed = CaravanSpeed.Regular) {
      float waterConsumptionPerDay = GetHero().Settings.WaterConsumptionPerDay;

      ForEachAgent(agent => { waterConsumptionPerDay += agent.Settings.WaterConsumptionPerDay; });

      float speedMultiplier = GameSettings.CaravanSpeedWaterConsumptionMultiplier[(int)caravanSpeed];
      waterConsumptionPerDay = WaterConsumptionStat.ApplyAffectors(
        waterConsumptionPerDay * speedMultiplier * GameSettings.WaterConsumptionExhaustionMultiplier.Evaluate(exhaustion)
      );

      return Mathf.Max(waterConsumptionPerDay * totalDays, 0f);
    }


    /// <summary>
    /// Without a hero the result is 0 and the agents are not counted. A negative total is read by
    /// IsThirsty and GetDehydration as a shortage.
    /// </summary>
    public float GetSubCaravanWaterAmount() {
      float subCaravanWaterAmount = 0f;

      HeroRecord heroRecord = GetHero();

      if (heroRecord) {
        subCaravanWaterAmount = heroRecord.WaterAmount;

        ForEachAgent(agent => { subCaravanWaterAmount += agent.WaterAmount; });
      }

      return subCaravanWaterAmount;
    }


    public int GetSubCaravanWaterReservoir() {
      int subCaravanWaterReservoir = GetHero().Settings.WaterReservoirSize;

      ForEachAgent(agent => { subCaravanWaterReservoir += agent.Settings.WaterReservoirSize; });

      return subCaravanWaterReservoir;
    }

    public bool IsThirsty() {
      return GetSubCaravanWaterAmount() < 0;
    }

    public void EmptyWaterReservoirs() {
      GetHero().WaterAmount = 0f;

      ForEachAgent(agent => agent.WaterAmount = 0f);
    }

    /// <summary>
    /// Returns the shortage as a share of total reservoir size, 0 when nothing is owed; a total of
    /// -5 with a reservoir of 20 gives 0.25.
    /// </summary>
    public float GetDehydration() {
      float subCaravanWaterAmount = GetSubCaravanWaterAmount();

      if (subCaravanWaterAmount >= 0f) {
        return 0f;
      }

      int subCaravanWaterReservoir = GetSubCaravanWaterReservoir();

      return -subCaravanWaterAmount / subCaravanWaterReservoir;
    }


    /// <summary>
    /// Damage is the dehydration curve rounded up and spread over all agent types, starting with
    /// the weakest, through RemoveHealth.
    /// </summary>
    public void ApplyThirstHealthDrain() {
      if (IsThirsty()) {
        float dehydration = GetDehydration();
        int damage = Mathf.CeilToInt(GameSettings.HpDrainPerDehydration.Evaluate(dehydration));

        if (damage > 0) {
          RemoveHealth(damage, true, true, AgentBehaviourType.Hero | AgentBehaviourType.Auxiliary | AgentBehaviourType.Animal, CauseOfDeath.Dehydrated);
        }
      }
    }

    /// <summary>
    /// The shortage is rounded up and capped by the caravan's waterskins: a total of -7.5 needs 8,
    /// and with 5 in the skins only 5 is handed out. Whatever the thirst-based split leaves over is
    /// not taken from the skins.
    /// </summary>
    public void UpdateWaterDistribution() {
      if (IsThirsty()) {
        CaravanRecord caravanRecord = GetCaravan();

        int amountOfWaterNeeded = Mathf.CeilToInt(-GetSubCaravanWaterAmount());
        int amountOfWaterAvailable = Mathf.Min(caravanRecord.GetWaterInWaterskins(), amountOfWaterNeeded);
        int surplusWater = DistributeWater(amountOfWaterAvailable);

        int waterUsed = amountOfWaterAvailable - surplusWater;

        if (waterUsed >= 0) { // should always be the case
          caravanRecord.TryRemoveWater(waterUsed);
        }
      }
    }


    public void RefillWaterSupply() {
      GetHero().RefillWaterSupply();
      ForEachAgent(agent => agent.RefillWaterSupply());
    }


    /// <summary>
    /// Each member is healed by exactly its missing health, without messages.
    /// </summary>
    public void RefillHealth() {
      HeroRecord heroRecord = GetHero();

      heroRecord.AddHealthPoints(heroRecord.MaxHealth - heroRecord.Health, false);

      ForEachAgent(agent => agent.AddHealthPoints(agent.MaxHealth - agent.Health, false));
    }


    public float GetThirst() {
      float accumulatedThirst = GetHero().Thirst;

      ForEachAgent(agent => accumulatedThirst += agent.Thirst);

      return accumulatedThirst;
    }

    /// <summary>
    /// Water is shared in proportion to each member's thirst and capped at the total thirst; the
    /// rest is returned rounded down. For example, 10 units with hero thirst 3 and auxiliary thirst
    /// 1 give the hero 3 and the auxiliary 1 and return 6. A negative amount throws.
    /// </summary>
    private int DistributeWater(int amount) {
      float amountToDistribute = amount;
      float surplusWater = 0f;

      if (amount < 0) {
        throw new ArgumentOutOfRangeException("Can not distribute negative water");
      }

      float accumulatedThirst = GetThirst();

      if (accumulatedThirst < amountToDistribute) {
        surplusWater = amountToDistribute - accumulatedThirst;
        amountToDistribute = accumulatedThirst;
      }

      float percentage = GetHero().Thirst / accumulatedThirst;
      GetHero().WaterAmount += percentage * amountToDistribute;

      ForEachAgent(agent => {
        float agentPercentage = agent.Thirst / accumulatedThirst;
        agent.WaterAmount += agentPercentage * amountToDistribute;
      });

      return Mathf.FloorToInt(surplusWater);
    }


    public delegate void AgentDelegate(AgentRecord agent);

    public void ForEachAgent(AgentDelegate callback) {
      int agentCount = NumberOfAgents;

      // The snapshot size is taken before the callback runs, so agents added during the pass are
      // not visited, and null references or records are skipped.
      AgentRef[] refs = new AgentRef[agentCount];

      // Copy the list since the callback might change its contents.
      agentRecords.CopyTo(refs);

      for (int i = 0; i < agentCount; ++i) {
        AgentRef agentRef = refs[i];

        if (agentRef != null) {
          AgentRecord agentRecord = agentRef.Record;

          if (agentRecord) {
            callback(agentRecord);
          }
        }
      }
    }

    public int GetNumberOfAgents(AgentBehaviourType type = AgentBehaviourType.Auxiliary | AgentBehaviourType.Animal | AgentBehaviourType.Hero) {

      // The hero counts once when it exists and the mask includes Hero; other agents count when
      // their type lies wholly inside the mask.
      int result = GetHero() != null && ((type & AgentBehaviourType.Hero) == AgentBehaviourType.Hero) ? 1 : 0;

      ForEachAgent(agent => {
        result += ((type & agent.AgentBehaviourType) == agent.AgentBehaviourType ? 1 : 0);
      });

      return result;
    }

    public Artifact GetEquippedArtifact() {
      HeroRecord hero = GetHero();

      if (hero) {
        return hero.GetEquippedArtifact();
      }

      return null;
    }


    /// <summary>
    /// Restores the unserialized health subscriptions after loading, for the hero and the
    /// auxiliaries, matching what AddAgent and the HeroRecord setter set up.
    /// </summary>
    public override void OnPlayerInitialized() {
      base.OnPlayerInitialized();

      if (HeroRecord) {
        HeroRecord.OnHealthChanged += HandleAgentHealthChanged;
      }

      for (int i = 0, count = agentRecords.Count; i < count; ++i) {
        if (agentRecords[i].Record is AuxiliaryRecord) {
          agentRecords[i].Record.OnHealthChanged += HandleAgentHealthChanged;
        }
      }
    }

    /// <summary>
    /// Starts from an empty Bounds at the origin and grows it around the hero and every agent that
    /// has a scene object.
    /// </summary>
    public Bounds GetWorldBounds() {
      Bounds bounds = new Bounds();

      HeroRecord hero = GetHero();

      if (hero != null && hero.Agent != null) {
        bounds.Encapsulate(hero.Agent.GetWorldBounds());
      }

      ForEachAgent(agent => { if (agent.Agent != null) bounds.Encapsulate(agent.Agent.GetWorldBounds()); });

      return bounds;
    }

    public bool GetWorldPosition(out Vector2 worldPosition) {
      worldPosition = Vector2.zero;

      HeroRecord hero = GetHero();

      return hero != null ? hero.GetWorldPosition(out worldPosition) : false;
    }

    public HeroRecord GetHero() {
      return this.HeroRecord;
    }

    public CaravanRecord GetCaravan() {
      return this.CaravanRecord;
    }


    /// <summary>
    /// Appends to the caller's list. The hero is left out when it is a quest member or the avatar,
    /// unless the matching flag allows it. Other agents need their type wholly inside the mask and
    /// are filtered by quest membership only.
    /// </summary>
    public void GetAgents(ref List<AgentRecord> agents, AgentBehaviourType agentType, bool includeAvatar, bool includeQuestAgents) {
      if ((agentType & AgentBehaviourType.Hero) == AgentBehaviourType.Hero) {
        HeroRecord heroRecord = GetHero();

        if (!heroRecord.IsQuestMember || includeQuestAgents) {
          if (!heroRecord.IsAvatar || includeAvatar) {
            agents.Add(heroRecord);
          }
        }
      }

      if ((agentType & (AgentBehaviourType.Auxiliary | AgentBehaviourType.Animal)) != 0) {
        int agentCountExcludingHero = this.NumberOfAgents;

        for (int i = 0; i < agentCountExcludingHero; ++i) {
          AgentRecord record = GetAgentAt(i);

          if (!record.IsQuestMember || includeQuestAgents) {
            if ((agentType & record.AgentBehaviourType) == record.AgentBehaviourType) {
              agents.Add(record);
            }
          }
        }
      }
    }

    /// <summary> Finds all agents matching the given predicate. </summary>
    public List<AgentRecord> GetAgents(Predicate<AgentRecord> predicate) {
      // The hero is tested first, then each agent from the snapshot.
      var recordList = new List<AgentRecord>();

      HeroRecord hero = GetHero();

      if (predicate(hero))
        recordList.Add(hero);

        ForEachAgent(agent => {
          if (predicate(agent)) {
            recordList.Add(agent);
          }
        });

      return recordList;
    }

    /// <summary> Gets all agents matching the given predicate. </summary>
    public void FindAgents(ref List<AgentRecord> agents, Predicate<AgentRecord> predicate) {
      // The hero reference is tested first, then the list entries in order; results are appended
      // without clearing.
      if (predicate(heroRecord))
        agents.Add(heroRecord);

      for (int i = 0, count = agentRecords.Count; i < count; ++i) {
        if (predicate(agentRecords[i]))
          agents.Add(agentRecords[i]);
      }
    }

    public AgentRecord FindFirstAgent(Predicate<AgentRecord> predicate) {
      // Returns the first match with the hero checked first, or null when nothing matches.
      if (predicate(heroRecord))
        return heroRecord;

      for (int i = 0, count = agentRecords.Count; i < count; ++i) {
        if (predicate(agentRecords[i]))
          return agentRecords[i];
      }

      return null;
    }


    /// <summary>
    /// Damage goes to the weakest target again and again, each time up to its remaining health,
    /// until the points are used up or the pick is null or already dead. For example, 25 points
    /// against auxiliaries with 10 and 40 health take 10 from the first and leave 15 for the next
    /// pick.
    /// </summary>
    public void RemoveHealth(
      int points,
      bool dieAnimation = true,
      bool showMessage = true,
      AgentBehaviourType targetType = AgentBehaviourType.Auxiliary | AgentBehaviourType.Animal | AgentBehaviourType.Hero,
      CauseOfDeath causeOfDeath = CauseOfDeath.Unknown
    ) {
      while (true) {
        AgentRecord agentToDamage = GetWeakestAgent(targetType);

        if (agentToDamage != null && agentToDamage.IsAlive) {
          int amount = Mathf.Min(agentToDamage.Health, points);
          points -= amount;

          agentToDamage.RemoveHealthPoints(amount, dieAnimation, showMessage, causeOfDeath, false);
          
          if (points <= 0) {
            break; // while (true)
          }
        }
        else {
          break; // while (true)
        }
      }
    }	// RemoveHealth


    /// <summary>
    /// Healing goes to the healthiest injured agent again and again, each time up to its missing
    /// health. For example, 30 points with the hero at 80 of 100 and an auxiliary at 10 of 50 give
    /// the hero 20 and the auxiliary 10.
    /// </summary>
    public void AddHealthpoints(int points, bool showMessage = true) {
      while (true) {
        AgentRecord agentToHeal = GetStrongestAgentExcludingFullHealth();

        if (agentToHeal != null) {
          int amount = Mathf.Min(agentToHeal.MaxHealth - agentToHeal.Health, points);
          points -= amount;

          agentToHeal.AddHealthPoints(amount, showMessage);

          if (points <= 0) {
            break; // while (true)
          }
        }
        else {
          break; // while (true)
        }
      }
    }	// AddHealthpoints


    public void SetCurrentEncounter(EncounterRecord encounterRecord) {
      HeroRecord heroRecord = GetHero();

      if (heroRecord) {
        heroRecord.CurrentEncounterRecord = encounterRecord;
      }

      ForEachAgent(agent => { agent.CurrentEncounterRecord = encounterRecord; });
    }


    public void AddExperience(int xp) {
      HeroRecord hero = GetHero();

      hero.AddExperience(xp);
    }

    public void UpdateSkills() {
      HeroRecord hero = GetHero();

      if (hero) {
        hero.UpdateSkills();
      }
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// Any subscribed hero or auxiliary health change is passed on both to this group's listeners
    /// and as a global event, with a max-health change of 0.
    /// </summary>
    private void HandleAgentHealthChanged(AgentRecord agent, int healthDelta) {
      if (OnHealthChanged != null) {
        OnHealthChanged(this, healthDelta, 0);
      }

      Singleton<EventSystem>.Instance.SendEvent<SubCaravanHealthChangedEvent>(e => {
        e.SubCaravan = this;

        e.HealthDelta = healthDelta;
        e.MaxHealthDelta = 0;
      });
    }


    /// <summary>
    /// The hero and every agent count equally; speeds 4, 6 and 8 give 18 / 3 = 6, plus the
    /// caravan's additional speed when a caravan is set.
    /// </summary>
    public float GetAvarageSpeed() {
      int speed = GetHero().Speed;

      ForEachAgent(a => speed += a.Speed);

      CaravanRecord caravan = GetCaravan();

      return (float)speed / (1 + agentRecords.Count) + (caravan ? caravan.attributes.additionalSpeed.EffectiveValue : 0f);
    }
    #endregion


    #region Serialized Data Members

    /// <summary>
    /// The hero is kept apart from agentRecords, and every method that covers the whole group adds
    /// it separately.
    /// </summary>
    [DataMember]
    [SerializeField]
    private AgentRef heroRecord = new AgentRef();

    [DataMember]
    [SerializeField]
    private List<AgentRef> agentRecords = new List<AgentRef>();

    [SerializeField]
    [DataMember]
    private CaravanRef caravanRecord = new CaravanRef();

    [SerializeField]
    [DataMember]
    private CaravanAttributes attributes;

    // updated by effects
    FloatStat waterConsumptionStat = 1f;
    #endregion
  }
}
