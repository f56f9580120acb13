using System;
using elbeRo;
using UnityEngine;

namespace Caravan.UI.GameMessages
{
    /// <summary>
    /// One toast of the <see cref="UIGameMessageOverlay"/>: fades in, stays for its display time, fades out and
    /// returns itself to the pool.
    /// </summary>
    [AddComponentMenu("Caravan/UI/GameMessages/Game Message")]
    public class UIGameMessage : CachedMonoBehaviour
    {
        [SerializeField, VerifyNotNull]
        private UILabel label;

        [SerializeField]
        private float fadeTime = 0.25f;

        private Action onHidden;

        /// <summary>
        /// Shows the text for the given time; onHidden is called after the message has faded out.
        /// </summary>
        public void Show(string text, float time, Action onHidden)
        {
            this.onHidden = onHidden;
            this.label.text = text;
            this.label.alpha = 0f;

            Go.killAllTweensWithTarget(this.label);

            Go.to(this.label, this.fadeTime, new GoTweenConfig()
                .floatProp("alpha", 1f)
                .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));

            Go.to(this.label, this.fadeTime, new GoTweenConfig()
                .floatProp("alpha", 0f)
                .setDelay(this.fadeTime + time)
                .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate)
                .onComplete(tween => HandleFadedOut()));
        }

        private void HandleFadedOut()
        {
            Action hidden = this.onHidden;

            GameObjectPool.ReturnToPool(cachedGameObject);

            if (hidden != null)
            {
                hidden();
            }
        }

        private void OnReturnedToPool()
        {
            Go.killAllTweensWithTarget(this.label);
            this.onHidden = null;
        }
    }
}
