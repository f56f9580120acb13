/*
 * Caravan event naming the removed agent and its sub-caravan; pool return nulls both, then the
 * base clears the caravan record.
 */
using Caravan.Agent;
using Caravan.Buffs;



namespace Caravan.Events.Caravan
{
    public class AgentRemovedEvent : CaravanRecordEvent
    {
        public AgentRecord AgentRecord
        {
            get;
            set;
        }

        public SubCaravanRecord SubCaravan
        {
            get;
            set;
        }

        public override void OnReturnedToPool()
        {
            AgentRecord = null;
            SubCaravan = null;

            base.OnReturnedToPool();
        }
    }
}
