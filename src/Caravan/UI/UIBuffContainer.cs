/*
 * Slides and fades a HUD buff panel in and out, then hides it again after a pause. Awake records
 * the resting position and parks the panel below it, fully transparent. FadeIn tweens alpha and
 * position back, and when the alpha tween finishes it starts a three-second timer that calls
 * FadeOut. FadeOut deactivates the object once its alpha tween ends. Hovering cancels the timer
 * and leaving restarts it, so the panel stays visible while the pointer is over it.
 */
using System.Collections;
using UnityEngine;

namespace Caravan.UI
{
    [AddComponentMenu("Caravan/UI/HUD/UI: Buff Container")]
    public class UIBuffContainer : CachedMonoBehaviour
    {
        /// <summary>
        /// Local-space distance below the resting position where the panel sits while hidden.
        /// </summary>
        const float fadeOutDistance = 10f;
        const float tweenTime = 0.25f;

        Vector3 startPosition;
        UIWidget widget;
        Coroutine closeCoroutine;

        protected override void Awake()
        {
            base.Awake();

            // This must be read before the offset is applied, or the resting point itself would
            // sit 10 units low.
            startPosition = cachedTransform.localPosition;
            cachedTransform.localPosition = startPosition + Vector3.down * fadeOutDistance;

            widget = GetComponent<UIWidget>();
            widget.alpha = 0f;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            UIEventListener.Get(cachedGameObject).onHover = HandleOnHoverEvent;
        }

        protected void OnDisable()
        {
            UIEventListener.Get(cachedGameObject).onHover = null;
        }

        public GoTween FadeOut()
        {
            // Killing running tweens on both targets lets FadeOut interrupt a half-finished FadeIn
            // without two tweens driving alpha or position at once.
            Go.killAllTweensWithTarget(widget);
            Go.killAllTweensWithTarget(cachedTransform);

            var alphaConfig = new GoTweenConfig()
                .floatProp("alpha", 0f)
                .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);

            var positionConfig = new GoTweenConfig()
                .localPosition(startPosition + Vector3.down * fadeOutDistance)
                .setEaseType(GoEaseType.QuadOut)
                .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);

            // Only the alpha tween carries the completion handler. The returned position tween has
            // the same duration, so callers can wait on it instead.
            Go.to(widget, tweenTime, alphaConfig).setOnCompleteHandler(OnFadeOutComplete);
            return Go.to(cachedTransform, tweenTime, positionConfig);
        }

        public GoTween FadeIn()
        {
            // Cancels a pending auto-close so it cannot fire FadeOut partway through the fade-in.
            KillCloseTimer();

            Go.killAllTweensWithTarget(widget);
            Go.killAllTweensWithTarget(cachedTransform);

            var alphaConfig = new GoTweenConfig()
                .floatProp("alpha", 1f)
                .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);

            var positionConfig = new GoTweenConfig()
                .localPosition(startPosition)
                .setEaseType(GoEaseType.QuadOut)
                .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);

            Go.to(widget, tweenTime, alphaConfig).setOnCompleteHandler(OnFadeInComplete);
            return Go.to(cachedTransform, tweenTime, positionConfig);
        }

        void OnFadeOutComplete(AbstractGoTween tween)
        {
            // Deactivating the object also runs OnDisable, which clears the hover handler.
            NGUITools.SetActive(cachedGameObject, false);
        }

        void OnFadeInComplete(AbstractGoTween tween)
        {
            StartCloseTimer();
        }

        IEnumerator WaitAndFadeOut()
        {
            yield return new WaitForSeconds(3);
            FadeOut();
        }

        void KillCloseTimer()
        {
            if (closeCoroutine != null) closeCoroutine.KillCoroutine();
        }

        void StartCloseTimer()
        {
            // Killing the old timer first means a stale close coroutine cannot trigger a second
            // FadeOut.
            KillCloseTimer();
            closeCoroutine = Coroutine.Create(WaitAndFadeOut(), true, null);
        }

        void HandleOnHoverEvent(GameObject go, bool hover)
        {
            // Leaving the panel restarts the full three-second wait rather than resuming the
            // earlier one.
            if (hover) KillCloseTimer();
            else StartCloseTimer();
        }
    }
}
