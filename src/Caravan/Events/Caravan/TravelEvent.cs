/*
 * Empty base for travel events, carrying only the caravan record.
 */
namespace Caravan.Events.Caravan
{
    public class TravelEvent : CaravanRecordEvent
    {
    }
}
