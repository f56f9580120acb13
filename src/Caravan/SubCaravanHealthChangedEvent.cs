/*
 * Reports a sub-caravan's health and max-health changes as deltas; pool return zeroes both deltas
 * and drops the sub-caravan before the base reset.
 */
namespace Caravan
{
    public class SubCaravanHealthChangedEvent : GameEvent
    {
        public SubCaravanRecord SubCaravan
        {
            get;
            set;
        }

        public int HealthDelta
        {
            get;
            set;
        }

        public int MaxHealthDelta
        {
            get;
            set;
        }

        public override void OnReturnedToPool()
        {
            HealthDelta = 0;
            MaxHealthDelta = 0;
            SubCaravan = null;

            base.OnReturnedToPool();
        }
    }
}
