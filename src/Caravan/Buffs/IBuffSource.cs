namespace Caravan.Buffs
{
    /// <summary>
    /// Something a buff is placed on and runs from (an agent).
    /// </summary>
    public interface IBuffSource
    {
    }
}
