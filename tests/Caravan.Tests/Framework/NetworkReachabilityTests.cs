using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Caravan.Tests.Framework
{
    /// <summary>G6: the reachability check pings the address it is given (this machine here).</summary>
    public class NetworkReachabilityTests : EngineTest
    {
        private static DetectNetworkReachability Create()
        {
            var detector = new GameObject("Network").AddComponent<DetectNetworkReachability>();
            JsonUtility.FromJsonOverwrite("{\"pingAddress\":\"127.0.0.1\",\"timeOut\":2000}", detector);
            return detector;
        }

        private static bool? Ping(DetectNetworkReachability detector, string address)
        {
            bool? result = null;
            detector.StartCoroutine(detector.ExecuteAfterPing(address, available => result = available));
            for (int i = 0; i < 600 && result == null; i++)
            {
                Engine.Step();
                System.Threading.Thread.Sleep(5);
            }
            return result;
        }

        [Fact]
        public void PingOfThisMachineMakesTheInternetAvailable()
        {
            var detector = Create();

            Assert.True(Ping(detector, "127.0.0.1"));
            Assert.True(detector.InternetAvailable);
            Assert.False(detector.IsPending);
        }

        [Fact]
        public void WithoutANetworkNothingIsPingedAndAChangeIsAnnounced()
        {
            var detector = Create();
            var seen = new List<NetworkReachability>();
            EventSystem.Instance.AddListener<NetworkReachabilityEvent>(e => seen.Add(e.Reachability));
            Engine.Step();

            Application.internetReachability = NetworkReachability.NotReachable;
            Assert.False(Ping(detector, "127.0.0.1"));
            Assert.False(detector.IsPending);
            Engine.Step();
            Assert.Equal(new[] { NetworkReachability.ReachableViaLocalAreaNetwork, NetworkReachability.NotReachable }, seen);
        }
    }
}
