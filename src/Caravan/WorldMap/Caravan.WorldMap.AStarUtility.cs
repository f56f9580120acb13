/*
 * Converts the world map graph into Node objects for Astar in two passes. The first pass creates a
 * node for each marker the validator accepts and records it in the marker-to-node dictionary
 * returned through out. The second pass links neighbours through each accepted route that touches
 * a marker. A null validator accepts everything.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using elbeRo.Graphs;
using Caravan.Utilities;
using Caravan.Encounter;

namespace Caravan.WorldMap
{
    internal class AstarUtility
    {
        /// <summary>
        /// Builds an internal astar graph representation of the world map graph for easy pathfinding
        /// </summary>
        internal static List<Node> CreateGraph(WorldMapGraph worldMapGraph, out Dictionary<WorldMapMarker, Node> nodesDictionary, System.Predicate<WorldMapMarker> markerValidator = null, System.Predicate<WorldMapRoute> routeValidator = null)
        {
            var nodes = new List<Node>();
            nodesDictionary = new Dictionary<WorldMapMarker, Node>();
            var markers = worldMapGraph.NodesRecursive;
            for (int index = 0, count = markers.Count; index < count; index++)
            {
                var marker = markers[index] as WorldMapMarker;
                if (markerValidator != null && !markerValidator(marker))
                {
                    continue;
                }

                var node = new Node(marker);
                
                nodes.Add(node);
                nodesDictionary[marker] = node;
            }
            
            for (int index = 0, count = nodes.Count; index < count; index++)
            {
                var node = nodes[index];

                var marker = node.Marker;

                var transitions = new List<ITransition>();
                // Incoming and outgoing transitions are both gathered, so each route links its two
                // markers in both directions and the search treats routes as two-way.
                transitions.AddRange(worldMapGraph.GetTransitionsToNode(marker));
                transitions.AddRange(worldMapGraph.GetTransitionsFromNode(marker));

                for (int tIndex = 0, tCount = transitions.Count; tIndex < tCount; tIndex++)
                {
                    var route = transitions[tIndex] as WorldMapRoute;
                    if (routeValidator != null && !routeValidator(route))
                    {
                        continue;
                    }

                    // Picks whichever end of the route is not this marker. For example, for a
                    // route from A to B seen from B, Destination is B, so Source A becomes the
                    // neighbour.
                    var neighborMarker = (route.Destination as WorldMapMarker != marker ? route.Destination : route.Source) as WorldMapMarker;

                    node.AddNeighbor(nodesDictionary[neighborMarker], route);
                }
            }

            return nodes;
        }
    }
}
