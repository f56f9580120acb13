using System.Collections.Generic;

using UnityEngine;



namespace Caravan.Graphics
{
    /// <summary>
    /// Keeps track of the parallax layer groups of the scene and holds the values all parallax layers share:
    /// the sprite material and the light and fog colors (set as global shader colors).
    /// </summary>
    public class ParallaxLayerManager : AutoCreatedMonoBehaviourSingleton<ParallaxLayerManager>
    {
        /// <summary>
        /// Material given to the sprites of the parallax layers instead of Unity's default sprite material.
        /// </summary>
        [SerializeField]
        private Material defaultSpriteMaterial;

        /// <summary>
        /// Unity's default sprite material, which is replaced by the default sprite material.
        /// </summary>
        [SerializeField]
        private Material unityDefaultSpriteMaterial;

        private readonly List<ParallaxLayerGroup> layerGroups = new List<ParallaxLayerGroup>();

        private Color parallaxLightColor = Color.white;

        private Color parallaxFogColor = Color.clear;


        #region properties
        public Material DefaultSpriteMaterial
        {
            get
            {
                return this.defaultSpriteMaterial;
            }
        }

        public Material UnityDefaultSpriteMaterial
        {
            get
            {
                return this.unityDefaultSpriteMaterial;
            }
        }

        /// <summary>
        /// Light color of the parallax layers (global shader color "_ParallaxLightColor").
        /// </summary>
        public Color ParallaxLightColor
        {
            get
            {
                return this.parallaxLightColor;
            }
            set
            {
                this.parallaxLightColor = value;
                Shader.SetGlobalColor("_ParallaxLightColor", value);
            }
        }

        /// <summary>
        /// Fog color of the parallax layers (global shader color "_ParallaxFogColor").
        /// </summary>
        public Color ParallaxFogColor
        {
            get
            {
                return this.parallaxFogColor;
            }
            set
            {
                this.parallaxFogColor = value;
                Shader.SetGlobalColor("_ParallaxFogColor", value);
            }
        }
        #endregion


        #region methods
        public void AddLayerGroup(ParallaxLayerGroup group)
        {
            if(!this.layerGroups.Contains(group))
            {
                this.layerGroups.Add(group);
            }
        }

        public void RemoveLayerGroup(ParallaxLayerGroup group)
        {
            this.layerGroups.Remove(group);
        }

        /// <summary>
        /// Returns the layer groups of the given layer.
        /// </summary>
        public IList<ParallaxLayerGroup> GetLayerGroups(ParallaxLayer layer)
        {
            List<ParallaxLayerGroup> groups = new List<ParallaxLayerGroup>();

            for(int i=0, cnt=this.layerGroups.Count; i<cnt; ++i)
            {
                if(this.layerGroups[i] && this.layerGroups[i].ParallaxLayer == layer)
                {
                    groups.Add(this.layerGroups[i]);
                }
            }

            return groups;
        }
        #endregion methods
    }
}
