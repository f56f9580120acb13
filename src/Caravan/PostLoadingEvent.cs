namespace Caravan
{
    /// <summary>
    /// Fired after loading game data has finished.
    /// </summary>
    public class PostLoadingEvent : SaveLoadEvent
    {
    }
}
