/*
 * Wraps UnityEngine.Social in a per-type singleton base that authenticates the local user, caches
 * the platform's achievement list, and reports achievement progress and scores. Initialize records
 * the popup setting, then either starts authentication or, if the user is already signed in,
 * reports success at once. Both paths end in ProcessAuthentication, which sets m_state, raises
 * events and, on success, loads achievements. Progress reports run as iterators passed to
 * Coroutine.Create; each waits on pendingAchievementReport while an earlier report is still
 * awaiting its callback. Each successful report reloads the achievement list. Subclasses override
 * the virtual hooks for banners, resets and challenges.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace elbeRo.Social
{
    public abstract class AbstractSocialPlatformManager<T> : Singleton<T>, ISocialManager where T : class, ISocialManager, new()
    {
        public enum State
        {
            Unknown,
            PendingAuthentication,
            Authenticated,
            AuthenticationFailed,
        }

        /// <summary>
        /// Set to PendingAuthentication when Authenticate starts, then to Authenticated or
        /// AuthenticationFailed in ProcessAuthentication.
        /// </summary>
        protected State m_state;

        /// <summary>
        /// True from just before ReportProgress is called until its callback runs; queued reports
        /// poll it before sending.
        /// </summary>
        protected bool pendingAchievementReport;

        public virtual bool IsUserAuthenticated {
            get {
                return UnityEngine.Social.localUser.authenticated;
            }
        }

        public event Action OnAuthenticated;
        public event Action OnAuthenticationFailed;

        public event Action OnAchievementsLoaded;
        public event Action<string> OnAchievementReported;

        public virtual bool HasDefaultAchievementsBanner
        {
            get { return false; }
        }

        public bool ShowDefaultAchievementPopup { get; protected set; }

        /// <summary>
        /// Holds the list last returned by LoadAchievements, or null before the first load or after
        /// a successful reset.
        /// </summary>
        public IAchievement[] achievements { get;private set; }

        /// <summary>
        /// On both paths the caller's onSuccess runs before ProcessAuthentication raises events and
        /// loads achievements.
        /// </summary>
        public virtual void Initialize(SocialSettings settings, Action<bool> onSuccess) {

            ShowDefaultAchievementPopup = settings.showDefaultAchievementsPopup;

            if (!IsUserAuthenticated)
            {
                Authenticate(onSuccess);
            }
            else
            {
                if (onSuccess != null) {
                    onSuccess(true);
                }
                ProcessAuthentication(true);
            }
        }

        public virtual void Authenticate(Action<bool> onSuccess) {
       
            m_state = State.PendingAuthentication;
        
            // The platform calls back later with the result; onSuccess sees it first, then the
            // shared handling runs.
            UnityEngine.Social.localUser.Authenticate((success) => {
                if (onSuccess != null) {
                    onSuccess(success);
                }
                ProcessAuthentication (success);
            });
        }

        protected void ProcessAuthentication(bool success) {
            if (success)
            {
                Debug.Log("Social: Authenticated, checking achievements");

                m_state = State.Authenticated;

                if (OnAuthenticated != null)
                {
                    OnAuthenticated();
                }

                // Not processing returned achievements

                LoadAchievements();
            }
            else
            {
                Debug.Log("Social: Failed to authenticate");

                m_state = State.AuthenticationFailed;

                if (OnAuthenticationFailed != null)
                {
                    OnAuthenticationFailed();
                }
            }
        }

        protected virtual void LoadAchievements() {

            // The loaded list arrives asynchronously in ProcessLoadedAchievements.
            UnityEngine.Social.LoadAchievements(ProcessLoadedAchievements);
        }

        protected virtual void ProcessLoadedAchievements(IAchievement[] achievements)
        {
            if (achievements.Length == 0) {
                Debug.Log("Social: no achievements found");
            }
            else
            {
                Debug.Log("Social: Got " + achievements.Length + " achievements");
            }

            // Replaces the cached array wholesale; GetAchievement and IsAchievementCompleted read
            // from it.
            this.achievements = achievements;

            if (OnAchievementsLoaded != null)
            {
                OnAchievementsLoaded();
            }


        }

        /// <summary>
        /// If the achievement is cached, the increment is added to its current percentage; for
        /// example, 40 plus 25 reports 65. If the id is not in the cache, the increment alone is
        /// reported as the total. The method returns true however the report turns out, because the
        /// report runs asynchronously.
        /// </summary>
        public virtual bool AddAchievementProgress(string achievementId, float percentageToAdd)
        {
            IAchievement achievement = GetAchievement(achievementId);
            if (achievement != null)
            {
                ReportAchievementProgress(achievementId, (float)achievement.percentCompleted + percentageToAdd, false, null);
            }
            else
            {
                ReportAchievementProgress(achievementId, percentageToAdd, false, null);
            }


            return true;
        }

        protected virtual void EnableDefaultAchievementsBanner(bool enable)
        {
                
        }

        private System.Collections.IEnumerator ReportAchievementProgress_Internal (string achievementId, float progressCompleted, bool notify, Action<bool, string, float, bool> onReported)
        {
            // Yields one step at a time until the earlier report's callback clears the flag.
            while (pendingAchievementReport)
            {
                yield return null;
            }
      
            if (IsUserAuthenticated)
            {
                // Achievements already marked completed in the cache are skipped, and onReported
                // is not called for them.
                if (!IsAchievementCompleted (achievementId)) {
                    string id = achievementId;
                    float progress = progressCompleted;
                    bool display = notify;
                    Action<bool, string, float, bool> reportCallback = onReported;
                    pendingAchievementReport = true;

                    // The platform banner is used only when the popup setting, the notify request
                    // and platform support are all true.
                    EnableDefaultAchievementsBanner (ShowDefaultAchievementPopup && notify && HasDefaultAchievementsBanner);

                    UnityEngine.Social.ReportProgress (achievementId, progressCompleted, (bool result) => {

                        // Cleared first so that waiting reports can proceed after both success and
                        // failure.
                        pendingAchievementReport = false;

                        if (result) {

                            NotifyAchievementReported (achievementId);
                        
                            // Reloading refreshes the cached percentages and completed flags after
                            // the report.
                            LoadAchievements ();
                        
                            Debug.Log ("Social: Successfully reported progress for: " + achievementId);
                        
                        } else {
                            Debug.LogWarning ("Social: Reporting progress for: " + achievementId + " failed!");
                        }
                    
                        if (reportCallback != null) {
                            // The last argument asks the caller to show its own notification. It
                            // is true only when notify was requested and the default banner did
                            // not handle it. For example, with notify on, the popup setting on and
                            // no platform banner, it is true.
                            reportCallback (result, id, progress, display && ( !ShowDefaultAchievementPopup || !HasDefaultAchievementsBanner ));
                        }
                    });
                }
            } 
            else 
            {
                Debug.LogWarning("Social: User is not authenticated");

                // force run callback with an error
                if (onReported != null) 
                {
                    // Without authentication, onReported runs at once with failure and no display
                    // request.
                    onReported (false, achievementId, progressCompleted, false);
                }
            }
        }

        public virtual void ReportAchievementProgress(string achievementId, float progressCompleted,  bool notify, Action<bool, string, float, bool> onReported)
        {
            Coroutine.Create(ReportAchievementProgress_Internal(achievementId, progressCompleted, notify, onReported), true, null);
        }


        public virtual void ReportScore(long score, string leaderboardID, Action<bool> onSuccess = null)
        {
            // When the user is not authenticated, nothing is sent and onSuccess is never called.
            if (IsUserAuthenticated)
            {
                UnityEngine.Social.ReportScore(score, leaderboardID, (success) =>
                {
                    if (onSuccess != null) {
                        onSuccess(success);
                    }

                    if (success) Debug.Log("Reported score successfully");
                    else Debug.Log("Failed to report score");

                });
            }
        }

        /// <summary>
        /// C# events can be raised only inside the declaring class, so these helpers let subclasses
        /// raise them.
        /// </summary>
        protected void NotifyAchievementReported(string id)
        {
            if (OnAchievementReported != null)
            {
                OnAchievementReported(id);
            }
        }

        protected void NotifyAthenticated()
        {
            if (OnAuthenticated != null)
            {
                OnAuthenticated();
            }
        }

        protected void NotifyAthenticationFailed()
        {
            if (OnAuthenticationFailed != null)
            {
                OnAuthenticationFailed();
            }
        }

        protected void NotifyAchievementsLoaded()
        {
            if (OnAchievementsLoaded != null)
            {
                OnAchievementsLoaded();
            }
        }

        public virtual bool IsAchievementCompleted(string achievementId) {
            // Returns false while no list is loaded or when the id is not in it.
            if (achievements != null) {
                IAchievement achievement = GetAchievement ((achievementId));
                if (achievement != null) {
                    return achievement.completed;
                }
            } 
            return false;
        }

        public virtual void ResetAchievements() {
        }
    
        /// <summary>
        /// Linear search that returns the first achievement whose id matches, or null.
        /// </summary>
        public IAchievement GetAchievement(string achievementId) {
            if (achievements != null) {
                int loop = achievements.Length;
                var achievement = default(IAchievement);
                for (int i = 0; i < loop; ++i) {
                    achievement = achievements[i];
                    if (achievement.id == achievementId) {
                        return achievement;
                    }
                }
            }
            return null;
        }

        public virtual void ShowDefaultAchievementUI()
        {   
            // When the user is not authenticated, the call does nothing.
            if (IsUserAuthenticated)
            {
                UnityEngine.Social.ShowAchievementsUI();
            }
        }

        public virtual void ShowDefaultLeaderboardUI()
        {   
            if (IsUserAuthenticated)
            {
                UnityEngine.Social.ShowLeaderboardUI();
            }
        }

        public virtual void ShowDefaultChallengesUI()
        {   
            // Some platforms can do something about it

        }

        /// <summary>
        /// On success the cache is dropped, so IsAchievementCompleted returns false until
        /// achievements load again.
        /// </summary>
        protected void ResetAchievementsHandler(bool status)
        {
            if (status)
            {
                if (achievements != null) {
                    achievements = null;
                }
                    
                Debug.Log ("Social: Achievements successfully reseted!");
            }
            else
            {
                Debug.LogWarning("Social: Achievements reset failure!");
            }
        }
    }
}
