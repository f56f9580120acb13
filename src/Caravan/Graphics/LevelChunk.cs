using System;

using UnityEngine;



namespace Caravan.Graphics
{
    /// <summary>
    /// Level piece that seeds and refills the sprite scatter zones among its children.
    /// </summary>
    public class LevelChunk : CachedMonoBehaviour
    {
        [SerializeField]
        private Int32 randomSeed;

        [SerializeField]
        private Single width = 100.0f;


        #region properties
        public Single Width
        {
            get
            {
                return width;
            }
        }

        /// <summary>
        /// Gets or sets the random seed value used for scattering sprites inside this level.
        /// </summary>
        public Int32 RandomSeed
        {
            get
            {
                return this.randomSeed;
            }
            set
            {
                this.randomSeed = value;

                // Assigning the serialized field directly does not reseed the zones; only this
                // setter does.
                UpdateScatterZoneSeeds();
            }
        }
        #endregion


        #region methods
        /// <summary>
        /// Initializes random seed values for all sprite scatter zones.
        /// </summary>
        private void UpdateScatterZoneSeeds()
        {
            // Inactive children are not returned, so they take no seed and shift the seeds of
            // later zones.
            SpriteScatterZone[] scatterZones = GetComponentsInChildren<SpriteScatterZone>();

            // The same seed and the same child order always give each zone the same seed.
            System.Random local = new System.Random(this.RandomSeed);

            for(int i=0, cnt=scatterZones.Length; i<cnt; ++i)
            {
                int seed = local.Next();

                scatterZones[i].RandomSeed = seed;
            }
        }

        /// <summary>
        /// Updates the scattered sprites in all scatter zones.
        /// </summary>
        public void UpdateScatterZones(ILevelParameterProvider provider)
        {
            SpriteScatterZone[] scatterZones = GetComponentsInChildren<SpriteScatterZone>();

            for(int i=0, cnt=scatterZones.Length; i<cnt; ++i)
            {
                // The provider is set before scattering so each zone scatters with it.
                scatterZones[i].ParameterProvider = provider;
                scatterZones[i].ScatterSprites();
            }
        }
        #endregion methods
    }
}
