/*
 * Game event with no data; its type alone carries the signal.
 */
namespace Caravan.GameTime
{
    public class DayPeriodEvent : GameEvent
    {
    }
}
