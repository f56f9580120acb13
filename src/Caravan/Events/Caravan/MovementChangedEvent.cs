using Caravan.Agent;



namespace Caravan.Events.Caravan
{
    /// <summary>
    /// Statemachine switched to a movement state. Providing the previous movement state as event data.
    /// </summary>
    public class MovementChangedEvent : CaravanRecordEvent
    {
        public MovementChangedEvent()
        {
        }

        public MovementChangedEvent(CaravanRecord record, CaravanMovementState lastState)
            : base(record)
        {
            LastState = lastState;
        }

        public CaravanMovementState LastState
        {
            get;
            set;
        }

        public override void OnReturnedToPool()
        {
            // InEncounter is the reset value, so a reused instance that is never given a last
            // state reports InEncounter rather than a stale one.
            LastState = CaravanMovementState.InEncounter;

            base.OnReturnedToPool();
        }
    }
}
