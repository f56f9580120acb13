using Caravan.Graphics;



namespace Caravan
{
    /// <summary>
    /// Dispatched when the state of the <see cref="RouteManager"/> changes.
    /// </summary>
    public class RouteStateChangedEvent : GameEvent
    {
        public RouteManager.SpawnState PreviousSpawnState
        {
            get;
            set;
        }

        public RouteManager.SpawnState SpawnState
        {
            get;
            set;
        }

        /// <summary>
        /// Neither spawn state is reset here, so a reused instance keeps the previous values until
        /// reassigned.
        /// </summary>
        public override void OnReturnedToPool()
        {
            base.OnReturnedToPool();
        }
    }
}
