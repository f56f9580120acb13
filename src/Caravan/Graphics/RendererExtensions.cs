using UnityEngine;

namespace Caravan.Graphics
{
    /// <summary>
    /// Sorting of renderers within their sorting layer.
    /// </summary>
    public static class RendererExtensions
    {
        /// <summary>
        /// Sets the sorting order from the y coordinate: the lower a renderer stands, the further in front it is drawn.
        /// </summary>
        public static void UpdateSortingOrderByPosition(this Renderer renderer)
        {
            renderer.sortingOrder = Mathf.RoundToInt(-renderer.transform.position.y * 100f);
        }

        /// <summary>
        /// Sets the sorting order of each renderer from its y coordinate.
        /// </summary>
        public static void UpdateSortingOrderByPosition(this Renderer[] renderers)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].UpdateSortingOrderByPosition();
            }
        }
    }
}
