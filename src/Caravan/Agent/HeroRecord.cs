/*
 * Holds the saved state of a hero agent: rank, experience and six stats, a profession, one
 * equipment slot, the active and passive skill records, and the guid of the buff that the equipped
 * artifact granted. The constructor seeds this state from the HeroBehaviour on the agent settings.
 * Equipping goes through CanEquipItem, returns any previous item to an inventory, detaches the
 * item from its old owner, and then calls OnEquippedArtifact, which passes the artifact to the
 * sub-caravan and adds its buff. Experience gained through AddExperience lets LevelUp raise the
 * rank, with stat gains rolled by LevelUpResult. Skill activation keeps the returned record until
 * its OnCooledDown fires.
 */
namespace Caravan.Agent
{
	using System.Collections.Generic;
	using UnityEngine;
	using Caravan.ItemSystem.Extensions;
	using Caravan.Buffs;
	using Caravan.ItemSystem;
	using Caravan.Events.Agent;
	using elbeRo.Serialization;
	using Caravan.Agent.Skills;
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Only the private fields carry DataMember; every property is IgnoreDataMember, so serialized
	/// state is exactly these fields.
	/// </summary>
	[Serializable]
	[DataContract]
	public class HeroRecord : AgentRecord 
	{
		#region Hero's
		[SerializeField]
		[DataMember]
		private HeroAttributes attributes;
		[SerializeField]
		[DataMember]
		private HeroProfessionType professionType;
		[SerializeField]
		[DataMember]
		private ItemSlotRecord equipmentSlot = new ItemSlotRecord();

		[SerializeField]
		[DataMember]
		private SkillRecord passiveSkillRecord;

		[SerializeField]
		[DataMember]
		private SkillRecord activeSkillRecord;

		/// <summary>
		/// Guid of the BuffRecord added by OnEquippedArtifact; OnRemovedArtifact finds the buff by
		/// it and then resets it to IdAsset.InvalidId.
		/// </summary>
		[DataMember]
		[SerializeField]
		private string artifactBuffGuid;

		#endregion

		#region Properties
		[IgnoreDataMember]
		public HeroAttributes Attributes { get { return attributes; } }
		[IgnoreDataMember]
		public int Rank { get { return attributes.rank; } }
		[IgnoreDataMember]
		public int Experience { get { return attributes.experience; } }
		[IgnoreDataMember]
		public HeroProfessionType ProfessionType { get { return professionType; } }
		[IgnoreDataMember]
		public override bool IsAvatar { get { return professionType == HeroProfessionType.CaravanMaster; } }
		[IgnoreDataMember]
		public override bool IsMerchant { get { return professionType == HeroProfessionType.Merchant; } }
		[IgnoreDataMember]
		public ItemSlotRecord EquipmentSlot { get { return equipmentSlot; } }
		[IgnoreDataMember]
		public int NumberOfMaxAuxSlots { get { return GameSettings.GetUnlockedAuxSlotCount(Rank); } }
		[IgnoreDataMember]
		public int NumberOfFreeAuxSlots { get { var sc = GetSubCaravan(); return Mathf.Max(0, NumberOfMaxAuxSlots - (sc != null ? sc.NumberOfAgents : 0)); } }
		[IgnoreDataMember]
		public override AgentBehaviourType AgentBehaviourType { get { return global::Caravan.AgentBehaviourType.Hero; } }
		[IgnoreDataMember]
		public SkillRecord ActiveSkill { get { return activeSkillRecord; } }
		[IgnoreDataMember]
		public SkillRecord PassiveSkill { get { return passiveSkillRecord; } }
		#endregion

		/// <summary>
		/// If the settings carry no HeroBehaviour, only an error is logged, and attributes,
		/// profession and equipment keep their defaults.
		/// </summary>
		public HeroRecord(AgentSettings agentSettings, string nameOverride, CaravanRecord caravanRecord, string subCaravanRecordGUID) : base(agentSettings, nameOverride, caravanRecord, subCaravanRecordGUID)
		{
			HeroBehaviour heroBehaviour = agentSettings.GetBehaviour<HeroBehaviour>();

			if (heroBehaviour) {
				this.attributes = heroBehaviour.HeroAttributes.Clone();
				// The starting item goes straight into the slot without EquipItem, so no artifact
				// buff is added and no HeroArtifactChanged event is sent here.
				this.equipmentSlot.ItemRecord = heroBehaviour.EquipmentSlotItem ? heroBehaviour.EquipmentSlotItem.CreateItemRecord(this) : null;
				this.professionType = heroBehaviour.ProfessionType;
				// Experience starts at the minimum for the configured rank, so a hero created at a
				// higher rank begins exactly at that rank's threshold.
				attributes.experience = GameSettings.GetMinXP(attributes.rank);
				OnGameTimeCycle();
			} else {
				Debug.LogError ("Hero behavior is missing!");
			}
		}

		public override void OnPlayerInitialized ()
		{
			base.OnPlayerInitialized ();
			if (activeSkillRecord != null) activeSkillRecord.OnCooledDown += HandleSkillCooledDownEvent;
			if (passiveSkillRecord != null) passiveSkillRecord.OnCooledDown += HandleSkillCooledDownEvent;
		}

		/// <summary>
		/// Adds a new BuffRecord for each non-null buff of the consumable, then destroys the item
		/// and plays its sound if it has one; returns false and changes nothing when CanConsumeItem
		/// fails.
		/// </summary>
		public bool ConsumeItem(ItemRecord itemRecord) {
			if (CanConsumeItem (itemRecord)) {
				var consumable = itemRecord.Item.GetExtension<Consumable> ();
				var n = consumable.NumBuffs;
				for (int i = 0; i < n; i++) {
					var buffSettings = consumable.GetBuffAt (i);
					if (buffSettings) {
						AddBuff (new BuffRecord (buffSettings));
					}
					
				}
				itemRecord.Destroy ();
				if (consumable.SoundEffect) AudioManager.Play (consumable.SoundEffect);
				return true;
			}

			return false;
		}

		public bool CanConsumeItem(ItemRecord itemRecord) {
			if (itemRecord.CanBeDestroyed && itemRecord.ItemType == ItemType.Consumable) {
				var consumable = itemRecord.Item.GetExtension<Consumable>();
				// The item's profession flags must contain every flag of the hero's profession:
				// with item A|B and hero A, A&(A|B)=A passes; with item B only, the result is 0
				// and fails.
				if ((ProfessionType & consumable.Profession) == ProfessionType) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The hero's own slots plus the slots of each agent in its sub-caravan; entries that test
		/// false are skipped.
		/// </summary>
		public override int GetMaxInventorySlots ()
		{
			var max = base.GetMaxInventorySlots ();
			var sc = GetSubCaravan ();

			if (sc != null) {
				var n = sc.NumberOfAgents;
				for(int i = 0; i < n; i++) {
					var agent = sc.GetAgentAt(i);
					if (agent) {
						max += agent.GetMaxInventorySlots();
					}
				}
			}

			return max;
		}

		bool OwnsItem(ItemRecord itemRecord) {
			// True when the item belongs to this hero's caravan, which must be non-null, or
			// directly to this hero.
			return (CaravanRecord != null && itemRecord.OwnerCaravan == CaravanRecord) || itemRecord.OwnerAgent == this;
		}

		/// <summary>
		/// Collects every failing reason as flags instead of stopping at the first, so None means
		/// the item can be equipped; a null item yields IsNull alone. ignoreOwnerShip skips only
		/// the ownership check.
		/// </summary>
		public ItemEquipError CanEquipItem(ItemRecord itemRecord, bool ignoreOwnerShip = false) {
			var error = ItemEquipError.None;
			if(itemRecord != null) {
				if(IsEquipped(itemRecord)) error |= ItemEquipError.SameArtifact;
				if(ignoreOwnerShip || OwnsItem(itemRecord)) {
					if(itemRecord.ItemType == ItemType.Artifact) {
						var artifact = itemRecord.Item.GetExtension<Artifact>();
						if(artifact) {
							if((artifact.Profession & ProfessionType) != ProfessionType) error |= ItemEquipError.WrongProfession;
							// An artifact of equal rank passes; only a higher rank sets
							// LevelToLow.
							if(artifact.Rank > Rank) error |= ItemEquipError.LevelToLow;
						} else error |= ItemEquipError.NotAnArtifact;
					} else error |= ItemEquipError.NotAnArtifact;
				} else error |= ItemEquipError.DoesNotOwnItem;
			} else error |= ItemEquipError.IsNull;
			return error;
		}

		public ItemRecord GetEquippedItem() {
			return equipmentSlot.ItemRecord;
		}

		public Artifact GetEquippedArtifact() {
			var itemRecord = GetEquippedItem ();
			if (itemRecord != null) {
				return itemRecord.Item.GetExtension<Artifact> ();
			}
			return null;
		}

		public bool IsEquipped(ItemRecord itemRecord) {
			return GetEquippedItem() == itemRecord;
		}

		/// <summary>
		/// Returns true without changes when the item tests false or is not in this slot. On
		/// success the item is left with no owner agent or caravan, so the caller must place it
		/// somewhere. The artifact is read before the slot is cleared.
		/// </summary>
		public bool UnequipItem(ItemRecord itemRecord) 
		{
			if (itemRecord && IsEquipped (itemRecord)) {
				if (equipmentSlot.ItemRecord != null) {
					var artifact = equipmentSlot.ItemRecord.Item.GetExtension<Artifact> ();
					equipmentSlot.ItemRecord.OwnerAgent = null;
					equipmentSlot.ItemRecord.OwnerCaravan = null;
					equipmentSlot.ItemRecord = null;

					if (artifact) {
						OnRemovedArtifact (artifact);
					}

					EventSystem.Instance.SendEvent (ObjectPoolManager.CreateObject<HeroArtifactChanged>((e) =>
					{
						e.AgentRecord = this;
					}));

					return true;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// CanEquipItem already rejects an item sitting in this slot (SameArtifact), so the steps
		/// below only handle other items.
		/// </summary>
		public bool EquipItem(ItemRecord itemRecord, bool ignoreOwnerShip = false) 
		{
			var error = CanEquipItem (itemRecord, ignoreOwnerShip);
			if(error != ItemEquipError.None) {
				Debug.LogWarning("Error while trying to equip an item, error number: " + error);
				return false;
			}

			//need to unequip first? -> add item to inventory
			var equipped = GetEquippedItem ();
			// The previous item goes to the caravan inventory when there is a caravan, otherwise
			// to the hero's own inventory.
			if (equipped) {
				if (UnequipItem (equipped)) {
					AbstractInventory inventory = CaravanRecord ? CaravanRecord.Inventory : Inventory;
					if(inventory != null) inventory.AddItem(equipped, true);
				} else {
					return false;
				}
			}

			//unequip from other hero?
			var otherHero = itemRecord.OwnerAgent as HeroRecord;
			if (otherHero && !otherHero.UnequipItem (itemRecord)) return false;

			//remove from current owner inventory
			if(!itemRecord.RemoveFromOwnerInventory()) return false;

			equipmentSlot.ItemRecord = itemRecord;
			itemRecord.OwnerAgent = this;
			var artifactExt = itemRecord.Item.GetExtension<Artifact>();

			if (artifactExt) {
				OnEquippedArtifact (artifactExt);
			}

			EventSystem.Instance.SendEvent (ObjectPoolManager.CreateObject<HeroArtifactChanged>((e) =>
			{
				e.AgentRecord = this;
			}));
			
			return true;
		}

		/// <summary>
		/// Runs the base first, then passes the artifact to every agent of the sub-caravan. The
		/// artifact's buff is added only if the hero lacks it; otherwise artifactBuffGuid keeps its
		/// earlier value.
		/// </summary>
		public override void OnEquippedArtifact (Artifact artifact)
		{
			base.OnEquippedArtifact (artifact);
			if (artifact != null) {

				var subcaravan = GetSubCaravan ();
				if (subcaravan != null) {
					subcaravan.ForEachAgent (delegate (AgentRecord a) {
						a.OnEquippedArtifact (artifact);
					});
				}

				var buff = artifact.Buff;
				if (buff) {
					if (!HasBuff (buff)) {
						var buffRecord = new BuffRecord (buff);
						artifactBuffGuid = buffRecord.Guid;
						AddBuff (buffRecord);
					}
				}
			}
		}

		/// <summary>
		/// Mirrors OnEquippedArtifact in reverse order: sub-caravan agents and the tracked buff
		/// first, base last. Only the buff with the stored guid is removed, and the guid stays
		/// unchanged when no such buff is found.
		/// </summary>
		public override void OnRemovedArtifact (Artifact artifact)
		{
			if (artifact != null) {
				var subcaravan = GetSubCaravan ();
				if (subcaravan != null) {
					subcaravan.ForEachAgent (delegate (AgentRecord a) {
						a.OnRemovedArtifact (artifact);
					});
				}

				var buff = GetBuffByGuid (artifactBuffGuid);
				if (buff != null) {
					RemoveBuff (buff);
					artifactBuffGuid = IdAsset.InvalidId;
				}
			}
			
			base.OnRemovedArtifact (artifact);
		}

		public void GetAnimals(ref List<AgentRecord> agents) {
			GetAgents (ref agents, AgentBehaviourType.Animal);
		}

		public void GetAuxiliaries(ref List<AgentRecord> agents) {
			GetAgents (ref agents, AgentBehaviourType.Auxiliary);
		}

		public void GetAuxiliariesAndAnimals(ref List<AgentRecord> agents) {
			GetAgents (ref agents, AgentBehaviourType.Auxiliary | AgentBehaviourType.Animal);
		}

		/// <summary>
		/// Leaves the caller's list untouched when the hero has no sub-caravan.
		/// </summary>
		public void GetAgents(ref List<AgentRecord> agents, AgentBehaviourType filter) {
			var sc = GetSubCaravan ();
			if(sc != null) {
				sc.GetAgents(ref agents, filter, false, true);
			}
		}

		/// <summary>
		/// By default counts heroes, auxiliaries and animals together; 0 without a sub-caravan.
		/// </summary>
		public int GetNumberOfAgents(AgentBehaviourType type = AgentBehaviourType.Hero | AgentBehaviourType.Auxiliary | AgentBehaviourType.Animal) {
			var sc = GetSubCaravan ();
			if (sc != null) {
				return sc.GetNumberOfAgents (type);
			}
			return 0;
		}

		public bool IsSkillUnlocked(SkillSettings skillSettings) {
			var skillIndex = Settings.GetBehaviour<HeroBehaviour>().GetSkillIndexOf(skillSettings);

			return IsSkillUnlocked(skillIndex);
		}

		public int GetNumberOfSkills() {
			return Settings.GetBehaviour<HeroBehaviour>().NumSkills;
		}

		/// <summary>
		/// A skill index is unlocked when it is below the rank's unlocked count; e.g. a count of 2
		/// unlocks indices 0 and 1.
		/// </summary>
		public bool IsSkillUnlocked(int skillIndex) {
			return skillIndex < GameSettings.GetUnlockedSkillCount(Rank);
		}

		/// <summary>
		/// Activates only when CanExecuteSkill reports None, keeping the returned record as the
		/// active skill and listening for its cooldown; otherwise the combined error flags are
		/// returned and nothing changes.
		/// </summary>
		public SkillError ActivateSkill(SkillSettings skillSettings) 
		{
			var skillError = CanExecuteSkill(skillSettings);

			if (skillError == SkillError.None)
			{
				TravelLog.LogEvent("Skill Activated: " + skillSettings.name);
				activeSkillRecord = skillSettings.Execute(this);
				activeSkillRecord.OnCooledDown += HandleSkillCooledDownEvent;
				EventSystem.Instance.SendEvent<HeroSkillActivated>((@event) =>
				{
					@event.Skill = activeSkillRecord;
					@event.AgentRecord = this;
					@event.Notify = true;
				});
			}

			return skillError;
		}

		public SkillError ActivateSkill(int index) 
		{
			var skill = Settings.GetBehaviour<HeroBehaviour>().GetSkillAt(index);
			if (skill) {
				return ActivateSkill (skill);
			}
			// Returned when the behaviour has no skill at that index.
			return SkillError.SkillNotFound;
		}

		public void UpdateSkills() {
			if (passiveSkillRecord != null)
			{
				passiveSkillRecord.Update();
			}

			if (activeSkillRecord != null)
			{
				activeSkillRecord.Update();
			}
		}

		/// <summary>
		/// Ignores every record except the current active one. The field is cleared only after the
		/// deactivation event is sent, because the event's initializer reads it; once cleared,
		/// CanExecuteSkill no longer reports SkillActive.
		/// </summary>
		void HandleSkillCooledDownEvent (SkillRecord skillRecord)
		{	
			if (skillRecord == activeSkillRecord)
			{
				TravelLog.LogEvent("Skill Cooled Down: " + skillRecord.GetSkill().name);
				activeSkillRecord.OnCooledDown -= HandleSkillCooledDownEvent;
				EventSystem.Instance.SendEvent<HeroSkillDeactivated>((@event) =>
				{
					@event.Skill = activeSkillRecord;
					@event.AgentRecord = this;
					@event.Notify = true;
				});
				activeSkillRecord = null;
			}
		}

		/// <summary>
		/// Collects every reason as flags: a skill still running, a skill locked by rank, the
		/// skill's own executability check failing, and the hero behaviour refusing it.
		/// </summary>
		public SkillError CanExecuteSkill(SkillSettings skillSettings) {
			var skillError = SkillError.None;
			if (activeSkillRecord != null)
			{
				skillError |= SkillError.SkillActive;
			}
						
			if (!IsSkillUnlocked(skillSettings))
			{
				skillError |= SkillError.SkillLocked;
			}

			if (!skillSettings.IsExecutable(this))
			{
				skillError |= SkillError.SkillNotUsable;
			}

			var behaviour = Settings.GetBehaviour<HeroBehaviour>();

			if (!behaviour.CanExecuteSkill(skillSettings)) {
				skillError |= SkillError.NotExecutableByHero;
			}

			return skillError;
		}

		/// <summary>
		/// Compares by settings Id, checking the passive record before the active one.
		/// </summary>
		public bool IsSkillActive(SkillSettings skill) {
			if (passiveSkillRecord != null && passiveSkillRecord.SkillSettingsId == skill.Id)
				return true;
			
			return ActiveSkill != null ? ActiveSkill.SkillSettingsId == skill.Id : false;
		}

		public bool AddExperience(int xp, bool showMessage = true) {
			var maxProgress = GameSettings.GetMaxXP();
			// Clamps the gain to the room left below the maximum; e.g. max 1000, current 950 and
			// xp 100 gives 50, and the event reports 50. A gain of zero or less returns false
			// without an event.
			xp = Mathf.Min (maxProgress - attributes.experience, xp);
			
			if (xp > 0) {
				var couldLevelUp = CanLevelUp();
				attributes.experience = Mathf.Min(attributes.experience + xp, maxProgress);
				var canLevelUp = CanLevelUp();

				if (showMessage) {
					EventSystem.Instance.SendEvent (ObjectPoolManager.CreateObject<HeroExperienceChanged> ((e) =>
					{
						e.AgentRecord = this;
						e.Points = xp;
						// True only when this gain crossed the level-up threshold, not when a
						// level-up was already possible before.
						e.CanLevelUp = !couldLevelUp && canLevelUp;
					}));
				}

				return true;
			}
			return false;
		}

		/// <summary>
		/// Requires CanLevelUp unless forced. The LevelUpResult is built before any change, so its
		/// Last values are the pre-level stats. Experience is left unchanged.
		/// </summary>
		public bool LevelUp(bool showMessage = true, bool forceLevelUp = false) {
			if (CanLevelUp () || forceLevelUp) {
				var result = new LevelUpResult (this, Rank + 1);
				
				//max health
				agentAttributes.maxHealth += result.MaxHealthIncrease;
				// After max health is raised, the hero is healed by the gap, which refills it to
				// full.
				AddHealthPoints(MaxHealth - Health);

				//stats
				attributes.offense += result.OffensiveIncrease;
				attributes.defense += result.DefensiveIncrease;
				attributes.guile += result.GuileIncrease;
				attributes.aggressive += result.AggressiveIncrease;
				attributes.rational += result.RationalIncrease;
				attributes.emotional += result.EmotionalIncrease;
				// Rank is capped at 12, while the stat gains above are applied even when the rank
				// is already at the cap.
				attributes.rank = Mathf.Min(Rank + 1, 12);

				if (showMessage)
				{
					EventSystem.Instance.SendEvent(ObjectPoolManager.CreateObject<HeroLevelChanged>((e) =>
					{
						e.AgentRecord = this;
						e.Result = result;
					}));
				}

				return true;
			}
			return false;
		}

		/// <summary>
		/// Forces one silent level-up per missing rank; a desired rank at or below the current one
		/// does nothing.
		/// </summary>
		public void LevelUp(int desiredRank) {
			var num = desiredRank - Rank;
			for (int i = 0; i < num; i++) {
				LevelUp(false, true);
			}
		}

		/// <summary>
		/// A level-up needs a rank below 12 and experience at least the amount GameSettings
		/// requires for the current rank.
		/// </summary>
		public bool CanLevelUp() {
			var maxLevelReached = Rank >= 12;
			var needsMoreXP = attributes.experience < GameSettings.GetNeededXP (Rank);
			return !maxLevelReached && !needsMoreXP;
		}

		public override string GetLocalizedAgentClass ()
		{
			string locId = HeroBehaviour.GetProfessionsLocaId(professionType);
			return Localizer.Get(locId);
		}

		/// <summary>
		/// Expects from to be a HeroRecord, since the cast result is used unchecked. Each stat is
		/// rebuilt from its BaseValue alone. Equipment is copied as a new unowned ItemRecord of the
		/// same item, so ownership must be ignored to equip it.
		/// </summary>
		public override void CopyFrom (AgentRecord from)
		{
			base.CopyFrom (from);

			var heroFrom = from as HeroRecord;

			attributes.rank = heroFrom.Rank;
			attributes.offense = new IntStat(heroFrom.attributes.offense.BaseValue);
			attributes.defense = new IntStat(heroFrom.attributes.defense.BaseValue);
			attributes.guile = new IntStat(heroFrom.attributes.guile.BaseValue);
			attributes.rational = new IntStat(heroFrom.attributes.rational.BaseValue);
			attributes.emotional = new IntStat(heroFrom.attributes.emotional.BaseValue);
			attributes.aggressive = new IntStat(heroFrom.attributes.aggressive.BaseValue);
			attributes.experience = heroFrom.attributes.experience;
			attributes.state = heroFrom.attributes.state;
			
			if (!heroFrom.EquipmentSlot.IsEmpty) {
				EquipItem(new ItemRecord(heroFrom.EquipmentSlot.ItemRecord.Item, null, null, null, null), true);
			}
		}
	}

	/// <summary>
	/// Snapshot of a hero's values before a level-up together with the randomly rolled increases.
	/// </summary>
	public class LevelUpResult
	{
		public LevelUpResult(HeroRecord hero, int newRank) 
		{
			Hero = hero;
			var incrs = GameSettings.Instance.GetStatsIncreaseByProfession(hero.ProfessionType);

			if (incrs != null) {
				LastMaxHealth = hero.MaxHealth;
				// Random.Range with ints excludes the upper bound, so the +1 makes it inclusive;
				// e.g. min 5 and max 8 gives 5 to 8.
				MaxHealthIncrease = UnityEngine.Random.Range(incrs.health.min, incrs.health.max + 1);
				// Pool of points: each stat starts at its minimum, the minimums are subtracted
				// from 100, and the loop hands out the rest; e.g. minimums summing to 90 leave 10,
				// and at 100 or more no extras are rolled.
				var numConc = 100;
				LastRank = hero.Rank;
				NewRank = newRank;

				LastOffensive = hero.Attributes.offense.BaseValue;
				LastDefensive = hero.Attributes.defense.BaseValue;
				LastGuile = hero.Attributes.guile.BaseValue;
				LastAgressive = hero.Attributes.aggressive.BaseValue;
				LastRational = hero.Attributes.rational.BaseValue;
				LastEmotional = hero.Attributes.emotional.BaseValue;

				OffensiveIncrease = incrs.offensive.min;
				DefensiveIncrease = incrs.defensive.min;
				GuileIncrease = incrs.guile.min;
				AggressiveIncrease = incrs.aggressive.min;
				RationalIncrease = incrs.rational.min;
				EmotionalIncrease = incrs.emotional.min;

				numConc -= incrs.offensive.min;
				numConc -= incrs.defensive.min;
				numConc -= incrs.guile.min;
				numConc -= incrs.aggressive.min;
				numConc -= incrs.rational.min;
				numConc -= incrs.emotional.min;


				// Each pass picks one of six stats; a stat already at its max adds 0 and the pass
				// repeats. One gain can exceed the remaining pool, e.g. pool 2 and gain 3, which
				// ends the loop at -1.
				while (numConc > 0) {
					
					var rndNum = UnityEngine.Random.Range(0, 6);
					var added = 0;

					if (rndNum == 0 && OffensiveIncrease < incrs.offensive.max) {
						added = UnityEngine.Random.Range(1, incrs.offensive.max - OffensiveIncrease + 1);
						OffensiveIncrease += added;
					} else if (rndNum == 1 && DefensiveIncrease < incrs.defensive.max) {
						added = UnityEngine.Random.Range(1, incrs.defensive.max - DefensiveIncrease + 1);
						DefensiveIncrease += added;
					} else if (rndNum == 2 && GuileIncrease < incrs.guile.max) {
						added = UnityEngine.Random.Range(1, incrs.guile.max - GuileIncrease + 1);
						GuileIncrease += added;
					} else if (rndNum == 3 && AggressiveIncrease < incrs.aggressive.max) {
						added = UnityEngine.Random.Range(1, incrs.aggressive.max - AggressiveIncrease + 1);
						AggressiveIncrease += added;
					} else if (rndNum == 4 && RationalIncrease < incrs.rational.max) {
						added = UnityEngine.Random.Range(1, incrs.rational.max - RationalIncrease + 1);
						RationalIncrease += added;
					} else if (rndNum == 5 && EmotionalIncrease < incrs.emotional.max) {
						added = UnityEngine.Random.Range(1, incrs.emotional.max - EmotionalIncrease + 1);
						EmotionalIncrease += added;
					}

					if (OffensiveIncrease >= incrs.offensive.max && 
					    DefensiveIncrease >= incrs.defensive.max && 
					    GuileIncrease >= incrs.guile.max && 
					    AggressiveIncrease >= incrs.aggressive.max && 
					    RationalIncrease >= incrs.rational.max && 
					    EmotionalIncrease >= incrs.emotional.max) {
						// Stops once every stat is at its max, whatever remains in the pool.
						break;
					} else {
						numConc -= added;
					}
				}
			}
		}

		public HeroRecord Hero { get; private set; }

		public int LastRank { get; private set; }
		public int NewRank { get; private set; }

		public int LastMaxHealth { get; private set; }
		public int MaxHealthIncrease { get; private set; }

		public int LastOffensive { get; private set; }
		public int OffensiveIncrease { get; private set; }

		public int LastDefensive { get; private set; }
		public int DefensiveIncrease { get; private set; }

		public int LastGuile { get; private set; }
		public int GuileIncrease { get; private set; }

		public int LastAgressive { get; private set; }
		public int AggressiveIncrease { get; private set; }

		public int LastRational { get; private set; }
		public int RationalIncrease { get; private set; }

		public int LastEmotional { get; private set; }
		public int EmotionalIncrease { get; private set; }

		/// <summary>
		/// When the new rank unlocks a skill, returns the last unlocked index, count minus one;
		/// e.g. a count of 3 gives index 2. Returns null otherwise or when there is no
		/// HeroBehaviour.
		/// </summary>
		public SkillSettings GetUnlockedSkill() {
			if (GameSettings.UnlocksSkill(NewRank)) {
				var skillIndex = GameSettings.GetUnlockedSkillCount(NewRank);
				var behaviour = Hero.Settings.GetBehaviour<HeroBehaviour>();
				if (behaviour) {
					return behaviour.GetSkillAt(skillIndex - 1);
				}
			} 
			return null;
		}

		public int GetNumUnlockedAuxiliarySlots() {
			return GameSettings.NumUnlockedAuxiliarySlots(NewRank);
		}
	}
}
