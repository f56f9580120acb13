/*
 * Marker event signalling a reputation change; it adds no data.
 */
namespace Caravan.Events.Encounter
{
    public class MarkerReputationChangedEvent : MarkerEvent
    {
    }
}
