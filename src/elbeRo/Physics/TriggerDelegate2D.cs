using System;
using UnityEngine;

namespace elbeRo.Physics
{
    /// <summary>
    /// Passes the 2D trigger messages of its GameObject on to a delegate: <see cref="TriggerEnter"/> is raised with
    /// the trigger collider and the entering collider, if the latter is on one of the layers of <see cref="targetLayerMask"/>.
    /// </summary>
    [AddComponentMenu("")]
    public class TriggerDelegate2D : CachedMonoBehaviour
    {
        /// <summary>
        /// The layers of the colliders that raise the event.
        /// </summary>
        public LayerMask targetLayerMask = -1;

        private Collider2D trigger;

        /// <summary>
        /// Raised when a collider on one of the target layers enters the trigger: (trigger, entering collider).
        /// </summary>
        public event Action<Collider2D, Collider2D> TriggerEnter;

        private void OnTriggerEnter2D(Collider2D other)
        {
            if ((targetLayerMask.value & (1 << other.gameObject.layer)) == 0)
                return;

            if (trigger == null)
                trigger = GetComponent<Collider2D>();

            if (TriggerEnter != null)
                TriggerEnter(trigger, other);
        }
    }
}
