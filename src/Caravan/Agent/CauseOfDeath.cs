namespace Caravan.Agent
{
    /// <summary>
    /// Why an agent died; sent with the <see cref="Caravan.Events.Agent.AgentDiedEvent"/>.
    /// </summary>
    public enum CauseOfDeath
    {
        Unknown,
        Dehydrated,
        KilledInBattle
    }
}
