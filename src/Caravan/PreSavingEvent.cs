namespace Caravan
{
    /// <summary>
    /// Fired before starting to save game data.
    /// </summary>
    public class PreSavingEvent : SaveLoadEvent
    {

    }
}
