namespace elbeRo.Social
{
    /// <summary>
    /// Settings passed to <see cref="ISocialManager.Initialize"/>.
    /// </summary>
    [System.Serializable]
    public class SocialSettings
    {
        /// <summary>
        /// Whether the platform shows its own popup when an achievement is completed.
        /// </summary>
        public bool showDefaultAchievementsPopup = true;
    }
}
