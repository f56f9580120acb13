/*
 * Game event with no data; its type alone signals the load.
 */
namespace Caravan.Events.Game
{
    public class GameLoadedEvent : GameEvent
    {
    }
}
