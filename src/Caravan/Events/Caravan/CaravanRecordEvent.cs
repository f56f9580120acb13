/*
 * Base for caravan events: the caravan record is set by the constructor or the property and is
 * nulled when the event returns to the pool.
 */
using Caravan.Agent;



namespace Caravan.Events.Caravan
{
    public class CaravanRecordEvent : GameEvent
    {
        public CaravanRecordEvent()
        {
        }

        public CaravanRecordEvent(CaravanRecord record)
        {
            CaravanRecord = record;
        }

        public CaravanRecord CaravanRecord
        {
            get;
            set;
        }

        public override void OnReturnedToPool()
        {
            CaravanRecord = null;

            base.OnReturnedToPool();
        }
    }
}
