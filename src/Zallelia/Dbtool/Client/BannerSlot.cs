/*
 * Drives one banner image through alpha fades. SetImage fades the visible sprite out, swaps in the
 * next one and fades it back in, while Hide fades out and then disables the slot. Fade records a
 * source alpha, a target alpha and a countdown. Each frame Update interpolates, and after the
 * countdown it uses those values to tell whether a fade-in or a fade-out has ended. Subclasses
 * supply the actual image component, and BannerSystem sets FadeTime, Wrapper and banner.
 */
using UnityEngine;

namespace Zallelia.Dbtool.Client
{
    public abstract class BannerSlot : MonoBehaviour
    {
        public Banner banner;

        /// <summary>
        /// The duration for a fade in the seconds
        /// </summary>
        public float FadeTime { get; set; }

        public BannerApiWrapper Wrapper
        {
            get;
            set;
        }

        protected Sprite nextSprite;

        protected float currentFadeTime;

        protected float sourceAlpha;
        protected float targetAlpha;

        public virtual void Start()
        {
            // A slot without a banner URL disables itself at once. Otherwise targetAlpha starts at
            // the current alpha while sourceAlpha stays 0, and Update reads both once the
            // countdown is over.
            if (this.banner == null || string.IsNullOrEmpty(this.banner.BannerUrl))
            {
                this.Disable();
            }
            else
            {
                this.targetAlpha = GetImageColor().a;
            }
        }


        public void Update()
        {
            // The countdown keeps decreasing every frame, even when no fade is running.
            this.currentFadeTime -= Time.deltaTime;
            if (this.currentFadeTime > 0f)
            {
                Color imageColor = GetImageColor();

                // Progress is 1 minus the remaining share of FadeTime. With FadeTime 2 and 1
                // second left on a full fade from 0 to 1, t is 0.5 and alpha is 0.5.
                imageColor.a = Mathf.Lerp(this.sourceAlpha, this.targetAlpha, 1f - this.currentFadeTime / this.FadeTime);
                SetImageColor(imageColor);
            }
            else if (this.targetAlpha > this.sourceAlpha)
            {
                // A fade-in has ended, so alpha is set to exactly 1, because the last interpolated
                // frame had t below 1; this keeps running on each later frame.
                this.FadeInFinished();
            }
            else if (this.nextSprite == null)
            {
                // A fade-out with nothing queued ends by deactivating the slot, as after Hide, and
                // so does a slot that starts at alpha 0.
                Disable();
            }
            else
            {
                // A fade-out with a queued sprite clears alpha, shows the new sprite and starts
                // its fade-in; the queue is then cleared so this branch runs once.
                this.FadeOutFinished();
                this.ChangeSprite(this.nextSprite);
                this.nextSprite = null;
            }
        }

        /// <summary>
        /// Changes the Sprite of the observed Image with FadeIn and Fadeout.
        /// </summary>
        /// <param name="image">The new image.</param>
        public void SetImage(Sprite image)
        {
            // A visible image is faded out first while the new sprite waits in nextSprite; an
            // invisible one is replaced and faded in at once.
            if (GetImageColor().a > 0f)
            {
                this.nextSprite = image;
                this.Fade(0f);
            }
            else
            {
                this.ChangeSprite(image);
            }
        }

        /// <summary>
        /// Fades out the current image and disables itself afterwards
        /// </summary>
        public void Hide()
        {
            this.Fade(0f);
        }

        /// <summary>
        /// Disables the Slot and resets the fade time.
        /// </summary>
        public void Disable()
        {
            this.targetAlpha = 0f;
            this.currentFadeTime = 0f;
            this.FadeOutFinished();

            // Deactivating the GameObject also stops this Update until ChangeSprite activates it
            // again.
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Called when a banner is clicked.
        /// </summary>
        public void BannerClicked()
        {
            if (banner != null)
            {
                // Wrapper must already be assigned, which BannerSystem.Start does for each slot.
                Wrapper.BannerClicked(banner);
            }
        }

        /// <summary>
        /// Sets a image and fades it in.
        /// </summary>
        /// <param name="sprite">The new image.</param>
        private void ChangeSprite(Sprite sprite)
        {
            // The slot is activated first so that Update runs the fade that follows.
            this.gameObject.SetActive(true);
          
            SetSprite(sprite);
            this.Fade(1f);
        }

        private void Fade(float toAlpha)
        {
            this.sourceAlpha = GetImageColor().a;
            this.targetAlpha = toAlpha;
            // The duration scales with the alpha distance, so a partly faded image takes less
            // time: FadeTime 2 from alpha 0.25 to 1 gives 1.5 seconds.
            this.currentFadeTime = this.FadeTime * Mathf.Abs(toAlpha - GetImageColor().a);
        }

        public void FadeOutFinished()
        {
            Color imageColor = GetImageColor();
            imageColor.a = 0f;

            SetImageColor(imageColor);
        }

        private void FadeInFinished()
        {
            Color imageColor = GetImageColor();
            imageColor.a = 1f;

            SetImageColor(imageColor);
        }

        /// <summary>
        /// Subclasses implement these three for their concrete image component.
        /// </summary>
        protected abstract void SetSprite(Sprite sprite);
        protected abstract void SetImageColor(Color color);
        protected abstract Color GetImageColor();
    }
}
