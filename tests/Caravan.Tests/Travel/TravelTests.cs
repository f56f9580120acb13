using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Caravan.Encounter;
using Caravan.Events.Caravan;
using Caravan.Events.Encounter;
using Caravan.GameTime;
using Caravan.Graphics;
using Caravan.ItemSystem.Extensions;
using Caravan.Route;
using Caravan.UI;
using Caravan.UI.Dialogs;
using Caravan.WorldMap;
using elbeRo.Database;
using UnityEngine;
using Xunit;
using GameHost = Caravan.Host.Host;

namespace Caravan.Tests.Travel
{
    /// <summary>
    /// Jobs B1-B8: the world map, travel, game time, water and exhaustion, rest, speed, random encounters and marker
    /// reputation, run through the host's commands as a player types them.
    /// </summary>
    public class TravelTests : EngineTest
    {
        private readonly StringWriter output = new StringWriter();

        public TravelTests()
        {
            GameHost.Output = output;
            GameHost.Boot(ResourcesPath(), dataPath);
            GameHost.Execute("new 0 Ali 0");
            Frames(2);
        }

        public override void Dispose()
        {
            GameHost.Output = Console.Out;
            base.Dispose();
        }

        private static string ResourcesPath([CallerFilePath] string file = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", "..", "..", "src", "Resources"));
        }

        private string Run(string line)
        {
            output.GetStringBuilder().Clear();
            GameHost.Execute(line);
            Frames(1);
            return output.ToString();
        }

        /// <summary>Steps frames of 0.05 s until the condition holds; fails after the given seconds.</summary>
        private static void RunUntil(Func<bool> condition, float seconds)
        {
            for (float t = 0f; !condition(); t += 0.05f)
            {
                Assert.True(t < seconds, "timed out");
                Frames(1, 0.05f);
            }
        }

        private static CaravanRecord Caravan
        {
            get { return LocalPlayer.Instance.Record.CaravanRecord; }
        }

        private static RouteManager Routes
        {
            get { return MonoBehaviourSingleton<RouteManager>.Instance; }
        }

        private static MarkerSettings Marker(string id)
        {
            EncounterSettings settings;
            Assert.True(Data.TryGetAsset(id, out settings));
            return (MarkerSettings)settings;
        }

        private static bool At(string markerId)
        {
            return Caravan.MovementState == CaravanMovementState.InEncounter && Caravan.CurrentEncounterRecord
                && Caravan.CurrentEncounterRecord.EncounterSettings.Id == markerId;
        }

        private static List<T> Listen<T>() where T : GameEvent
        {
            List<T> events = new List<T>();
            Singleton<EventSystem>.Instance.AddListener<T>(e => events.Add(e));
            return events;
        }

        [Fact]
        public void B1_MarkerInfoShowsTravelTimeAndWaterOfThePath()
        {
            string text = Run("marker Bosra");

            RouteSettings route = FindRoute("marker-petra", "marker-bosra");
            CaravanTime duration = route.CalculateEstimatedTravelDuration(Caravan.GetAverageSpeed(Caravan.CaravanSpeed));
            Assert.Contains("Path: Petra > Bosra", text);
            Assert.Contains("Travel time: " + duration.GetLocalized(), text);
            Assert.Contains("Water: " + Mathf.FloorToInt(route.CalculateEstimatedWaterConsumption(Caravan)), text);
            Assert.Contains("Start travel: yes", text);
        }

        private static RouteSettings FindRoute(string from, string to)
        {
            RouteSettings route;
            bool reverse;
            Assert.True(GameSettings.WorldMap.TryGetRoute(Marker(from), Marker(to), out route, out reverse));
            return route;
        }

        [Fact]
        public void B1_PathsFollowRoutesConditionsAndDirection()
        {
            WorldMapGraph map = GameSettings.WorldMap;

            // Two routes, the second one travelled backwards
            List<WorldMapMarker> path = map.GetPath(Marker("marker-bosra"), Marker("marker-hegra"));
            Assert.Equal(new[] { "marker-bosra", "marker-petra", "marker-hegra" }, path.ConvertAll(m => m.Marker.Id));
            RouteSettings route;
            bool reverse;
            Assert.True(map.TryGetRoute(Marker("marker-bosra"), Marker("marker-petra"), out route, out reverse));
            Assert.True(reverse);
            Assert.Equal("route-petra-bosra", route.Id);

            // Gerasa's condition: closed until Bosra was visited; then reached over Bosra
            Assert.Empty(map.GetPath(Marker("marker-petra"), Marker("marker-gerasa")));
            Assert.Contains("No route from Petra.", Run("marker Gerasa"));
            Assert.Contains("The start travel button is not shown: no route", Run("travel Gerasa"));
            Assert.True(At("marker-petra"));
            EncounterUtility.CreateOrLoadRecord(Marker("marker-bosra")).NumVisits = 1;
            Assert.Equal(3, map.GetPath(Marker("marker-petra"), Marker("marker-gerasa")).Count);

            // A marker that is not on the map, and an unknown name
            Assert.Null(map.GetPath(Marker("marker-petra"), ScriptableObject.CreateInstance<MarkerSettings>()));
            Assert.Contains("Unknown marker 'Atlantis'", Run("travel Atlantis"));
            Assert.Equal(RouteManager.SpawnState.Finish, Routes.State);
        }

        [Fact]
        public void B2_TravelWalksTheRouteAndArrivesAtTheEndMarker()
        {
            List<TravelStartedEvent> started = Listen<TravelStartedEvent>();
            List<TravelFinishedEvent> finished = Listen<TravelFinishedEvent>();
            Run("speed fast");

            Assert.Contains("Travel to Bosra started: 1000 m", Run("travel Bosra"));
            Assert.Equal(RouteManager.SpawnState.Route, Routes.State);
            Assert.Single(started);

            // The agents walk out of Petra's dead zone, then the caravan quick travels
            RunUntil(() => Caravan.MovementState == CaravanMovementState.QuickTravel, 60f);
            RunUntil(() => LocalPlayer.Instance.CaravanController.TravelPercentage > 0.5f, 300f);

            RunUntil(() => At("marker-bosra"), 300f);
            Assert.Single(finished);
            Assert.Equal(RouteManager.SpawnState.Finish, Routes.State);
            Assert.Equal("marker-bosra", Routes.StartMarker.MarkerRecord.MarkerSettings.Id);
            Assert.Equal(1, RouteUtility.CreateOrLoadRecord(FindRoute("marker-petra", "marker-bosra")).NumVisits);
            Assert.Equal(1, EncounterUtility.CreateOrLoadRecord(Marker("marker-bosra")).NumVisits);
        }

        [Fact]
        public void B2_DepartAndSkipOnlyWhereTheHudOffersThem()
        {
            Assert.Contains("The depart button is not shown.", Run("depart"));
            Assert.Contains("The caravan does not travel.", Run("skip"));

            Run("travel Hegra");
            Assert.Contains("The start travel button is not shown", Run("travel Bosra"));

            // Skipping warps to the end marker's dead zone; the caravan walks in
            Run("skip");
            RunUntil(() => At("marker-hegra"), 60f);
            Assert.Equal("marker-hegra", Routes.StartMarker.MarkerRecord.MarkerSettings.Id);
        }

        [Fact]
        public void B3_GameTimeTicksByModeWithPeriodsCyclesAndDrains()
        {
            GameTimeManager time = GameTimeManager.Instance;
            List<DayPeriodEvent> periods = Listen<DayPeriodEvent>();
            List<GameTimeCycleEvent> cycles = Listen<GameTimeCycleEvent>();
            List<HealthDrainEvent> drains = Listen<HealthDrainEvent>();

            // Slow in an encounter: 0.2 game minutes a second
            Assert.Equal(GameTimeMode.Slow, time.Mode);
            CaravanTime before = time.Time;
            Frames(50, 0.1f);
            Assert.Equal(1f, time.Time - before, 2);

            // Fast while resting, a whole day: four periods, a cycle at 0:00, a drain every 30 minutes
            Run("rest 24");
            RunUntil(() => Caravan.MovementState == CaravanMovementState.Resting, 10f);
            Assert.Equal(GameTimeMode.Fast, time.Mode);
            before = time.Time;
            RunUntil(() => time.Time - before >= 1440f, 100f);
            Assert.Equal(4, periods.Count);
            Assert.Single(cycles);
            Assert.InRange(drains.Count, 47, 49);
            Assert.Equal((float)time.Time, LocalPlayer.Instance.Record.GameTime, 1);

            // Counted pauses
            time.PauseGameTime(true);
            time.PauseGameTime(true);
            time.PauseGameTime(false);
            before = time.Time;
            Frames(10);
            Assert.Equal(before.val, time.Time.val);
            time.PauseGameTime(false);
            Assert.Equal(0, time.PauseGameTime(false));
        }

        [Fact]
        public void B3_HealthDrainsGoOnAfterLoadingAnEarlierSave()
        {
            GameTimeManager time = GameTimeManager.Instance;
            Run("rest 6");
            RunUntil(() => time.Time - GameSettings.InitialTime >= 300f, 100f);
            Run("checkpoint");

            List<HealthDrainEvent> drains = Listen<HealthDrainEvent>();
            Run("rest 2");
            CaravanTime loaded = time.Time;
            RunUntil(() => time.Time - loaded >= 60f, 100f);
            Assert.NotEmpty(drains);
        }

        [Fact]
        public void B4_TravelDrinksTheEmptiestWaterskinAndTires()
        {
            Run("travel Bosra");
            RunUntil(() => Caravan.MovementState == CaravanMovementState.QuickTravel, 60f);
            float exhaustion = Caravan.Exhaustion;
            CaravanTime start = GameTimeManager.Instance.Time;
            RunUntil(() => GameTimeManager.Instance.Time - start >= 1440f, 100f);

            // A day of travel tires by the exhaustion per day
            Assert.Equal(exhaustion + GameSettings.ExhaustingPerDay, Caravan.Exhaustion, 2);

            // The skin drunk from first stays the emptiest: one full, one drunk from
            List<WaterskinItemRecord> skins = new List<WaterskinItemRecord>();
            Caravan.GetWaterskins(ref skins);
            skins.Sort((a, b) => a.WaterAmount.CompareTo(b.WaterAmount));
            Assert.True(Caravan.GetWaterInWaterskins() < 10);
            Assert.Equal(new[] { Caravan.GetWaterInWaterskins() - 5, 5 }, skins.ConvertAll(s => s.WaterAmount));

            // Exhaustion doubles the water use at its maximum
            float rested = Caravan.GetWaterConsumption(1f, 0f);
            Assert.Equal(2f * rested, Caravan.GetWaterConsumption(1f, 1f), 3);
        }

        [Fact]
        public void B4_WithoutWaterTheCaravanDehydratesAndAWellRefillsIt()
        {
            Agent.HeroRecord hero = Caravan.GetAvatar();
            Assert.Equal(0, LocalPlayer.Instance.TryRemoveWater(10));
            Run("travel Bosra");
            RunUntil(() => hero.WaterAmount < 0f, 300f);

            int health = hero.Health;
            Singleton<EventSystem>.Instance.SendEvent(ObjectPoolManager.CreateObject<HealthDrainEvent>());
            Assert.True(hero.Health < health);

            // At a marker there is no thirst damage; its well fills the skins and the reservoirs
            Run("skip");
            RunUntil(() => At("marker-bosra"), 60f);
            health = hero.Health;
            Singleton<EventSystem>.Instance.SendEvent(ObjectPoolManager.CreateObject<HealthDrainEvent>());
            Assert.Equal(health, hero.Health);
            Run("refill");
            Assert.Equal(10, Caravan.GetWaterInWaterskins());
            Assert.True(hero.WaterAmount > 0f);
        }

        [Fact]
        public void B5_RestRegeneratesThenTheMessageShowsOnceAndTravelResumes()
        {
            Run("travel Bosra");
            RunUntil(() => Caravan.Exhaustion > 0.1f, 300f);
            float exhaustion = Caravan.Exhaustion;

            Run("rest 2");
            RunUntil(() => Caravan.MovementState == CaravanMovementState.Resting, 30f);
            UIMessageBox box = MonoBehaviourSingleton<UIMessageBox>.Instance;
            RunUntil(() => !box.IsHiding, 60f);
            Assert.True(Caravan.Exhaustion < exhaustion);
            Assert.True(GameTimeManager.Instance.GameTimePaused);

            Assert.Contains("Clicked OK.", Run("ok"));
            Frames(20);
            Assert.True(box.IsHiding);
            Assert.Equal(CaravanMovementState.QuickTravel, Caravan.MovementState);
        }

        [Fact]
        public void B5_RestAtAMarkerEndsInTheMarker()
        {
            Run("rest 1");
            RunUntil(() => !MonoBehaviourSingleton<UIMessageBox>.Instance.IsHiding, 60f);
            Run("ok");
            Frames(20);
            Assert.True(At("marker-petra"));
            Assert.Contains("No message box is shown.", Run("ok"));
        }

        [Fact]
        public void B5_RestWhileStoppedOnTheRouteShowsTheMessageOnce()
        {
            Run("travel Bosra");
            RunUntil(() => Caravan.MovementState == CaravanMovementState.QuickTravel, 60f);
            Caravan.Controller.Stop();
            Frames(1);

            Run("rest 1");
            RunUntil(() => !MonoBehaviourSingleton<UIMessageBox>.Instance.IsHiding, 60f);
            Assert.Contains("Clicked OK.", Run("ok"));
            Frames(20);
            Assert.Contains("No message box is shown.", Run("ok"));
        }

        [Fact]
        public void B6_SpeedButtonsChangeSpeedAndWaterUse()
        {
            List<SpeedChangedEvent> changes = Listen<SpeedChangedEvent>();
            float speed = Caravan.GetAverageSpeed(Caravan.CaravanSpeed);
            float water = Caravan.GetWaterConsumption(1f, 0f);

            Assert.Contains("Speed: High", Run("speed fast"));
            Assert.Equal(CaravanSpeed.High, Caravan.CaravanSpeed);
            Assert.True(Caravan.GetAverageSpeed(Caravan.CaravanSpeed) > speed);
            Assert.True(Caravan.GetWaterConsumption(1f, 0f) > water);
            Run("speed fast");
            Assert.Single(changes);
            Assert.Contains("Usage:", Run("speed warp"));
        }

        [Fact]
        public void B7_RandomEncountersAppearOnTheMapExpireAndAClickedOneIsReachedOnTheRoute()
        {
            Assert.Contains("Sandstorm (NaturalPhenomenon)", Run("encounters"));
            Assert.Contains("No random encounter 1 is shown", Run("spawn"));

            // The HUD's map shows one within the sight radius after an interval of quick travel (a seed keeps the
            // random point inside the sight radius away from its rim, where the map's depth offset would cross it)
            UnityEngine.Random.InitState(7);
            Run("travel Bosra");
            CaravanTime start = GameTimeManager.Instance.Time;
            RunUntil(() => ShownRandomEncounters().Length > 0, 120f);
            UIRandomEncounterIndicator first = ShownRandomEncounters()[0];
            CaravanTime shown = GameTimeManager.Instance.Time;
            Assert.True((shown - start).TotalHours >= GameSettings.RandomEncounterInterval.min);
            Transform caravanIndicator = first.transform.parent.Find("Caravan");
            Assert.True(((Vector2)(first.transform.localPosition - caravanIndicator.localPosition)).magnitude <= Caravan.GetSightRadius());
            Assert.Contains("1 shown on the map", Run("encounters"));
            Assert.Contains("takes no click while it fades in", Run("spawn"));

            // It fades after its lifetime
            RunUntil(() => !first.gameObject.activeSelf, 120f);
            Assert.True((GameTimeManager.Instance.Time - shown).TotalHours >= GameSettings.RandomEncounterLifetime.min);

            // A click spawns the next one on the route ahead
            float distance = LocalPlayer.Instance.CaravanController.TravelDistance;
            RunUntil(() => Run("spawn").Contains("ahead on the route"), 120f);
            RunUntil(() => Caravan.MovementState == CaravanMovementState.InEncounter, 60f);
            Assert.Equal("random-sandstorm", Caravan.CurrentEncounterRecord.EncounterSettings.Id);

            // The travel goes on from where it was
            Run("depart");
            RunUntil(() => Caravan.MovementState == CaravanMovementState.QuickTravel, 60f);
            Assert.True(LocalPlayer.Instance.CaravanController.TravelDistance >= distance);
            Assert.Equal(RouteManager.SpawnState.Route, Routes.State);
        }

        private static UIRandomEncounterIndicator[] ShownRandomEncounters()
        {
            return UnityEngine.Object.FindObjectsOfType<UIRandomEncounterIndicator>();
        }

        [Fact]
        public void B8_MarkerReputationChangesWithinItsLimits()
        {
            List<MarkerReputationChangedEvent> changes = Listen<MarkerReputationChangedEvent>();
            MarkerRecord petra = (MarkerRecord)EncounterUtility.CreateOrLoadRecord(Marker("marker-petra"));

            petra.AddOrRemoveReputation(30);
            Assert.Contains("Reputation: 30/100", Run("marker Petra"));
            petra.AddOrRemoveReputation(500);
            petra.AddOrRemoveReputation(10);
            petra.AddOrRemoveReputation(-1000);
            Assert.Equal(0, petra.CollectedReputation);
            Assert.Equal(3, changes.Count);
        }
    }
}
