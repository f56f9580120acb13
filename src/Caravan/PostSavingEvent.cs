namespace Caravan
{
    /// <summary>
    /// Fired after saving game data has finished.
    /// </summary>
    public class PostSavingEvent : SaveLoadEvent
    {
    }
}
