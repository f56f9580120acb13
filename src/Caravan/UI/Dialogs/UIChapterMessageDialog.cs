/*
 * Shows a chapter message whose headline, marker and text are localization keys, resolved in
 * UpdateData. Show halves the music category volume and starts an optional voice-over; Hide stops
 * that voice-over and restores the music to full before the base hide. When tweenIn is false, the
 * opening transition is skipped and only the inner elements tween in.
 */
using UnityEngine;
using System;
using elbeRo.UI.Transition;
using elbeRo;
using Caravan.Extensions;

namespace Caravan.UI.Dialogs
{
    [AddComponentMenu("Caravan/UI/Dialogs/Chapter message")]
    public class UIChapterMessageDialog : AbstractDialog<UIChapterMessageDialog>
    {
        [VerifyNotNull]
        [SerializeField]
        private UILabel headlineLabel;
        [VerifyNotNull]
        [SerializeField]
        private UILabel markerLabel;
        [VerifyNotNull]
        [SerializeField]
        private UILabel messageLabel;
        [VerifyNotNull]
        [SerializeField]
        private UISprite deco;

        private String headline;
        private String marker;
        private String message;
        /// <summary>
        /// Handle to the playing voice-over, kept so Hide can stop it; null when no voice-over was
        /// given.
        /// </summary>
        private AudioObjectComponent audiInstance;

        private bool tweenIn = true;

        public void Show(String headline, String marker, String message, AudioObject voiceOver, bool tweenIn = true)
        {
            this.headline = headline;
            this.marker = marker;
            this.message = message;
            this.tweenIn = tweenIn;
			AutoCreatedMonoBehaviourSingleton<AudioManager>.Instance.DuckCategory(AudioManager.musicCategoryId, 0.5f);

            if (voiceOver)
            {
                audiInstance = AudioManager.Play(voiceOver, null);
            }

            ShowInternal();
        }

        public override bool Hide(Action onComplete = null)
        {
            if (audiInstance)
            {
                audiInstance.Stop();
                audiInstance = null;
            }
			AutoCreatedMonoBehaviourSingleton<AudioManager>.Instance.DuckCategory(AudioManager.musicCategoryId, 1f);
            return base.Hide(onComplete);
        }

        public override void UpdateData()
        {
            headlineLabel.text = Localizer.Get(headline);
            markerLabel.text = Localizer.Get(marker);
            messageLabel.text = Localizer.Get(message);
        }

        /// <summary>
        /// In the non-animated path, the root transition is jumped to 0 and onCompleted is called
        /// at once, without waiting for the element tweens to finish. closeButton must be assigned
        /// here, because it is used without a check.
        /// </summary>
        protected override void TweenInInternal(Action onCompleted = null)
        {
            if (tweenIn)
            {
                base.TweenInInternal(onCompleted);
            }
            else
            {
                GetComponent<AbstractTransition>().GoTo(0);
                headlineLabel.GetComponent<AbstractTransition>().TweenIn();
                markerLabel.GetComponent<AbstractTransition>().TweenIn();
                messageLabel.GetComponent<AbstractTransition>().TweenIn();

                closeButton.GetComponent<AbstractTransition>().TweenIn();
                deco.GetComponent<AbstractTransition>().TweenIn();
                if (onCompleted != null)
                {
                    onCompleted();
                }
            }
        }
    }
}
