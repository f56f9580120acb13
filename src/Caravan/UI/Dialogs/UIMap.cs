/*
 * Wraps a UIMapView with a chosen destination and highlights the route to it from the route
 * manager's start marker. Picking a marker opens its info dialog. When no route is mid-spawn, it
 * also records the marker as the destination and highlights the path. UpdateData redraws the map,
 * centres once on a marker given to Show, and reselects start, destination and path. Movement and
 * dead-zone events for the local player's caravan open or close the map. Quick travel and leaving
 * a dead zone show it and centre on the caravan; entering a dead zone or a visible encounter hides
 * it.
 */
namespace Caravan.UI.Dialogs {
    using System.Collections.Generic;
    using Caravan.Encounter;
    using Caravan.Events.Caravan;
    using Caravan.Graphics;
    using Caravan.Route;
    using UnityEngine;

    public class UIMap : AbstractDialog<UIMap> {
        [SerializeField]
        private UIMapView mapView;

        [SerializeField]
        private GameObject visitMarkerButton;

        /// <summary>
        /// The destination chosen by clicking a marker; it survives refreshes until it becomes the
        /// start marker.
        /// </summary>
        private MarkerSettings selectedEndMarker;

        /// <summary>
        /// A one-shot centring target: Show sets it and UpdateData clears it after use.
        /// </summary>
        private MarkerRecord centerMarker;

        private Dictionary<GameObject, MarkerSettings> gameObjectToMarker = new Dictionary<GameObject, MarkerSettings>();

        private Dictionary<MarkerSettings, GameObject> markerToGameObject = new Dictionary<MarkerSettings, GameObject>();

        private Dictionary<GameObject, RouteSettings> gameObjectToRoute = new Dictionary<GameObject, RouteSettings>();

        private Dictionary<RouteSettings, GameObject> routeToGameObject = new Dictionary<RouteSettings, GameObject>();

        /// <summary>
        /// Back navigation needs both the base permission and the player's map access.
        /// </summary>
        public override bool UseBackButton {
            get { return base.UseBackButton && LocalPlayer.Instance.CanUseMap; }
        }

        protected override void OnAwake() {
            base.OnAwake();

            UIEventListener.Get(this.visitMarkerButton).onClick = this.OnVisitMarkerButtonClick;
            this.mapView.OnSelectedMarker += this.HandleMarkerSelectedEvent;
            EventSystem.Instance.AddListener<MovementChangedEvent>(this.HandleMovementChangedEvent);
            EventSystem.Instance.AddListener<DeadZoneChangedEvent>(this.HandleDeadZoneChangedEvent);
        }

        /// <summary>
        /// With no marker, UpdateData leaves the view position unchanged.
        /// </summary>
        public void Show(MarkerRecord targetMarker = null) {
            this.centerMarker = targetMarker;
            this.ShowInternal();
        }

        public override void UpdateData() {
            Marker startMarker = RouteManager.Instance.StartMarker;
            // When the start marker has become the selected destination, for example after the
            // caravan arrives there, the selection is dropped and no path is drawn.
            if (startMarker != null && this.selectedEndMarker == startMarker.MarkerRecord.MarkerSettings) {
                this.selectedEndMarker = null;
            }

            MarkerSettings end = this.selectedEndMarker;

            this.mapView.UpdateMap();
            if (this.centerMarker != null) {
                this.CenterOnMarker(this.centerMarker.MarkerSettings);
            }

            // The target is cleared even when it was null, so a later refresh does not centre
            // again.
            this.centerMarker = null;
            // Every selection is cleared first, so only the current start and destination stay
            // highlighted.
            this.mapView.UnselectAllMarkers();
            if (startMarker != null) {
                this.mapView.SelectMarker(startMarker.MarkerRecord.MarkerSettings);
            }

            if (end != null) {
                this.mapView.SelectMarker(end);
            }

            this.mapView.UnselectAllRoutes();
            // Both markers must exist; with no destination, routes stay unselected after the clear
            // above.
            if (startMarker && end) {
                this.mapView.SelectPath(GameSettings.WorldMap.GetPath(startMarker.MarkerRecord.MarkerSettings, end));
            }
        }

        public UIRandomEncounterIndicator CreateRandomEncounterIndicator(RandomEncounterSettings settings) {
            return this.mapView.CreateRandomEncounterIndicator(settings);
        }

        public bool IsCaravanInSafeRadius(MarkerSettings marker) {
            return this.mapView.IsCaravanInSafeRadius(marker);
        }

        public void CenterOnMarker(MarkerSettings marker, bool smooth = true) {
            this.mapView.CenterOnMarker(marker, smooth);
        }

        public void CenterOnCaravan(bool smooth = true) {
            this.mapView.CenterOnCaravan(smooth);
        }

        private void OnVisitMarkerButtonClick(GameObject go) {
            var currentMarker = LocalPlayer.Instance.CaravanController.CurrentEncounter as Marker;
            // The map closes only when the caravan sits at a Marker encounter; other encounters
            // leave it open.
            if (currentMarker) {
                this.Hide();
            }
        }

        private void HandleMovementChangedEvent(MovementChangedEvent @event) {
            if (@event.CaravanRecord == LocalPlayer.Instance.CaravanController.Record) {
                switch (@event.CaravanRecord.MovementState) {
                    case CaravanMovementState.QuickTravel:
                        // A hidden map is reopened and jumps to the caravan without smoothing; an
                        // open map pans smoothly.
                        var wasHidden = this.IsHiding;
                        if (wasHidden) {
                            this.Show();
                        }

                        this.CenterOnCaravan(!wasHidden);
                        break;
                    case CaravanMovementState.InEncounter:
                        if (!IsHiding) {
                            // Every non-random encounter hides the map; random encounters hide it
                            // only when their settings are visible.
                            if (!(@event.CaravanRecord.CurrentEncounterRecord is RandomEncounterRecord) ||
                                (@event.CaravanRecord.CurrentEncounterRecord as RandomEncounterRecord).RandomEncounterSettings.IsVisible) {
                                this.Hide();
                            }
                        }

                        break;
                }
            }
        }

        private void HandleDeadZoneChangedEvent(DeadZoneChangedEvent @event) {
            if (@event.CaravanRecord == LocalPlayer.Instance.CaravanController.Record) {
                // Entering a dead zone closes the map; leaving one reopens it and centres the same
                // way as quick travel.
                if (@event.CaravanRecord.IsInDeadZone) {
                    this.Hide();
                } else {
                    var wasHidden = this.IsHiding;
                    if (wasHidden) {
                        this.Show();
                    }

                    this.CenterOnCaravan(!wasHidden);
                }
            }
        }

        private void HandleMarkerSelectedEvent(UIMapViewMarker marker) {
            MonoBehaviourSingleton<UIMarkerInfoDialog>.Instance.Show(marker.CurrentMarker);

            // A new destination is taken only when route spawning has finished or has not started;
            // otherwise only the info dialog opens.
            if (RouteManager.Instance.State == RouteManager.SpawnState.Finish ||
                RouteManager.Instance.State == RouteManager.SpawnState.NotSpawned) {
                var startMarker = RouteManager.Instance.StartMarker.MarkerRecord.MarkerSettings;
                var endMarker = marker.CurrentMarker.MarkerSettings;
                // Clicking the start marker itself opens its info but changes no path or
                // destination.
                if (startMarker != endMarker) {
                    var route = GameSettings.WorldMap.GetPath(startMarker, endMarker);
                    // A null or empty path keeps the previous highlighted route and destination.
                    if (route != null && route.Count > 0) {
                        this.mapView.UnselectAllRoutes();
                        this.mapView.SelectPath(route);
                        this.selectedEndMarker = endMarker;
                    }
                }
            }
        }
    }
}
