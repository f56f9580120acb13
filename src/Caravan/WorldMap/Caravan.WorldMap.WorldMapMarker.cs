/*
 * Graph node on the world map that pairs a serialized marker settings asset with a 2D map
 * position. Code can only read both.
 */
using elbeRo.Graphs;
using Caravan.Encounter;
using UnityEngine;

namespace Caravan.WorldMap
{
    public class WorldMapMarker : SerializedNode
    {
        [SerializeField]
        private MarkerSettings marker;

        [SerializeField]
        private Vector2 mapPositon;
        
        public MarkerSettings Marker
        {
            get { return marker; }
        }
        
        public Vector2 MapPosition
        {
            get { return mapPositon; }
        }
    }
}
