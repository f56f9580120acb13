namespace Caravan
{
    /// <summary>
    /// Fired when saving or loading game.
    /// </summary>
    public class SaveLoadEvent : GameEvent
    {
        /// <summary>
        /// Player record used for (de)serialization.
        /// </summary>
        public PlayerRecord PlayerRecord
        {
            get;
            set;
        }

        /// <summary>
        /// Clears the player record so a reused event keeps no reference to serialized data.
        /// </summary>
        public override void OnReturnedToPool()
        {
            PlayerRecord = null;

            base.OnReturnedToPool();
        }
    }
}
