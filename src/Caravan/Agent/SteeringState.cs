namespace Caravan.Agent
{
    /// <summary>
    /// The movement state of a <see cref="SteeringAgent"/>, following the caravan's movement state.
    /// </summary>
    public enum SteeringState
    {
        None,
        Wandering,
        PrepareToWander,
        FinishedPrepareToWander,
        PrepareToRest,
        Resting,
        PrepareForEncounter,
        InEncounter
    }
}
