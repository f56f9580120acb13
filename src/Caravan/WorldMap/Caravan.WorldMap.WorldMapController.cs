/*
 * Exposes a serialized map texture and the root graph as a WorldMapGraph. WorldMap is null when
 * the root graph is of another type.
 */
using elbeRo.Graphs;
using UnityEngine;

namespace Caravan.WorldMap
{
    public class WorldMapController : GraphController
    {
        [SerializeField]
        private Texture2D image;
        
        public Texture2D Image
        {
            get { return image; }
        }
        
        public WorldMapGraph WorldMap
        {
            get { return rootGraph as WorldMapGraph; }
        }
    }
}
