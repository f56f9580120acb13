/*
 * Holds a static maximum health of 100, marked obsolete in favour of per-agent values.
 */
using Caravan.Agent;

namespace Caravan.Agent
{
    public class AgentGlobals
    {
        [System.Obsolete("Not used anymore, use AgentRecord.MaxHealth or AgentAttributes.maxHealth instead")]
        public static readonly int maxHealth = 100;
    }
}
