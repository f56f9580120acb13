namespace Caravan.Buffs
{
    /// <summary>
    /// Read-only view of a stat: its base value and its value after all affectors.
    /// </summary>
    public interface IConstStat<T>
    {
        T BaseValue { get; }
        T EffectiveValue { get; }
    }
}
