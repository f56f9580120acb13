/*
 * Skill definition asset holding a localized name and description, an icon, a cooldown and an
 * ordered list of SkillAction objects. Execute creates a SkillRecord for the hero, starts its
 * cooldown, then runs every action in list order with that record, so buff actions can register
 * their buffs on it. IsExecutable requires every action to agree, and the lookup helpers search
 * the action list by type. GetLocalizedDescription fills keys in the translated description from
 * the buffs of BuffAction entries.
 */
using System;
using System.Collections.Generic;
using elbeRo;
using elbeRo.Database;
using UnityEngine;
using Caravan.GameTime;
using Caravan.Buffs;

namespace Caravan.Agent.Skills {
    /// <summary>
    /// A skill represents an action that heroes can execute. 
    /// There are several predefined actions that can be add to a skill, but it's possible to add new ones. 
    /// </summary>
    public class SkillSettings : IdAsset {
        
        #region editor_settings

        [SerializeField]
        [LocalizedString]
        [VerifyLocalizationAvailable]
        private string skillName;

        [SerializeField]
        [LocalizedString]
        [VerifyLocalizationAvailable]
        private string skillDescription;

        [SerializeField]
        [VerifyNotNull]
        private SerializedSprite image;

        /// <summary>
        /// Default cooldown of 360 in CaravanTime units.
        /// </summary>
        [SerializeField]
        private CaravanTime cooldown = (CaravanTime)360.0f;

        /// <summary>
        /// OnEnable replaces a null list, so the loops below can always read Count.
        /// </summary>
        [SerializeField]
        [VerifyContiguous]
        private List<SkillAction> actions;

        #endregion

        #region properties
        public string Name {
            get { return skillName; }
        }

        public string Description {
            get { return skillDescription; }
        }

        public SerializedSprite Image {
            get { return image; }
        }

        public CaravanTime CoolDown {
            get { return cooldown; }
        }

        #endregion

        protected virtual void OnEnable()
        {
            if(actions == null) {
                actions = new List<SkillAction>();
            }
        }

        /// <summary>
        /// Execute the skill for the given hero.
        /// </summary>
        /// <param name="hero"></param>
        public SkillRecord Execute(HeroRecord hero) {
            // The record is created and its cooldown started before any action runs, so every
            // action sees an active window.
            var skillRecord = new SkillRecord(hero, this);
            skillRecord.OnActivate(CoolDown);
            int numActions = actions.Count;
            for(int i=0; i<numActions; i++) {
                // Entries are called without a null check, so every slot must hold an action.
                actions[i].Execute(hero, skillRecord);
            }
            return skillRecord;
        }

        /// <summary>
        /// An empty action list makes the skill executable. The first action that refuses ends the
        /// check.
        /// </summary>
        public bool IsExecutable(HeroRecord hero) {
            int numActions = actions.Count;
            for (int i = 0; i < numActions; i++) {
                if (!actions[i].IsExecutable(hero)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the first action whose type is the given type or derives from it, skipping empty
        /// slots. Returns null if none matches.
        /// </summary>
        public SkillAction GetAction(Type type) {
            int numActions = actions.Count;
            for (int i = 0; i < numActions; i++) {
                SkillAction act = actions[i];
                if (act && type.IsAssignableFrom(act.GetType())) {
                    return act;
                }
            }
            return null;
        }

        public T GetAction<T>() where T : SkillAction {
            int numActions = actions.Count;
            for (int i = 0; i < numActions; i++) {
                SkillAction act = actions[i];
                if (act && typeof(T).IsAssignableFrom(act.GetType())) {
                    return act as T;
                }
            }
            return null;
        }

        /// <summary>
        /// Like GetAction, but collects every matching action in list order. It returns an empty
        /// list, never null, when nothing matches.
        /// </summary>
        public List<SkillAction> GetExtensions(Type type) {
            List<SkillAction> acts = new List<SkillAction>();
            int numActions = actions.Count;
            for (int i = 0; i < numActions; i++) {
                SkillAction act = actions[i];
                if(act && type.IsAssignableFrom(act.GetType())) {
                    acts.Add(act);
                }
            }
            return acts;
        }

        public List<T> GetExtensions<T>() where T : SkillAction {            
            List<T> acts = new List<T>();
            int numActions = actions.Count;
            for (int i = 0; i < numActions; i++) {
                SkillAction act = actions[i];
                if (act && typeof(T).IsAssignableFrom(act.GetType())) {
                    acts.Add(act as T);
                }
            }            
            return acts;
        }

        /// <summary>
        /// Get the localized description where {0} is substituted by effect values gathered from settings.
        /// </summary>
        public string GetLocalizedDescription() {
            // Example: a StatusEffectBuffComponent affecting two stats with values 1.5 and 2
            // passes "1.5" for key STAT_VALUE0 and "2.0" for STAT_VALUE1, using the "0.0#" format.
            // DURATION gets whole hours rounded down, so a 2.75-hour buff shows 2.
            string result = Localizer.Get(Description);
            int numActions = actions.Count;
            for (int i = 0; i < numActions; i++) {
                SkillAction act = actions[i];
                if (act && act is BuffAction) {
                    BuffAction buffAct = act as BuffAction;
                    BuffSettings cur = buffAct.Buff;
                    if (cur) {
                        StatusEffectBuffComponent statusEffect = cur.GetComponent<StatusEffectBuffComponent>();
                        if (statusEffect) {
                            int numAffectedAttributes = statusEffect.AffectedStats.Count;
                            for(int k = 0; k < numAffectedAttributes; k++) {
                                StatusEffectBuffComponent.AffectedStat affectedAttribute = statusEffect.AffectedStats[k];
                                // Each later buff action substitutes into the already partly
                                // filled result, and its keys restart at STAT_VALUE0.
                                result = result.Substitute("STAT_VALUE" + k, affectedAttribute.value.ToString("0.0#"));
                            }
                            
                        }
                        result = result.Substitute("DURATION", Mathf.FloorToInt(cur.Duration.TotalHours).ToString());
                    }

                }
            }


            return result;
        }
    }

}
