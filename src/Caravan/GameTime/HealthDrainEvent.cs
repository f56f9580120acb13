namespace Caravan.GameTime
{
    /// <summary>
    /// Used to drain the health of the heros and buffs.
    /// </summary>
    public class HealthDrainEvent : GameEvent
    {
    }
}
