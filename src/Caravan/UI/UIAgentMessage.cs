/*
 * Shows a floating text with an optional icon that drifts up and fades out, then returns to the
 * object pool. Show starts two tweens on the same instance. The fade runs over displayTime and
 * ends with the return to the pool, while the rise runs over half that time and then calls the
 * caller's completion callback. Returning to the pool stops both tweens and raises OnRecycled
 * once.
 */
using System;
using elbeRo;
using UnityEngine;

namespace Caravan.UI
{
    [AddComponentMenu("Caravan/UI/Agent Message")]
    public class UIAgentMessage : CachedMonoBehaviour
    {
        [VerifyNotNull]
        [SerializeField]
        private UILabel label;
        [VerifyNotNull]
        [SerializeField]
        private UISprite icon;
        [SerializeField]
        private float displayTime = 1f;

        /// <summary>
        /// Raised when the item goes back to the pool; all subscribers are dropped afterwards.
        /// </summary>
        public event Action<UIAgentMessage> OnRecycled;

        private float alpha = 1f;
        /// <summary>
        /// Tweened by name through floatProp("Alpha"), so renaming it breaks the fade; the setter
        /// keeps label and icon alpha equal.
        /// </summary>
        public float Alpha
        {
            get { return alpha; }
            set
            {
                alpha = value;
                label.alpha = alpha;
                icon.alpha = alpha;
            }
        }

        /// <summary>
        /// These configs are per-instance fields reused by every Show call, which sets their
        /// completion callbacks anew. Unscaled time drives both tweens, so they keep running while
        /// the game's time scale is slowed or zero.
        /// </summary>
        private GoTweenConfig tweenAlphaOut = new GoTweenConfig()
                                                    .floatProp("Alpha", 0f)
                                                    .setEaseType(GoEaseType.QuadOut)
                                                    .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
        private GoTweenConfig tweenPositionOut = new GoTweenConfig()
                                                        .localPosition(Vector3.up * 50f)
                                                        .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);

        public void Show(string text, SerializedSprite image, Color color, Action<UIAgentMessage> onCompleted)
        {
            label.text = text;
            label.color = color;
            // A null image hides the icon.
            NGUITools.SetActive(icon.gameObject, image != null);
            icon.ApplySerializedSprite(image);
            // Resets opacity because a pooled instance may come back faded.
            Alpha = 1f;
            Go.to(this, 
                  displayTime,
                  tweenAlphaOut.onComplete((AbstractGoTween t) =>
                        {
                            GameObjectPool.ReturnToPool(gameObject);
                        })
                  );
            // The rise lasts half of displayTime, so with 1 second onCompleted fires after 0.5
            // seconds while the fade is still running.
            Go.to(transform,
                  displayTime * 0.5f,
                  tweenPositionOut.onComplete((AbstractGoTween t) =>
                        {
                            if (onCompleted != null)
                            {
                                onCompleted(this);
                            }
                        })
                  );
        }

        private void OnReturnedToPool()
        {
            // Stopping both tweens keeps a recycled instance from receiving old completion
            // callbacks.
            Go.killAllTweensWithTarget(this);
            Go.killAllTweensWithTarget(transform);
            Alpha = 1f;
            if (OnRecycled != null)
            {
                OnRecycled(this);
            }
            OnRecycled = null;
        }
    }
}
