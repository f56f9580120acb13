namespace Caravan
{
    /// <summary>
    /// Fired before loading game data, but after reading meta data for the save slot.
    /// </summary>
    public class PreLoadingEvent : SaveLoadEvent
    {
    }
}
