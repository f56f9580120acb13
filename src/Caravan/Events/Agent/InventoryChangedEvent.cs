using Caravan.ItemSystem;


namespace Caravan.Events.Agent
{
    /// <summary>
    /// Inventory of the agent record changed.
    /// </summary>
    public class InventoryChangedEvent : AgentEvent
    {
    }
}
