/*
 * Caravan event for a hero change in a sub-caravan, with previous and current hero records; pool
 * return nulls all three before the base clears the caravan record.
 */
using Caravan.Agent;



namespace Caravan.Events.Caravan
{
    public class HerosChangedEvent : CaravanRecordEvent
    {
        public SubCaravanRecord SubCaravanRecord
        {
            get;
            set;
        }

        public HeroRecord PreviousHero
        {
            get;
            set;
        }

        public HeroRecord CurrentHero
        {
            get;
            set;
        }

        public override void OnReturnedToPool()
        {
            CurrentHero = null;
            PreviousHero = null;
            SubCaravanRecord = null;

            base.OnReturnedToPool();
        }
    }
}
