namespace Caravan.Agent
{
    /// <summary>
    /// Marks something that stands in the scene as an entity of the game world.
    /// </summary>
    public interface IEntity
    {
    }
}
