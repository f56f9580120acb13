/*
 * Abstract base for hero classes, including every enemy class. Each subclass only names its
 * profession. The shared part holds the skill slots, an equipment item and the hero attributes
 * that the stat properties read. Those attributes are taken from the HeroRecord of a hero agent
 * assigned through Agent, so the stat properties need that assignment or serialized attributes
 * before use.
 */
namespace Caravan.Agent {
  using Skills;
  using ItemSystem;
  using Buffs;
  using UnityEngine;
  using elbeRo;
  using elbeRo.Serialization;

  [AddComponentMenu("")]
  public abstract class HeroBehaviour : AgentClassBehaviour {
    public abstract HeroProfessionType ProfessionType { get; }
    [SerializeField]
    [HideInInspector]
    private HeroAttributes heroAttributes;
    [SerializeField]
    [HideInInspector]
    private Item equipmentSlotItem = null;
    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("activeSkills")]
    [ReorderableList(true, true, false, false)]
    private SkillSettings[] skills = new SkillSettings[5];

    public int NumSkills {
      get {
        return skills.Length;
      }
    }

    /// <summary>
    /// Besides storing the agent, picks up heroAttributes from the agent's record, but only when
    /// the agent is a HeroAgent and its record a HeroRecord; otherwise the previous attributes
    /// stay.
    /// </summary>
    public override AbstractAgent Agent {
      get {
        return base.Agent;
      }
      set {
        base.Agent = value;
        if (value && value is HeroAgent) {
          var record = value.Record;
          if (record != null && record is HeroRecord) {
            this.heroAttributes = (record as HeroRecord).Attributes;
          }
        }
      }
    }

    public int Experience {
      get {
        return heroAttributes.experience;
      }
    }

    public Item EquipmentSlotItem {
      get {
        return equipmentSlotItem;
      }
    }

    public SkillSettings[] ActiveSkills {
      get {
        return skills;
      }
    }

    // Attributes
    public IConstStat<int> Offense {
      get {
        return heroAttributes.offense;
      }
    }

    public IConstStat<int> Defense {
      get {
        return heroAttributes.defense;
      }
    }

    public IConstStat<int> Guile {
      get {
        return heroAttributes.guile;
      }
    }

    public IConstStat<int> Agression {
      get {
        return heroAttributes.aggressive;
      }
    }

    public IConstStat<int> Rational {
      get {
        return heroAttributes.rational;
      }
    }

    public IConstStat<int> Emotional {
      get {
        return heroAttributes.emotional;
      }
    }

    public HeroState State {
      get {
        return heroAttributes.state;
      }
    }

    public int Rank {
      get { return heroAttributes.rank; }
    }

    /// <summary>
    /// Two slots per rank: rank 3 gives 6.
    /// </summary>
    public int NumberOfMaxSlots {
      get { return Rank * 2; }
    }

    public HeroAttributes HeroAttributes {
      get {
        return heroAttributes;
      }
    }

    /// <summary>
    /// Runs the base hide-flag setup, then restores five empty skill slots if the array is missing.
    /// </summary>
    protected override void OnEnable() {
      base.OnEnable();
      if (skills == null) {
        skills = new SkillSettings[5];
      }
    }

    public SkillSettings GetSkillAt(int index) {
      return index >= 0 && index < skills.Length ? skills[index] : null;
    }

    /// <summary>
    /// Returns the position of the first slot that holds the given skill, or -1; a null argument
    /// matches the first empty slot.
    /// </summary>
    public int GetSkillIndexOf(SkillSettings skillSettings) {
      for (int i = skills.Length, i0 = 0; i0 < i; ++i0) {
        var skill = skills[i0];
        if (skill == skillSettings) {
          return i0;
        }
      }

      return -1;
    }

    /// <summary>
    /// True only when the given skill occupies one of the slots.
    /// </summary>
    public bool CanExecuteSkill(SkillSettings skillSettings) {
      for (int i = skills.Length, i0 = 0; i0 < i; ++i0) {
        var skill = skills[i0];
        if (skill == skillSettings) {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Matches by Id and skips empty slots; returns null when no slot holds that id.
    /// </summary>
    public SkillSettings GetSkill(string skillSettingsId) {
      for (int i = skills.Length, i0 = 0; i0 < i; ++i0) {
        var skillSettings = skills[i0];
        if (skillSettings != null && skillSettings.Id == skillSettingsId) {
          return skillSettings;
        }
      }

      return null;
    }

    /// <summary>
    /// Maps a profession to its localization id; any value not listed falls back to the id for all
    /// professions.
    /// </summary>
    public static string GetProfessionsLocaId(HeroProfessionType professionType) {
      switch (professionType) {
        case HeroProfessionType.CaravanMaster:
          return "ProfessionType.CaravanMaster";
        case HeroProfessionType.Merchant:
          return "ProfessionType.Merchant";
        case HeroProfessionType.Scout:
          return "ProfessionType.Scout";
        case HeroProfessionType.Sage:
          return "ProfessionType.Sage";
        case HeroProfessionType.Mercenary:
          return "ProfessionType.Mercenary";
        case HeroProfessionType.Thief:
          return "ProfessionType.Thief";
        case HeroProfessionType.Bandit:
          return "ProfessionType.Bandit";
        case HeroProfessionType.Assassin:
          return "ProfessionType.Assassin";
        case HeroProfessionType.WildAnimal:
          return "ProfessionType.WildAnimal";
        case HeroProfessionType.Djinn:
          return "ProfessionType.Djinn";
        case HeroProfessionType.Ghoul:
          return "ProfessionType.Ghoul";
        case HeroProfessionType.Trainer:
          return "ProfessionType.Trainer";
        default:
          return "ProfessionType.All";
      }
    }
  }
}
