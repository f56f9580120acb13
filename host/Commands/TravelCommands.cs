using System;
using System.Collections.Generic;
using System.Globalization;
using Caravan.Encounter;
using Caravan.GameTime;
using Caravan.Graphics;
using Caravan.Route;
using Caravan.UI;
using Caravan.UI.Dialogs;
using Caravan.WorldMap;
using elbeRo;
using elbeRo.Database;
using elbeRo.Graphs;
using UnityEngine;

namespace Caravan.Host
{
    /// <summary>
    /// World, travel and time (jobs B1-B8): the world map and its marker info dialog, the HUD's depart and speed buttons,
    /// resting, the message box that ends it, the water point of a marker and the random encounters on the map.
    /// </summary>
    public static class TravelCommands
    {
        public static void Register()
        {
            Host.Register("map", "map - the world map: markers (reachable from here), routes and the current travel", Map);
            Host.Register("marker", "marker <name> - the marker info: travel time and water from here, reputation, interactions", ShowMarker);
            Host.Register("travel", "travel <marker> - starts the travel to the marker (marker info: start travel)", Travel);
            Host.Register("depart", "depart - continues the travel along the current route (HUD: depart)", Depart);
            Host.Register("speed", "speed <regular|medium|high> (or 1-3, slow/normal/fast) - the HUD's speed buttons", Speed);
            Host.Register("rest", "rest <hours> - the caravan rests (the ForceResting action)", Rest);
            Host.Register("ok", "ok - clicks the first button of the message box shown", Ok);
            Host.Register("skip", "skip - warps the caravan to the next encounter of the route", Skip);
            Host.Register("refill", "refill - clicks the water point of the marker the caravan is at", Refill);
            Host.Register("encounters", "encounters - the random encounters that can appear on the map now and those shown on it", Encounters);
            Host.Register("spawn", "spawn [number] - clicks a random encounter shown on the map: it is spawned on the route ahead", Spawn);
            Host.Register("trip", "trip - the caravan's movement, travel progress, time, water and exhaustion", args => PrintTrip());

            // The message box is a screen of the scene that CaravanController opens (e.g. when resting is done): its
            // plainest prefab is put into the scene unless one is there.
            if (!MonoBehaviourSingleton<UIMessageBox>.Instance)
            {
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Travel/UI/MessageBox")).name = "MessageBox";
            }
        }

        #region Commands

        // UIHUD.HandleWorldMapButtonClicked -> UIMap (UIMapView shows the markers and routes of GameSettings.WorldMap)
        private static void Map(string[] args)
        {
            if (!RequirePlayer())
            {
                return;
            }
            if (!LocalPlayer.Instance.CanUseMap)
            {
                Host.Print("The map cannot be opened while the caravan quick travels.");
            }

            WorldMapGraph worldMap = GameSettings.WorldMap;
            MarkerSettings here = CurrentStartMarker();
            Host.Print("Markers (from " + MarkerName(here) + "):");
            foreach (INode node in worldMap.NodesRecursive)
            {
                MarkerSettings marker = ((WorldMapMarker)node).Marker;
                MarkerRecord record = (MarkerRecord)EncounterUtility.CreateOrLoadRecord(marker);
                string reach;
                if (marker == here)
                {
                    reach = "you are here";
                }
                else
                {
                    List<WorldMapMarker> path = worldMap.GetPath(here, marker);
                    reach = path != null && path.Count > 1 ? "reachable, " + (path.Count - 1) + " route(s)" : "not reachable";
                }
                Host.Print("  " + MarkerName(marker) + " (" + marker.MarkerType + (record.Validate() ? "" : ", closed") + "): " + reach + ", visits " + record.NumVisits);
            }

            Host.Print("Routes:");
            foreach (ITransition transition in worldMap.TransitionsRecursive)
            {
                WorldMapRoute route = transition as WorldMapRoute;
                if (route && route.Route)
                {
                    RouteRecord record = RouteUtility.CreateOrLoadRecord(route.Route);
                    Host.Print("  " + MarkerName(((WorldMapMarker)route.Source).Marker) + " - " + MarkerName(((WorldMapMarker)route.Destination).Marker)
                        + ": " + route.Route.GetTrackWidth().ToString("0", CultureInfo.InvariantCulture) + " m, " + route.Route.Quality + ", " + route.Route.TerrainType
                        + (record.Validate() ? "" : ", closed") + ", travelled " + record.NumVisits);
                }
            }

            RouteManager routeManager = MonoBehaviourSingleton<RouteManager>.Instance;
            if (routeManager.State == RouteManager.SpawnState.Route && routeManager.EndMarker)
            {
                Host.Print("Travelling to " + MarkerName(routeManager.EndMarker.MarkerRecord.MarkerSettings) + ": " + Percent(LocalPlayer.Instance.CaravanController.TravelPercentage));
            }
        }

        // UIMapViewMarker click -> UIMarkerInfoDialog.Show(record) -> UpdateData (UpdateInfo, UpdateButtons, UpdateTravelInfo, UpdateReputation, UpdateInteractionsList)
        private static void ShowMarker(string[] args)
        {
            MarkerSettings marker;
            if (!RequirePlayer() || !TryFindMarker(args, out marker))
            {
                return;
            }

            MarkerRecord record = (MarkerRecord)EncounterUtility.CreateOrLoadRecord(marker);
            Host.Print(MarkerName(marker) + " (" + MarkerSettings.GetLocalizedMarkerType(record.MarkerType) + ")");

            // UpdateTravelInfo
            MarkerSettings startMarker = MonoBehaviourSingleton<RouteManager>.Instance.StartMarker.MarkerRecord.MarkerSettings;
            List<WorldMapMarker> path = GameSettings.WorldMap.GetPath(startMarker, marker);
            if (startMarker == marker)
            {
                Host.Print("  You are here.");
            }
            else if (path == null || path.Count == 0)
            {
                Host.Print("  No route from " + MarkerName(startMarker) + ".");
            }
            else
            {
                CaravanTime durationSum = 0;
                float waterconsumptionSum = 0;
                List<string> stops = new List<string>();
                for (int i = 0; i < path.Count - 1; i++)
                {
                    RouteSettings route;
                    bool flipped;
                    if (GameSettings.WorldMap.TryGetRoute(path[i], path[i + 1], out route, out flipped))
                    {
                        CaravanRecord caravan = LocalPlayer.Instance.Record.CaravanRecord;
                        durationSum += route.CalculateEstimatedTravelDuration(caravan.GetAverageSpeed(caravan.CaravanSpeed));
                        waterconsumptionSum += route.CalculateEstimatedWaterConsumption(caravan);
                    }
                    stops.Add(MarkerName(path[i].Marker));
                }
                stops.Add(MarkerName(marker));
                Host.Print("  Path: " + string.Join(" > ", stops));
                Host.Print("  Travel time: " + durationSum.GetLocalized());
                Host.Print("  Water: " + Mathf.FloorToInt(waterconsumptionSum));
            }

            // UpdateReputation, UpdateInteractionsList, UpdateButtons
            Host.Print("  Reputation: " + record.CollectedReputation + "/" + record.MaxReputation);
            Host.Print("  Interactions: " + (marker.InteractablePointTypes == 0 ? "none" : marker.InteractablePointTypes.ToString()));
            Host.Print("  Start travel: " + (CanStartTravel(marker) && path != null && path.Count > 0 && startMarker != marker ? "yes (travel " + marker.name + ")" : "no"));
        }

        // UIMarkerInfoDialog.HandleStartTravelButtonClickEvent
        private static void Travel(string[] args)
        {
            MarkerSettings targetMarker;
            if (!RequirePlayer() || !TryFindMarker(args, out targetMarker))
            {
                return;
            }

            RouteManager routeManager = MonoBehaviourSingleton<RouteManager>.Instance;
            if (!CanStartTravel(targetMarker))
            {
                Host.Print("The start travel button is not shown: the caravan must stand at a marker.");
                return;
            }

            // UIMarkerInfoDialog.UpdateTravelInfo hides the buttons when there is no path to the marker
            List<WorldMapMarker> path = GameSettings.WorldMap.GetPath(CurrentStartMarker(), targetMarker);
            if (path == null || path.Count == 0 || CurrentStartMarker() == targetMarker)
            {
                Host.Print("The start travel button is not shown: no route from " + MarkerName(CurrentStartMarker()) + " to " + MarkerName(targetMarker) + ".");
                return;
            }

            routeManager.GenerateRoute(routeManager.StartMarker.MarkerRecord.MarkerSettings, targetMarker);
            LocalPlayer.Instance.LeaveEncounterAndWander(routeManager.CurrentRoutes.ToArray());

            Host.Print("Travel to " + MarkerName(targetMarker) + " started: " + FullDistance() + ", about " + LocalPlayer.Instance.CaravanController.TravelDuration.GetLocalized() + ".");
            PrintTrip();
        }

        // UIHUD.HandleDepartButtonClicked (the button is shown while the caravan stands or is in an encounter of a spawned route)
        private static void Depart(string[] args)
        {
            if (!RequirePlayer())
            {
                return;
            }

            CaravanMovementState state = LocalPlayer.Instance.Record.CaravanRecord.MovementState;
            RouteManager routeManager = MonoBehaviourSingleton<RouteManager>.Instance;
            if ((state != CaravanMovementState.Stopped && state != CaravanMovementState.InEncounter) || routeManager.State != RouteManager.SpawnState.Route)
            {
                Host.Print("The depart button is not shown.");
                return;
            }

            LocalPlayer.Instance.LeaveEncounterAndWander(routeManager.CurrentRoutes.ToArray());
            PrintTrip();
        }

        // UIHUD.HandleSpeed1ButtonClickEvent / HandleSpeed2ButtonClickEvent / HandleSpeed3ButtonClickEvent
        private static void Speed(string[] args)
        {
            if (!RequirePlayer())
            {
                return;
            }

            CaravanSpeed speed;
            switch (args[0].ToLowerInvariant())
            {
                case "1": case "slow": speed = CaravanSpeed.Regular; break;
                case "2": case "normal": speed = CaravanSpeed.Medium; break;
                case "3": case "fast": speed = CaravanSpeed.High; break;
                default: speed = (CaravanSpeed)Enum.Parse(typeof(CaravanSpeed), args[0], true); break;
            }

            CaravanRecord caravan = LocalPlayer.Instance.Record.CaravanRecord;
            if (caravan.CaravanSpeed != speed)
            {
                caravan.CaravanSpeed = speed;
            }
            Host.Print("Speed: " + speed + ", " + caravan.GetAverageSpeed(caravan.CaravanSpeed).ToString("0.0#", CultureInfo.InvariantCulture) + " km/h, water "
                + caravan.GetWaterConsumption(1f, 0f).ToString("0.0#", CultureInfo.InvariantCulture) + " per day.");
        }

        // ForceResting.OnStateEnter (an encounter's statemachine) -> LocalPlayer.Rest
        private static void Rest(string[] args)
        {
            if (!RequirePlayer())
            {
                return;
            }

            int hours = int.Parse(args[0], CultureInfo.InvariantCulture);
            LocalPlayer.Instance.Rest(CaravanTime.FromHours(hours));
            Host.Print("The caravan rests for " + CaravanTime.FromHours(hours).GetLocalized() + ".");
            PrintTrip();
        }

        // UIMessageBox: a click on a button (HandleButtonClickedEvent hides the box and calls the button's callback)
        private static void Ok(string[] args)
        {
            UIMessageBox messageBox = MonoBehaviourSingleton<UIMessageBox>.Instance;
            UIGrid grid = messageBox ? messageBox.GetComponentInChildren<UIGrid>(true) : null;
            if (!messageBox || messageBox.IsHiding || !grid)
            {
                Host.Print("No message box is shown.");
                return;
            }

            foreach (Transform button in grid.transform)
            {
                if (button.gameObject.activeSelf)
                {
                    Host.Print("Clicked " + button.GetComponentInChildren<UILabel>().text + ".");
                    button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                    PrintTrip();
                    return;
                }
            }
        }

        // No screen in src calls it: CaravanController.SkipToNextEncounter (a debug shortcut)
        private static void Skip(string[] args)
        {
            if (!RequirePlayer())
            {
                return;
            }
            if (MonoBehaviourSingleton<RouteManager>.Instance.State != RouteManager.SpawnState.Route)
            {
                Host.Print("The caravan does not travel.");
                return;
            }

            LocalPlayer.Instance.CaravanController.SkipToNextEncounter();
            PrintTrip();
        }

        // InteractablePoint.OnClick on the marker's water point (InteractablePointType.RefillWater)
        private static void Refill(string[] args)
        {
            if (!RequirePlayer())
            {
                return;
            }

            AbstractEncounter encounter = LocalPlayer.Instance.CaravanController.CurrentEncounter;
            InteractablePoint waterPoint = null;
            if (encounter)
            {
                foreach (InteractablePoint point in encounter.InteractablePoints)
                {
                    if (point.InteractablePointSettings && point.InteractablePointSettings.Type == InteractablePointType.RefillWater)
                    {
                        waterPoint = point;
                    }
                }
            }
            if (!waterPoint)
            {
                Host.Print("There is no water point here.");
                return;
            }

            waterPoint.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            Host.Print("Water: " + WaterText(LocalPlayer.Instance.Record.CaravanRecord) + ".");
        }

        // RouteManager.UpdateRandomEncounters: the random encounters of the EncounterDatabase that validate; the HUD's
        // map (UIMapView.CreateRandomEncounterIndicator) shows one of them within the caravan's sight radius once in each
        // random encounter interval, until it leaves the sight radius or its lifetime ends (UIRandomEncounterIndicator)
        private static void Encounters(string[] args)
        {
            if (!RequirePlayer())
            {
                return;
            }

            CaravanRecord caravan = LocalPlayer.Instance.Record.CaravanRecord;
            MinMaxInt interval = caravan.GetRandomEncounterInterval();
            Host.Print("Sight radius " + caravan.GetSightRadius().ToString("0.##", CultureInfo.InvariantCulture) + ", one every " + interval.min + "-" + interval.max
                + " hours while quick travelling, each for " + GameSettings.RandomEncounterLifetime.min + "-" + GameSettings.RandomEncounterLifetime.max + " hours:");
            foreach (RandomEncounterSettings settings in AvailableRandomEncounters())
            {
                Host.Print("  " + settings.name + " (" + settings.Type + ")");
            }
            int shown = ShownRandomEncounters().Count;
            Host.Print(shown == 0 ? "None is shown on the map." : shown + " shown on the map (type 'spawn' to click one).");
        }

        // A click on a UIRandomEncounterIndicator of the map: HandleClicked -> RouteManager.SpawnRandomEncounter
        private static void Spawn(string[] args)
        {
            if (!RequirePlayer())
            {
                return;
            }

            List<UIRandomEncounterIndicator> shown = ShownRandomEncounters();
            int number = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 1;
            if (number < 1 || number > shown.Count)
            {
                Host.Print("No random encounter " + number + " is shown on the map.");
                return;
            }

            // The indicator takes the click while the caravan quick travels
            CaravanRecord caravan = LocalPlayer.Instance.Record.CaravanRecord;
            if (caravan.MovementState != CaravanMovementState.QuickTravel || !caravan.IsAlive)
            {
                Host.Print("Random encounters can be clicked while the caravan quick travels.");
                return;
            }

            UICamera.Notify(shown[number - 1].gameObject, "OnClick", null);
            if (caravan.MovementState == CaravanMovementState.QuickTravel)
            {
                Host.Print("The random encounter takes no click while it fades in or out.");
                return;
            }
            Host.Print("The random encounter is ahead on the route.");
            PrintTrip();
        }

        #endregion

        #region Helpers

        private static bool RequirePlayer()
        {
            if (LocalPlayer.Instance == null || !LocalPlayer.Instance.IsInitialized)
            {
                Host.Print("No game is running: start a new game or load one.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The condition under which the marker info dialog shows its start travel button (UIMarkerInfoDialog.UpdateButtons).
        /// </summary>
        private static bool CanStartTravel(MarkerSettings marker)
        {
            RouteManager.SpawnState state = MonoBehaviourSingleton<RouteManager>.Instance.State;
            return LocalPlayer.Instance.CaravanController.Record.MovementState == CaravanMovementState.InEncounter
                && (state == RouteManager.SpawnState.Finish || state == RouteManager.SpawnState.Failed)
                && marker != null;
        }

        private static MarkerSettings CurrentStartMarker()
        {
            Marker start = MonoBehaviourSingleton<RouteManager>.Instance.StartMarker;
            return start ? start.MarkerRecord.MarkerSettings : null;
        }

        /// <summary>
        /// Finds a marker of the world map by its asset name or its shown name.
        /// </summary>
        private static bool TryFindMarker(string[] args, out MarkerSettings marker)
        {
            string name = string.Join(" ", args);
            if (name.Length == 0)
            {
                throw new ArgumentException("marker name");
            }

            foreach (INode node in GameSettings.WorldMap.NodesRecursive)
            {
                marker = ((WorldMapMarker)node).Marker;
                if (marker && (string.Equals(marker.name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(MarkerName(marker), name, StringComparison.OrdinalIgnoreCase)))
                {
                    return true;
                }
            }

            marker = null;
            Host.Print("Unknown marker '" + name + "'. Type 'map' for the markers.");
            return false;
        }

        private static string MarkerName(MarkerSettings marker)
        {
            return marker ? Localizer.Get(marker.Name) : "-";
        }

        private static List<RandomEncounterSettings> AvailableRandomEncounters()
        {
            List<RandomEncounterSettings> result = new List<RandomEncounterSettings>();
            AbstractDatabase<EncounterSettings> database;
            if (Data.TryGetDatabase<EncounterSettings>(out database))
            {
                foreach (EncounterSettings settings in database.FindAll(s => s is RandomEncounterSettings && EncounterUtility.CreateOrLoadRecord(s).Validate()))
                {
                    result.Add((RandomEncounterSettings)settings);
                }
            }
            return result;
        }

        /// <summary>
        /// The random encounter indicators that the map shows (pooled ones are inactive).
        /// </summary>
        private static List<UIRandomEncounterIndicator> ShownRandomEncounters()
        {
            return new List<UIRandomEncounterIndicator>(UnityEngine.Object.FindObjectsOfType<UIRandomEncounterIndicator>());
        }

        private static string FullDistance()
        {
            return LocalPlayer.Instance.CaravanController.FullTravelDistance.ToString("0", CultureInfo.InvariantCulture) + " m";
        }

        private static string Percent(float value)
        {
            return (value * 100f).ToString("0", CultureInfo.InvariantCulture) + "%";
        }

        private static string WaterText(CaravanRecord caravan)
        {
            int water, maxWater;
            caravan.GetWaterskinData(out water, out maxWater);
            float reservoirs = 0f;
            caravan.ForEachSubCaravan(s => reservoirs += s.GetSubCaravanWaterAmount());
            return "waterskins " + water + "/" + maxWater + ", drunk " + reservoirs.ToString("0.##", CultureInfo.InvariantCulture)
                + ", uses " + caravan.GetWaterConsumption(1f, 0f).ToString("0.0#", CultureInfo.InvariantCulture) + " per day";
        }

        /// <summary>
        /// Prints the caravan's movement, travel progress, game time, water and exhaustion (what the HUD shows).
        /// </summary>
        public static void PrintTrip()
        {
            if (!RequirePlayer())
            {
                return;
            }

            CaravanController controller = LocalPlayer.Instance.CaravanController;
            CaravanRecord caravan = controller.Record;
            RouteManager routeManager = MonoBehaviourSingleton<RouteManager>.Instance;
            GameTimeManager timeManager = MonoBehaviourSingleton<GameTimeManager>.Instance;

            string where = caravan.CurrentEncounterRecord ? "at " + Localizer.Get(caravan.CurrentEncounterRecord.EncounterSettings.Name) : "on the way";
            Host.Print("Caravan " + caravan.MovementState + " (" + where + (caravan.IsInDeadZone ? ", dead zone" : "") + "), speed " + caravan.CaravanSpeed + ".");
            if (routeManager.State == RouteManager.SpawnState.Route && controller.IsTraveling)
            {
                Host.Print("Route " + MarkerName(CurrentStartMarker()) + " > " + (routeManager.EndMarker ? MarkerName(routeManager.EndMarker.MarkerRecord.MarkerSettings) : "-")
                    + ": " + controller.TravelDistance.ToString("0", CultureInfo.InvariantCulture) + " of " + FullDistance() + " (" + Percent(controller.TravelPercentage) + ").");
            }
            Host.Print("Time " + timeManager.Time.GetLocalizedShort() + " (" + timeManager.Period + ", " + timeManager.Mode + (timeManager.GameTimePaused ? ", paused" : "") + ").");
            Host.Print("Water: " + WaterText(caravan) + "; exhaustion " + Percent(caravan.Exhaustion) + ".");

            UIMessageBox messageBox = MonoBehaviourSingleton<UIMessageBox>.Instance;
            if (messageBox && !messageBox.IsHiding)
            {
                UILabel[] labels = messageBox.GetComponentsInChildren<UILabel>();
                List<string> texts = new List<string>();
                foreach (UILabel label in labels)
                {
                    texts.Add(label.text);
                }
                Host.Print("Message box: " + string.Join(" | ", texts) + " (type 'ok')");
            }
        }

        #endregion
    }
}
