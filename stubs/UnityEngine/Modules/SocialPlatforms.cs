// Stand-in for UnityEngine.SocialPlatforms: Social and its interfaces over a local platform where no user is signed in
// (Authenticate calls back false, nothing is reported, no achievements load).
using System;

namespace UnityEngine.SocialPlatforms {
    public enum UserState {
        Online = 0,
        OnlineAndAway = 1,
        OnlineAndBusy = 2,
        Offline = 3,
        Playing = 4
    }

    public enum UserScope {
        Global = 0,
        FriendsOnly = 1
    }

    public enum TimeScope {
        Today = 0,
        Week = 1,
        AllTime = 2
    }

    public interface IUserProfile {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile {
        void Authenticate(Action<bool> callback);
        void LoadFriends(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
        bool underage { get; }
    }

    public interface IAchievement {
        void ReportProgress(Action<bool> callback);
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        bool hidden { get; }
        DateTime lastReportedDate { get; }
    }

    public interface IAchievementDescription {
        string id { get; set; }
        string title { get; }
        Texture2D image { get; }
        string achievedDescription { get; }
        string unachievedDescription { get; }
        bool hidden { get; }
        int points { get; }
    }

    public interface IScore {
        void ReportScore(Action<bool> callback);
        string leaderboardID { get; set; }
        long value { get; set; }
        DateTime date { get; }
        string formattedValue { get; }
        string userID { get; }
        int rank { get; }
    }

    public interface ISocialPlatform {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        IAchievement CreateAchievement();
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    /// <summary>The platform of a plain player: no user, nothing stored.</summary>
    public class Local : ISocialPlatform {
        readonly Impl.LocalUser user = new Impl.LocalUser();

        public ILocalUser localUser { get { return user; } }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { if (callback != null) callback(new IAchievementDescription[0]); }
        public void LoadAchievements(Action<IAchievement[]> callback) { if (callback != null) callback(new IAchievement[0]); }
        public IAchievement CreateAchievement() { return new Impl.Achievement(); }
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
        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { Active.LoadAchievementDescriptions(callback); }
        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static IAchievement CreateAchievement() { return Active.CreateAchievement(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}

namespace UnityEngine.SocialPlatforms.Impl {
    public class UserProfile : IUserProfile {
        public string userName { get; protected set; } = "Uninitialized";
        public string id { get; protected set; } = "0";
        public bool isFriend { get; protected set; }
        public UserState state { get; protected set; } = UserState.Offline;
        public Texture2D image { get; protected set; }
    }

    public class LocalUser : UserProfile, ILocalUser {
        public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
        public void LoadFriends(Action<bool> callback) { if (callback != null) callback(false); }
        public IUserProfile[] friends { get { return new IUserProfile[0]; } }
        public bool authenticated { get { return false; } }
        public bool underage { get { return false; } }
    }

    public class Achievement : IAchievement {
        public Achievement() : this("unknown", 0.0) { }
        public Achievement(string id, double percentCompleted) {
            this.id = id;
            this.percentCompleted = percentCompleted;
            lastReportedDate = DateTime.MinValue;
        }

        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed { get { return percentCompleted >= 100.0; } }
        public bool hidden { get { return false; } }
        public DateTime lastReportedDate { get; private set; }
        public void ReportProgress(Action<bool> callback) { Social.ReportProgress(id, percentCompleted, callback); }
    }

    public class Score : IScore {
        public Score() : this("unkown", -1) { }
        public Score(string leaderboardID, long value) {
            this.leaderboardID = leaderboardID;
            this.value = value;
            date = DateTime.Now;
        }

        public string leaderboardID { get; set; }
        public long value { get; set; }
        public DateTime date { get; private set; }
        public string formattedValue { get { return value.ToString(); } }
        public string userID { get { return "0"; } }
        public int rank { get { return 0; } }
        public void ReportScore(Action<bool> callback) { Social.ReportScore(value, leaderboardID, callback); }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter {
    /// <summary>Game Center is not here: its calls answer "failed".</summary>
    public class GameCenterPlatform : Local {
        public static void ResetAllAchievements(Action<bool> callback) { if (callback != null) callback(false); }
        public static void ShowDefaultAchievementCompletionBanner(bool value) { }
        public static void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope) { }
    }
}
