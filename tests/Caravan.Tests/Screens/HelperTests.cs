using System;
using System.Collections.Generic;
using Caravan.Encounter;
using Caravan.ItemSystem;
using Caravan.Route;
using Caravan.WorldMap;
using elbeRo.Database;
using UnityEngine;
using Xunit;

namespace Caravan.Tests.Screens
{
    /// <summary>
    /// Job G10, beyond the framework's tests: the touch, time and item helpers, and the lookups of the game's data
    /// (the databases of Data.json and the world map graph).
    /// </summary>
    public class HelperTests : ScreenTest
    {
        private class Good : IItem
        {
            public int Id { get; set; }
            public bool Stackable { get { return true; } }
        }

        [Fact]
        public void G10_TouchTimeAndItemHelpersReportToTheirCallers()
        {
            var seen = new List<string>();
            TouchManager touches = new TouchManager();
            touches.OnTouchBegin += t => seen.Add("begin " + t.fingerId);
            touches.OnTouchEnded += t => seen.Add("end " + t.fingerId);
            Input.SetTouches(new Touch { fingerId = 1, phase = TouchPhase.Began });
            Frames(1);
            Input.SetTouches(new Touch { fingerId = 2, phase = TouchPhase.Began }, new Touch { fingerId = 1, phase = TouchPhase.Ended });
            Frames(1);
            touches.Pause();
            Input.SetTouches(new Touch { fingerId = 3, phase = TouchPhase.Began });
            Frames(1);
            Input.SetTouches();
            Assert.Equal(new[] { "begin 1", "end 1" }, seen);

            int intervals = 0;
            TimeTracker tracker = new TimeTracker(DateTime.Now, 2);
            tracker.OnTimerInterval += () => intervals++;
            Frames(150, 0.05f);
            Assert.Equal(3, intervals);
            tracker.Dispose();
            Frames(150, 0.05f);
            Assert.Equal(3, intervals);

            ItemManager<Good> goods = new ItemManager<Good>();
            goods.Add(new Good { Id = 7 });
            goods.Add(new Good { Id = 9 });
            Assert.Equal(9, goods.GetItem(9).Id);
            Assert.Null(goods.GetItem(8));
        }

        [Fact]
        public void G10_TheDatabasesAndTheWorldMapGraphAnswerLookups()
        {
            EncounterSettings hegra, bosra, gerasa, unknown;
            Assert.True(Data.TryGetAsset("marker-hegra", out hegra));
            Assert.True(Data.TryGetAsset("marker-bosra", out bosra));
            Assert.True(Data.TryGetAsset("marker-gerasa", out gerasa));
            Assert.False(Data.TryGetAsset("marker-atlantis", out unknown));
            Item dates;
            Assert.True(Data.TryGetAsset("item-dates", out dates));
            Assert.Same(Resources.Load<Item>("Economy/Items/Dates"), dates);
            Assert.True(Data.GetAssetCount<Item>() > 1);

            WorldMapGraph map = GameSettings.WorldMap;
            Assert.Equal(4, map.NodesRecursive.Count);
            List<WorldMapMarker> path = map.GetPath((MarkerSettings)hegra, (MarkerSettings)bosra);
            Assert.Equal(new[] { "marker-hegra", "marker-petra", "marker-bosra" }, path.ConvertAll(m => m.Marker.Id));
            // Gerasa is closed (its condition fails): no path leads there
            Assert.Empty(map.GetPath((MarkerSettings)hegra, (MarkerSettings)gerasa));

            RouteSettings route;
            bool reverse;
            Assert.True(map.TryGetRoute(path[2].Marker, path[1].Marker, out route, out reverse));
            Assert.True(reverse);
            MarkerSettings from, to;
            Assert.True(map.FindMarkers(route, out from, out to));
            Assert.Equal(new[] { "marker-petra", "marker-bosra" }, new[] { from.Id, to.Id });
            Assert.False(map.TryGetRoute(path[0].Marker, path[2].Marker, out route, out reverse));
        }
    }
}
