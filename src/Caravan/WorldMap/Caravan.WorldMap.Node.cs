/*
 * Search node wrapping one world map marker. It keeps its neighbours in the order they were added
 * and, for each neighbour, every route that reaches it. AddNeighbor is called again for the same
 * neighbour when several routes join the pair: the neighbour list stays free of duplicates while
 * the route list grows.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using elbeRo.Graphs;
using Caravan.Utilities;
using Caravan.Encounter;

namespace Caravan.WorldMap
{
    internal class Node : IHasNeighbours<Node>
    {
        private WorldMapMarker marker;
        private List<Node> neighbors = new List<Node>();
        private Dictionary<Node, List<WorldMapRoute>> neighborRoutes = new Dictionary<Node, List<WorldMapRoute>>();

        public Node(WorldMapMarker marker)
        {
            this.marker = marker;
        }

        /// <summary>
        /// Yields by index, so callers iterate neighbours without getting the list itself.
        /// </summary>
        public IEnumerable<Node> Neighbors
        {
            get
            {
                var numNeighbors = neighbors.Count;
                for (var index = 0; index < numNeighbors; ++index)
                {
                    yield return neighbors[index];
                }
            }
        }
        
        public WorldMapMarker Marker
        {
            get { return marker; }
        }

        public void AddNeighbor(Node neighbor, WorldMapRoute route)
        {
            if (!neighborRoutes.ContainsKey(neighbor))
            {
                neighborRoutes[neighbor] = new List<WorldMapRoute>();
            }

            neighborRoutes[neighbor].Add(route);

            if (!neighbors.Contains(neighbor))
            {
                neighbors.Add(neighbor);
            }
        }

        public WorldMapRoute GetRouteToNeighbor(Node neighbor)
        {
            List<WorldMapRoute> routes;
            if (neighborRoutes.TryGetValue(neighbor, out routes))
            {
                // When several routes lead to the same neighbour, the first one added is returned.
                // Null means the node is not a neighbour.
                return routes.FirstOrDefault();
            }

            return null;
        }
    }
}
