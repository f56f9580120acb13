/*
 * Shows a text message by fading it in over 0.5 s, holding it for a given time, fading it out over
 * 0.5 s, deactivating it and then running a callback. Like the duel item, it exposes an Alpha
 * property that the Go tween library animates by name, and the setter writes that value to every
 * child widget. Both disabling and returning to the pool stop this component's tweens and restore
 * full alpha.
 */
using System;
using UnityEngine;

namespace Caravan.UI.Dialogs.Duel
{
   [AddComponentMenu ("Caravan/UI/Dialogs/Duel/Duel: Message")]
   public class UIDuelMessage : CachedMonoBehaviour
   {
      [SerializeField]
      private UILabel textLabel;

      private UIWidget[] widgets;

      private float alpha = 1f;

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
      /// <summary>
      /// Also runs when FadeOut deactivates the object, so a hidden message always has its Alpha
      /// reset to 1.
      /// </summary>
      private void OnDisable()
      {
         Go.killAllTweensWithTarget(this);
         Alpha = 1f;
      }

      public void SetText (string text)
      {
         // Unity's null check lets the label be left unassigned without throwing.
         if (this.textLabel)
         {
            this.textLabel.text = text;
         }
      }

      public void Show(float time, Action onHidden)
      {
         // The time argument becomes the fade-out delay, so it is the hold time: Show(2, cb) gives
         // 0.5 s in, 2 s visible and 0.5 s out, with cb called about 3 s after the call.
         FadeIn (() => {
				
            FadeOut (time, () => {
               if (onHidden != null)
               {
                  onHidden();
               }
            });
         });
      }
      

      /// <summary>
      /// Killing this component's tweens first means that calling Show again cancels a pending
      /// fade-out rather than running two tweens at once.
      /// </summary>
      private void FadeOut (float delay, Action onCompleted)
      {
         Go.killAllTweensWithTarget(this);

         Go.to
         (
            this,
            0.5f,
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
         NGUITools.SetActive(gameObject, true);

         Go.killAllTweensWithTarget(this);

         Go.to(this, 0.5f, fadeInTweenConfig.onComplete(t =>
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
         Alpha = 1;
      }
   }
}
