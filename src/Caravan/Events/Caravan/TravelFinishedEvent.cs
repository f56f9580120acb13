/*
 * Marks that travel finished; adds nothing beyond the caravan record.
 */
namespace Caravan.Events.Caravan
{
    public class TravelFinishedEvent : TravelEvent
    {
    }
}
