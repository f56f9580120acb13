/*
 * Drives the sun and moon from the time of day rather than by playback. LateUpdate turns the game
 * minutes into a 0–1 fraction of the day, and SetTime jumps the animation to that normalized point
 * with its speed held at zero.
 */
using UnityEngine;
using Caravan.GameTime;

namespace Caravan.Graphics
{
    public class SunAndMoon : MonoBehaviourSingleton<SunAndMoon>
    {
        private float startY;
        Animator cachedAnimator = null;
        int hash;

        protected override void OnEnable()
        {
            base.OnEnable();
            startY = cachedTransform.position.y;
            cachedAnimator = GetComponent<Animator>();
            cachedAnimator.speed = 0;
            hash = Animator.StringToHash("SkyAnim_01");
        }

        void LateUpdate()
        {
            CaravanTime time = GameTimeManager.Instance.Time.GetTimeOfDay();
            // There are 1440 minutes in a day, so 06:00 (360 minutes) gives 0.25.
            float percentage = time.TotalMinutes / 1440f;

            SetTime(percentage);
        }

        // Sets the sun and moon to a specific time between 0 and 1
        public void SetTime(float t)
        {
            cachedTransform.position = new Vector3(cachedTransform.position.x, startY, cachedTransform.position.z);
            cachedAnimator.Play(hash, 0, t);
            cachedAnimator.speed = 0f;
        }
    }
}
