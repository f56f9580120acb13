using System;
using System.Linq;
using System.Collections.Generic;
using elbeRo.Graphs;
using Caravan.Encounter;
using Caravan.Encounter.Conditions;
using Caravan.Route;
using UnityEngine;
using Caravan.Utilities;

namespace Caravan.WorldMap
{
    /// <summary>
    /// World map graph of markers and routes, with pathfinding and lookups that always search the
    /// root graph.
    /// </summary>
    public class WorldMapGraph : SerializedGraph
    {
        /// <summary>
        /// Given a "from" marker and a "to" marker, we find the world map markers on the path between them, by using astar pathfinding
        /// </summary>
        public List<WorldMapMarker> GetPath(MarkerSettings from, MarkerSettings to)
        {
            WorldMapMarker fromMarker;
            if (!TryGetWorldMapMarker(from, out fromMarker))
            {
                // Null means a marker is not on the map. An empty list from the overload means
                // there is no usable path.
                return null;
            }

            WorldMapMarker toMarker;
            if (!TryGetWorldMapMarker(to, out toMarker))
            {
                return null;
            }
            
            return GetPath(fromMarker, toMarker);
        }

        /// <summary>
        /// Find a path between two world map markers
        /// </summary>
        /// <param name="from">The marker to start from</param>
        /// <param name="to">The marker to end up on</param>
        public List<WorldMapMarker> GetPath(WorldMapMarker from, WorldMapMarker to)
        {
            var path = new List<WorldMapMarker>();

            // Construct the graph, leaving out markers and routes that don't validate
            Dictionary<WorldMapMarker, Node> nodesDictionary;
            // The graph is rebuilt on every call, so marker and route validity reflect the current
            // records.
            var aiPath = AstarUtility.CreateGraph(this, out nodesDictionary, ValidateMarker, ValidateRoute);
            
            // Find the markers
            Node startNode;
            if (!nodesDictionary.TryGetValue(from, out startNode))
            {
                Debug.LogError("Start node not found");
                return path;
            }
            
            Node endNode;
            if (!nodesDictionary.TryGetValue(to, out endNode))
            {
                Debug.LogError("End node not found");
                return path;
            }

            // Find the path
            var foundPath = Astar.FindPath(startNode, endNode, Distance, Estimate);
            if (foundPath != null)
            {
                foreach (var node in foundPath)
                {
                    path.Add(node.Marker);
                }
            }
            
            // The found path enumerates from the destination back to the start. Reversing puts
            // from first and to last.
            path.Reverse();
            
            return path;
        }

        private double Distance(Node a, Node b)
        {
            var route = a.GetRouteToNeighbor(b);
            if (route && route.Route)
            {
                var routeRecord = RouteUtility.CreateOrLoadRecord(route.Route);
                if (routeRecord.Validate())
                {
                    // Every valid route costs 1, so the search minimises the number of hops.
                    return 1;
                }
            }

            // A route that fails validation here costs so much that it is taken only when no
            // cheaper path reaches the node.
            return Single.MaxValue;
        }
        
        private double Estimate(Node node)
        {
            // A constant estimate does not change the order of the queue, so the search ranks
            // paths by cost alone.
            return 1;
        }
        
        /// <summary>
        /// Checks if the marker should be included as a node in the graph
        /// </summary>
        private bool ValidateMarker(WorldMapMarker marker)
        {
            var markerRecord = EncounterUtility.CreateOrLoadRecord(marker.Marker);
            // A marker whose record fails validation is left out of the graph, along with its
            // routes.
            return markerRecord.Validate();
        }
        
        /// <summary>
        /// Checks if the route should be included as a valid edge in the graph
        /// </summary>
        private bool ValidateRoute(WorldMapRoute route)
        {
            var routeRecord = RouteUtility.CreateOrLoadRecord(route.Route);
            
            MarkerSettings fromMarker;
            MarkerSettings toMarker;
            // A route that is not found among the root's transitions is always excluded.
            if (FindMarkers(route.Route, out fromMarker, out toMarker)) 
            {
                var fromMarkerRecord = EncounterUtility.CreateOrLoadRecord(fromMarker);
                var toMarkerRecord = EncounterUtility.CreateOrLoadRecord(toMarker);

                return routeRecord.Validate() && fromMarkerRecord.Validate() && toMarkerRecord.Validate();
            }
            
            return false;
        }
        
        /// <summary>
        /// Tries to find the transition between two nodes
        /// </summary>
        public bool TryGetRoute(MarkerSettings from, MarkerSettings to, out RouteSettings routeSettings, out bool reverse)
        {
            routeSettings = null;
            reverse = false;
            
            WorldMapMarker fromMarker;
            if (!TryGetWorldMapMarker(from, out fromMarker))
            {
                return false;
            }

            WorldMapMarker toMarker;
            if (!TryGetWorldMapMarker(to, out toMarker))
            {
                return false;
            }
            
            return TryGetRoute(fromMarker, toMarker, out routeSettings, out reverse);
        }

        /// <summary>
        /// Tries to find the transition between two nodes
        /// </summary>
        public bool TryGetRoute(WorldMapMarker start, WorldMapMarker end, out RouteSettings routeSettings, out bool reverse)
        {
            routeSettings = null;
            reverse = false;
            
            // Always searches the root graph, even when called on a nested graph. Matches in
            // either direction, and the first match in list order wins.
            var transitions = (Root as WorldMapGraph).transitions;
            for (int index = 0, count = transitions.Count; index < count; index++)
            {
                var transition = transitions[index];
                var route = transition as WorldMapRoute;
                if (transition != null && route != null && route.Route != null)
                {
                    var fromMarker = transition.Source as WorldMapMarker;
                    var toMarker = transition.Destination as WorldMapMarker;
                    
                    // Return true and the route settings if the nodes match
                    if ((fromMarker == start && toMarker == end) || (fromMarker == end && toMarker == start))
                    {
                        // True when the stored route runs from end to start.
                        reverse = (fromMarker == end && toMarker == start);
                        routeSettings = route.Route;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the markers from a route
        /// </summary>
        public bool FindMarkers(RouteSettings routeSettings, out MarkerSettings from, out MarkerSettings to)
        {
            from = null;
            to = null;
            
            WorldMapRoute worldMapRoute = null;
            if (TryGetWorldMapRoute(routeSettings, out worldMapRoute))
            {
                // Gives the route's stored source and destination, not the direction of travel.
                from = (worldMapRoute.Source as WorldMapMarker).Marker;
                to = (worldMapRoute.Destination as WorldMapMarker).Marker;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries to find the WorldMapRoute for a specific RouteSettings
        /// </summary>
        public bool TryGetWorldMapRoute(RouteSettings routeSettings, out WorldMapRoute route)
        {
            route = null;
            
            var worldMapGraph = Root as WorldMapGraph;
            for (int index = 0, count = worldMapGraph.TransitionCount; index < count; index++)
            {
                // Every root transition must be a WorldMapRoute. Any other type makes this cast
                // throw.
                WorldMapRoute wmr = (WorldMapRoute)worldMapGraph.transitions[index];
                if (wmr && wmr.Route == routeSettings)
                {
                    route = wmr;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tries to find a specific node in this graph
        /// </summary>
        public bool TryGetWorldMapMarker(MarkerSettings markerSettings, out WorldMapMarker marker)
        {
            marker = null;
            
            var worldMapGraph = Root as WorldMapGraph;
            var nodes = worldMapGraph.NodesRecursive;
            for (int index = 0, count = nodes.Count; index < count; index++)
            {
                // Every node in the root must be a WorldMapMarker. Any other type makes this cast
                // throw.
                var node = (WorldMapMarker)nodes[index];
                if (node && node.Marker == markerSettings)
                {
                    marker = node;
                    return true;
                }
            }

            return false;
        }
    }
}
