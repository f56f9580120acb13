namespace Caravan.Agent
{
    using UnityEngine;

    /// <summary>
    /// Base of the components of an agent's entity (audio, effects). The agent hands them its record when it is
    /// linked to one, and tells them when the agent dies.
    /// </summary>
    [AddComponentMenu("")]
    public abstract class AbstractAgentComponent : CachedMonoBehaviour
    {
        /// <summary>
        /// Called when the agent entity is linked to its record.
        /// </summary>
        public virtual void InitializeRecord(AgentRecord agentRecord)
        {
        }

        /// <summary>
        /// Called when the agent dies and shows its death.
        /// </summary>
        public virtual void OnDie()
        {
        }
    }
}
