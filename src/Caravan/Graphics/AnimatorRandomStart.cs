/*
 * On Awake, plays the configured Animator state on layer 0 from a fixed normalized start time or
 * from a random one, so instances can start out of phase.
 */
using System;

using UnityEngine;


namespace Caravan.Graphics
{
    [AddComponentMenu("Caravan/Rendering/Animator: Random Start")]
    public class AnimatorRandomStart : CachedMonoBehaviour
    {
        [SerializeField]
        private string state;

        [SerializeField]
        private bool useTime;

        [SerializeField, Range(0.0f, 1.0f)]
        private float time;

        protected override void Awake()
        {
            base.Awake();

            var animator = GetComponent<Animator>();

            if(animator)
            {
                // With useTime off, a random 0.37 starts the clip 37% of the way through.
                animator.Play(state, 0, useTime ? time : UnityEngine.Random.Range(0.0f, 1.0f));
            }
        }
    }
}
