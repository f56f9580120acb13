// Stand-in for Steamworks.NET: SteamAPI and SteamUserStats. No Steam client: achievements are kept in memory for
// the run.
using System.Collections.Generic;

namespace Steamworks {
    public static class SteamAPI {
        public static bool Init() {
            return true;
        }

        public static void Shutdown() {
        }
    }

    public static class SteamUserStats {
        static readonly HashSet<string> achievements = new HashSet<string>();

        public static bool RequestCurrentStats() {
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved) {
            pbAchieved = achievements.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName) {
            achievements.Add(pchName);
            return true;
        }

        public static bool ClearAchievement(string pchName) {
            achievements.Remove(pchName);
            return true;
        }

        public static bool StoreStats() {
            return true;
        }
    }
}
