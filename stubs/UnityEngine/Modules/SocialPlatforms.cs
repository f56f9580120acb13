// Stand-in for UnityEngine.SocialPlatforms: Social and its interfaces over a local platform where no user is signed in
// (Authenticate calls back false, nothing is reported, no achievements load).
using System;

namespace UnityEngine.SocialPlatforms {
    public interface ILocalUser {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IAchievement {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
    }

    public interface ISocialPlatform {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    /// <summary>The platform of a plain player: no user, nothing stored.</summary>
    public class Local : ISocialPlatform {
        readonly Impl.LocalUser user = new Impl.LocalUser();

        public ILocalUser localUser { get { return user; } }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
        public void LoadAchievements(Action<IAchievement[]> callback) { if (callback != null) callback(new IAchievement[0]); }
        public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
    }
}

namespace UnityEngine {
    using UnityEngine.SocialPlatforms;

    public static class Social {
        static ISocialPlatform active;

        public static ISocialPlatform Active {
            get { return active ?? (active = new Local()); }
            set { active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}

namespace UnityEngine.SocialPlatforms.Impl {
    public class LocalUser : ILocalUser {
        public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
        public bool authenticated { get { return false; } }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter {
    /// <summary>Game Center is not here; the class keeps the namespace of the game's "using UnityEngine.SocialPlatforms.GameCenter;".</summary>
    public class GameCenterPlatform : Local { }
}
