// Stand-in for Steamworks.NET: SteamAPI and SteamUserStats. No Steam client: achievements and stats are kept in
// memory for the run, and the callbacks of requests are queued until SteamAPI.RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks {
    public enum EResult {
        k_EResultOK = 1,
        k_EResultFail = 2
    }

    public struct CSteamID {
        public ulong m_SteamID;

        public CSteamID(ulong id) {
            m_SteamID = id;
        }
    }

    public struct UserStatsReceived_t {
        public ulong m_nGameID;
        public EResult m_eResult;
        public CSteamID m_steamIDUser;
    }

    public struct UserStatsStored_t {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
    }

    public static class SteamAPI {
        static readonly List<Action> pendingCallbacks = new List<Action>();

        public static bool Init() {
            return true;
        }

        public static void Shutdown() {
        }

        /// <summary>Delivers the queued callbacks (SteamManager calls it every frame).</summary>
        public static void RunCallbacks() {
            Action[] callbacks = pendingCallbacks.ToArray();
            pendingCallbacks.Clear();
            foreach (Action callback in callbacks) {
                callback();
            }
        }

        internal static void Post<T>(T param) {
            pendingCallbacks.Add(() => Callback<T>.Dispatch(param));
        }
    }

    public static class SteamUserStats {
        static readonly HashSet<string> achievements = new HashSet<string>();
        static readonly Dictionary<string, int> intStats = new Dictionary<string, int>();
        static readonly Dictionary<string, float> floatStats = new Dictionary<string, float>();

        public static bool RequestCurrentStats() {
            SteamAPI.Post(new UserStatsReceived_t { m_eResult = EResult.k_EResultOK });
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

        public static bool GetStat(string pchName, out int pData) {
            intStats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool GetStat(string pchName, out float pData) {
            floatStats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData) {
            intStats[pchName] = nData;
            return true;
        }

        public static bool SetStat(string pchName, float fData) {
            floatStats[pchName] = fData;
            return true;
        }

        public static bool StoreStats() {
            SteamAPI.Post(new UserStatsStored_t { m_eResult = EResult.k_EResultOK });
            return true;
        }
    }

    /// <summary>A registered handler for the callback struct T.</summary>
    public sealed class Callback<T> : IDisposable {
        public delegate void DispatchDelegate(T param);

        static readonly List<Callback<T>> registered = new List<Callback<T>>();
        readonly DispatchDelegate func;

        Callback(DispatchDelegate func) {
            this.func = func;
        }

        public static Callback<T> Create(DispatchDelegate func) {
            Callback<T> callback = new Callback<T>(func);
            registered.Add(callback);
            return callback;
        }

        public void Dispose() {
            registered.Remove(this);
        }

        internal static void Dispatch(T param) {
            foreach (Callback<T> callback in registered.ToArray()) {
                callback.func(param);
            }
        }
    }
}
