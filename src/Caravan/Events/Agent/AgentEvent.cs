/*
 * Base for agent events, holding the affected agent record.
 */
using Caravan.Agent;



namespace Caravan.Events.Agent
{
    public class AgentEvent : GameEvent
    {
        public AgentRecord AgentRecord
        {
            get;
            set;
        }

        /// <summary>
        /// Dropped on pool return so a reused event keeps no agent.
        /// </summary>
        public override void OnReturnedToPool()
        {
            AgentRecord = null;

            base.OnReturnedToPool();
        }
    }
}
