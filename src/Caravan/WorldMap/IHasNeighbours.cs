using System.Collections.Generic;

namespace Caravan.WorldMap
{
    /// <summary>
    /// Use this interface to mark world map elements,
    /// that can be considered as neighbours of the current world
    /// map element.
    /// </summary>
    /// <typeparam name="N">The type of the neighbour.</typeparam>
	// ReSharper disable once TypeParameterCanBeVariant
	internal interface IHasNeighbours<N>
    {
        /// <summary>
        /// Exposed as IEnumerable, so implementers may yield neighbours lazily; callers get no
        /// count.
        /// </summary>
        IEnumerable<N> Neighbors { get; }
    }
}
