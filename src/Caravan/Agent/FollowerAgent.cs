/*
 * Provides the shared steering for agents that trail another agent within a caravan. Each subclass
 * supplies a behaviour-type filter, and that filter decides both which agent ahead is followed and
 * which sub-caravan agents are kept at a distance. Assigning a record also caches its sub-caravan.
 * Follow attempts return false when there is no controller, record or target, so callers can fall
 * back to other steering.
 */
namespace Caravan.Agent
{
    using System.Collections.Generic;
    using Graphics;
    using UI.Tooltip;
    using UnityEngine;

    /// <summary>
    /// Follower agent.
    /// </summary>
    [DisallowMultipleComponent]
    [AddComponentMenu("")]
    public abstract class FollowerAgent : SteeringAgent
    {
        /// <summary>
        /// Reused buffer for the agents gathered in AvoidAgents.
        /// </summary>
        protected List<AgentRecord> subCaravanAgents = new List<AgentRecord>();
        protected SubCaravanRecord cachedSubCaravanRecord;

        public override AgentRecord Record
        {
            get { return base.Record; }
            set
            {
                base.Record = value;
                // The cache is cleared before the null check, so assigning a null record leaves no
                // sub-caravan from the previous record.
                cachedSubCaravanRecord = null;

                if (value != null)
                {
                    cachedSubCaravanRecord = value.GetSubCaravan();
                }
            }
        }

        /// <summary>
        /// Behaviour types that this agent follows and separates from; subclasses return a flag
        /// combination.
        /// </summary>
        protected abstract AgentBehaviourType AgentFilter { get; }

        /// <summary>
        /// Follows the agent ahead.
        /// </summary>
        /// <returns><c>true</c>, if agent ahead was followed, <c>false</c> otherwise.</returns>
        protected virtual bool FollowAgentAhead()
        {
            if (CaravanController != null)
            {
                SteeringAgent agentAhead = GetAgentAhead();
                if (agentAhead)
                {
                    // The follow distance is the sum of both radii, so the two agents keep just
                    // touching distance, e.g. radii 0.5 and 0.75 give 1.25.
                    ApplySteering(FollowAgent(agentAhead, Radius + agentAhead.Radius));
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the agent ahead.
        /// </summary>
        /// <returns>The agent ahead.</returns>
        protected SteeringAgent GetAgentAhead(float maxDistanceAhead = int.MaxValue)
        {
            // Agents in other sub-caravans are ignored, so a follower only lines up within its own
            // group.
            return GetAgentAhead(maxDistanceAhead, AgentFilter, AgentAheadIgnoreFlag.IgnoreOtherSubCaravans);
        }

        protected bool FollowHero()
        {
            if (Record != null)
            {
                HeroRecord heroRecord = Record.GetHero();

                // Returns false when the record has no hero or the hero has no live agent, leaving
                // the caller to choose other steering.
                if (heroRecord != null && heroRecord.Agent != null)
                {
                    SteeringAgent heroAgent = heroRecord.Agent as SteeringAgent;
                    ApplySteering(FollowAgent(heroAgent, Radius + heroAgent.Radius));
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Record is dereferenced without a check, so this must only run while a record is
        /// assigned.
        /// </summary>
        protected void AvoidAgents()
        {
            SubCaravanRecord subCaravanRecord = Record.GetSubCaravan();

            if (subCaravanRecord != null)
            {
                // The shared buffer is emptied before it is filled again.
                subCaravanAgents.Clear();
                subCaravanRecord.GetAgents(ref subCaravanAgents, AgentFilter, true, true);
                ApplySteering(Separate(subCaravanAgents, Radius));
            }
        }

        protected override void UpdateWanderSteering()
        {
            base.UpdateWanderSteering();
        }

        protected override void OnTooltip(bool show)
        {
            // The tooltip for this record is shown only when show is true and InputHelper reports
            // no input available; in every other case passing null hides it.
            if (show && !InputHelper.IsInputAvailable())
            {
                UIAgentTooltip.Show(Record, -1, 0.25f, 0.5f);
            }
            else
            {
                UIAgentTooltip.Show(null);
            }
        }
    }
}
