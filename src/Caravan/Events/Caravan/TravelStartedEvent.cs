/*
 * Marks that travel started; adds nothing beyond the caravan record.
 */
namespace Caravan.Events.Caravan
{
    public class TravelStartedEvent : TravelEvent
    {
    }
}
