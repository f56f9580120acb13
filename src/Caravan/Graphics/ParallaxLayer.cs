using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;



namespace Caravan.Graphics
{
    /// <summary>
    /// Shared layer settings asset; several groups may reference the same layer.
    /// </summary>
    public class ParallaxLayer : ScriptableObject
    {
        /// <summary>
        /// Layer ID (Range 1 - int.MaxValue)
        /// </summary>
        [SerializeField]
        private int id;

        /// <summary>
        /// User ID (Range 1 - int.MaxValue)
        /// </summary>
        [SerializeField]
        private int userId;

        /// <summary>
        /// Layer Name
        /// </summary>
        [SerializeField]
        private string layerName;

        /// <summary>
        /// Ratio of how in relation to the camera will move (Negative for close, Positive for far)
        /// </summary>
        [SerializeField, Range(-1.0f, 1.0f), Tooltip("Negative = close, Positive = far")]
        private float parallaxSpeed;

        /// <summary>
        /// Z-Depth of the layer.
        /// </summary>
        [SerializeField, Tooltip("Z-Depth of layer in scene")]
        private float depth;

        /// <summary>
        /// Enable/Disable layer.
        /// </summary>
        [SerializeField]
        private bool isEnabled = true;

        public int Id
        {
            get
            {
                return this.id;
            }
        }

        /// <summary>
        /// Groups apply this value as the renderer sortingLayerID.
        /// </summary>
        public int UserId
        {
            get
            {
                return this.userId;
            }
        }

        public String LayerName
        {
            get
            {
                return this.layerName;
            }
        }

        public float ParallaxSpeed
        {
            get
            {
                return this.parallaxSpeed;
            }
        }

        /// <summary>
        /// Depth (Z-Position) as float
        /// </summary>
        public float Depth
        {
            get
            {
                return this.depth;
            }
        }

        /// <summary>
        /// If this is true, this layer is on and displayed. If false, this layer is off.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.isEnabled;
            }

            set
            {
                this.isEnabled = value;

                // Every group registered for this layer is toggled, not only the one that changed.
                IList<ParallaxLayerGroup> layers = ParallaxLayerManager.Instance.GetLayerGroups(this);
                int count = layers.Count;

                for(int i=0; i<count; ++i)
                {
                    // Only the offset content is toggled; the group object stays active, so its
                    // scripts keep running.
                    layers[i].OffsetTransform.gameObject.SetActive(this.isEnabled);
                }
            }
        }

        /// <summary>
        /// Don't show this data object in the hierarchy
        /// </summary>
        private void OnEnable()
        {
            //Make sure our layer is invisible in the hierarchy
            hideFlags = HideFlags.HideInHierarchy;
        }
    }
}
