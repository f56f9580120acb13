/*
 * Describes one kind of agent as an asset: its name and description localization ids, portrait,
 * model, gender, culture, water use, attributes, start encounter, and the quests, dialogs and
 * behaviours attached to it. The behaviour list is central. The lookups walk it in order and match
 * by type, and CreateRecord checks for a hero, animal or auxiliary behaviour, in that order, to
 * choose which record class to build, then lets every behaviour add its own record. OnEnable must
 * run before the list-based methods, because it replaces missing lists with empty ones. Static
 * helpers pick random localized name ids by gender.
 */
namespace Caravan.Agent {
  using Caravan.Encounter;
  using Caravan.Graphics;
  using elbeRo.Serialization;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using UnityEngine;

  public class AgentSettings : IdAsset {
    [SerializeField]
    [EnumFlagMask]
    private InteractablePointType interactablePointType = 0;
    [SerializeField]
    private bool useRandomName = false;
    [SerializeField]
    [Tooltip("This will be used as loca id.")]
    [elbeRo.VerifyLocalizationAvailable]
    [elbeRo.LocalizedString]
    private string agentName;
    [Tooltip("This will be used as loca id for the agent description in the tooltip.")]
    [elbeRo.VerifyLocalizationAvailable]
    [elbeRo.LocalizedString]
    [SerializeField]
    private string description;
    [SerializeField]
    private SerializedSprite portraitImage = null;
    [SerializeField]
    private bool questAgent = false;
    [SerializeField]
    private AgentAttributes agentAttributes = null;
    [SerializeField]
    private EncounterSettings startEncounter = null;
    [SerializeField]
    private string startIpoiGuid;
    /// <summary>
    /// The GetBehaviour lookups search this list front to back, so when two entries match a type,
    /// the one listed earlier wins.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private List<AgentBehaviour> behaviours;
    [SerializeField]
    private List<QuestSystem.QuestAsset> quests;
    [SerializeField]
    private List<DialogSystem.DialogController> dialogs;
    [SerializeField]
    [Header("Model")]
    private GameObject model;
    [SerializeField]
    private Gender gender = Gender.Male;
    [SerializeField]
    private Attachment[] attachments = null;
    [SerializeField]
    [Header("Misc")]
    private Culture culture = Culture.Nabateans;
    [SerializeField]
    [Range(0, 100)]
    private int waterConsumptionPerDay = 3;
    [SerializeField]
    [HideInInspector]
    private ItemSystem.InventorySettings inventory = null;
    [SerializeField]
    [HideInInspector]
    private HeroBehaviour heroBehaviour = null;
    [HideInInspector]
    [SerializeField]
    private AuxiliaryBehaviour auxiliaryBehaviour = null;
    [HideInInspector]
    [SerializeField]
    private AnimalBehaviour animalBehaviour = null;

    /// <summary>
    /// Credits, Health and MaxHealth all read through agentAttributes, so they need that reference
    /// assigned on the asset.
    /// </summary>
    public int Credits {
      get {
        return agentAttributes.credits;
      }
    }

    public InteractablePointType InteractablePointType {
      get {
        return interactablePointType;
      }
    }

    public string AgentName {
      get {
        return agentName;
      }
    }

    public string Description {
      get {
        return description;
      }
    }

    public SerializedSprite PortraitImage {
      get {
        return portraitImage;
      }
    }

    public int WaterConsumptionPerDay {
      get {
        return waterConsumptionPerDay;
      }
    }

    /// <summary>
    /// Water is held as a single unit whenever the agent drinks at all: a consumption of 3 gives
    /// size 1, and a consumption of 0 gives size 0.
    /// </summary>
    public int WaterReservoirSize {
      get {
        return waterConsumptionPerDay > 0 ? 1 : 0;
      }
    }

    /// <summary>
    /// Mirrors WaterReservoirSize: a drinking agent starts with a full reservoir (1.0) and a
    /// non-drinking one with 0.
    /// </summary>
    public float WaterReservoirStartFill {
      get {
        return waterConsumptionPerDay > 0 ? 1.0f : 0.0f;
      }
    }

    public int Health {
      get {
        return agentAttributes.health.EffectiveValue;
      }
    }

    public int MaxHealth {
      get {
        return agentAttributes.maxHealth.EffectiveValue;
      }
    }

    public int NumQuests {
      get {
        return quests.Count;
      }
    }

    public GameObject Model {
      get {
        return model;
      }
    }

    public ItemSystem.InventorySettings Inventory {
      get {
        return inventory;
      }
    }

    public Culture Culture {
      get {
        return culture;
      }
    }

    public AgentAttributes AgentAttributes {
      get {
        return agentAttributes;
      }
    }

    public EncounterSettings StartEncounter {
      get {
        return startEncounter;
      }
    }

    /// <summary>
    /// Null when there is no start encounter; otherwise the encounter resolves the stored guid to
    /// one of its interactable points.
    /// </summary>
    public InteractablePointSettings StartIpoi {
      get {
        return startEncounter ? startEncounter.GetInteractablePointByGuid(startIpoiGuid) : null;
      }
    }

    public bool QuestAgent {
      get {
        return questAgent;
      }
    }

    public Gender Gender {
      get {
        return gender;
      }
    }

    public bool UseRandomName {
      get {
        return useRandomName;
      }
    }

    public Attachment[] Attachments {
      get {
        return attachments;
      }
    }

    /// <summary>
    /// Replaces missing lists with empty ones so the counts, lookups and CreateRecord can iterate
    /// without null checks.
    /// </summary>
    protected virtual void OnEnable() {
      if (behaviours == null) {
        behaviours = new List<AgentBehaviour>();
      }

      if (dialogs == null) {
        dialogs = new List<DialogSystem.DialogController>();
      }

      if (quests == null) {
        quests = new List<QuestSystem.QuestAsset>();
      }
    }

    /// <summary>
    /// Returns the first non-null behaviour whose type is T or derives from it. For example,
    /// GetBehaviour&lt;HeroBehaviour&gt;() returns a Bandit entry, since Bandit derives from
    /// EnemyBehaviour and that from HeroBehaviour. Returns null when nothing matches.
    /// </summary>
    public T GetBehaviour<T>() where T : AgentBehaviour {
      for (int i = behaviours.Count, i0 = 0; i0 < i; ++i0) {
        var behaviour = behaviours[i0];
        if (behaviour && typeof(T).IsAssignableFrom(behaviour.GetType())) {
          return behaviour as T;
        }
      }

      return null;
    }

    /// <summary>
    /// Same search as the generic overload, for a type known only at run time.
    /// </summary>
    public AgentBehaviour GetBehaviour(Type type) {
      for (int i = behaviours.Count, i0 = 0; i0 < i; ++i0) {
        var behaviour = behaviours[i0];
        if (behaviour && type.IsAssignableFrom(behaviour.GetType())) {
          return behaviour;
        }
      }

      return null;
    }

    /// <summary>
    /// Collects every matching behaviour in list order; the result is an empty array, not null,
    /// when none match.
    /// </summary>
    public T[] GetBehaviours<T>() where T : AgentBehaviour {
      var ret = new List<T>();
      for (int i = behaviours.Count, i0 = 0; i0 < i; ++i0) {
        var behaviour = behaviours[i0];
        if (behaviour && behaviour is T) {
          ret.Add(behaviour as T);
        }
      }

      return ret.ToArray();
    }

    public AgentBehaviour[] GetBehaviours(Type type) {
      var ret = new List<AgentBehaviour>();
      for (int i = behaviours.Count, i0 = 0; i0 < i; ++i0) {
        var behaviour = behaviours[i0];
        if (behaviour && type.IsAssignableFrom(behaviour.GetType())) {
          ret.Add(behaviour);
        }
      }

      return ret.ToArray();
    }

    /// <summary>
    /// Hands out a new array, so callers cannot change the asset's list through it.
    /// </summary>
    public AgentBehaviour[] GetBehaviours() {
      return behaviours.ToArray();
    }

    public int GetBehaviourCount() {
      return behaviours.Count;
    }

    /// <summary>
    /// Any HeroBehaviour subclass counts as a profession here, including the enemy classes.
    /// </summary>
    public T GetProfession<T>() where T : HeroBehaviour {
      return GetBehaviour<T>();
    }

    /// <summary>
    /// Linear search by Id; the result is false and quest stays null when no entry matches.
    /// </summary>
    public bool TryToFindQuest(string questId, out QuestSystem.QuestAsset quest) {
      quest = null;
      for (int i = quests.Count, i0 = 0; i0 < i; ++i0) {
        var q = quests[i0];
        if (q.Id.Equals(questId)) {
          quest = q;
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Out-of-range indices, such as -1 or NumQuests, give null instead of throwing.
    /// </summary>
    public QuestSystem.QuestAsset GetQuestAt(int index) {
      return index >= 0 && index < quests.Count ? quests[index] : null;
    }

    /// <summary>
    /// Same pattern as TryToFindQuest, over the dialog list.
    /// </summary>
    public bool TryToFindDialog(string dialogId, out DialogSystem.DialogController dialog) {
      dialog = null;
      for (int i = dialogs.Count, i0 = 0; i0 < i; ++i0) {
        var q = dialogs[i0];
        if (q.Id.Equals(dialogId)) {
          dialog = q;
          return true;
        }
      }

      return false;
    }

    public DialogSystem.DialogController GetDialogAt(int index) {
      return index >= 0 && index < dialogs.Count ? dialogs[index] : null;
    }

    /// <summary>
    /// Localization ids that GetRandomName draws from and GetAgentLocaIds lists.
    /// </summary>
    private static readonly string[] randomAgentNamesFemale = {
      "Agent.Name.Female.Barta",
      "Agent.Name.Female.Beartlaidh",
      "Agent.Name.Female.Bethany",
      "Agent.Name.Female.Chaseena",
      "Agent.Name.Female.Chau",
      "Agent.Name.Female.Dinora",
      "Agent.Name.Female.Dorcas",
      "Agent.Name.Female.Gada",
      "Agent.Name.Female.Ketyna",
      "Agent.Name.Female.Maarya",
      "Agent.Name.Female.Marcia",
      "Agent.Name.Female.Maren",
      "Agent.Name.Female.Marfa",
      "Agent.Name.Female.Marit",
      "Agent.Name.Female.Marta",
      "Agent.Name.Female.Martha",
      "Agent.Name.Female.Martuska",
      "Agent.Name.Female.Nahara",
      "Agent.Name.Female.Pattie",
      "Agent.Name.Female.Salome",
      "Agent.Name.Female.Samantha",
      "Agent.Name.Female.Shapira",
      "Agent.Name.Female.Tabitha",
      "Agent.Name.Female.Taletha",
      "Agent.Name.Female.Rebqah",
      "Agent.Name.Female.Talitha",
      "Agent.Name.Female.Barna",
      "Agent.Name.Female.Idra",
      "Agent.Name.Female.Thadya",
      "Agent.Name.Female.Thomasine",
      "Agent.Name.Female.Tomasa",
      "Agent.Name.Female.Abra",
      "Agent.Name.Female.Sara",
      "Agent.Name.Female.Istir",
      "Agent.Name.Female.Layah"
    };

    private static readonly string[] randomAgentNamesMale = {
      "Agent.Name.Male.Abednago",
      "Agent.Name.Male.Achan",
      "Agent.Name.Male.Azai",
      "Agent.Name.Male.Bardo",
      "Agent.Name.Male.Bardol",
      "Agent.Name.Male.Barnabas",
      "Agent.Name.Male.Barnahy",
      "Agent.Name.Male.Bartel",
      "Agent.Name.Male.Bartholomew",
      "Agent.Name.Male.Batt",
      "Agent.Name.Male.Carmine",
      "Agent.Name.Male.Dagon",
      "Agent.Name.Male.Hadad",
      "Agent.Name.Male.Hozai",
      "Agent.Name.Male.Jagur",
      "Agent.Name.Male.Lazarus",
      "Agent.Name.Male.Maccabee",
      "Agent.Name.Male.Mar",
      "Agent.Name.Male.Mordecai",
      "Agent.Name.Male.Oran",
      "Agent.Name.Male.Parthalan",
      "Agent.Name.Male.Raziel",
      "Agent.Name.Male.Saahdit",
      "Agent.Name.Male.Salu",
      "Agent.Name.Male.Shai",
      "Agent.Name.Male.Shiloh",
      "Agent.Name.Male.Tadeo",
      "Agent.Name.Male.Talmai",
      "Agent.Name.Male.Tam",
      "Agent.Name.Male.Tavi",
      "Agent.Name.Male.Thaddeus",
      "Agent.Name.Male.Thomas",
      "Agent.Name.Male.Thomasin",
      "Agent.Name.Male.Yanai",
      "Agent.Name.Male.Zacchaeus"
    };

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so every index from 0 to Length - 1
    /// can be picked. Genders other than Male and Female fall through to an empty string.
    /// </summary>
    public static string GetRandomName(Gender gender) {
      switch (gender) {
        case Gender.Male:
          if (randomAgentNamesMale.Length > 0) {
            return randomAgentNamesMale[UnityEngine.Random.Range(0, randomAgentNamesMale.Length)];
          }
          break;
        case Gender.Female:
          if (randomAgentNamesFemale.Length > 0) {
            return randomAgentNamesFemale[UnityEngine.Random.Range(0, randomAgentNamesFemale.Length)];
          }
          break;
      }

      return string.Empty;
    }

    /// <summary>
    /// Builds a new list on each call, or returns null for any gender without a name table.
    /// </summary>
    public static List<string> GetAgentLocaIds(Gender gender) {
      switch (gender) {
        case Gender.Male:
          return randomAgentNamesMale.ToList();
        case Gender.Female:
          return randomAgentNamesFemale.ToList();
        default:
          return null;
      }
    }

    /// <summary>
    /// Picks the record class by which behaviour is present, checking hero, then animal, then
    /// auxiliary. An asset carrying both hero and animal behaviours therefore yields a HeroRecord.
    /// With none of them, it logs a warning and builds a plain AgentRecord. Only the hero and plain
    /// records receive nameOverride.
    /// </summary>
    public AgentRecord CreateRecord(string nameOverride = null, CaravanRecord caravanRecord = null, string subCaravanRecordGUID = null) {
      AgentRecord record = null;

      if (record == null) {
        var hero = GetBehaviour<HeroBehaviour>();
        if (hero) {
          record = new HeroRecord(this, nameOverride, caravanRecord, subCaravanRecordGUID);
        }
      }

      if (record == null) {
        var animal = GetBehaviour<AnimalBehaviour>();
        if (animal) {
          record = new AnimalRecord(this, caravanRecord, subCaravanRecordGUID);
        }
      }

      if (record == null) {
        var auxiliary = GetBehaviour<AuxiliaryBehaviour>();
        if (auxiliary) {
          record = new AuxiliaryRecord(this, caravanRecord, subCaravanRecordGUID);
        }
      }

      if (record == null) {
        Debug.LogWarning("Can not find out type of Agent, creating default type.");
        record = new AgentRecord(this, nameOverride, caravanRecord, subCaravanRecordGUID);
      }

      if (record != null) {
        // iterate over all behaviour and create datas if existing

        AgentBehaviour[] behaviours = GetBehaviours();
        // Every behaviour may contribute its own record to the agent record; null results, such as
        // the base AgentBehaviour's, are skipped.
        for (int i = behaviours.Length, i0 = 0; i0 < i; ++i0) {
          var behaviourRecord = behaviours[i0].CreateRecord(record);
          if (behaviourRecord) {
            record.AddBehaviourRecord(behaviourRecord);
          }
        }
      }

      return record;
    }

    /// <summary>
    /// Pairs a slot name with a sprite. Attachments returns the serialized array itself, so element
    /// changes made through it reach the asset.
    /// </summary>
    [Serializable]
    public class Attachment {
      public string slotName;
      public Sprite sprite;
    }
  }
}
