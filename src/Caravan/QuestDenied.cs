/// <summary>
/// Fired when the player started a new quest but another quest is already active.
///
/// Quest denied doesn't need user restart. Because of this we send a seperate event
/// and don't use <see cref="QuestRestarted"/>.
/// </summary>
namespace Caravan
{
    /// <summary>
    /// The type alone signals the denial; Quest is inherited and cleared on reuse.
    /// </summary>
    public class QuestDenied : QuestEvent
    {
    }
}
