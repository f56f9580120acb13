/*
 * Contract for a social platform service. It is initialized with settings, authenticates the user,
 * and reports achievement progress and scores, answering through callbacks. Events announce
 * authentication success or failure, loaded achievements and reported achievement ids. Callers can
 * check completion or fetch achievements by id, and can open the platform's default achievement,
 * leaderboard and challenge screens.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.SocialPlatforms.GameCenter;

namespace elbeRo.Social {
    public interface ISocialManager {
        event System.Action OnAuthenticated;
        event System.Action OnAuthenticationFailed;
        event System.Action OnAchievementsLoaded;
        event System.Action<string> OnAchievementReported;

        bool IsUserAuthenticated { get; }
        bool ShowDefaultAchievementPopup { get; }
        bool HasDefaultAchievementsBanner { get; }

        IAchievement[] achievements { get; }

        void Initialize(SocialSettings settings, System.Action<bool> onSuccess);
        void Authenticate(System.Action<bool> onSuccess);
        void ResetAchievements();
        bool IsAchievementCompleted(string achievementId);
        void ReportAchievementProgress(string achievementId, float progressCompleted, bool notify, System.Action<bool, string, float, bool> onReported);
        /// <summary>
        /// onSuccess defaults to null, so callers may omit the callback.
        /// </summary>
        void ReportScore(long score, string leaderboardID, System.Action<bool> onSuccess = null);
        IAchievement GetAchievement(string achievementId);
        void ShowDefaultAchievementUI();
        void ShowDefaultLeaderboardUI();
        void ShowDefaultChallengesUI();
    }
}
