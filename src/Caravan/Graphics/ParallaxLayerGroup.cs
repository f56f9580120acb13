using System.Collections;
using System.Collections.Generic;

using elbeRo;
using UnityEngine;



namespace Caravan.Graphics
{
    /// <summary>
    /// Awake and LateUpdate also run in the editor, so the offset and materials update outside play
    /// mode.
    /// </summary>
    [ExecuteInEditMode]
    public class ParallaxLayerGroup : CachedMonoBehaviour
    {
        /// <summary>
        /// Layer values
        /// </summary>
        [SerializeField, VerifyNotNull]
        private ParallaxLayer parallaxLayer;

        /// <summary>
        /// Offset Transform (It'll be created if it's null, but try to assign a value)
        /// </summary>
        [VerifyNotNull, SerializeField]
        private Transform offsetTransform;

        /// <summary>
        /// Start position of this game object.
        /// </summary>
        private Vector3 startPosition;

        /// <summary>
        /// Start position of the camera at initialization time.
        /// </summary>
        private Vector3 startCameraPosition;

        /// <summary>
        /// If true, the offset is measured from this game object's start position instead of the camera's.
        /// </summary>
        [SerializeField, Tooltip("If checked, offset will be zero when camera reaches layer")]
        private bool initOffsetAbsolute = true;

        /// <summary>
        /// Layer values
        /// </summary>
        public ParallaxLayer ParallaxLayer
        {
            get
            {
                return this.parallaxLayer;
            }
            set
            {
                this.parallaxLayer = value;
            }
        }

        /// <summary>
        /// Offset transform
        /// </summary>
        public Transform OffsetTransform
        {
            get
            {
                return this.offsetTransform;
            }
        }

        #region Unity event functions
        /// <summary>
        /// The offset child is created here when missing, and all content placed under it is what
        /// moves.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Uh oh! No Offset set!
            if(!this.offsetTransform)
            {
                GameObject newOffsetTransform = new GameObject("Parallax Content");
                this.offsetTransform = newOffsetTransform.transform;

                // We need to update the new parallax group with the new data and settings!
                this.offsetTransform.parent = this.cachedTransform;
                this.offsetTransform.localPosition = Vector3.zero;
                this.offsetTransform.localRotation = Quaternion.identity;
                this.offsetTransform.localScale = Vector3.one;
            }

            // Registration comes first so a later ParallaxLayer.Enabled change reaches this group.
            ParallaxLayerManager.Instance.AddLayerGroup(this);

            ApplyGroupSettings();
            // Runs after ApplyGroupSettings, so the start position already carries the layer depth
            // as z.
            ResetStartPosition();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Reapplies the layer's enabled state whenever the group is re-enabled.
            if(this.offsetTransform && this.parallaxLayer)
            {
                this.offsetTransform.gameObject.SetActive(this.parallaxLayer.Enabled);
            }
        }

        void OnDestroy()
        {
            // Skipped while the application quits, so the manager singleton is not accessed then.
            if(!IsApplicationShuttingDown)
            {
                ParallaxLayerManager.Instance.RemoveLayerGroup(this);
            }
        }

        void LateUpdate()
        {
            // A speed of zero leaves the offset untouched, as it was last set.
            if(this.parallaxLayer && this.parallaxLayer.ParallaxSpeed != 0.0f)
            {
                Camera mainCamera = UnityEngine.Camera.main;

                if(mainCamera != null)
                {
                    Vector3 cameraDelta = (mainCamera.transform.position - this.startCameraPosition);
                    Vector3 objectDelta = (cachedTransform.position - this.startPosition);
                    // Subtracting the object's own motion means moving the group itself does not
                    // add parallax.
                    Vector3 offset = cameraDelta - objectDelta;

                    // Parallax is applied along x only.
                    offset.y = 0;
                    offset.z = 0;

                    // E.g. the camera moves 10 along x, the group stays put, speed 0.5: content
                    // shifts 5.
                    offsetTransform.localPosition = (offset * this.parallaxLayer.ParallaxSpeed);
                }
            }
        }
        #endregion Unity event functions

        /// <summary>
        /// Applys this Parallax Layer Group object's settings, options, etc.
        /// </summary>
        public void ApplyGroupSettings()
        {
            if(this.parallaxLayer)
            {
                Renderer[] renderers = GetComponentsInChildren<Renderer>(true);

                for(int i=0; i<renderers.Length; ++i)
                {
                    // Renderers on inactive children are included, so hidden content is set up as
                    // well.
                    ApplyGroupSettings(renderers[i]);
                }

                Vector3 temp = cachedTransform.position;
                // Only z changes; x and y keep their scene placement.
                temp.z = this.parallaxLayer.Depth;
                cachedTransform.position = temp;
            }
        }

        /// <summary>
        /// Update a renderer with our layer settings
        /// </summary>
        /// <param name="ren"></param>
        public void ApplyGroupSettings(Renderer ren)
        {
            // Requires a parallax layer; this overload reads it without a null check.
            ren.sortingLayerID = this.parallaxLayer.UserId;

            // The material swap happens only in the editor and only while the sprite keeps Unity's
            // default material, so chosen materials are kept.
            if(!UnityEngine.Application.isPlaying
            && ren is SpriteRenderer
            && ParallaxLayerManager.Instance.DefaultSpriteMaterial
            && ren.sharedMaterial == ParallaxLayerManager.Instance.UnityDefaultSpriteMaterial)
            {
                ren.sharedMaterial = ParallaxLayerManager.Instance.DefaultSpriteMaterial;
            }
        }

        public void ApplyGroupSettings(IList<Renderer> renderers)
        {
            for(int i=0, cnt=renderers.Count; i<cnt; ++i)
            {
                Renderer ren = renderers[i];

                // Same rules as the single-renderer overload, repeated per list element.
                ren.sortingLayerID = this.parallaxLayer.UserId;

                if(!UnityEngine.Application.isPlaying
                && ren is SpriteRenderer
                && ParallaxLayerManager.Instance.DefaultSpriteMaterial
                && ren.sharedMaterial == ParallaxLayerManager.Instance.UnityDefaultSpriteMaterial)
                {
                    ren.sharedMaterial = ParallaxLayerManager.Instance.DefaultSpriteMaterial;
                }
            }
        }

        /// <summary>
        /// Store the new starting position and reset our offset
        /// </summary>
        public void ResetStartPosition()
        {
            this.startPosition = this.cachedTransform.position;
            // When absolute, the camera start equals the group start, so the offset is zero when
            // the camera reaches the group; otherwise a main camera must exist.
            this.startCameraPosition = this.initOffsetAbsolute ? this.startPosition : UnityEngine.Camera.main.transform.position;
            // Resets the offset so content starts in place at the new origin.
            this.offsetTransform.localPosition = Vector3.zero;
        }
    }
}
