/*
 * Defines a follower agent that follows and separates only from other auxiliary agents, and gives
 * its model a random vertical offset when it wakes.
 */
namespace Caravan.Agent
{
    using UnityEngine;

    /// <summary>
    /// Auxiliary agent agent.
    /// </summary>
    [DisallowMultipleComponent]
    [AddComponentMenu("Caravan/Agents/Auxiliary")]
    public class AuxiliaryAgent : FollowerAgent
    {
        /// <summary>
        /// The switch state time.
        /// </summary>
        private static readonly MinMaxFloat switchStateTime = new MinMaxFloat(2.0f, 4.0f);
        
        private static readonly MinMaxFloat minMaxFallbackTime = new MinMaxFloat(2.0f, 4.0f);
        private static readonly MinMaxFloat minMaxOvertakeTime = new MinMaxFloat(2.0f, 4.0f);
        
        protected override AgentBehaviourType AgentFilter
        {
            // Only auxiliary agents pass this filter, so an auxiliary never lines up behind heroes
            // or animals.
            get { return AgentBehaviourType.Auxiliary; }
        }

        protected override void Awake()
        {
            base.Awake();

            if (model)
            {
                // The offset is drawn between -1 and 1 units and added to the existing local
                // position, so auxiliaries in one row stand at varied heights.
                model.transform.localPosition += Vector3.up * Random.Range(-1f, 1f);
            }
        }

        protected override void UpdateWanderSteering()
        {
            base.UpdateWanderSteering();
        }
    }
}
