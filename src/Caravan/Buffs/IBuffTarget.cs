namespace Caravan.Buffs
{
    /// <summary>
    /// Something a buff can affect (an agent, a caravan, a marker, the player).
    /// </summary>
    public interface IBuffTarget
    {
    }
}
