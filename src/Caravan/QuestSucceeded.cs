namespace Caravan
{
    /// <summary>
    /// Fired when the currently active quest succeeded.
    /// </summary>
    public class QuestSucceeded : QuestEvent
    {
    }
}
