namespace Caravan
{
    /// <summary>
    /// Fired when Player instance was initialized.
    /// </summary>
    public class PlayerInitializedEvent : PlayerEvent
    {
        /// <summary>
        /// Carries only the inherited Player; this constructor leaves it null.
        /// </summary>
        public PlayerInitializedEvent()
        {
        }
    }
}
