namespace Caravan
{
    /// <summary>
    /// Fired when Player instance was shut down.
    /// </summary>
    public class PlayerShutdownEvent : PlayerEvent
    {
        /// <summary>
        /// Carries only the inherited Player; this constructor leaves it null.
        /// </summary>
        public PlayerShutdownEvent()
        {
        }
    }
}
