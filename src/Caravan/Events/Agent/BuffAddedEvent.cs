/*
 * Agent event naming an added buff record; pool return clears it before the base clears the agent.
 */
using Caravan.Agent;
using Caravan.Buffs;



namespace Caravan.Events.Agent
{
    public class BuffAddedEvent : AgentEvent
    {
        public BuffRecord Buff
        {
            get;
            set;
        }
    
        public override void OnReturnedToPool()
        {
            Buff = null;

            base.OnReturnedToPool();
        }
    }
}
