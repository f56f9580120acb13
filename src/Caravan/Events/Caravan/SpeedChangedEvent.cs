namespace Caravan.Events.Caravan
{
    /// <summary>
    /// Speed is 1/30 of the distance per day, updated after each day.
    /// Used to increase or decrease the morale and therefore the travel duration.
    /// </summary>
    public class SpeedChangedEvent : CaravanRecordEvent
    {
    }
}
