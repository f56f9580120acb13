namespace Caravan.Events.Game
{
    public class GameOverEvent : GameEvent
    {
        /// <summary>
        /// Describes the reason for the game over. May be a localization string (between '#')
        /// </summary>
        public string Reason
        {
            get;
            set;
        }

        /// <summary>
        /// Reason returns to null, so a reused event never shows an earlier game-over text.
        /// </summary>
        public override void OnReturnedToPool()
        {
            Reason = null;

            base.OnReturnedToPool();
        }
    }
}
