/*
 * Base for encounter events holding an encounter record, which is nulled on pool return before the
 * base reset.
 */
using Caravan.Encounter;



namespace Caravan.Events.Encounter
{
    public class EncounterEvent : GameEvent
    {
        public EncounterRecord EncounterRecord
        {
            get;
            set;
        }
    
        public override void OnReturnedToPool()
        {
            EncounterRecord = null;

            base.OnReturnedToPool();
        }
    }
}
