/*
 * Event data for an agent's death: a cause plus references to caravan and sub-caravan records
 * named as the state before death.
 */
using Caravan.Agent;



namespace Caravan.Events.Agent
{
    public class AgentDiedEvent : AgentEvent
    {
        public CauseOfDeath Cause
        {
            get;
            set;
        }

        public CaravanRecord CaravanBeforeDeath
        {
            get;
            set;
        }

        public SubCaravanRecord SubCaravanBeforeDeath
        {
            get;
            set;
        }

        /// <summary>
        /// Sets Cause back to Unknown and drops both records before the base reset clears the
        /// agent.
        /// </summary>
        public override void OnReturnedToPool()
        {
            Cause = CauseOfDeath.Unknown;
            CaravanBeforeDeath = null;
            SubCaravanBeforeDeath = null;

            base.OnReturnedToPool();
        }
    }
}
