/*
 * Runtime state of one skill use, serialized through DataContract. It stores the skill settings
 * id, a reference to the owning hero, the cooldown's start and end game times and the Guids of the
 * buffs the skill created. OnActivate sets the cooldown window, and the time-based properties
 * compare that window against GameTimeManager's current time. Skill settings and buff records are
 * not held directly but looked up again through the hero from the stored ids.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using elbeRo.Database;
using UnityEngine;
using Caravan.GameTime;
using Caravan.Buffs;

namespace Caravan.Agent.Skills {
    [Serializable]
    [DataContract]
    /// <summary>
    /// A record defining the state of a skill.
    /// </summary>
    public class SkillRecord {
        #region methods

        /// <summary>
        /// settings.Id is read immediately, so settings must not be null.
        /// </summary>
        public SkillRecord(HeroRecord hero, SkillSettings settings) {
            skillSettingsId = settings.Id;
            heroRecord = hero;
        }

        /// <summary>
        /// Example: activated at time 100 with a cooldown of 360, the record stays active until
        /// time 460.
        /// </summary>
        public void OnActivate(CaravanTime cooldown) {
            startTime = MonoBehaviourSingleton<GameTimeManager>.Instance.Time;
            endTime = startTime + cooldown;
        }

        public HeroRecord GetHero() {
            // Resolves the stored AgentRef to the hero record. The result is null if the
            // referenced record is not a HeroRecord.
            return heroRecord.Record as HeroRecord;
        }

        /// <summary>
        /// Finds the skill by id on the hero's HeroBehaviour component. Returns null if the hero's
        /// settings have no such component.
        /// </summary>
        public SkillSettings GetSkill() {
            HeroRecord hero = GetHero();
            HeroBehaviour profession = hero.Settings.GetBehaviour<HeroBehaviour>();
            if (profession != null) {
                return profession.GetSkill(skillSettingsId);
            }
            return null;
        }

        /// <summary>
        /// Raises OnCooledDown on every call once the end time has passed, not just once, so
        /// subscribers get repeated calls for as long as Update keeps running.
        /// </summary>
        public void Update() {
            if (!IsActive) {
                if(OnCooledDown != null) {
                    OnCooledDown(this);
                }
            }
        }

        /// <summary>
        /// A duplicate Guid is rejected. The return value tells whether the Guid was new.
        /// </summary>
        public bool AddBuff(BuffRecord buffRecord) {
            if(!buffGuids.Contains(buffRecord.Guid)) {
                buffGuids.Add(buffRecord.Guid);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first match across the tracked buffs, in the order they were added. Guids
        /// whose buff the hero no longer holds are skipped.
        /// </summary>
        public BuffComponentRecord GetBuffComponentRecord(AbstractBuffComponent component) {
            for(int i=0, c = buffGuids.Count; i<c; i++) {
                string guid = buffGuids[i];
                BuffRecord buffRecord = heroRecord.Record.GetBuffByGuid(guid);
                if(buffRecord) {
                    BuffComponentRecord componentRecord = buffRecord.GetBuffComponentRecord(component);
                    if(componentRecord != null) {
                        return componentRecord;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true as soon as one tracked Guid still resolves to a buff on the hero. A buff
        /// therefore counts as active only while the hero holds it.
        /// </summary>
        public bool IsAnyBuffActive() {
            for(int i=0, c = buffGuids.Count; i<c; i++) {
                string guid = buffGuids[i];
                BuffRecord buffRecord = heroRecord.Record.GetBuffByGuid(guid);
                if(buffRecord) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// buffGuids is an OptionalField, and the DataContract serializer runs no field
        /// initializers. Data without this field would leave it null, so it is reset to an empty
        /// list before any method iterates it.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext sc) {
            if(buffGuids == null) {
                buffGuids = new List<string>();
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// NonSerialized on the backing field keeps subscribers out of saved data, so they must be
        /// attached again after loading.
        /// </summary>
        [field: NonSerialized]
        public event Action<SkillRecord> OnCooledDown;

        [IgnoreDataMember]
        public CaravanTime EndTime {
            get { return endTime; }
        }

        [IgnoreDataMember]
        public CaravanTime TimeLeft {
            get { return endTime - MonoBehaviourSingleton<GameTimeManager>.Instance.Time; }
        }

        [IgnoreDataMember]
        public float CoolDown {
            // Fraction of the cooldown still remaining. Example: started at 100 and ending at 460,
            // at time 280 this is 180 / 360 = 0.5. Clamp01 keeps it at 0 after expiry.
            get {
                return Mathf.Clamp01((float)TimeLeft /
                (float)(endTime - startTime));
            }
        }

        [IgnoreDataMember]
        public string SkillSettingsId {
            get { return skillSettingsId; }
        }

        [IgnoreDataMember]
        public bool IsActive {
            // The comparison is >=, so the skill still counts as active at exactly its end time.
            get { return endTime >= MonoBehaviourSingleton<GameTimeManager>.Instance.Time; }
        }

        #endregion

        #region fields

        [DataMember]
        [SerializeField]
        private string skillSettingsId = IdAsset.InvalidId;

        [DataMember]
        [SerializeField]
        private AgentRef heroRecord = new AgentRef();

        [DataMember]
        [SerializeField]
        private CaravanTime endTime;
        [DataMember]
        [SerializeField]
        private CaravanTime startTime;
        [DataMember]
        [OptionalField(VersionAdded = 2)]
        [SerializeField]
        private List<string> buffGuids = new List<string>();
        #endregion
    }

}
