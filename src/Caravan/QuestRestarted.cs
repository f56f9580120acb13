namespace Caravan
{
    /// <summary>
    /// Fired when when the player restarted a quest.
    /// </summary>
    public class QuestRestarted : QuestEvent
    {
    }
}
