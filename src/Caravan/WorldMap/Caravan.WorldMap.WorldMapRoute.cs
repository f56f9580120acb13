/*
 * Graph transition that carries a serialized route settings reference, which code can only read.
 */
using elbeRo.Graphs;
using Caravan.Encounter;
using Caravan.Route;
using UnityEngine;

namespace Caravan.WorldMap
{
    public class WorldMapRoute : SerializedTransition
    {
        [SerializeField]
        private RouteSettings route;

        public RouteSettings Route
        {
            get { return route; }
        }
    }
}
