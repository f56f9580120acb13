namespace Caravan.Agent
{
    /// <summary>
    /// Which agent a statemachine action acts on (see <see cref="AgentUtility.SelectTarget"/>).
    /// </summary>
    public enum AgentTarget
    {
        DialogSpeaker,
        DialogListener,
        QuestGiver
    }
}
