/*
 * Marks a spot on the map layer that UIMapView turns into a marker, giving the marker's settings
 * and the radius that IsCaravanInSafeRadius compares against in unzoomed map units.
 */
using Caravan.Encounter;
using elbeRo;
using UnityEngine;

namespace Caravan.UI
{
    public class UIMapViewMarkerAnchor : CachedMonoBehaviour
    {
        [SerializeField, VerifyNotNull] private MarkerSettings markerSettings;
        [SerializeField] private float safeRadius = 1f;

        public float SafeRadius
        {
            get { return safeRadius; }
        }

        public MarkerSettings MarkerSettings
        {
            get { return markerSettings; }
        }
    }
}
