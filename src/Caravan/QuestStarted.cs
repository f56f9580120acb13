namespace Caravan
{
    /// <summary>
    /// Fired when the player started a new quest.
    /// </summary>
    public class QuestStarted : QuestEvent
    {
    }
}
