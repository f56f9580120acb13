/*
 * Best-first search over any graph whose nodes list their neighbours. Candidate paths are ordered
 * in a priority queue by their cost so far plus the caller's estimate, and the lowest-priority
 * path is always expanded next.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using elbeRo.Graphs;
using Caravan.Utilities;
using Caravan.Encounter;

namespace Caravan.WorldMap
{
    public class Astar
    {
        /// <summary>
        /// Returns the shortest path between two nodes
        /// </summary>
        internal static Path<N> FindPath<N>(N start, N destination, Func<N, N, double> distance, Func<N, double> estimate) where N : IHasNeighbours<N>
        {
            var closed = new HashSet<N>();
            var queue = new PriorityQueue<double, Path<N>>();
            queue.Enqueue(0, new Path<N>(start));

            while (!queue.IsEmpty)
            {
                var path = queue.Dequeue();

                // A node can be queued more than once through different paths, so only its first
                // dequeue is expanded and later copies are dropped.
                if (closed.Contains(path.LastStep))
                {
                    continue;
                }

                if (path.LastStep.Equals(destination))
                {
                    return path;
                }

                closed.Add(path.LastStep);

                foreach (N neighbour in path.LastStep.Neighbors)
                {
                    double d = distance(path.LastStep, neighbour);
                    var nextPath = path.AddStep(neighbour, d);
                    queue.Enqueue(nextPath.TotalCost + estimate(neighbour), nextPath);
                }
            }

            // The queue ran empty without reaching the destination.
            return null;
        }
    }
}
