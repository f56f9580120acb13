using Caravan.Agent;




namespace Caravan.Events.Caravan
{
    /// <summary>
    /// Thrown when the player uses water or gets an increase in the water supply.
    /// </summary>
    public class WaterChangedEvent : CaravanRecordEvent
    {
    }
}
