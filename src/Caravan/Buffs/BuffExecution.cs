namespace Caravan.Buffs
{
    /// <summary>
    /// How long a buff lasts: for its duration, until removed, or for a duel.
    /// </summary>
    public enum BuffExecution
    {
        Duration,
        Infinite,
        Duel
    }
}
