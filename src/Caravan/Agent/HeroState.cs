namespace Caravan.Agent
{
    /// <summary>
    /// The state of a hero, kept in its <see cref="HeroAttributes"/>.
    /// </summary>
    public enum HeroState
    {
        None
    }
}
