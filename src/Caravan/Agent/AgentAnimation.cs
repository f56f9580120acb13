namespace Caravan.Agent
{
    using UnityEngine;

    /// <summary>
    /// The animation of an agent: drives the walk and sit parameters of the agent's Animator and tells the root motion
    /// of the frame, which the steering uses instead of applying it.
    /// </summary>
    [DisallowMultipleComponent]
    [AddComponentMenu("Caravan/Agents/Components/Agent: Animation")]
    public class AgentAnimation : CachedMonoBehaviour
    {
        private static readonly int walkHash = Animator.StringToHash("Walk");
        private static readonly int sittingHash = Animator.StringToHash("Sitting");

        private Animator animator;

        /// <summary>
        /// The root motion of the current frame.
        /// </summary>
        public Vector3 DeltaPosition
        {
            get { return animator ? animator.deltaPosition : Vector3.zero; }
        }

        public bool IsSitting
        {
            get { return animator && animator.GetBool(sittingHash); }
        }

        protected override void Awake()
        {
            base.Awake();
            animator = GetComponentInChildren<Animator>();
        }

        public void Walk(bool walk)
        {
            if (animator)
            {
                animator.SetBool(walkHash, walk);
            }
        }

        public void EnableSitting(bool sitting)
        {
            if (animator)
            {
                animator.SetBool(sittingHash, sitting);
            }
        }
    }
}
