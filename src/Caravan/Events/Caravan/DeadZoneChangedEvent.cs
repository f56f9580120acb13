namespace Caravan.Events.Caravan
{
    /// <summary>
    /// Thrown when the amount of dead zones changes.
    /// </summary>
    public class DeadZoneChangedEvent : CaravanRecordEvent
    {
        public DeadZoneChangedEvent()
        {
        }

        public DeadZoneChangedEvent(CaravanRecord record)
            : base(record)
        {
            
        }

        /// <summary>
        /// Adds no state of its own, so only the base caravan record is cleared.
        /// </summary>
        public override void OnReturnedToPool()
        {
            base.OnReturnedToPool();
        }
    }
}
