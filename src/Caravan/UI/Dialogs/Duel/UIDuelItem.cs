/*
 * Shows a label and a tinted sprite that, when fired, fades in, flies to a stored target position
 * and then fades out and deactivates itself. The Go tween library animates the Alpha property by
 * name, and its setter pushes each value to every child widget. UpdateData sets the text, icon and
 * destination, so it has to run before Fire. When the object returns to the pool, its alpha tweens
 * are stopped and Alpha is set back to 1 for the next use.
 */
using System;
using UnityEngine;

namespace Caravan.UI.Dialogs.Duel
{
   public class UIDuelItem : CachedMonoBehaviour
   {
      [SerializeField]
      private UILabel      text;

      [SerializeField]
      private UISprite     icon;

      private UIWidget[]   widgets;

      private Vector3      targetPosition;
      private float        alpha = 1f;

      /// <summary>
      /// Both fade configs are shared across calls; FadeOut and FadeIn set onComplete (and FadeOut
      /// also setDelay) on them each time, so every call overwrites the previous call's values.
      /// </summary>
      private GoTweenConfig fadeOutTweenConfig = new GoTweenConfig()
         .floatProp("Alpha", 0f, false ).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);

      private GoTweenConfig fadeInTweenConfig = new GoTweenConfig()
         .floatProp("Alpha", 1f, false ).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);

      public float Alpha
      {
         get
         {
            return alpha;
         }
         set
         {
            alpha = value;

            // The widget list is gathered once, on the first set, and includes inactive children;
            // widgets added afterwards are not faded.
            if (widgets == null)
            {
               widgets = GetComponentsInChildren<UIWidget>(true);
            }

            for (int i = 0, count = widgets.Length; i < count; i++)
            {
               widgets[i].alpha = value;
            }
         }
      }

	  public void UpdateData (string str, SerializedSprite image, Color iconColor, Vector3 targetPosition)
      {
         text.text = str;
         icon.ApplySerializedSprite(image, true, false);
         icon.color = iconColor;
         this.targetPosition = targetPosition;
      }

      public void Fire(Action onCompleted)
      {
         // The sequence runs as a 0.25 s fade-in, then a 0.5 s ExpoIn move to targetPosition, then
         // a 0.25 s fade-out with no delay, so onCompleted fires about 1 s after Fire and only
         // after the object is deactivated.
         FadeIn (() =>
         {
            Go.to
            (
               cachedTransform,
               0.5f,
               new GoTweenConfig()
               .position (this.targetPosition, false)
               .setEaseType (GoEaseType.ExpoIn)
               .onComplete (t => this.FadeOut (0f, onCompleted))
            );
         });
      }
      
      private void FadeOut (float delay, Action onCompleted)
      {
         // Only tweens targeting this component are stopped, which cuts off a running fade-in; the
         // move tween targets the transform and is not affected.
         Go.killAllTweensWithTarget(this);

         Go.to
         (
            this,
            0.25f,
            fadeOutTweenConfig
            .setDelay(delay)
            .onComplete(t =>
            {
               NGUITools.SetActive(gameObject, false);

               if (onCompleted != null)
               {
                  onCompleted();
               }
            })
         );
      }

      private void FadeIn (Action onCompleted)
      {
         // The object is activated before the tween starts so that the fade-in is visible.
         NGUITools.SetActive(gameObject, true);

         Go.killAllTweensWithTarget(this);

         Go.to(this, 0.25f, fadeInTweenConfig.onComplete(t =>
         {
            if (onCompleted != null)
            {
               onCompleted();
            }
         }));
      }

      private void OnReturnedToPool
      (
      )
      {
         Go.killAllTweensWithTarget(this);
         this.Alpha = 1;
      }
   }
}
