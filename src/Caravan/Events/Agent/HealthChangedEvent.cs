/*
 * Agent event carrying a health change amount in Points, reset to zero before the agent is
 * cleared.
 */
using Caravan.Agent;



namespace Caravan.Events.Agent
{
    public class HealthChangedEvent : AgentEvent
    {
        public int Points
        {
            get;
            set;
        }

        public override void OnReturnedToPool()
        {
            Points = 0;

            base.OnReturnedToPool();
        }
    }
}
