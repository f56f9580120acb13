/*
 * Empty base grouping inventory events under caravan record events.
 */
namespace Caravan.Events.Caravan
{
    public class InventoryEvent : CaravanRecordEvent
    {
    }
}
