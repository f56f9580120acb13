/*
 * Views the inherited encounter record as a marker record: reading gives null for other records,
 * and writing fills the same slot.
 */
using Caravan.Encounter;



namespace Caravan.Events.Encounter
{
    public class MarkerEvent : EncounterEvent
    {
        public MarkerRecord MarkerRecord
        {
            get
            {
                return EncounterRecord as MarkerRecord;
            }
    
            set
            {
                EncounterRecord = value;
            }
        }
    }
}
