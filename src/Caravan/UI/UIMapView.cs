/*
 * Shows the world map as a zoomable, scrollable NGUI panel: it places pooled marker widgets over
 * anchor objects found among its children, highlights the route segments between the route start
 * and end markers, and moves a caravan indicator along the active route or onto the last visited
 * marker. Awake registers the child routes and hooks mouse scroll on the parent drag area.
 * UpdateMap rebuilds the marker dictionary, whose entries LateUpdate then repositions every frame.
 * Zoom is tweened through the Zoom property, whose setter rescales this transform while keeping
 * the point under the mouse fixed. Marker clicks are passed on through OnSelectedMarker.
 */
using Caravan.Encounter;
using Caravan.Events.Caravan;
using Caravan.Graphics;
using Caravan.Route;
using Caravan.UI.Tooltip;
using Caravan.WorldMap;
using System.Collections.Generic;
using System.Reflection;
using System;
using elbeRo;
using UnityEngine;
using elbeRo.Serialization;

namespace Caravan.UI
{
    [AddComponentMenu("Caravan/UI/Map View")]
    public class UIMapView : CachedMonoBehaviour
    {
        /// <summary>
        /// Called when a marker has been selected on the map.
        /// </summary>
        public event Action<UIMapViewMarker> OnSelectedMarker;

        /// <summary>
        /// Template objects that are deactivated in Awake and cloned through the pool, so the
        /// templates themselves never show on the map.
        /// </summary>
        [VerifyNotNull, SerializeField] protected GameObject markerPrefab;
        [VerifyNotNull, SerializeField] protected GameObject randomEncounterIndicatorPrefab;
        [VerifyNotNull, SerializeField] protected Transform encounterIndicator;
        [VerifyNotNull, SerializeField] protected Transform caravanIndicator;
        [SerializeField, VerifyNotNull] protected GameObject visitMarkerButton;
        [SerializeField, VerifyNotNull] protected UISprite radiusIndicator;
        [SerializeField, VerifyNotNull] protected GameObject scrollParent;
        [SerializeField, VerifyNotNull] protected UIScrollView scrollview;
        [VerifyNotNull, SerializeField]
        protected GameObject markerHighlightPrefab;

        /// <summary>
        /// Upper limit for the zoom; the lower limit of 1 is fixed in HandleScrollEvent.
        /// </summary>
        [SerializeField] private float maxZoom = 8f;
        /// <summary>
        /// Zoom at which the large marker icons are drawn at scale 1; they are scaled by zoom
        /// divided by this value.
        /// </summary>
        [SerializeField] private float iconReferenceZoom = 8f;
        /// <summary>
        /// Zoom above which markers fade from the small icon to the large icons.
        /// </summary>
        [SerializeField] private float iconSwitchZoom = 4f;
        private ParticleSystem caravanSightParticleSystem;
        /// <summary>
        /// Particle start size read in Awake, used as the base that the sight radius multiplies.
        /// </summary>
        private float initialSightSize;

        /// <summary>
        /// Filled by UpdateMap and emptied by ClearMap; only markers in here are positioned,
        /// selected or centered on.
        /// </summary>
        protected Dictionary<MarkerSettings, UIMapViewMarker> markerInstances = new Dictionary<MarkerSettings, UIMapViewMarker>();
        /// <summary>
        /// Filled once in Awake from child routes; Add throws if two children share the same
        /// RouteSettings.
        /// </summary>
        protected Dictionary<RouteSettings, UIMapViewRoute> routeInstances = new Dictionary<RouteSettings, UIMapViewRoute>();
        /// <summary>
        /// Scale last applied by UpdateZoom, kept in the range 1 to maxZoom by HandleScrollEvent.
        /// </summary>
        private float zoom = 1f;
        /// <summary>
        /// When set, LateUpdate centers on this target once and then clears it together with
        /// centerSmooth.
        /// </summary>
        private Transform centerTarget;
        private bool centerSmooth;

        /// <summary>
        /// Setting this runs UpdateZoom, so the scroll tween can animate the zoom by writing this
        /// property.
        /// </summary>
        public float Zoom
        {
            get { return zoom; }
            set { UpdateZoom(value); }
        }

        protected override void Awake()
        {
            base.Awake();

            // Hides the templates so only pooled clones become visible.
            NGUITools.SetActive(markerPrefab, false);
            NGUITools.SetActive(randomEncounterIndicatorPrefab, false);

            MarkerSettings start = null;
            MarkerSettings end = null;
            if (RouteManager.Instance.StartMarker)
            {
                start = RouteManager.Instance.StartMarker.MarkerRecord.MarkerSettings;
            }
            if (RouteManager.Instance.EndMarker)
            {
                end = RouteManager.Instance.EndMarker.MarkerRecord.MarkerSettings;
            }

            // Passing true also finds inactive children; routes without settings are hidden rather
            // than registered.
            UIMapViewRoute[] routes = GetComponentsInChildren<UIMapViewRoute>(true);
            foreach (var route in routes)
            {
                if (route.RouteSettings)
                {
                    routeInstances.Add(route.RouteSettings, route);
                    route.Init();
                }
                else
                {
                    route.gameObject.SetActive(false);
                }
            }
            // Optional: without a particle system the sight radius only affects the radius
            // indicator.
            caravanSightParticleSystem = caravanIndicator.GetComponentInChildren<ParticleSystem>();
            if (caravanSightParticleSystem)
            {
                initialSightSize = caravanSightParticleSystem.startSize;
            }

            // Spins the radius indicator one full turn every 60 seconds; -1 iterations repeats it
            // without end.
            Go.to(radiusIndicator.transform, 60, new GoTweenConfig()
                .localRotation(new Vector3(0, 0, 360), true)
                .setIterations(-1));

            // Scroll over the parent drag area drives zooming; this requires a UIDragScrollView in
            // the parents.
            var drag = cachedGameObject.GetComponentInParent<UIDragScrollView>();
            UIEventListener.Get(drag.gameObject).onScroll += (GameObject go, float scrollDelta) => HandleScrollEvent(go, scrollDelta);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Clears earlier highlighting before reselecting the path, so only the current
            // start-to-end path stays highlighted each time the view is shown.
            UnselectAllRoutes();

            var start = RouteManager.Instance.StartMarker;
            var end = RouteManager.Instance.EndMarker;
            if (start && end)
            {
                SelectPath(GameSettings.WorldMap.GetPath(start.MarkerRecord.MarkerSettings, end.MarkerRecord.MarkerSettings));
            }

            // UpdateMapContent dereferences the player's caravan controller, so it only runs once
            // the player is initialized.
            if (LocalPlayer.Instance != null && LocalPlayer.Instance.IsInitialized)
            {
                UpdateMapContent();
            }

            // Added here and removed in OnDisable, so each enable and disable keeps the listener
            // registered once.
            Singleton<EventSystem>.Instance.AddListener<MovementChangedEvent>(HandleMovementChangedEvent);
        }

        protected virtual void OnDisable()
        {
            Singleton<EventSystem>.Instance.RemoveListener<MovementChangedEvent>(HandleMovementChangedEvent);
        }

        /// <summary>
        /// Runs after the frame's Update calls, so markers follow their anchors and the caravan
        /// indicator follows travel progress for that frame before the view is centered and
        /// clamped.
        /// </summary>
        private void LateUpdate()
        {
            UIWidget widget = GetComponent<UIWidget>();
            Vector3[] corners = widget.worldCorners;
            Vector3[] viewportCorners = scrollview.panel.worldCorners;


            UpdateMapContent();

            // Priorize Centering on target instead of restricting inbounds
            if (centerTarget)
            {
                CenterOn(centerTarget, centerSmooth);
                centerTarget = null;
                centerSmooth = false;
            }

            // Clamps the content inside the panel after any centering move.
            scrollview.RestrictWithinBounds(true);
        }

        private void UpdateMapContent()
        {
            foreach (var kvp in markerInstances)
            {
                // The map's current x scale is passed as the zoom, which drives icon scaling and
                // the switch to large icons.
                kvp.Value.UpdatePosition(cachedTransform.localScale.x, iconSwitchZoom, iconReferenceZoom);
            }

            // The visit button is shown over the current encounter only when it is a Marker with a
            // record; if no instance exists for it, the button keeps its previous state.
            var encounter = LocalPlayer.Instance.CaravanController.CurrentEncounter as Marker;
            if (encounter && encounter.MarkerRecord)
            {
                UIMapViewMarker markerInstance;
                if (markerInstances.TryGetValue(encounter.MarkerRecord.MarkerSettings, out markerInstance))
                {
                    visitMarkerButton.SetActive(true);
                    visitMarkerButton.transform.position = markerInstance.transform.position;
                }
            }
            else
            {
                visitMarkerButton.SetActive(false);
            }

            UpdateIndicator();
            UpdateCaravanMarker();
        }

        /// <summary>
        /// While travelling, the indicator is placed on the route point for the travel percentage;
        /// otherwise it sits on the last encounter's marker or is hidden. Its scale is then divided
        /// by the map scale so it keeps the same screen size, e.g. at zoom 4 it becomes 0.25.
        /// </summary>
        public virtual void UpdateIndicator()
        {
            if (!LocalPlayer.Instance.IsInitialized)
                return;

            // The radius is also used for the radius indicator's scale, radius divided by half the
            // sprite width: a 100-wide sprite with radius 150 gets scale 3, so its half width
            // spans 150 units.
            float radius = LocalPlayer.Instance.Record.CaravanRecord.GetSightRadius();

            if (caravanSightParticleSystem)
            {
                // Example: a base size of 2 and a sight radius of 3 give a particle size of 6.
                caravanSightParticleSystem.startSize = initialSightSize * radius;
            }

            // Caravan is currently traveling so move indicator along route.
            if (RouteManager.Instance.State == RouteManager.SpawnState.Route)
            {
                NGUITools.SetActive(caravanIndicator.gameObject, true);
                NGUITools.SetActive(radiusIndicator.cachedGameObject, true);

                Marker start = RouteManager.Instance.StartMarker;
                Marker end = RouteManager.Instance.EndMarker;

                RouteSettings route;
                bool isReverse;
                UIMapViewRoute routeInstance;
                // isReverse reports whether the route is stored in the opposite direction, so
                // GetPointOnRoute walks it from the other end; if either lookup fails the
                // indicator keeps its previous position.
                if (GameSettings.WorldMap.TryGetRoute(start.MarkerRecord.MarkerSettings, end.MarkerRecord.MarkerSettings, out route, out isReverse) &&
                    routeInstances.TryGetValue(route, out routeInstance))
                {
                    caravanIndicator.position = routeInstance.GetPointOnRoute(LocalPlayer.Instance.CaravanController.TravelPercentage, isReverse);
                    radiusIndicator.cachedTransform.position = caravanIndicator.position;
                }

                // update indicator size
                radiusIndicator.cachedTransform.localScale = Vector3.one * radius / (radiusIndicator.width * 0.5f);
            }
            // Caravan is not travelling, so place indicator at last marker.
            else
            {
                // With no current encounter record, lastMarker stays null and the caravan
                // indicator is hidden.
                var record = LocalPlayer.Instance.CaravanController.Record.CurrentEncounterRecord;
                var lastMarker = record ? record.EncounterSettings as MarkerSettings : null;

                NGUITools.SetActive(radiusIndicator.cachedGameObject, false);

                UIMapViewMarker markerInstance;
                if (lastMarker && markerInstances.TryGetValue(lastMarker, out markerInstance))
                {
                    NGUITools.SetActive(caravanIndicator.gameObject, true);
                    caravanIndicator.position = markerInstance.transform.position;
                    caravanIndicator.rotation = Quaternion.identity;
                }
                else
                {
                    NGUITools.SetActive(caravanIndicator.gameObject, false);
                }
            }

            // change the scale of everything based on the current zoom
            caravanIndicator.localScale = Vector3.one / cachedTransform.localScale.x;
        }

        /// <summary>
        /// Each unit of scroll changes the zoom by 2, clamped to 1..maxZoom: at zoom 1 a delta of
        /// 0.5 targets 2, and at maxZoom 8 further scrolling in does nothing.
        /// </summary>
        public void HandleScrollEvent(GameObject go, float scrollDelta)
        {
            float newZoom = Mathf.Clamp(zoom + scrollDelta * 2, 1f, maxZoom);

            if (newZoom != zoom)
            {
                // Cancels a running zoom tween so quick scroll steps restart from the current
                // value instead of two tweens writing Zoom.
                Go.killAllTweensWithTarget(this);
                // Animates the Zoom property by name over 0.25 seconds, so UpdateZoom runs on
                // every tween step; the string must match the property name.
                Go.to(this, 0.25f, new GoTweenConfig().floatProp("Zoom", newZoom).setEaseType(GoEaseType.QuadOut));
            }
        }

        private void UpdateZoom(float newZoom)
        {
            Transform parent = scrollview.transform;
            // The mouse point is found through the UI camera and moved onto the map's z plane, so
            // it can be used as the fixed point of the zoom.
            Vector3 scrollPosition = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
            scrollPosition.z = cachedTransform.position.z;

            // calculate location of mouse into map-space
            Vector3 localScrollPosition = cachedTransform.InverseTransformPoint(scrollPosition);

            // kill momentum, clamping will get fucked otherwise
            scrollview.currentMomentum = Vector3.zero;

            // zoom in
            cachedTransform.localScale = Vector3.one * newZoom;

            // calculate how much the scroll position moved because of zooming
            Vector3 zoomedScrollPosition = cachedTransform.TransformPoint(localScrollPosition);

            // move container against the direction in which the scroll position left the container because of zooming
            Vector3 scrollDelta = parent.InverseTransformPoint(scrollPosition) - parent.InverseTransformPoint(zoomedScrollPosition);
            // Example: a point 10 units right of the map origin at scale 1 sits 20 units right at
            // scale 2, so the content is moved back by 10 and the point stays under the cursor.
            scrollview.MoveRelative(scrollDelta.xy_());

            // restrict within bounds unless clamping is disabled (because otherwise the zoom might fuck up)
            var m_CalculatedBounds = scrollview.GetType().GetField("mCalculatedBounds", BindingFlags.NonPublic | BindingFlags.Instance);
            m_CalculatedBounds.SetValue(scrollview, false);
            scrollview.RestrictWithinBounds(true);

            // Stored last, so HandleScrollEvent computes the next target from the value currently
            // shown on screen.
            zoom = newZoom;
        }

        /// <summary>
        /// Returns every marker widget to the pool; the dictionary must be cleared too, since
        /// pooled objects are reused.
        /// </summary>
        public void ClearMap()
        {
            // remove markers
            foreach (var markerInstance in markerInstances)
            {
                GameObjectPool.ReturnToPool(markerInstance.Value.cachedGameObject);
            }
            markerInstances.Clear();
        }

        public void UpdateMap()
        {
            if (!LocalPlayer.Instance.IsInitialized)
                return;

            // Clears first so markers from an earlier call are returned to the pool before new
            // ones are made.
            ClearMap();

            var graph = GameSettings.WorldMap;
            var controller = (WorldMapController)graph.Controller;

            // get all markers only on the "map" layer
            UIMapViewMarkerAnchor[] markers = GetComponentsInChildren<UIMapViewMarkerAnchor>(true);
            foreach (var marker in markers)
            {
                MarkerSettings markerSettings = marker.MarkerSettings;
                if (markerSettings)
                {
                    // Created under the map's parent rather than the map itself, so markers are
                    // not scaled by the zoom and instead follow their anchors through
                    // UpdatePosition.
                    GameObject markerObject = GameObjectPool.Instantiate(markerPrefab, cachedTransform.parent, null);
                    markerObject.name = markerSettings.Name;
                    NGUITools.SetActive(markerObject, true);

                    UIMapViewMarker markerComponent = markerObject.GetComponent<UIMapViewMarker>();
                    // Loads the saved record for these settings or creates one.
                    MarkerRecord markerRecord = EncounterUtility.CreateOrLoadRecord(markerSettings) as MarkerRecord;
                    markerComponent.UpdateData(markerRecord, marker);
                    markerComponent.UpdatePosition(cachedTransform.localScale.x, iconSwitchZoom, iconReferenceZoom);

                    // The indexer overwrites, so a later anchor with the same settings replaces
                    // the earlier entry.
                    markerInstances[markerSettings] = markerComponent;

                    // add listener for selection
                    markerComponent.OnSelected += HandleMarkerClickEvent;
                }
                else
                {
                    // Anchors without settings are hidden and get no marker.
                    marker.gameObject.SetActive(false);
                }
            }

            // Visibility is set before the content update, which then positions the markers, the
            // visit button and the indicators.
            UpdateVisibility();
            UpdateMapContent();
        }

        public void UpdateCaravanMarker()
        {
            if (!LocalPlayer.Instance.IsInitialized)
                return;

            AbstractEncounter encounter = LocalPlayer.Instance.CaravanController.CurrentEncounter;

            if (encounter && encounter is Marker)
            {
                UIMapViewMarker markerInstance;
                // The encounter is a Marker here, and its settings are cast to MarkerSettings to
                // look up its widget.
                if (markerInstances.TryGetValue((MarkerSettings)encounter.Record.EncounterSettings, out markerInstance))
                {
                    NGUITools.SetActive(encounterIndicator.gameObject, false);
                    encounterIndicator.position = markerInstance.transform.position;
                    encounterIndicator.rotation = Quaternion.identity;
                }
                else
                {
                    NGUITools.SetActive(encounterIndicator.gameObject, false);
                }
            }
            else
            {
                NGUITools.SetActive(encounterIndicator.gameObject, false);
            }
        }

        public void CenterOnCaravan(bool smooth = true)
        {
            CenterOn(caravanIndicator.transform, smooth);
        }

        /// <summary>
        /// Does nothing when no marker instance exists for these settings.
        /// </summary>
        public void CenterOnMarker(MarkerSettings marker, bool smooth = false)
        {
            UIMapViewMarker markerInstance;
            if (markerInstances.TryGetValue(marker, out markerInstance))
            {
                CenterOn(markerInstance.cachedTransform, smooth);
            }
        }

        /// <summary>
        /// Moves the scroll content so the target lands in the middle of the panel, either at once
        /// and clamped, or with a spring, and then attaches a highlight to the target.
        /// </summary>
        public void CenterOn(Transform target, bool smooth = true)
        {
            if (target != null && scrollview != null && scrollview.panel != null)
            {
                Transform parent = scrollview.transform;
                Transform mContentTransform = scrollview.panel.cachedTransform;
                Vector3[] corners = scrollview.panel.worldCorners;
                // NGUI orders worldCorners bottom-left, top-left, top-right, bottom-right, so the
                // mean of corners 0 and 2 is the view's center.
                Vector3 viewCenter = (corners[2] + corners[0]) * 0.5f;

                // Both points are converted into the panel's local space so the delta is in
                // content units.
                Vector3 currentlocalPosition = mContentTransform.InverseTransformPoint(target.position);
                Vector3 localViewCenter = mContentTransform.InverseTransformPoint(viewCenter);

                Vector3 delta = currentlocalPosition - localViewCenter;
                // Axes the scroll view cannot move along are left unchanged.
                if (!scrollview.canMoveHorizontally) delta.x = 0f;
                if (!scrollview.canMoveVertically) delta.y = 0f;
                delta.z = 0f;

                Vector3 resultPosition = mContentTransform.localPosition - delta;
                if (smooth)
                {
                    // Springs the panel to the target position with strength 8; the spring is not
                    // clamped here, but LateUpdate restricts bounds every frame.
                    SpringPanel.Begin(scrollview.panel.cachedGameObject, resultPosition, 8.0f);
                }
                else
                {
                    scrollview.MoveRelative(-delta);
                    scrollview.RestrictWithinBounds(true);
                }

                if (markerHighlightPrefab)
                {
                    // Spawned as a child of the target on every call, so repeated centering adds
                    // another highlight.
                    GameObject highlight = GameObjectPool.Instantiate(markerHighlightPrefab, target);
                    highlight.transform.localPosition = Vector3.zero;
                    highlight.transform.localRotation = Quaternion.identity;
                    highlight.transform.localScale = Vector3.one;
                }
            }
        }

        private Vector2 GetRandomPointAroundCaravan()
        {
            var caravanRecord = LocalPlayer.Instance.Record.CaravanRecord;
            var radius = caravanRecord.GetSightRadius();

            // insideUnitCircle is uniform over the disc, so the point lies within the sight
            // radius.
            Vector2 result = UnityEngine.Random.insideUnitCircle;
            return result * radius;
        }

        public virtual UIRandomEncounterIndicator CreateRandomEncounterIndicator(RandomEncounterSettings settings)
        {
            Vector2 offset = GetRandomPointAroundCaravan();
            // Cloned next to the template under the same parent.
            var instance = GameObjectPool.Instantiate(randomEncounterIndicatorPrefab, randomEncounterIndicatorPrefab.transform.parent);

            // Placed at the caravan indicator plus the random offset, with z -10 in front of the
            // map.
            instance.transform.localPosition = caravanIndicator.localPosition + new Vector3(offset.x, offset.y, -10f);
            instance.SetActive(true);

            var uiIndicator = instance.GetComponent<UIRandomEncounterIndicator>();
            uiIndicator.UpdateData(settings, this);

            return uiIndicator;
        }

        public bool IsCaravanInSafeRadius(MarkerSettings marker)
        {
            UIMapViewMarker markerInstance;
            if (markerInstances.TryGetValue(marker, out markerInstance))
            {
                Vector2 markerPos = markerInstance.cachedTransform.position;
                Vector2 caravanPos = caravanIndicator.position;
                // Dividing by zoom converts the on-screen distance to unzoomed map units: 40 units
                // at zoom 4 become 10, which is compared with the anchor's SafeRadius.
                float distance = Vector2.Distance(markerPos, caravanPos) / zoom;
                return distance < markerInstance.Anchor.SafeRadius;
            }

            // Markers without an instance count as outside the safe radius.
            return false;
        }

        private void UpdateVisibility()
        {
            foreach (var kvp in markerInstances)
            {
                EncounterRecord record = EncounterUtility.CreateOrLoadRecord(kvp.Key);
                // Markers whose records fail Validate are hidden but stay in the dictionary.
                bool isValid = record.Validate();

                kvp.Value.gameObject.SetActive(isValid);
            }
        }

        public void UnselectAllRoutes()
        {
            foreach (var kvp in routeInstances)
            {
                kvp.Value.Deselect();
            }
        }

        public void SelectPath(List<WorldMapMarker> path)
        {
            // Each consecutive pair of path markers selects the route between them; a path with
            // fewer than two markers selects nothing.
            for (int i = 0; i < path.Count - 1; i++)
            {
                WorldMapMarker from = path[i];
                WorldMapMarker to = path[i + 1];
                RouteSettings route;
                bool isReverse;
                UIMapViewRoute routeInstance;
                if (GameSettings.WorldMap.TryGetRoute(from, to, out route, out isReverse) &&
                    routeInstances.TryGetValue(route, out routeInstance))
                {
                    routeInstance.Select();
                }
            }
        }

        public void UnselectAllMarkers()
        {
            foreach (var kvp in markerInstances)
            {
                kvp.Value.Deselect();
            }
        }

        public void SelectMarker(MarkerSettings marker)
        {
            UIMapViewMarker markerInstance;
            if (markerInstances.TryGetValue(marker, out markerInstance))
            {
                markerInstance.Select();
            }
        }

        private void HandleMarkerClickEvent(UIMapViewMarker marker)
        {
            if (OnSelectedMarker != null)
            {
                OnSelectedMarker(marker);
            }
        }

        private void HandleMovementChangedEvent(MovementChangedEvent @event)
        {
            // Only the local player's caravan changes move this map's marker.
            if (@event.CaravanRecord.IsLocalPlayerCaravan)
            {
                UpdateCaravanMarker();
            }
        }
    }
}
