using Caravan.Agent;
using Caravan.Buffs;
using UnityEngine;
using Caravan.GameTime;
using elbeRo;

namespace Caravan.Agent.Skills {
    [AddComponentMenu ("")]
    /// <summary>
    /// Base class for all skill actions.
    /// </summary>
    public class SkillAction : ScriptableObject {

        [HideInInspector]
        [SerializeField]
        private SkillSettings skill;

        /// <summary>
        /// This is called during skill execution.
        /// </summary>
        public virtual void Execute(HeroRecord hero, SkillRecord skillRecord) {}

        /// <summary>
        /// Defaults to true. Overrides combine their own condition with this result using AND.
        /// </summary>
        public virtual bool IsExecutable(HeroRecord hero) { return true; }

        protected virtual void OnEnable() {
            hideFlags = HideFlags.HideInHierarchy;
        }

        public SkillSettings Skill {
            get { return skill; }
        }
    }
}
