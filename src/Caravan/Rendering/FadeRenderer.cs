using System;

using UnityEngine;



namespace Caravan.Rendering
{
    /// <summary>
    /// Fades the tint color of the renderer's material in or out.
    /// </summary>
    /// <remarks>
    /// Workaround for quick fading out of encounter entries.
    /// </remarks>
    [AddComponentMenu("")]
    [Obsolete("Use an animator to fade out objects inside an encounter.")]
    public class FadeRenderer : CachedMonoBehaviour
    {
        private Material material;

        private float startTime;
        private Color startColor;

        #region properties
        /// <summary>
        /// If true the object will be faded inwards.
        /// </summary>
        public Boolean FadeIn
        {
            get;
            set;
        }

        /// <summary>
        /// Fading duration in seconds.
        /// </summary>
        public float Duration
        {
            get;
            set;
        }
        #endregion properties

        #region Unity event functions
        protected override void Awake()
        {
            base.Awake();
    
            Renderer renderer = GetComponent<Renderer>();

            if(renderer)
            {
                // renderer.material gives a per-renderer instance, so the tint change affects only
                // this object.
                this.material = renderer.material;
                // The start color is read once, and its alpha is replaced during the fade.
                this.startColor = material.GetColor("_TintColor");
            }
        }
    
        #endregion Unity event functions

        #region methods
        /// <summary>
        /// Starts the fading.
        /// </summary>
        public void StartFade()
        {
            // Fading progresses only relative to this time; Duration must be positive.
            startTime = Time.time;
        }

        void Update()
        {
            if(material)
            {
                // E.g. Duration 2 with 1 second elapsed gives 0.5, so alpha is 0.5, or 0.5 fading
                // out.
                float timeFromStart = (Time.time - this.startTime) / this.Duration;

                if(timeFromStart > 1.0f)
                {
                    // Disabling here still lets this frame write the final clamped color below.
                    this.enabled = false;
                }

                timeFromStart = Mathf.Clamp01(timeFromStart);

                Color color = startColor;
                color.a = this.FadeIn ? timeFromStart : 1.0f - timeFromStart;

                this.material.SetColor("_TintColor", color);
            }
        }
        #endregion methods
    }
}
