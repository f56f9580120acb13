/*
 * Defines a follower agent whose filter admits both hero and animal agents when it picks an agent
 * ahead to follow and separates from nearby agents.
 */
namespace Caravan.Agent
{
    using UnityEngine;

    /// <summary>
    /// Animal agent.
    /// </summary>
    [AddComponentMenu("Caravan/Agents/Animal")]
    [DisallowMultipleComponent]
    public class AnimalAgent : FollowerAgent
    {
        protected override AgentBehaviourType AgentFilter
        {
            get { return AgentBehaviourType.Hero | AgentBehaviourType.Animal; }
        }
    }
}
