namespace Caravan.Buffs
{
    /// <summary>
    /// How a buff value is applied to a stat: added, multiplied, or added as a share of the value.
    /// </summary>
    public enum FunctionType
    {
        Additive,
        Multiplicative,
        Cumulative
    }
}
