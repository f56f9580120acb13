/*
 * Agent event whose Hero casts the stored agent record, giving null for non-hero agents.
 */
using Caravan.Agent;



namespace Caravan.Events.Agent
{
    public class HeroEvent : AgentEvent
    {
        public HeroRecord Hero
        {
            get
            {
                return AgentRecord as HeroRecord;
            }
        }
    }
}
