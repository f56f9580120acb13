/*
 * Immutable linked path for graph search: each instance holds one step, the total cost up to that
 * step and the path before it, so AddStep extends a path by sharing its earlier steps rather than
 * copying them.
 */
using System.Collections;
using System.Collections.Generic;

namespace Caravan
{
    internal class Path<N> : IEnumerable<N>
    {
        private Path(N lastStep, Path<N> previousSteps, double totalCost)
        {
            LastStep = lastStep;
            PreviousSteps = previousSteps;
            TotalCost = totalCost;
        }
        
        public Path(N start) : this(start, null, 0) {}

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        
        public N LastStep {get; private set;}
        public Path<N> PreviousSteps {get; private set;}
        public double TotalCost {get; private set;}
        
        public Path<N> AddStep(N step, double stepCost) 
        {
            return new Path<N>(step, this, TotalCost + stepCost);
        }
        
        public IEnumerator<N> GetEnumerator()
        {
            // Follows the links backwards, so steps come out from last to start; the starting path
            // has null PreviousSteps, which ends the loop.
            for (Path<N> p = this; p != null; p = p.PreviousSteps)
            {
                yield return p.LastStep;
            }
        }
    }
}
