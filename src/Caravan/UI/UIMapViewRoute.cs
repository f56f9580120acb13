using Caravan.Route;
using elbeRo;
using elbeRo.Rendering;
using UnityEngine;

namespace Caravan.UI
{
    /// <summary>
    /// A route drawn on the world map view as a spline between two markers. It can be highlighted when it lies on
    /// the selected path, and it gives the map position of a caravan that travels along it.
    /// </summary>
    public class UIMapViewRoute : CachedMonoBehaviour
    {
        [SerializeField, VerifyNotNull] private RouteSettings routeSettings;
        [SerializeField, VerifyNotNull] private SplineRenderer splineRenderer;
        [SerializeField] private Color selectedColor = Color.white;

        private Color defaultColor;

        public RouteSettings RouteSettings
        {
            get { return routeSettings; }
        }

        /// <summary>
        /// Remembers the route's own colour, so that a selection can be undone.
        /// </summary>
        public void Init()
        {
            defaultColor = splineRenderer.Color;
        }

        /// <summary>
        /// The world position at the share t (0..1) of the route; reverse measures from the route's end.
        /// </summary>
        public Vector3 GetPointOnRoute(float t, bool reverse)
        {
            Vector3 localPoint = splineRenderer.GetPointOnPath(reverse ? 1f - t : t);
            return splineRenderer.cachedTransform.TransformPoint(localPoint);
        }

        public void Select()
        {
            splineRenderer.Color = selectedColor;
        }

        public void Deselect()
        {
            splineRenderer.Color = defaultColor;
        }
    }
}
