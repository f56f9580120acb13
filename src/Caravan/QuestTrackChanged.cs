namespace Caravan
{
    /// <summary>
    /// Fired when track in the quest record changed.
    /// </summary>
    public class QuestTrackChanged : QuestEvent
    {
    }
}
