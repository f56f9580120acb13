namespace Caravan
{
    /// <summary>
    /// Fired when the currently active quest failed.
    /// </summary>
    public class QuestFailed : QuestEvent
    {
    }
}
