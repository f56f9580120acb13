/*
 * Grants the target hero a one-time experience amount on the first update after the buff starts or
 * resumes. The saved Applied flag prevents a loaded buff from granting it again. Stop takes
 * nothing back.
 */
using Caravan.Agent;

namespace Caravan.Buffs
{
    public class XPBuffController : AbstractBuffComponentController<AgentRecord, AgentRecord>
    {
        private XPBuffComponent xpSettings;
        private AgentRecord affectedAgent;

        public XPBuffController(BuffRecord buffRecord, XPBuffComponent settings, BuffComponentRecord componentRecord) 
            : base(buffRecord, settings, componentRecord)
        {
            xpSettings= settings;
        }

        protected override void InitializeInternal(AgentRecord agent)
        {
            // The saved target takes precedence over the agent passed in.
            affectedAgent = componentRecord.TargetAgent ?? agent;
        }

        protected override void StartInternal(AgentRecord agent)
        {
            InitializeInternal(agent);
        }

        protected override void ResumeInternal(AgentRecord agent)
        {
            StartInternal(agent);
        }

        protected override void StopInternal(AgentRecord agent)
        {
            //don't need to do anything, XP added, no way to take away
        }

        protected override void UpdateInternal(AgentRecord agent)
        {
            // The flag lives in the saved component record, so it survives save and load.
            if (!componentRecord.Applied)
            {
                if (affectedAgent is HeroRecord)
                {
                    (affectedAgent as HeroRecord).AddExperience(xpSettings.Amount, true);
                }

                // Set even when the agent is not a hero or was removed, so the grant is attempted
                // at most once.
                componentRecord.Applied = true;
            }
        }

        protected override bool DoesAffectInternal(AgentRecord agent)
        {
            return agent == affectedAgent;
        }

        protected override void RemoveAffectedTargetInternal(AgentRecord agent)
        {
            // Once cleared, a pending grant is still marked as applied on the next update, but no
            // experience is given.
            if (agent == affectedAgent)
            {
                affectedAgent = null;
            }
        }
    }
}
