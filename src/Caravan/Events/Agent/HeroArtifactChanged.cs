/*
 * Hero event with no data of its own; its type signals the change.
 */
namespace Caravan.Events.Agent
{
    public class HeroArtifactChanged : HeroEvent
    {
    }
}
